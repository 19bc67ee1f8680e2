using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace ObRun.Tests
{
    /// <summary>
    /// A dispatcher started as the README starts it (mono Plex.ObRun.dll [PATH=.] [port YES|NO]) in its own
    /// process. With other settings (the RuntimeSettings attributes) or without the functions it runs
    /// from a copy of the test folder and is given PATH=; in the test folder itself it is not.
    /// </summary>
    public sealed class Dispatcher : IDisposable
    {
        public static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;
        const string Shipped = "maximumClients=\"100\" useLogging=\"true\" loggingLevel=\"Full\" logType=\"FlatText\"";
        public readonly int Port;
        public readonly string Dir;
        public readonly string Output;
        readonly Process proc;

        public Dispatcher(string secure = "NO", int port = 0, string settings = null, bool functions = true, string env = null)
        {
            Environment.CurrentDirectory = Folder;
            // No security flag: started with no arguments at all, on the default port.
            Port = secure == null ? ObRun.ObComms.ObSocketListen.DEFAULTPORT : port != 0 ? port : FreePort();
            Dir = Folder;
            if (settings != null || !functions)
            {
                Dir = Path.Combine(Folder, "dispatcher" + Port);
                Directory.CreateDirectory(Dir);
                foreach (string f in Directory.GetFiles(Folder))
                    if (f.EndsWith(".dll") && (functions || !f.EndsWith("TUTORIALWIN.dll")) || f.EndsWith(".udl"))
                        File.Copy(f, Path.Combine(Dir, Path.GetFileName(f)), true);
                string config = File.ReadAllText(Path.Combine(Folder, "Plex.ObRun.dll.config"));
                File.WriteAllText(Path.Combine(Dir, "Plex.ObRun.dll.config"), config.Replace(Shipped, settings ?? Shipped));
            }
            ProcessStartInfo psi = new ProcessStartInfo("mono", "Plex.ObRun.dll " + (Dir != Folder ? "PATH=. " : "") + (secure == null ? "" : Port + " " + secure));
            psi.WorkingDirectory = Dir;
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            if (env != null) psi.EnvironmentVariables[env.Split('=')[0]] = env.Substring(env.IndexOf('=') + 1);
            proc = Process.Start(psi);
            // "Starting Secure Dispatcher" comes first in secure mode; a listener that cannot start says why.
            for (int i = 0; i < 3 && Output != "The dispatcher has started."; i++)
            {
                var line = proc.StandardOutput.ReadLineAsync();
                Output = line.Wait(30000) ? line.Result : "(no answer)";
            }
        }

        public static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public void Dispose()
        {
            if (!proc.HasExited) proc.Kill();
            proc.WaitForExit(5000);
            if (Dir != Folder) Directory.Delete(Dir, true);
            else foreach (string f in Directory.GetFiles(Dir, "*.TCPIP." + Port + ".*.log")) File.Delete(f);
        }
    }
}
