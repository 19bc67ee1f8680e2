/*
 * Calls the TUTORIALWIN functions in the test process and checks each through its Returned status.
 * That status is blank on success, INF when no row has the key, IEX when the key exists, ERR for a
 * stale original, and EOV at the end of a block fetch. Insert, Fetch and Check fill a function's
 * single input row and call it through ObUserApi. BlockFetch keeps one ObApplicationService so a
 * second call can go on from where the first stopped. xUnit makes a new instance for each test, so
 * the constructor and Dispose run around every test and clear the keys starting with IP.
 */
using System;
using System.Data;
using System.IO;
using Npgsql;
using ObRun.ObMain;
using ObRun.ObUtils;
using Xunit;

namespace ObRun.Tests
{
    /// <summary>
    /// The TUTORIALWIN functions called in process through ObUserApi (and ObApplicationService)
    /// against the database the shipped schema makes (TUTORIALWIN/db). Each test makes and
    /// removes its own rows, with keys that start with "IP".
    /// </summary>
    [Collection("InProcess")]
    public class InProcessTests : IDisposable
    {
        // For the tests' own set-up and clean-up only; the functions reach the database through
        // TUTORIALWIN.udl.
        const string Db = "Host=127.0.0.1;Database=tutorialwin;Username=plex;Password=plex";

        public InProcessTests()
        {
            // Resets the current directory to the test binaries' folder, since other tests in the
            // process change it.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // The pattern IP% matches every key that starts with IP, including rows left by an
            // earlier failed run.
            Sql("DELETE FROM aa1t WHERE aaga LIKE $1", "IP%");
        }

        public void Dispose()
        {
            Sql("DELETE FROM aa1t WHERE aaga LIKE $1", "IP%");
        }

        // Runs one statement with positional ($n) values; the dispatcher tests use it too.
        internal static void Sql(string sql, params object[] values)
        {
            // Each statement opens and disposes its own connection, so nothing carries over
            // between calls.
            using (NpgsqlConnection c = new NpgsqlConnection(Db))
            {
                c.Open();
                using (NpgsqlCommand cmd = new NpgsqlCommand(sql, c))
                {
                    // The parameters have no names; Npgsql binds them in order to $1, $2 and so
                    // on.
                    foreach (object v in values) cmd.Parameters.Add(new NpgsqlParameter { Value = v });
                    cmd.ExecuteNonQuery();
                }
            }
        }

        static DataSet Input(string fn)
        {
            return ObUserApi.getInputParmDataSet("TUTORIALWIN." + fn);
        }

        static string Status(DataSet r)
        {
            // Trimmed, so a blank status compares as "" and a code as "INF".
            return ((string)r.Tables["PlexSystem"].Rows[0]["Returned"]).Trim();
        }

        static DataSet Insert(string key, string name, byte[] blob)
        {
            DataSet ds = Input("AA9F");
            DataRow r = ds.Tables["InAA9F_InsertData"].Rows[0];
            r["AAgA"] = key; r["AAbA"] = name; r["AAcA"] = blob;
            return ObUserApi.callFunction(ds, false);
        }

        static DataSet Fetch(string key)
        {
            DataSet ds = Input("AA5F");
            ds.Tables["InAA5F_FetchKey"].Rows[0]["AAgA"] = key;
            return ObUserApi.callFunction(ds, false);
        }

        static DataSet Check(string key)
        {
            DataSet ds = Input("AA4F");
            ds.Tables["InAA4F_CheckKey"].Rows[0]["AAgA"] = key;
            return ObUserApi.callFunction(ds, false);
        }

        [Fact]
        public void InsertRowThenKeyExists()
        {
            DataSet r = Insert("IP1", "one.bin", new byte[] { 1, 2, 3 });
            Assert.Equal("", Status(r));
            Assert.True((bool)r.Tables["PlexSystem"].Rows[0]["FunctionCall"]);
            // A second insert with the same key gets IEX and leaves the first row as it was, so
            // the fetch still reads one.bin.
            Assert.Equal("IEX", Status(Insert("IP1", "other.bin", new byte[] { 9 })));
            DataRow f = Fetch("IP1").Tables["OutAA5F_FetchedData"].Rows[0];
            Assert.Equal("one.bin", ((string)f["AAbA"]).Trim());
        }

        [Fact]
        public void SingleFetchReturnsRowOrINF()
        {
            Insert("IP2", "two.bin", new byte[] { 4, 5 });
            DataSet r = Fetch("IP2");
            Assert.Equal("", Status(r));
            DataRow f = r.Tables["OutAA5F_FetchedData"].Rows[0];
            Assert.Equal("IP2", ((string)f["AAgA"]).Trim());
            Assert.Equal("two.bin", ((string)f["AAbA"]).Trim());
            Assert.Equal(new byte[] { 4, 5 }, (byte[])f["AAcA"]);
            Assert.Equal("INF", Status(Fetch("IPnone")));
        }

