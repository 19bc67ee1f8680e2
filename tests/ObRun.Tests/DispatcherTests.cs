/*
 * Drives a dispatcher process through the admin API, raw TCP opens and ObUserApi calls routed to
 * the Dispatcher location. The tests check its status tables, pause and resume, remote function
 * calls, the refusal of unexpected objects, and how remote errors reach the caller. Req fills an
 * admin request with its target, and Status uses it to read the listener status. Open writes the
 * 'D' byte and an open request by hand and returns the dispatcher's reply. Call fills a function's
 * input DataSet for the Dispatcher location and sends it, and CallWithConsole wraps Call to
 * capture the caller's console.
 */
using System;
using System.Data;
using System.IO;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using ObRun.ObEnvironment;
using ObRun.ObComms;
using ObRun.ObMain;
using ObRun.ObRTTypes;
using ObRun.ObUtils;
using Xunit;

namespace ObRun.Tests
{
    /// <summary>
    /// The dispatcher (ObService as Main, started in another process) answering the admin API and
    /// remote .NET calls made through ObUserApi with the location "Dispatcher" (CSHARPTCPIP, 127.0.0.1,
    /// the location's port). Rows made here have keys that start with "DP".
    /// </summary>
    [Collection("Dispatcher")]
    public class DispatcherTests
    {
        /// <summary>
        /// Sets host and port on a request made by one of ObAdminRequest's factories and returns
        /// that same object, so a factory call and its target fit in one expression.
        /// </summary>
        static ObAdminRequest Req(ObAdminRequest req, int port, string host = "127.0.0.1")
        {
            req.RemoteSystem = host;
            req.Port = port;
            return req;
        }

        /// <summary>
        /// The tests read three tables from the result: Listeners, Threads (with child rows through
        /// ThreadsDBConnections and DBConnectionsViews) and Logs.
        /// </summary>
        internal static DataSet Status(int port, string host = "127.0.0.1")
        {
            return ObAdminApi.getListenerStatus(Req(ObAdminRequest.CreateObAdminRequestForListnerStatus(), port, host));
        }

        // A .NET client's open as ObConversationDotNet sends it: 'D', then ObCallInfo objects.
        internal static ObCallInfo Open(TcpClient c)
        {
            NetworkStream s = c.GetStream();
            // A 10-second timeout makes Deserialize fail with an IOException instead of waiting
            // forever if the dispatcher never answers.
            s.ReadTimeout = 10000;
            s.WriteByte((byte)'D');
            BinaryFormatter f = new BinaryFormatter();
            f.Serialize(s, ObCallInfo.createOpenRequest("Default"));
            // The reply is one ObCallInfo. When the open is refused, its m_rmtExcept carries the
            // reason; when the open is accepted, m_rmtExcept is null, as the pause and resume
            // steps check.
            return (ObCallInfo)f.Deserialize(s);
        }

        static int LocationPort()
        {
            // The settings are read only after the current directory becomes the dispatcher's
            // folder, and the change lasts for the rest of the test process.
            Environment.CurrentDirectory = Dispatcher.Folder;
            return new ObRunOptions().GetLocationSettings("Dispatcher").Port;
        }

        static DataSet Call(string fn, string table, params object[] fields)
        {
            // The last three arguments pick the Default environment, the C# client type and the
            // Dispatcher location, so the call is routed to the dispatcher.
            DataSet ds = ObUserApi.getInputParmDataSet("TUTORIALWIN." + fn, "Default", "C#", "Dispatcher");
            DataRow r = ds.Tables[table].Rows[0];
            // fields alternates column names and values: ("AAgA", "DP1") sets AAgA in the table's
            // first row to "DP1". An odd count makes fields[i + 1] throw IndexOutOfRangeException
            // on the last name.
            for (int i = 0; i < fields.Length; i += 2) r[(string)fields[i]] = fields[i + 1];
            return ObUserApi.callFunction(ds, false);
        }

