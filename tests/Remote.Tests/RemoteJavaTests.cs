/*
 * Starts the Java server on port 0, so the system picks a free port that RemoteCaller reads back,
 * and calls it through the Default Java location. One test checks the computed output fields; the
 * other checks that a server-side failure ends up in the runtime log.
 */
using System.Data;
using System.Text;
using Xunit;

namespace Remote.Tests
{
    public class RemoteJavaTests
    {
        [Fact]
        public void OutputIsWhatTheJavaServerComputedFromTheInput()
        {
            using (RemoteCaller caller = new RemoteCaller("Default Java", JavaServer.Server.Start(0)))
            {
                bool called;
                DataRow output = caller.Call("blob1", out called);
                Assert.True(called, caller.Log);
                // The server upper-cases the key, reverses it into AAbA, and returns its UTF-8
                // bytes in AAcA.
                Assert.Equal("BLOB1", output["AAgA"]);
                Assert.Equal("1bolb", output["AAbA"]);
                Assert.Equal("blob1", Encoding.UTF8.GetString((byte[])output["AAcA"]));
            }
        }

        [Fact]
        public void RemoteExceptionReachesTheCaller()
        {
            using (RemoteCaller caller = new RemoteCaller("Default Java", JavaServer.Server.Start(0)))
            {
                bool called;
                caller.Call("  ", out called);
                // A blank key fails on the server. The caller gets no exception: FunctionCall is
                // false and the message is in the log.
                Assert.False(called);
                Assert.Contains("AA5F: the key is blank", caller.Log);
            }
        }
    }
}