        [Fact]
        public void CheckRowFindsKeyOrINF()
        {
            Insert("IP3", "three.bin", new byte[] { 3 });
            Assert.Equal("", Status(Check("IP3")));
            Assert.Equal("INF", Status(Check("IPnone")));
        }

        [Fact]
        public void UpdateRowWritesOrINF()
        {
            Insert("IP4", "four.bin", new byte[] { 4 });
            DataSet ds = Input("AAaF");
            ds.Tables["InAAaF_UpdateKey"].Rows[0]["AAgA"] = "IP4";
            ds.Tables["InAAaF_UpdateData"].Rows[0]["AAbA"] = "four2.bin";
            ds.Tables["InAAaF_UpdateData"].Rows[0]["AAcA"] = new byte[] { 40, 41 };
            Assert.Equal("", Status(ObUserApi.callFunction(ds, false)));
            DataRow f = Fetch("IP4").Tables["OutAA5F_FetchedData"].Rows[0];
            Assert.Equal("four2.bin", ((string)f["AAbA"]).Trim());
            Assert.Equal(new byte[] { 40, 41 }, (byte[])f["AAcA"]);

            // The same DataSet is reused with only the key changed, so this call updates a missing
            // key and gets INF.
            ds.Tables["InAAaF_UpdateKey"].Rows[0]["AAgA"] = "IPnone";
            Assert.Equal("INF", Status(ObUserApi.callFunction(ds, false)));
        }

        /// <summary>
        /// Fills AA7F's three input groups: the key, the row as the caller last read it, and the
        /// new values. The tests expect ERR when the stored row differs from the original.
        /// </summary>
        static DataSet CheckedUpdate(string key, string origName, byte[] origBlob, string name, byte[] blob)
        {
            DataSet ds = Input("AA7F");
            ds.Tables["InAA7F_UpdateKey"].Rows[0]["AAgA"] = key;
            DataRow o = ds.Tables["InAA7F_Original"].Rows[0];
            o["AAgA"] = key; o["AAbA"] = origName; o["AAcA"] = origBlob;
            ds.Tables["InAA7F_UpdateData"].Rows[0]["AAbA"] = name;
            ds.Tables["InAA7F_UpdateData"].Rows[0]["AAcA"] = blob;
            return ObUserApi.callFunction(ds, false);
        }

        [Fact]
        public void CheckedUpdateComparesOriginal()
        {
            Insert("IP5", "five.bin", new byte[] { 5, 5 });
            Assert.Equal("", Status(CheckedUpdate("IP5", "five.bin", new byte[] { 5, 5 }, "five2.bin", new byte[] { 6 })));
            Assert.Equal("five2.bin", ((string)Fetch("IP5").Tables["OutAA5F_FetchedData"].Rows[0]["AAbA"]).Trim());
        }

        [Fact]
        public void CheckedUpdateRefusesStaleOriginal()
        {
            Insert("IP6", "six.bin", new byte[] { 6, 6 });
            // Same name, other content: the stored row changed since it was read.
            Assert.Equal("ERR", Status(CheckedUpdate("IP6", "six.bin", new byte[] { 6, 7 }, "six2.bin", new byte[] { 1 })));
            // After ERR the row keeps its old name, so nothing was written.
            Assert.Equal("six.bin", ((string)Fetch("IP6").Tables["OutAA5F_FetchedData"].Rows[0]["AAbA"]).Trim());
        }

        [Fact]
        public void DeleteRowRemovesOrINF()
        {
            Insert("IP7", "seven.bin", new byte[] { 7 });
            DataSet ds = Input("AA8F");
            ds.Tables["InAA8F_DeleteKey"].Rows[0]["AAgA"] = "IP7";
            DataSet r = ObUserApi.callFunction(ds, false);
            Assert.Equal("", Status(r));
            // The input key comes back unchanged in the result.
            Assert.Equal("IP7", ((string)r.Tables["InAA8F_DeleteKey"].Rows[0]["AAgA"]).Trim());
            Assert.Equal("INF", Status(Check("IP7")));
            // Deleting the same key again gives INF.
            Assert.Equal("INF", Status(ObUserApi.callFunction(ds, false)));
        }

        static DataSet BlockFetch(ObApplicationService app, string from, string reposition)
        {
            // Both calls of a test go through the same ObApplicationService and its call manager,
            // which keeps the cursor between them.
            DataSet ds = app.getInputParmDataSet("TUTORIALWIN.AA3F", "Default", "C#", "");
            ds.Tables["InAA3F_Position"].Rows[0]["AAgA"] = from;
            ds.Tables["InAA3F_Control"].Rows[0]["S5trh2n"] = reposition;
            return app.M_ObCallMgr.obCallFunction(ds);
        }