        // Runs the call with the console captured: the caller's application writes a remote exception there.
        static string CallWithConsole(out DataSet result, string fn, string table, params object[] fields)
        {
            // The old writer is restored in finally, so a throwing call still leaves the console
            // as it was. The captured text is returned only when Call returns normally.
            TextWriter was = Console.Out;
            StringWriter w = new StringWriter();
            Console.SetOut(w);
            try { result = Call(fn, table, fields); }
            finally { Console.SetOut(was); }
            return w.ToString();
        }

        [Fact]
        public void StartsAndAnswersStatusPauseResume()
        {
            using (Dispatcher d = new Dispatcher())
            {
                Assert.Equal("The dispatcher has started.", d.Output);
                // A client that stays connected with a block fetch's view open in the dispatcher.
                ObApplicationUser app = new ObApplicationUser();
                // The held conversation must use the dispatcher's actual port. The AA3F call with
                // S5trh2n set to "Y" leaves a view open, so the Threads row shows a connection
                // with a view.
                ObConversationDotNet held = new ObConversationDotNet("Dispatcher", "127.0.0.1", app);
                held.Port = d.Port;
                Assert.True(held.allocate());
                ObFncParameter p = new ObFncParameter(null, new TUTORIALWIN.AA3F_ObIn(app), new TUTORIALWIN.AA3F_ObOut(app));
                ((ObCharFld)p.m_in.getVariable("AA3F_Control").getField("S5trh2n")).Value = "Y";
                held.callFunction("TUTORIALWIN.AA3F_ObFnc", p);

                // Expected values: one connected client (the held conversation), a limit of 100,
                // one function call on its thread, and a first log line that names the listening
                // port.
                DataSet ds = Status(d.Port);
                DataRow l = ds.Tables["Listeners"].Rows[0];
                Assert.Equal(d.Port, l["PortNumber"]);
                Assert.Equal(true, l["AcceptNewClient"]);
                Assert.Equal(1, l["ConnectedClient"]);
                Assert.Equal(100, l["MaximumClient"]);
                Assert.Equal("FlatText", l["LoggingType"]);
                Assert.Equal(ObLog.TRACE, l["LoggingLevel"]);
                DataRow t = ds.Tables["Threads"].Rows[0];
                Assert.Equal("C#", t["ClientType"]);
                Assert.Equal(Environment.UserName, t["UserID"]);
                Assert.Equal(1, t["FunctionCallCount"]);
                Assert.NotEmpty(t.GetChildRows("ThreadsDBConnections"));
                Assert.NotEmpty(t.GetChildRows("ThreadsDBConnections")[0].GetChildRows("DBConnectionsViews"));
                Assert.EndsWith("Listening on port " + d.Port + ".", ds.Tables["Logs"].Rows[0]["Log"].ToString());
                // The held client is released before the pause. A paused listener then answers an
                // open with the same "Too many clients" message as a full one, though no client is
                // connected.
                held.deAllocate();
                app.clearReferences();

                // 0 is the result expected when the dispatcher accepts a status change.
                Assert.Equal(0, ObAdminApi.ChangeListnerStatus(Req(ObAdminRequest.CreateObAdminRequestForPauseListner(), d.Port)));
                Assert.Equal(false, Status(d.Port).Tables["Listeners"].Rows[0]["AcceptNewClient"]);
                using (TcpClient c = new TcpClient("127.0.0.1", d.Port))
                    Assert.Equal("Too many clients: the limit is 100.", Open(c).m_rmtExcept.Message);

                Assert.Equal(0, ObAdminApi.ChangeListnerStatus(Req(ObAdminRequest.CreateObAdminRequestForResumeListner(), d.Port)));
                using (TcpClient c = new TcpClient("127.0.0.1", d.Port))
                    Assert.Null(Open(c).m_rmtExcept);
            }
        }

        [Fact]
        public void StartsWithoutArgumentsOnTheDefaultPort()
        {
            // null gives the dispatcher no arguments, so d.Port is its default port, which the
            // status table must report back.
            using (Dispatcher d = new Dispatcher(null))
            {
                Assert.Equal("The dispatcher has started.", d.Output);
                Assert.Equal(d.Port, Status(d.Port).Tables["Listeners"].Rows[0]["PortNumber"]);
            }
        }

