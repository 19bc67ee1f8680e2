using System.Data;
using ObRun.ObEnvironment;
using ObRun.ObUtils;
using Xunit;

namespace ObRun.Tests
{
    /// <summary>A remote .NET call: ObUserApi.callFunction with the location "Dispatcher" (CSHARPTCPIP, 127.0.0.1)
    /// goes through ObCallRemoteCSharp and ObConversationDotNet to a dispatcher on the location's port.</summary>
    public class DispatcherRemoteTests
    {
        [Fact]
        public void RemoteDotNetCall()
        {
            System.Environment.CurrentDirectory = Dispatcher.Folder;
            int port = new ObRunOptions().GetLocationSettings("Dispatcher").Port;
            using (Dispatcher d = new Dispatcher("NO", port))
            {
                DataSet ds = ObUserApi.getInputParmDataSet("TUTORIALWIN.AAeF", "Default", "C#", "Dispatcher");
                System.Console.WriteLine(ds.GetXml());
                ds.Tables[1].Rows[0]["AAbA"] = "blob.txt";
                ds.Tables[1].Rows[0]["AAfA"] = "0";
                ds.Tables[1].Rows[0]["AAgA"] = "KEY1";
                DataSet res = ObUserApi.callFunction(ds, false);
                System.Console.WriteLine(res.GetXml());
            }
        }
    }
}
