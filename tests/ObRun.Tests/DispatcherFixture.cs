using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ObRun.Tests
{
    /// <summary>A dispatcher started as the README starts it (mono Plex.ObRun.dll PATH=. port NO), in its own process.</summary>
    public sealed class Dispatcher : IDisposable
    {
        public static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;
        public readonly int Port;
        public readonly Process Proc;
        public readonly string Output;

        public Dispatcher(string secure = "NO", int port = 0)
        {
            Environment.CurrentDirectory = Folder;
            Port = port != 0 ? port : FreePort();
            ProcessStartInfo psi = new ProcessStartInfo("mono", "Plex.ObRun.dll PATH=. " + Port + " " + secure);
            psi.WorkingDirectory = Folder;
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            Proc = Process.Start(psi);
            Output = Proc.StandardOutput.ReadLine();
            if (secure == "YES") Output += Proc.StandardOutput.ReadLine();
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
            if (!Proc.HasExited) Proc.Kill();
            Proc.WaitForExit(5000);
        }
    }
}
