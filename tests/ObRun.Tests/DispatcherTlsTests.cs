using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace ObRun.Tests
{
    /// <summary>
    /// Secure mode: the dispatcher started with YES finds its certificate (CN=VALDAVEX) in the current
    /// user's Root store (ObSocketListen.getServerCert) and the client side (ObSocketStreamBuffered)
    /// checks it against the trusted roots. The test makes a self-signed certificate and installs it
    /// with Mono's tools in a configuration home of its own (XDG_CONFIG_HOME): certmgr keeps the
    /// certificate and its key (X509Store.Add under Mono keeps no key), cert-sync adds it to the roots
    /// that Mono's TLS trusts. The client runs in its own process (csharp) with that home.
    /// </summary>
    [Collection("Dispatcher")]
    public class DispatcherTlsTests
    {
        static string Run(string dir, string home, string file, string args)
        {
            ProcessStartInfo psi = new ProcessStartInfo(file, args);
            psi.WorkingDirectory = dir;
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            psi.EnvironmentVariables["XDG_CONFIG_HOME"] = home;
            using (Process p = Process.Start(psi))
            {
                var err = p.StandardError.ReadToEndAsync();
                string output = p.StandardOutput.ReadToEnd();
                Assert.True(p.WaitForExit(60000), file + " did not end");
                return output + err.Result;
            }
        }

        const string Client = @"
var app = new ObRun.ObMain.ObApplicationUser();
var c = new ObRun.ObComms.ObConversationDotNet(""Dispatcher"", ""127.0.0.1"", app);
c.Port = PORT;
c.SecureConnection = true;
print(""allocated="" + c.allocate());
var p = new ObRun.ObMain.ObFncParameter(null, new TUTORIALWIN.AA4F_ObIn(app), new TUTORIALWIN.AA4F_ObOut(app));
((ObRun.ObRTTypes.ObCharFld)p.m_in.getVariable(""AA4F_CheckKey"").getField(""AAgA"")).Value = ""DT1"";
c.callFunction(""TUTORIALWIN.AA4F_ObFnc"", p);
print(""returning="" + p.m_returning + "" call="" + p.m_functionCall);
c.deAllocate();
";

        const string HasKey = @"
var s = new System.Security.Cryptography.X509Certificates.X509Store(System.Security.Cryptography.X509Certificates.StoreName.Root, System.Security.Cryptography.X509Certificates.StoreLocation.CurrentUser);
s.Open(System.Security.Cryptography.X509Certificates.OpenFlags.ReadOnly);
print(""key="" + s.Certificates.Find(System.Security.Cryptography.X509Certificates.X509FindType.FindBySubjectName, ""VALDAVEX"", false)[0].HasPrivateKey);
";

        // Makes a key and certificate and installs them in a new configuration home; true when Mono
        // gives the stored certificate its key.
        static bool Install(string dir, string home)
        {
            Directory.CreateDirectory(home);
            Run(dir, home, "openssl", "req -x509 -newkey rsa:2048 -nodes -subj /CN=VALDAVEX -days 2 -keyout key.pem -out cert.pem");
            // Mono's TLS reads PKCS#12 only with the older (3DES/SHA-1) encryption.
            Run(dir, home, "openssl", "pkcs12 -export -in cert.pem -inkey key.pem -out cert.pfx -passout pass:x -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1");
            Assert.Contains("1 certificate(s) added", Run(dir, home, "certmgr", "-add -c -p x Trust cert.pfx"));
            Assert.Contains("CN=VALDAVEX", Run(dir, home, "cert-sync", "--user cert.pem"));
            File.WriteAllText(Path.Combine(dir, "haskey.cs"), HasKey);
            return Run(dir, home, "csharp", "haskey.cs").Contains("key=True");
        }

        [Fact]
        public void SecureDispatcherServesTlsClient()
        {
            string dir = Path.Combine(Dispatcher.Folder, "tls" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                // Mono writes a key whose CRT values start with a zero byte in a DER form its TLS
                // (BoringSSL) refuses; the stored certificate then comes without its key. Such a key
                // is made about one time in ten: make another.
                string home = null;
                for (int i = 0; i < 5 && home == null; i++)
                    if (Install(dir, Path.Combine(dir, "config" + i))) home = Path.Combine(dir, "config" + i);
                Assert.NotNull(home);

                using (Dispatcher d = new Dispatcher("YES", 0, null, true, "XDG_CONFIG_HOME=" + home))
                {
                    Assert.Equal("The dispatcher has started.", d.Output);
                    File.WriteAllText(Path.Combine(dir, "client.cs"), Client.Replace("PORT", d.Port.ToString()));
                    string output = Run(Dispatcher.Folder, home, "csharp", "-r:Plex.ObRun.dll -r:TUTORIALWIN.dll -r:System.Data " + Path.Combine(dir, "client.cs"));
                    Assert.True(output.Contains("allocated=True"), output);
                    // CheckRow ran in the dispatcher and found no row DT1.
                    Assert.Contains("returning=INF call=True", output);
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
