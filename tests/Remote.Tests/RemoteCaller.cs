using System;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using ObRun.ObMain;
using ObRun.ObUtils;
using Plex.Common.Configuration;
using Xunit;

// The runtime logs to the console and keeps its application per thread: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Remote.Tests
{
    /// <summary>Calls TUTORIALWIN.AA5F the way ObUserApi.callFunction does, with the location pointed
    /// at a stand-in started on a free port; keeps what the runtime logged.</summary>
    sealed class RemoteCaller : IDisposable
    {
        readonly TcpListener server;
        readonly TextWriter console = Console.Out;
        readonly StringWriter log = new StringWriter();
        readonly string location;
        public readonly ObApplicationUser App;

        public RemoteCaller(string location, TcpListener server)
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            Console.SetOut(log);
            this.location = location;
            this.server = server;
            App = new ObApplicationUser();
            Settings.Port = ((IPEndPoint)server.LocalEndpoint).Port;
        }

        public LocationSettings Settings { get { return App.getLocationSettings(location); } }
        public string Log { get { return log.ToString(); } }

        /// <summary>Returns the output row; FunctionCall tells whether the call went through.</summary>
        public DataRow Call(string key, out bool called)
        {
            DataSet ds = ObUserApi.getInputParmDataSet("TUTORIALWIN.AA5F", "", "C#", location);
            ds.Tables["InAA5F_FetchKey"].Rows[0]["AAgA"] = key;
            DataSet ret = App.M_ObCallMgr.obCallFunction(ds);
            called = (bool)ret.Tables["PlexSystem"].Rows[0]["FunctionCall"];
            return ret.Tables["OutAA5F_FetchedData"].Rows[0];
        }

        public void Dispose()
        {
            App.clearReferences();
            Console.SetOut(console);
            server.Stop();
        }
    }
}
