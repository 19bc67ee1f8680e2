using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Configuration;

namespace BlobWCF.Tests
{
    /// <summary>
    /// Starts the service program (BlobWCFServiceService.exe, as built beside the tests) and
    /// gives channels to the endpoint its configuration names; Enter stops it.
    /// </summary>
    public sealed class ServiceHostFixture : IDisposable
    {
        readonly Process host;
        readonly NetTcpBinding binding = new NetTcpBinding();
        readonly EndpointAddress address;

        public ServiceHostFixture()
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BlobWCFServiceService.exe");
            var sm = ServiceModelSectionGroup.GetSectionGroup(ConfigurationManager.OpenExeConfiguration(exe));
            ServiceEndpointElement ep = sm.Services.Services[0].Endpoints[0];
            sm.Bindings.NetTcpBinding.Bindings[ep.BindingConfiguration].ApplyConfiguration(binding);
            address = new EndpointAddress(ep.Address);

            bool mono = Type.GetType("Mono.Runtime") != null;
            host = Process.Start(new ProcessStartInfo(mono ? "mono" : exe, mono ? "\"" + exe + "\"" : "")
            {
                WorkingDirectory = Path.GetDirectoryName(exe),
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true
            });
            string line;
            while ((line = host.StandardOutput.ReadLine()) != null && !line.Contains("now ready")) { }
            if (line == null) throw new InvalidOperationException("the service did not start");
        }

        public T Open<T>() { return new ChannelFactory<T>(binding, address).CreateChannel(); }

        public void Dispose()
        {
            host.StandardInput.WriteLine();
            if (!host.WaitForExit(10000)) host.Kill();
        }
    }
}