        [Fact]
        public void BlockFetchPagesThroughToEOV()
        {
            // This makes 70 keys, IP800 to IP869. The "00" format keeps them the same length, so
            // their text order is their number order.
            for (int i = 0; i < 70; i++) Insert("IP8" + i.ToString("00"), "b" + i, new byte[] { (byte)i });
            ObApplicationService app = new ObApplicationService();
            try
            {
                // Starting at IP805 with "Y", the first block holds 64 rows, IP805 to IP868 (805 +
                // 63 = 868), and S5trh30 reports that count.
                DataSet r = BlockFetch(app, "IP805", "Y");
                Assert.Equal(64L, (long)r.Tables["InAA3F_Control"].Rows[0]["S5trh30"]);
                DataTable rows = r.Tables["OutAA3F_FetchedData"];
                Assert.Equal("IP805", ((string)rows.Rows[0]["AAgA"]).Trim());
                Assert.Equal("IP868", ((string)rows.Rows[63]["AAgA"]).Trim());
                // Without reposition the open cursor goes on after IP868.
                r = BlockFetch(app, "", "N");
                Assert.Equal("EOV", Status(r));
                long n = (long)r.Tables["InAA3F_Control"].Rows[0]["S5trh30"];
                Assert.Equal("IP869", ((string)r.Tables["OutAA3F_FetchedData"].Rows[0]["AAgA"]).Trim());
                // The second block starts at IP869 and ends with EOV. Its count is only required
                // to be at least 1.
                Assert.True(n >= 1);
            }
            finally { app.clearReferences(); }
        }

        [Fact]
        public void StringArrayCallReachesFunction()
        {
            Insert("IP9", "nine.bin", new byte[] { 9 });
            // The string-array form takes the input fields as text and returns the output fields
            // as text, with the status first.
            string[] r = ObUserApi.callFunction("TUTORIALWIN.AA4F", "Default", new[] { "IP9" }, "Default", false);
            Assert.Equal("", r[0].Trim());
            r = ObUserApi.callFunction("TUTORIALWIN.AA4F", "Default", new[] { "IPnone" }, "Default", false);
            Assert.Equal("INF", r[0].Trim());
            // A blob comes back as Base64 text.
            r = ObUserApi.callFunction("TUTORIALWIN.AA5F", "Default", new[] { "IP9" }, "Default", false);
            // The blob is the last element: byte 9 in Base64 is "CQ==" (bits 000010 and 01 padded
            // to 010000 give C and Q, then two padding signs).
            Assert.Equal("CQ==", r[r.Length - 1]);
        }

        [Fact]
        public void DatabaseCallRunsStoredProcedure()
        {
            // The procedures exist only for this test and are dropped in the outer finally, even
            // when an assertion fails.
            Sql("CREATE OR REPLACE PROCEDURE ip_fetch(k CHAR(10), INOUT g CHAR(10), INOUT b CHAR(25), INOUT c BYTEA) " +
                "LANGUAGE sql AS $$ SELECT aaga, aaba, aaca FROM aa1t WHERE aaga = k $$");
            // AAaF's input fields are dual, so they are INOUT as well.
            Sql("CREATE OR REPLACE PROCEDURE ip_update(INOUT b CHAR(25), INOUT c BYTEA, INOUT k CHAR(10), INOUT g CHAR(10), " +
                "INOUT n CHAR(25), INOUT o BYTEA) LANGUAGE sql AS $$ UPDATE aa1t SET aaba = b, aaca = c WHERE aaga = k; " +
                "SELECT b, c, k, aaga, aaba, aaca FROM aa1t WHERE aaga = k $$");
            try
            {
                Insert("IP10", "ten.bin", new byte[] { 10, 11 });
                ObApplicationUser app = new ObApplicationUser();
                try
                {
                    ObFunction fnc = app.M_ObCallMgr.getFunction("TUTORIALWIN.AA4F_ObFnc");
                    // AA4F's input is paired with AA5F's output so the row the procedure returns
                    // through its INOUT values has fields to land in. The call names the procedure
                    // ("ip_fetch_ObFnc") and the "Database" location.
                    ObVariableGroupX input = new TUTORIALWIN.AA4F_ObIn(app), output = new TUTORIALWIN.AA5F_ObOut(app);
                    input.getVariable("AA4F_CheckKey").getAsObCharFldField("AAgA").Value = "IP10";
                    app.M_ObCallMgr.obCallFunctionx(fnc, input, output, "ip_fetch_ObFnc", "Database", "", "");
                    ObVariableX row = output.getVariable("AA5F_FetchedData");
                    Assert.Equal("ten.bin", row.getAsObCharFldField("AAbA").Value.Trim());
                    Assert.Equal(new byte[] { 10, 11 }, row.getAsObBlobFldField("AAcA").Value);

                    // An input group of two variables (AAaF: UpdateData, then UpdateKey) binds the
                    // fields of both, in order.
                    input = new TUTORIALWIN.AAaF_ObIn(app);
                    input.getVariable("AAaF_UpdateData").getAsObCharFldField("AAbA").Value = "twelve.bin";
                    input.getVariable("AAaF_UpdateData").getAsObBlobFldField("AAcA").Value = new byte[] { 12 };
                    input.getVariable("AAaF_UpdateKey").getAsObCharFldField("AAgA").Value = "IP10";
                    app.M_ObCallMgr.obCallFunctionx(fnc, input, output, "ip_update_ObFnc", "Database", "", "");
                    // The same output object is read again. Its row now holds the values ip_update
                    // selected back after updating.
                    Assert.Equal("twelve.bin", row.getAsObCharFldField("AAbA").Value.Trim());
                    Assert.Equal(new byte[] { 12 }, row.getAsObBlobFldField("AAcA").Value);
                }
                finally { app.clearReferences(); }
            }
            finally { Sql("DROP PROCEDURE IF EXISTS ip_fetch"); Sql("DROP PROCEDURE IF EXISTS ip_update"); }
        }

