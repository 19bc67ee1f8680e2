/*
 * Calls each service operation through sessions that the shared fixture opens once per contract.
 * Each test creates rows under keys unique to this run and deletes them afterwards. Insert records
 * its key before calling, so Dispose deletes that key through DeleteRow even when the insert
 * fails. A successful call leaves ReturnedStatus blank after trimming, and a missing key gives
 * INF. The last test starts a second service program from a copy of the build folder without
 * TUTORIALWIN.dll, so that a runtime failure reaches the client as a typed fault.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using Xunit;
using Client = BlobWCFClient.PlexBlob;
using Svc = BlobWCFService_DataContracts;

namespace BlobWCF.Tests
{
    /// <summary>
    /// Every operation over netTcpBinding against the running service program: SingleFetch,
    /// InsertRow and UpdateRow through 004's client types, the others through 005's contract.
    /// </summary>
    public class BlobWCFServiceTests : IClassFixture<ServiceHostFixture>, IDisposable
    {
        // Keys are 10 characters: W, a random run prefix, a tag of up to 3.
        static readonly string Run = Guid.NewGuid().ToString("N").Substring(0, 6);
        readonly ServiceHostFixture host;
        readonly Client.IBlobWCFService client;
        readonly BlobWCFServiceService.IBlobWCFService service;
        readonly List<string> inserted = new List<string>();

        public BlobWCFServiceTests(ServiceHostFixture host)
        {
            this.host = host;
            client = host.Session<Client.IBlobWCFService>();
            service = host.Session<BlobWCFServiceService.IBlobWCFService>();
        }

        // Removes the test's rows; the fixture ends the sessions.
        public void Dispose()
        {
            // DeleteRow's results are not checked, so a key already removed, as in
            // DeleteRow_RemovesTheRow, does not fail the cleanup.
            foreach (string key in inserted)
                service.DeleteRow(new Svc.AA8F_Input { DeleteKey = { AAgA = key } });
        }

        /// <summary>
        /// Example: with Run a1b2c3, Key("UPD") gives Wa1b2c3UPD, 10 characters; a tag longer than
        /// 3 would make the key longer than 10.
        /// </summary>
        static string Key(string tag) { return "W" + Run + tag; }

        Client.AA9F_Output Insert(string key, string text, byte[] blob)
        {
            // The key is recorded before the call, so cleanup covers it even when InsertRow
            // throws.
            inserted.Add(key);
            var input = new Client.AA9F_Input();
            input.InsertData = new Client.AA9F_Input._InsertData { AAgA = key, AAbA = text, AAcA = blob };
            return client.InsertRow(input);
        }

        Client.AA5F_Output Fetch(string key)
        {
            var input = new Client.AA5F_Input();
            input.FetchKey = new Client.AA5F_Input._FetchKey { AAgA = key };
            return client.SingleFetch(input);
        }

        [Fact]
        public void InsertRow_ThenSingleFetch_ReturnsTheRowWithABlobOver16KB()
        {
            // 20000 bytes is more than 16 KB (16384). The fixed seed gives the same bytes on every
            // run.
            var blob = new byte[20000];
            new Random(1).NextBytes(blob);
            var output = Insert(Key("SF"), "fetched", blob);
            Assert.True(output.PlexSystem.CallStatus);
            Assert.Equal("", output.PlexSystem.ReturnedStatus.Trim());
            var row = Fetch(Key("SF"));
            Assert.Equal("", row.PlexSystem.ReturnedStatus.Trim());
            // The returned key is compared after TrimEnd, so trailing spaces in AAgA do not
            // matter.
            Assert.Equal(Key("SF"), row.FetchedData.AAgA.TrimEnd());
            Assert.Equal(blob, row.FetchedData.AAcA);
        }

        [Fact]
        public void SingleFetch_MissingKey_ReportsINFInPlexSystem()
        {
            var output = Fetch(Key("NO"));
            // A missing row still counts as a completed call: CallStatus is true and only
            // ReturnedStatus carries INF.
            Assert.True(output.PlexSystem.CallStatus);
            Assert.Equal("INF", output.PlexSystem.ReturnedStatus.TrimEnd());
        }

        [Fact]
        public void UpdateRow_ChangesTextAndBlob()
        {
            Insert(Key("UPD"), "old", new byte[] { 1 });
            var input = new Client.AAaF_Input();
            input.UpdateKey = new Client.AAaF_Input._UpdateKey { AAgA = Key("UPD") };
            input.UpdateData = new Client.AAaF_Input._UpdateData { AAbA = "new", AAcA = new byte[] { 9, 8 } };
            // Only AAgA picks the row; AAbA and AAcA are replaced, and the fetch below checks both
            // new values.
            Assert.Equal("", client.UpdateRow(input).PlexSystem.ReturnedStatus.Trim());
            var row = Fetch(Key("UPD"));
            Assert.Equal("new", row.FetchedData.AAbA.TrimEnd());
            Assert.Equal(new byte[] { 9, 8 }, row.FetchedData.AAcA);
        }

        [Fact]
        public void CheckRow_FindsAnInsertedRow()
        {
            Insert(Key("CHK"), "checked", new byte[0]);
            var output = service.CheckRow(new Svc.AA4F_Input { CheckKey = { AAgA = Key("CHK") } });
            Assert.Equal("", output.PlexSystem.ReturnedStatus.Trim());
        }

        [Fact]
        public void DeleteRow_RemovesTheRow()
        {
            Insert(Key("DEL"), "deleted", new byte[0]);
            var output = service.DeleteRow(new Svc.AA8F_Input { DeleteKey = { AAgA = Key("DEL") } });
            Assert.Equal("", output.PlexSystem.ReturnedStatus.Trim());
            // After the delete, the same key fetches as missing.
            Assert.Equal("INF", Fetch(Key("DEL")).PlexSystem.ReturnedStatus.TrimEnd());
        }

        // Three 25 KB blobs make a reply over the default 64 KB message size.
        [Fact]
        public void BlockFetch_ReadsRowsInKeyOrderFromThePosition()
        {
            // B0, B1 and B2 differ only in their last character, so they sort in that order. This
            // run's other keys (tags CHK, DEL, F, NO, SF, UPD) sort after B2, because each tag
            // starts with a letter greater than B.
            for (int i = 0; i < 3; i++) Insert(Key("B" + i), "block " + i, new byte[25000]);
            var output = service.BlockFetch(new Svc.AA3F_Input { Position = { AAgA = Key("B0") }, Control = { Position = "Y" } });
            // RowsFetched may exceed 3, since rows after B2 in key order can come back too; only
            // the first three rows are checked.
            Assert.True(output.Control.RowsFetched >= 3);
            for (int i = 0; i < 3; i++) Assert.Equal(Key("B" + i), output.FetchedData[i].AAgA.TrimEnd());
            Assert.Equal(25000, output.FetchedData[2].AAcA.Length);
        }

        // A second service program from a copy of this folder without TUTORIALWIN.dll: the runtime
        // cannot find the function, and the client gets the contract's typed fault.
        [Fact]
        public void RuntimeFailure_ReachesTheClientAsFaultOfPlexRuntimeException()
        {
            string dir = Path.Combine(Path.GetTempPath(), "BlobWCF" + Run);
            Directory.CreateDirectory(dir);
            try
            {
                foreach (string f in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
                    if (Path.GetFileName(f) != "TUTORIALWIN.dll") File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
                string config = Path.Combine(dir, "BlobWCFServiceService.exe.config");
                // The copy's configuration gets the fixture's port plus one, so both programs can
                // listen at once. Example: localhost:8000 becomes localhost:8001 wherever that
                // authority appears in the file.
                File.WriteAllText(config, File.ReadAllText(config).Replace(host.Address.Authority, host.Address.Host + ":" + (host.Address.Port + 1)));
                // This fixture reads the rewritten configuration in the copy, so its Address
                // already has the new port.
                using (var broken = new ServiceHostFixture(dir))
                {
                    var c = broken.Open<Client.IBlobWCFService>();
                    var input = new Client.AA5F_Input();
                    input.FetchKey = new Client.AA5F_Input._FetchKey { AAgA = Key("F") };
                    var fault = Assert.Throws<FaultException<Client.PlexRuntimeException>>(() => c.SingleFetch(input));
                    Assert.False(fault.Detail.CallStatus);
                    // The fault detail carries CallStatus false and a message naming the function
                    // the runtime could not find.
                    Assert.Contains("TUTORIALWIN.AA5F", fault.Detail.Message);
                    ((ICommunicationObject)c).Abort();
                }
            }
            finally { Directory.Delete(dir, true); }
        }
    }
}
