// Stand-in for the IBM i (AS/400) host server that the runtime calls for a location whose protocol
// is AS400TCPIP (ObCallRemoteAS400 -> ObConversationAS400, ObSocketStreamAS400, ObEBCDICEncoding).
// The real host is an outside system that cannot be had here. This one speaks the client's
// single-port wire:
//   server: 0x00 (single port)
//   client: sign-on block of 700 bytes in CP037: 10 blanks, version(4), "40000", user(10),
//           packed password (640 hex digits: 160 packed bytes, then 160 offsets; offsets[0] is the
//           length, offsets[1..n] the positions of the password's EBCDIC bytes), "\0\0", job description(29)
//   server: 0x00 0x00, or an error text in EBCDIC ending 0x00 (then the connection ends)
//   per call: a 76-byte header (program, library, operation, lengths, user, job description, version,
//           input length at 72) then the input block: big-endian ints 1, n, n pairs (size, offset)
//           for the 7-byte status, the input variables and the output variables; then the status
//           and the input variables in EBCDIC. Output variables are those placed past the input block.
//   server: 0x00 + header + status + input + output, or a non-zero byte, then an error text ending 0x00.
// Programs it runs:
//   AA5F  in: key (10)  out: key (10), description (25), data (1024, hex: no text form)
//         out = the key upper-cased, the key reversed, EBCDIC zeros; a blank key fails (CPF9898).
// The sign-on is checked against its own user and password (settings), packing the password with
// the client's offsets and comparing; others are refused with CPF2204 / CPF22E2.
// Usage: mono AS400Server.exe [port] [user] [password] [encoding]   (defaults in AS400Server.exe.config;
// listens on 127.0.0.1)
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace AS400Server
{
    public static class Server
    {
        static readonly Encoding Cp037 = Encoding.GetEncoding("IBM037");

        public static void Main(string[] args)
        {
            Func<int, string, string> arg = (i, key) => args.Length > i ? args[i] : ConfigurationManager.AppSettings[key];
            TcpListener listener = Start(int.Parse(arg(0, "port")), arg(1, "user"), arg(2, "password"), arg(3, "encoding"));
            Console.WriteLine("IBM i server stand-in listening on " + listener.LocalEndpoint);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Listens on 127.0.0.1:port (0 = any free port); fields are converted with the given EBCDIC code page.</summary>
        public static TcpListener Start(int port, string user, string password, string encoding)
        {
            Encoding ebcdic = Encoding.GetEncoding(encoding);
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = listener.AcceptTcpClient();
                        new Thread(() => Serve(client, user.ToUpperInvariant(), password, ebcdic)) { IsBackground = true }.Start();
                    }
                }
                catch (SocketException) { } // listener stopped
                catch (ObjectDisposedException) { }
            }) { IsBackground = true }.Start();
            return listener;
        }

        static void Serve(TcpClient client, string user, string password, Encoding ebcdic)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    stream.WriteByte(0);
                    byte[] signOnBytes = ReadFully(stream, 700);
                    if (signOnBytes == null)
                        return;
                    string signOn = Cp037.GetString(signOnBytes);
                    string signOnUser = signOn.Substring(19, 10).Trim();
                    string refusal = signOnUser != user ? "CPF2204 User profile " + signOnUser + " not found."
                        : !PasswordMatches(signOn.Substring(29, 640), ebcdic.GetBytes(password)) ? "CPF22E2 Password not correct for user profile " + user + "."
                        : null;
                    Console.WriteLine("Sign-on " + signOnUser + ", job description " + signOn.Substring(671).Trim() + ": " + (refusal == null ? "accepted" : "refused"));
                    if (refusal != null)
                    {
                        SendError(stream, ebcdic, refusal);
                        return;
                    }
                    stream.Write(new byte[] { 0, 0 }, 0, 2);
                    while (true)
                    {
                        byte[] header = ReadFully(stream, 76);
                        if (header == null)
                            return; // the client closed the conversation
                        string program = ebcdic.GetString(header, 0, 10).Trim('\0', ' ');
                        byte[] block = ReadFully(stream, BigEndian(header, 72));
                        try
                        {
                            byte[] reply = Run(program, block, BigEndian(header, 24), ebcdic);
                            stream.WriteByte(0);
                            stream.Write(reply, 0, reply.Length);
                        }
                        catch (InvalidDataException e)
                        {
                            stream.WriteByte(1); // not 0: the client reads an error text next
                            SendError(stream, ebcdic, e.Message);
                        }
                    }
                }
                catch (Exception e) { Console.WriteLine("Connection ended: " + e.Message); }
            }
        }

        /// <summary>Packs the expected password at the client's offsets and compares it with the packed bytes.</summary>
        static bool PasswordMatches(string packed, byte[] expected)
        {
            Func<int, int> hex = i => Convert.ToInt32(packed.Substring(2 * i, 2), 16);
            if (hex(160) != expected.Length)
                return false;
            for (int i = 0; i < expected.Length; i++)
                if (hex(hex(161 + i)) != expected[i])
                    return false;
            return true;
        }

        /// <summary>Runs a program on the parameter block; returns header + status + input + output.</summary>
        static byte[] Run(string program, byte[] block, int replyLength, Encoding ebcdic)
        {
            if (program != "AA5F")
                throw new InvalidDataException("CPF9811 Program " + program + " in library *LIBL not found.");
            int count = BigEndian(block, 4);
            // pair 0 is the status, then the key (in the block), then the fetched data (past it)
            if (count != 3 || BigEndian(block, 16) != 10 || BigEndian(block, 24) != 10 + 25 + 1024)
                throw new InvalidDataException("CPF9898 AA5F: the parameters do not match the program.");
            int keyAt = BigEndian(block, 20), outAt = BigEndian(block, 28);
            string key = ebcdic.GetString(block, keyAt, 10).Trim();
            if (key.Length == 0)
                throw new InvalidDataException("CPF9898 AA5F: the key is blank.");
            char[] reversed = key.ToCharArray();
            Array.Reverse(reversed);

            byte[] reply = new byte[replyLength];
            Array.Copy(block, reply, block.Length);
            ebcdic.GetBytes("       ").CopyTo(reply, BigEndian(block, 12)); // status: blank = done
            ebcdic.GetBytes(key.ToUpperInvariant().PadRight(10)).CopyTo(reply, outAt);
            ebcdic.GetBytes(new string(reversed).PadRight(25)).CopyTo(reply, outAt + 10);
            ebcdic.GetBytes(new string('0', 1024)).CopyTo(reply, outAt + 35);
            return reply;
        }

        static void SendError(Stream stream, Encoding ebcdic, string text)
        {
            byte[] bytes = ebcdic.GetBytes(text + "\0");
            stream.Write(bytes, 0, bytes.Length);
        }

        static int BigEndian(byte[] bytes, int at)
        {
            return bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3];
        }

        /// <summary>Reads count bytes; null when the stream ends before the first byte.</summary>
        static byte[] ReadFully(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            for (int got = 0, n; got < count; got += n)
                if ((n = stream.Read(buffer, got, count - got)) <= 0)
                {
                    if (got == 0)
                        return null;
                    throw new IOException("short read");
                }
            return buffer;
        }
    }
}
