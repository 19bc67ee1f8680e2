// Stand-in for the remote Java application server that the runtime calls for a location whose
// protocol is JAVATCPIP (ObCallRemoteJava -> ObConversationJava, ObSocketStreamJava). The real
// server is an outside host program that cannot be had here. This one speaks the client's wire:
//   first byte 'D'; every string is an int32 little-endian byte count + UTF-8 bytes.
//   "Open     " env user          -> echoed
//   "Call     " env function, "IN_PARM" + input fields
//                                 -> "Call     " env function, "OUT_PARM" returning-status + input + output fields
//                                    or "RMTEXCEPT" message when the function fails or is unknown
//   "Close    "                   -> echoed, then the connection ends
// A field is a state byte, then (state 0 only) its value: char = string, blob = int32 count + bytes.
// Functions it serves (by the name after the last '.', less "_ObFnc"):
//   AA5F  in: key (char)  out: key (char), description (char), data (blob)
//         out = the key upper-cased, the key reversed, the key's UTF-8 bytes; a blank key fails.
// Usage: mono JavaServer.exe [port]   (default 2007, listens on 127.0.0.1)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace JavaServer
{
    public static class Server
    {
        const string Open = "Open     ", Call = "Call     ", Close = "Close    ";

        class Function { public string In, Out; public Func<object[], object[]> Run; }

        static readonly Dictionary<string, Function> Functions = new Dictionary<string, Function>
        {
            ["AA5F"] = new Function { In = "C", Out = "CCB", Run = AA5F },
        };

        static object[] AA5F(object[] input)
        {
            string key = ((input[0] as string) ?? "").Trim();
            if (key.Length == 0)
                throw new InvalidDataException("AA5F: the key is blank");
            char[] reversed = key.ToCharArray();
            Array.Reverse(reversed);
            return new object[] { key.ToUpperInvariant(), new string(reversed), Encoding.UTF8.GetBytes(key) };
        }

        public static void Main(string[] args)
        {
            TcpListener listener = Start(args.Length > 0 ? int.Parse(args[0]) : 2007);
            Console.WriteLine("Java server stand-in listening on " + listener.LocalEndpoint);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Listens on 127.0.0.1:port (0 = any free port) and serves each client on its own thread.</summary>
        public static TcpListener Start(int port)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = listener.AcceptTcpClient();
                        new Thread(() => Serve(client)) { IsBackground = true }.Start();
                    }
                }
                catch (SocketException) { } // listener stopped
                catch (ObjectDisposedException) { }
            }) { IsBackground = true }.Start();
            return listener;
        }

        static void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                BinaryReader reader = new BinaryReader(stream, Encoding.UTF8);
                BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8);
                try
                {
                    if (reader.ReadByte() != 'D')
                        return;
                    while (true)
                    {
                        string command = ReadString(reader);
                        if (command == Open)
                        {
                            string env = ReadString(reader), user = ReadString(reader);
                            WriteStrings(writer, Open, env, user);
                        }
                        else if (command == Close)
                        {
                            WriteStrings(writer, Close);
                            return;
                        }
                        else if (command == Call)
                        {
                            string env = ReadString(reader), name = ReadString(reader);
                            Function fn;
                            Functions.TryGetValue(ShortName(name), out fn);
                            if (ReadString(reader) != "IN_PARM" || fn == null)
                            {
                                // The input cannot be decoded without the function's layout: report and end.
                                WriteStrings(writer, "RMTEXCEPT", "Function " + name + " is not known to this server");
                                client.Client.Shutdown(SocketShutdown.Send);
                                while (stream.Read(new byte[512], 0, 512) > 0) { }
                                return;
                            }
                            sbyte[] inStates = new sbyte[fn.In.Length];
                            object[] input = ReadFields(reader, fn.In, inStates);
                            object[] output;
                            try
                            {
                                output = fn.Run(input);
                            }
                            catch (Exception e)
                            {
                                WriteStrings(writer, "RMTEXCEPT", e.Message);
                                continue;
                            }
                            WriteStrings(writer, Call, env, name, "OUT_PARM", "");
                            WriteFields(writer, fn.In, inStates, input);
                            WriteFields(writer, fn.Out, new sbyte[fn.Out.Length], output);
                            writer.Flush();
                        }
                        else
                            return;
                    }
                }
                catch (Exception e) { Console.WriteLine("Connection ended: " + e.Message); }
            }
        }

        static string ShortName(string name)
        {
            name = name.Substring(name.LastIndexOf('.') + 1);
            int fnc = name.IndexOf("_ObFnc", StringComparison.Ordinal);
            return fnc < 0 ? name : name.Substring(0, fnc);
        }

        static string ReadString(BinaryReader reader)
        {
            int count = reader.ReadInt32();
            return Encoding.UTF8.GetString(reader.ReadBytes(count));
        }

        static void WriteStrings(BinaryWriter writer, params string[] values)
        {
            foreach (string value in values)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(value);
                writer.Write(bytes.Length);
                writer.Write(bytes);
            }
            writer.Flush();
        }

        /// <summary>Reads one field per layout letter: C = char, B = blob. A non-zero state carries no value.</summary>
        static object[] ReadFields(BinaryReader reader, string layout, sbyte[] states)
        {
            object[] values = new object[layout.Length];
            for (int i = 0; i < layout.Length; i++)
            {
                states[i] = reader.ReadSByte();
                if (states[i] != 0)
                    continue;
                if (layout[i] == 'C')
                    values[i] = ReadString(reader);
                else
                    values[i] = reader.ReadBytes(reader.ReadInt32());
            }
            return values;
        }

        static void WriteFields(BinaryWriter writer, string layout, sbyte[] states, object[] values)
        {
            for (int i = 0; i < layout.Length; i++)
            {
                writer.Write(states[i]);
                if (states[i] != 0)
                    continue;
                if (layout[i] == 'C')
                    WriteStrings(writer, (string)values[i]);
                else
                {
                    writer.Write(((byte[])values[i]).Length);
                    writer.Write((byte[])values[i]);
                }
            }
        }
    }
}
