/*
 * Launches the service program from a given folder and reads that program's own configuration to
 * build a matching client binding and address. The constructor then waits on the program's
 * standard output before returning. Tests get channels through Open, or through Session, which
 * keeps one channel per contract type. Dispose closes those kept channels, writes an empty line to
 * the program's input, and kills the program if it has not exited within ten seconds.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Configuration;

namespace BlobWCF.Tests
{
    /// <summary>
    /// Starts the service program (BlobWCFServiceService.exe, as built beside the tests) in its
    /// folder and gives channels to the endpoint its configuration names; Enter stops it.
    /// </summary>
    public sealed class ServiceHostFixture : IDisposable
    {
        readonly Process host;
        readonly NetTcpBinding binding = new NetTcpBinding();
        public readonly Uri Address;

        public ServiceHostFixture() : this(AppDomain.CurrentDomain.BaseDirectory) { }

        internal ServiceHostFixture(string folder)
        {
            string exe = Path.Combine(folder, "BlobWCFServiceService.exe");
            // OpenExeConfiguration takes the program's path and reads the .config file beside it,
            // so the client follows whatever configuration the chosen folder holds.
            var sm = ServiceModelSectionGroup.GetSectionGroup(ConfigurationManager.OpenExeConfiguration(exe));
            ServiceEndpointElement ep = sm.Services.Services[0].Endpoints[0];
            // The first service's first endpoint names a netTcpBinding configuration. Applying
            // that configuration to the client binding gives both ends the same binding settings.
            sm.Bindings.NetTcpBinding.Bindings[ep.BindingConfiguration].ApplyConfiguration(binding);
            Address = ep.Address;

            // Under Mono the program runs through the mono command with its path quoted; elsewhere
            // it is started directly.
            bool mono = Type.GetType("Mono.Runtime") != null;
            host = Process.Start(new ProcessStartInfo(mono ? "mono" : exe, mono ? "\"" + exe + "\"" : "")
            {
                WorkingDirectory = folder,
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true
            });
            string line;
            // Reading stops at the first line containing "now ready". If output ends first, line
            // is null and the constructor throws.
            while ((line = host.StandardOutput.ReadLine()) != null && !line.Contains("now ready")) { }
            if (line == null) throw new InvalidOperationException("the service did not start");
        }

        public T Open<T>() { return new ChannelFactory<T>(binding, new EndpointAddress(Address)).CreateChannel(); }

        // One session per contract for all the tests: fewer sessions opened and ended under Mono's WCF.
        readonly System.Collections.Generic.List<object> sessions = new System.Collections.Generic.List<object>();
        public T Session<T>()
        {
            // The first kept channel that is a T is returned, so later calls for the same contract
            // reuse one session.
            foreach (object s in sessions) if (s is T) return (T)s;
            T channel = Open<T>();
            sessions.Add(channel);
            return channel;
        }

        public void Dispose()
        {
            foreach (object s in sessions) ((ICommunicationObject)s).Close();
            host.StandardInput.WriteLine();
            // The program gets ten seconds after the empty line to stop before it is killed.
            if (!host.WaitForExit(10000)) host.Kill();
        }
    }
}