        [Fact]
        public void TestBlobServerRoundTripsAFile()
        {
            // Under Mono without MONO_IOMAP the Windows folders are relative folders whose names
            // hold the backslashes.
            string blobs = "C:\\_PlexBlob\\Resource\\Blobs\\", outDir = "C:\\_PlexBlob\\Resource\\OutPutByPlex.NET\\";
            // Both folders must exist before the call, and the source file is written into the
            // Blobs folder.
            Directory.CreateDirectory(blobs);
            Directory.CreateDirectory(outDir);
            File.WriteAllBytes(Path.Combine(blobs, "ip.bin"), new byte[] { 1, 2, 3, 4 });
            DataSet ds = Input("AAeF");
            DataRow r = ds.Tables["InAAeF_Input"].Rows[0];
            // AAfA picks the action, as the checks show: "1" stores ip.bin as IP11's blob. After
            // the file changes, "2" then "4" leave the new bytes in the output folder, and "3"
            // removes the row.
            r["AAgA"] = "IP11"; r["AAbA"] = "ip.bin"; r["AAfA"] = "1";
            Assert.True((bool)ObUserApi.callFunction(ds, false).Tables["PlexSystem"].Rows[0]["FunctionCall"]);
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, (byte[])Fetch("IP11").Tables["OutAA5F_FetchedData"].Rows[0]["AAcA"]);

            File.WriteAllBytes(Path.Combine(blobs, "ip.bin"), new byte[] { 5, 6 });
            r["AAfA"] = "2";
            ObUserApi.callFunction(ds, false);
            r["AAfA"] = "4";
            ObUserApi.callFunction(ds, false);
            Assert.Equal(new byte[] { 5, 6 }, File.ReadAllBytes(Path.Combine(outDir, "ip.bin")));

            r["AAfA"] = "3";
            ObUserApi.callFunction(ds, false);
            Assert.Equal("INF", Status(Check("IP11")));
            // The files are deleted only when every check passes; the folders are kept.
            File.Delete(Path.Combine(blobs, "ip.bin"));
            File.Delete(Path.Combine(outDir, "ip.bin"));
        }

        [Fact]
        public void PublicDataSetHelpers()
        {
            DataSet g = ObUserApi.getObVariableGroupXAsDataSet("TUTORIALWIN.AA5F_ObIn");
            Assert.NotNull(g.Tables["InAA5F_FetchKey"]);
            DataSet ds = ObUserApi.getInputParmDataSet("TUTORIALWIN.AA4F", "Default", "C#", "");
            // The first table's first row carries the environment that was passed in.
            Assert.Equal("Default", ds.Tables[0].Rows[0]["Environment"]);
            DataSet o = ObUserApi.getObFncParameterAsDataSet(new TUTORIALWIN.AA5F_ObIn(), new TUTORIALWIN.AA5F_ObOut());
            Assert.NotNull(o.Tables["OutAA5F_FetchedData"]);
            // execProcess gives true for a program that runs and false when the program does not
            // exist.
            Assert.True(ObUserApi.execProcess("true", "", false));
            Assert.False(ObUserApi.execProcess("/nonexistent/program", "", false));
        }
    }
}