        [Fact]
        public void RemoteDotNetCallRunsInDispatcher()
        {
            // "NO" starts the dispatcher without the secure mode that "YES" selects. It listens on
            // the Dispatcher location's configured port, where ObUserApi calls to that location
            // connect.
            using (Dispatcher d = new Dispatcher("NO", LocationPort()))
            {
                byte[] blob = Encoding.ASCII.GetBytes("through the dispatcher");
                // DP1 is deleted first so the insert succeeds even if an earlier run left the row
                // behind. A blank Returned marks success.
                DataSet r = Call("AA8F", "InAA8F_DeleteKey", "AAgA", "DP1");
                r = Call("AA9F", "InAA9F_InsertData", "AAgA", "DP1", "AAbA", "dp1.txt", "AAcA", blob);
                Assert.Equal(true, r.Tables["PlexSystem"].Rows[0]["FunctionCall"]);
                Assert.Equal("", r.Tables["PlexSystem"].Rows[0]["Returned"].ToString().Trim());

                r = Call("AA5F", "InAA5F_FetchKey", "AAgA", "DP1");
                Assert.Equal(blob, (byte[])r.Tables["OutAA5F_FetchedData"].Rows[0]["AAcA"]);
                Assert.Equal("dp1.txt", r.Tables["OutAA5F_FetchedData"].Rows[0]["AAbA"].ToString().Trim());
                Call("AA8F", "InAA8F_DeleteKey", "AAgA", "DP1");
                // An object of a class that no call carries is refused before it is made.
                using (TcpClient c = new TcpClient("127.0.0.1", d.Port))
                {
                    Open(c);
                    // The dispatcher answers the unexpected object by closing the connection,
                    // which Read sees as 0 bytes at the end of the stream.
                    new BinaryFormatter().Serialize(c.GetStream(), new System.Collections.Generic.List<string> { "DP1" });
                    Assert.Equal(0, c.GetStream().Read(new byte[1], 0, 1));
                }

                // The dispatcher's own log has the calls, made for the client 127.0.0.1.
                string log = string.Join("\n", Array.ConvertAll(Status(d.Port).Tables["Logs"].Select(), x => x[0].ToString()));
                // The Logs rows are joined with newlines so each expected message can be found
                // with one Contains.
                Assert.Contains("Calling the function TUTORIALWIN.AA9F_ObFnc. Client=127.0.0.1", log);
                Assert.Contains("The stream holds an object of an unexpected class.", log);
            }
        }

        [Fact]
        public void UnknownFunctionRemoteExceptionReachesCaller()
        {
            using (Dispatcher d = new Dispatcher("NO", LocationPort(), null, false))
            {
                DataSet r;
                // The failed call still returns a DataSet, with FunctionCall false. The reason
                // appears only in the text the caller writes to the console.
                string console = CallWithConsole(out r, "AA4F", "InAA4F_CheckKey", "AAgA", "DP2");
                Assert.Equal(false, r.Tables["PlexSystem"].Rows[0]["FunctionCall"]);
                Assert.Contains("The function TUTORIALWIN.AA4F_ObFnc was not found", console);
            }
        }

        [Fact]
        public void PausedDispatcherRefusesCaller()
        {
            using (Dispatcher d = new Dispatcher("NO", LocationPort()))
            {
                // The pause result is not checked here; the test relies on the refusal the caller
                // then gets.
                ObAdminApi.ChangeListnerStatus(Req(ObAdminRequest.CreateObAdminRequestForPauseListner(), d.Port));
                DataSet r;
                string console = CallWithConsole(out r, "AA4F", "InAA4F_CheckKey", "AAgA", "DP3");
                Assert.Equal(false, r.Tables["PlexSystem"].Rows[0]["FunctionCall"]);
                Assert.Contains("Too many clients", console);
            }
        }
    }
}
