using System.IO;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace ObRun.Tests
{
    /// <summary>
    /// Java and Windows C clients played on a socket against a dispatcher in another process, written
    /// from the dispatcher's reading and writing code: ObSocketStreamJava and ObVariableGroupX's Java
    /// reader/writer (int32 length + UTF-8 strings, a state byte before each field), ObClientType and
    /// ObSocketStreamWINC (version/encoding handshake, fixed-width fields and blocks).
    /// </summary>
    [Collection("Dispatcher")]
    public class DispatcherClientTests
    {
        static void Str(BinaryWriter w, string s) { byte[] b = Encoding.UTF8.GetBytes(s); w.Write(b.Length); w.Write(b); }
        static string Str(BinaryReader r) { return Encoding.UTF8.GetString(r.ReadBytes(r.ReadInt32())); }

        static BinaryReader JavaOpen(TcpClient c, out BinaryWriter w)
        {
            NetworkStream s = c.GetStream();
            s.ReadTimeout = 10000;
            w = new BinaryWriter(s);
            BinaryReader r = new BinaryReader(s);
            w.Write((byte)'J');
            Str(w, "Open     "); Str(w, "Default"); Str(w, "javauser");
            Assert.Equal("Open     ", Str(r));
            Assert.Equal("Default", Str(r));
            Assert.Equal("javauser", Str(r));
            return r;
        }

        [Fact]
        public void JavaClientCallsFunction()
        {
            byte[] blob = { 9, 8, 7, 0, 255 };
            InProcessTests.Sql("DELETE FROM aa1t WHERE aaga = $1", "DJ1");
            InProcessTests.Sql("INSERT INTO aa1t (aaga, aaba, aaca) VALUES ($1, $2, $3)", "DJ1", "java.bin", blob);
            using (Dispatcher d = new Dispatcher())
            using (TcpClient c = new TcpClient("127.0.0.1", d.Port))
            {
                BinaryWriter w;
                BinaryReader r = JavaOpen(c, out w);
                Str(w, "Call     "); Str(w, "Default"); Str(w, "TUTORIALWIN.AA5F_ObFnc");
                Assert.Equal("Call     ", Str(r)); Assert.Equal("Default", Str(r)); Assert.Equal("TUTORIALWIN.AA5F_ObFnc", Str(r));
                Str(w, "IN_PARM");
                w.Write((byte)0); Str(w, "DJ1");

                // Echo of the call once more, then the returning status, the input and the output fields.
                Assert.Equal("Call     ", Str(r)); Str(r); Str(r);
                Assert.Equal("OUT_PARM", Str(r));
                Assert.Equal("", Str(r).Trim());
                Assert.Equal(0, r.ReadByte()); Assert.Equal("DJ1", Str(r));
                Assert.Equal(0, r.ReadByte()); Assert.Equal("DJ1", Str(r));
                Assert.Equal(0, r.ReadByte()); Assert.Equal("java.bin", Str(r).Trim());
                Assert.Equal(0, r.ReadByte()); Assert.Equal(blob, r.ReadBytes(r.ReadInt32()));

                Str(w, "Close    ");
                Assert.Equal("Close    ", Str(r));
            }
            InProcessTests.Sql("DELETE FROM aa1t WHERE aaga = $1", "DJ1");
        }

        [Fact]
        public void JavaClientUnknownFunctionGetsRemoteException()
        {
            using (Dispatcher d = new Dispatcher())
            using (TcpClient c = new TcpClient("127.0.0.1", d.Port))
            {
                BinaryWriter w;
                BinaryReader r = JavaOpen(c, out w);
                Str(w, "Call     "); Str(w, "Default"); Str(w, "TUTORIALWIN.NOSUCH_ObFnc");
                Assert.Equal("RMTEXCEPT", Str(r));
                Assert.Contains("TUTORIALWIN.NOSUCH_ObFnc", Str(r));
            }
        }

        static void Fld(Stream s, string v, int width)
        {
            s.Write(Encoding.ASCII.GetBytes(v.PadRight(width)), 0, width);
            s.WriteByte(0);
        }

        // The handshake (ObClientType): 'C', the version, the encoding name; then the open.
        static NetworkStream COpen(TcpClient c)
        {
            NetworkStream s = c.GetStream();
            s.ReadTimeout = 10000;
            s.WriteByte((byte)'C');
            Assert.Equal(0, s.ReadByte());
            Fld(s, "v2610000", 8);
            Assert.Equal(0, s.ReadByte());
            s.Write(Encoding.ASCII.GetBytes("utf-8".PadRight(30)), 0, 30);
            Assert.Equal(0, s.ReadByte());
            Fld(s, "Open", 9); Fld(s, "Default", 32); Fld(s, "cuser", 255);
            Assert.Equal(0, s.ReadByte());
            return s;
        }

        // firstPacket below 9 sends the Call header in two packets, 200 ms apart.
        static void CCall(NetworkStream s, string fn, byte[] block, int firstPacket = 9)
        {
            byte[] call = Encoding.ASCII.GetBytes("Call".PadRight(9));
            s.Write(call, 0, firstPacket);
            if (firstPacket < call.Length)
            {
                System.Threading.Thread.Sleep(200);
                s.Write(call, firstPacket, call.Length - firstPacket);
            }
            s.WriteByte(0);
            Fld(s, "Default", 32); Fld(s, fn.Length.ToString(), 9);
            s.Write(Encoding.ASCII.GetBytes(fn), 0, fn.Length);
            Fld(s, block.Length.ToString(), 9);
            s.Write(block, 0, block.Length);
        }

        [Fact]
        public void CClientCallsFunction()
        {
            InProcessTests.Sql("DELETE FROM aa1t WHERE aaga = $1", "DC1");
            using (Dispatcher d = new Dispatcher())
            using (TcpClient c = new TcpClient("127.0.0.1", d.Port))
            {
                NetworkStream s = COpen(c);
                // The block: 2 status bytes, the returning status (7 + 1), then AAgA (char 10) as
                // 2 state bytes and 11 zero-filled bytes.
                byte[] block = new byte[10 + 2 + 11];
                Encoding.ASCII.GetBytes("DC1").CopyTo(block, 12);
                foreach (int firstPacket in new[] { 9, 2 })
                {
                    CCall(s, "TUTORIALWIN.AA4F", block, firstPacket);

                    byte[] reply = new byte[block.Length];
                    for (int got = 0, n; got < reply.Length; got += n)
                        Assert.True((n = s.Read(reply, got, reply.Length - got)) > 0);
                    // CheckRow found no row: its status INF comes back, the key as sent.
                    Assert.Equal("INF", Encoding.ASCII.GetString(reply, 2, 8).TrimEnd('\0', ' '));
                    Assert.Equal("DC1", Encoding.ASCII.GetString(reply, 12, 11).TrimEnd('\0'));
                }

                Fld(s, "Close", 9);
                Assert.Equal(0, s.Read(new byte[1], 0, 1));
            }
        }

        [Fact]
        public void CClientUnknownFunctionLeavesHandlerServing()
        {
            // With one handler, the next client is served only if the failed call's handler goes back to waiting.
            using (Dispatcher d = new Dispatcher("NO", 0, "maximumClients=\"1\""))
            {
                using (TcpClient c = new TcpClient("127.0.0.1", d.Port))
                {
                    NetworkStream s = COpen(c);
                    CCall(s, "TUTORIALWIN.NOSUCH", new byte[23]);
                    Assert.Equal(0, s.Read(new byte[1], 0, 1));
                }
                // The handler wakes on a pulse that must find it waiting again.
                System.Threading.Thread.Sleep(500);
                using (TcpClient c = new TcpClient("127.0.0.1", d.Port))
                    COpen(c);
            }
        }
    }
}
