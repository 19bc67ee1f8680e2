/*
 * Each test starts a dispatcher whose copied configuration has the shipped RuntimeSettings
 * attributes replaced by the test's own string. The test then reads the settings back through the
 * status call, the log files or the event log. The replacement swaps the whole attribute string,
 * so a test that changes only some attributes repeats the rest, as IPv6AndCulture does.
 * StatusWithLoggingOff gives only useLogging.
 */
using System;
using System.Data;
using System.IO;
using System.Net.Sockets;
using Xunit;

namespace ObRun.Tests
{
    /// <summary>The dispatcher group's RuntimeSettings (maximumClients, useLogging, loggingLevel, logType,
    /// iPVersion, culture) as a dispatcher started from a folder with other settings shows them.</summary>
    [Collection("Dispatcher")]
    public class DispatcherSettingsTests
    {
        [Fact]
        public void EventLogTypeAndClientLimit()
        {
            // A unique folder for Mono's local event log is passed to the dispatcher through
            // MONO_EVENTLOG_TYPE. The finally block deletes it even when an assertion fails.
            string events = Path.Combine(Dispatcher.Folder, "events" + Guid.NewGuid().ToString("N"));
            try
            {
                using (Dispatcher d = new Dispatcher("NO", 0, "maximumClients=\"1\" loggingLevel=\"ErrorsWarnings\" logType=\"EventViewer\"", true, "MONO_EVENTLOG_TYPE=local:" + events))
                using (TcpClient first = new TcpClient("127.0.0.1", d.Port))
                using (TcpClient second = new TcpClient("127.0.0.1", d.Port))
                {
                    // Both clients connect before either opens. With a limit of 1, the first open
                    // takes the only place and the second gets the limit message.
                    Assert.Null(DispatcherTests.Open(first).m_rmtExcept);
                    Assert.Equal("Too many clients: the limit is 1.", DispatcherTests.Open(second).m_rmtExcept.Message);

                    DataSet ds = DispatcherTests.Status(d.Port);
                    DataRow l = ds.Tables["Listeners"].Rows[0];
                    Assert.Equal(1, l["MaximumClient"]);
                    Assert.Equal("EventViewer", l["LoggingType"]);
                    Assert.Equal(1, l["LoggingLevel"]);
                    // With logType EventViewer the status carries no Logs table, so the entries
                    // are read from the event log folder instead.
                    Assert.Null(ds.Tables["Logs"]);

                    // Mono's local event log keeps one file per entry under <dir>/Application/<source>/.
                    string log = "";
                    foreach (string f in Directory.GetFiles(events, "*.log", SearchOption.AllDirectories))
                        log += File.ReadAllText(f);
                    Assert.Contains("Listening on port " + d.Port + ".", log);
                    // The fixture reads the started line from standard output, but that line must
                    // not reach the event log at this level, while the listening line must.
                    Assert.DoesNotContain("The dispatcher has started.", log);
                }
            }
            finally
            {
                if (Directory.Exists(events)) Directory.Delete(events, true);
            }
        }

        [Fact]
        public void IPv6AndCulture()
        {
            using (Dispatcher d = new Dispatcher("NO", 0, "maximumClients=\"100\" useLogging=\"true\" loggingLevel=\"Full\" logType=\"FlatText\" iPVersion=\"IPv6\" culture=\"fr-FR\""))
            {
                // Status is asked over the IPv6 loopback address, so an answer also shows the
                // listener accepts IPv6 connections.
                DataSet ds = DispatcherTests.Status(d.Port, "::1");
                Assert.Equal("IPv6", ds.Tables["Listeners"].Rows[0]["IPVersion"]);
                // fr-FR dates: day first, 24-hour clock.
                Assert.Matches(@"^\d\d/\d\d/\d{4} \d\d:\d\d:\d\d Type=1 Listening on port", ds.Tables["Logs"].Rows[0][0].ToString());
            }
        }

        [Fact]
        public void StatusWithLoggingOff()
        {
            using (Dispatcher d = new Dispatcher("NO", 0, "useLogging=\"false\""))
            {
                DataSet ds = DispatcherTests.Status(d.Port);
                // With logging off, the Logs table exists but is empty.
                Assert.Equal(false, ds.Tables["Listeners"].Rows[0]["UseLog"]);
                Assert.Equal(0, ds.Tables["Logs"].Rows.Count);
                // The dispatcher's folder, a copy because settings were given, holds no log files.
                Assert.Empty(Directory.GetFiles(d.Dir, "*.log"));
            }
        }
    }
}
