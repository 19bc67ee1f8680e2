using System.IO;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace ObRun.Tests
{
    /// <summary>A Windows C client played on the socket: 'C', version and encoding handshake (ObClientType),
    /// then fixed-width space-padded fields each followed by a separator byte (ObSocketStreamWINC).</summary>
    public class DispatcherWincTests
    {
        static void Fld(Stream s, string v, int width)
        {
            byte[] b = Encoding.ASCII.GetBytes(v.PadRight(width));
            s.Write(b, 0, width);
            s.WriteByte(0);
        }

        static byte[] Read(Stream s, int n)
        {
            byte[] b = new byte[n];
            for (int got = 0, r; got < n; got += r)
                if ((r = s.Read(b, got, n - got)) <= 0) throw new EndOfStreamException();
            return b;
        }

        // Field as the WINC block holds it: 2 state bytes, the text zero-filled to the field's length + 1.
        static void Field(MemoryStream m, string v, int length)
        {
            m.WriteByte(0); m.WriteByte(0);
            byte[] b = Encoding.ASCII.GetBytes(v);
            m.Write(b, 0, b.Length);
            m.Write(new byte[length + 1 - b.Length], 0, length + 1 - b.Length);
        }

        [Fact]
        public void CClientCallsFunction()
        {
            using (Dispatcher d = new Dispatcher())
            using (TcpClient c = new TcpClient("127.0.0.1", d.Port))
            {
                NetworkStream s = c.GetStream();
                s.ReadTimeout = 10000;
                s.WriteByte((byte)'C');
                Assert.Equal(0, s.ReadByte());
                Fld(s, "v2610000", 8);
                Assert.Equal(0, s.ReadByte());
                byte[] enc = Encoding.ASCII.GetBytes("utf-8".PadRight(30));
                s.Write(enc, 0, 30);
                Assert.Equal(0, s.ReadByte());

                Fld(s, "Open", 9); Fld(s, "Default", 32); Fld(s, "tester", 255);
                Assert.Equal(0, s.ReadByte());

                string fn = "TUTORIALWIN.AAeF";
                Fld(s, "Call", 9); Fld(s, "Default", 32); Fld(s, fn.Length.ToString(), 9);
                s.Write(Encoding.ASCII.GetBytes(fn), 0, fn.Length);

                // AAeF_ObIn: AAbA char 25, AAfA char 1, AAgA char 10, after the 2-byte status and the 8-byte returning status.
                MemoryStream block = new MemoryStream();
                block.Write(new byte[10], 0, 10);
                Field(block, "blob.txt", 25); Field(block, "0", 1); Field(block, "KEY1", 10);
                Fld(s, block.Length.ToString(), 9);
                s.Write(block.ToArray(), 0, (int)block.Length);

                byte[] reply = Read(s, (int)block.Length);
                System.Console.WriteLine(System.BitConverter.ToString(reply));
                Assert.Equal(block.ToArray(), reply);
                Fld(s, "Close", 9);
                Assert.Equal(0, s.Read(new byte[1], 0, 1));
            }
        }
    }
}
