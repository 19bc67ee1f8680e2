using System;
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
    public class BlobWCFServiceTests : IClassFixture<ServiceHostFixture>
    {
        // Keys are 10 characters; a random run prefix keeps rows of earlier runs out of the way.
        static readonly string Run = Guid.NewGuid().ToString("N").Substring(0, 6);
        readonly Client.IBlobWCFService client;
        readonly BlobWCFServiceService.IBlobWCFService service;

        public BlobWCFServiceTests(ServiceHostFixture host)
        {
            client = host.Open<Client.IBlobWCFService>();
            service = host.Open<BlobWCFServiceService.IBlobWCFService>();
        }

        static string Key(string tag) { return "W" + Run + tag; }

        Client.AA9F_Output Insert(string key, string text, byte[] blob)
        {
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
        public void InsertRow_StoresTheRow()
        {
            Assert.True(Insert(Key("INS"), "inserted", new byte[] { 1, 2, 3 }).PlexSystem.CallStatus);
            Assert.Equal("inserted", Fetch(Key("INS")).FetchedData.AAbA.TrimEnd());
        }

        [Fact]
        public void SingleFetch_ReturnsTheRowWithABlobOver16KB()
        {
            var blob = new byte[20000];
            new Random(1).NextBytes(blob);
            Insert(Key("SF"), "fetched", blob);
            var row = Fetch(Key("SF"));
            Assert.True(row.PlexSystem.CallStatus);
            Assert.Equal(blob, row.FetchedData.AAcA);
        }

        [Fact]
        public void SingleFetch_MissingKey_ReportsINFInPlexSystem()
        {
            var output = Fetch(Key("NONE"));
            Assert.Equal("INF", output.PlexSystem.ReturnedStatus.TrimEnd());
        }

        [Fact]
        public void UpdateRow_ChangesTextAndBlob()
        {
            Insert(Key("UPD"), "old", new byte[] { 1 });
            var input = new Client.AAaF_Input();
            input.UpdateKey = new Client.AAaF_Input._UpdateKey { AAgA = Key("UPD") };
            input.UpdateData = new Client.AAaF_Input._UpdateData { AAbA = "new", AAcA = new byte[] { 9, 8 } };
            Assert.True(client.UpdateRow(input).PlexSystem.CallStatus);
            var row = Fetch(Key("UPD"));
            Assert.Equal("new", row.FetchedData.AAbA.TrimEnd());
            Assert.Equal(new byte[] { 9, 8 }, row.FetchedData.AAcA);
        }

        [Fact]
        public void CheckRow_FindsAnInsertedRow()
        {
            Insert(Key("CHK"), "checked", new byte[0]);
            var output = service.CheckRow(new Svc.AA4F_Input { CheckKey = { AAgA = Key("CHK") } });
            Assert.True(output.PlexSystem.CallStatus);
        }

        [Fact]
        public void DeleteRow_RemovesTheRow()
        {
            Insert(Key("DEL"), "deleted", new byte[0]);
            var output = service.DeleteRow(new Svc.AA8F_Input { DeleteKey = { AAgA = Key("DEL") } });
            Assert.True(output.PlexSystem.CallStatus);
            Assert.Equal("INF", Fetch(Key("DEL")).PlexSystem.ReturnedStatus.TrimEnd());
        }

        [Fact]
        public void BlockFetch_ReadsRowsInKeyOrderFromThePosition()
        {
            for (int i = 0; i < 3; i++) Insert(Key("B" + i), "block " + i, new byte[1000]);
            var input = new Svc.AA3F_Input { Position = { AAgA = Key("B0") }, Control = { Position = "Y", RowsFetched = 64 } };
            var output = service.BlockFetch(input);
            Assert.True(output.PlexSystem.CallStatus);
            for (int i = 0; i < 3; i++) Assert.Equal(Key("B" + i), output.FetchedData[i].AAgA.TrimEnd());
        }

        [Fact]
        public void RuntimeFailure_ReachesTheClientAsFaultOfPlexRuntimeException()
        {
            Insert(Key("DUP"), "first", new byte[0]);
            var fault = Assert.Throws<FaultException<Client.PlexRuntimeException>>(() => Insert(Key("DUP"), "again", new byte[0]));
            Assert.False(fault.Detail.CallStatus);
        }
    }
}
