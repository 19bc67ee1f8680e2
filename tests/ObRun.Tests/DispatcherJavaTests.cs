using System.IO;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace ObRun.Tests
{
    /// <summary>A Java client played on the socket: 'J', then int32 length + UTF-8 strings (ObSocketStreamJava), fields as state byte + value (ObVariableGroupX's Java reader and writer).</summary>
    public class DispatcherJavaTests
    {
        static void Str(BinaryWriter w, string s) { byte[] b = Encoding.UTF8.GetBytes(s); w.Write(b.Length); w.Write(b); }
        static string Str(BinaryReader r) { return Encoding.UTF8.GetString(r.ReadBytes(r.ReadInt32())); }

        [Fact]
        public void JavaClientCallsFunction()
        {
            using (Dispatcher d = new Dispatcher())
            using (TcpClient c = new TcpClient("127.0.0.1", d.Port))
            {
                NetworkStream s = c.GetStream();
                s.ReadTimeout = 10000;
                BinaryWriter w = new BinaryWriter(s);
                BinaryReader r = new BinaryReader(s);
                w.Write((byte)'J');
                Str(w, "Open     "); Str(w, "Default"); Str(w, "tester");
                Assert.Equal("Open     ", Str(r));
                Assert.Equal("Default", Str(r));
                Assert.Equal("tester", Str(r));

                Str(w, "Call     "); Str(w, "Default"); Str(w, "TUTORIALWIN.AAeF_ObFnc");
                Assert.Equal("Call     ", Str(r)); Str(r); Str(r);
                Str(w, "IN_PARM");
                foreach (string v in new[] { "blob.txt", "0", "KEY1" }) { w.Write((byte)0); Str(w, v); }
                System.Collections.Generic.List<string> got = new System.Collections.Generic.List<string>();
                Assert.Equal("Call     ", Str(r)); Str(r); Str(r); Assert.Equal("OUT_PARM", Str(r));
                try { for (int i = 0; i < 200; i++) got.Add(r.ReadByte().ToString()); } catch (System.Exception e) { got.Add(e.Message); }
                System.Console.WriteLine(string.Join("|", got));
            }
        }
    }
}
