/*
 * Checks how ConfigurationHelper finds, loads and saves the Plex configuration files, and how
 * DatabaseSettings stores its password. The constructor points XDG_DATA_HOME at a fresh temp
 * folder before anything resolves LocalApplicationData, so the per-user candidate folder starts
 * empty for every test. Dispose puts the variable back and removes that folder. Write drops files
 * into the per-user folder, and Open reads any single file as a mapped exe configuration. Test
 * parallelization is off for the assembly, which keeps one test's XDG_DATA_HOME out of another's.
 */
using System;
using System.Configuration;
using System.IO;
using Plex.Common.Configuration;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PlexCommon.Tests
{
    // The per-user candidates are put in a fresh folder through XDG_DATA_HOME, which Mono's
    // LocalApplicationData follows.
    public class ConfigurationTests : IDisposable
    {
        /// <summary>
        /// A runtime file that declares the PlexRuntime section groups and fills them: a dispatcher
        /// port of 2006, a Default environment with two assemblies, and a Default database with a
        /// user and a password attribute that tests keep or strip.
        /// </summary>
        const string Runtime = @"<configuration><configSections>
  <sectionGroup name='PlexRuntime'><sectionGroup name='Dispatcher'>
    <section name='Dispatcher' type='Plex.Common.Configuration.RuntimeSettings, Plex.Common'/>
    <sectionGroup name='Environments'><sectionGroup name='Default'>
      <section name='Default' type='Plex.Common.Configuration.EnvironmentSettings, Plex.Common'/>
      <sectionGroup name='Databases'>
        <section name='Default' type='Plex.Common.Configuration.DatabaseSettings, Plex.Common'/>
      </sectionGroup></sectionGroup></sectionGroup></sectionGroup></sectionGroup>
</configSections>
<PlexRuntime><Dispatcher><Dispatcher port='2006'/><Environments><Default>
  <Default assemblyList='a.dll;b.dll'/><Databases><Default user='sa' password='PASSWORD'/></Databases>
</Default></Environments></Dispatcher></PlexRuntime></configuration>";
        const string DatabasePath = "PlexRuntime/Dispatcher/Environments/Default/Databases/Default";

        /// <summary>
        /// xUnit makes a new class instance for each test, so each test gets its own folder name.
        /// </summary>
        readonly string _home = Path.Combine(Path.GetTempPath(), "plexcfg-" + Guid.NewGuid().ToString("N"));
        readonly string _userDir;
        /// <summary>
        /// Read before the constructor changes it so Dispose can restore it. If it was unset this
        /// is null, and restoring null removes the variable again.
        /// </summary>
        readonly string _oldHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

        public ConfigurationTests()
        {
            // This must come before GetPlexSubdirectory, or _userDir would resolve inside the real
            // user profile.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _home);
            _userDir = ConfigurationHelper.GetPlexSubdirectory(Environment.SpecialFolder.LocalApplicationData);
            Directory.CreateDirectory(_userDir);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _oldHome);
            Directory.Delete(_home, true);
        }

        string Write(string name, string text)
        {
            string path = Path.Combine(_userDir, name);
            File.WriteAllText(path, text);
            return path;
        }

        static System.Configuration.Configuration Open(string path)
        {
            // ConfigurationUserLevel.None opens exactly the mapped file, with no user-level file
            // merged over it.
            return ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = path }, ConfigurationUserLevel.None);
        }

        [Fact]
        public void EditorLoadsRuntimeFileEditsSavesAsAndReloads()
        {
            // Named after the test assembly's own config so the runtime loader finds it in the
            // per-user folder. Without the password attribute the section starts with no stored
            // password.
            string path = Write("PlexCommon.Tests.dll.config", Runtime.Replace(" password='PASSWORD'", ""));

            System.Configuration.Configuration config = ConfigurationHelper.LoadPlexRuntimeConfigurationFile();
            Assert.Equal(path, config.FilePath);
            Assert.Equal(2006, ((RuntimeSettings)config.GetSection("PlexRuntime/Dispatcher/Dispatcher")).Port);
            DatabaseSettings db = (DatabaseSettings)config.GetSection(DatabasePath);
            Assert.Equal("sa", db.User);
            db.Password = "s3cret";
            db.SqlQueryTimeout = 30;
            string copy = Path.Combine(_userDir, "copy.config");
            // Saving to another path leaves the loaded file as it was. The copy is then read back
            // on its own.
            config.SaveAs(copy, ConfigurationSaveMode.Modified);

            // The password setter stores an encrypted form, as the last test shows, so the plain
            // value must not appear in the saved text.
            Assert.DoesNotContain("s3cret", File.ReadAllText(copy));
            DatabaseSettings reloaded = (DatabaseSettings)Open(copy).GetSection(DatabasePath);
            Assert.Equal("sa", reloaded.User);
            Assert.Equal(30, reloaded.SqlQueryTimeout);
            // Reading back through the getter decrypts the stored value.
            Assert.Equal("s3cret", reloaded.Password);
            // The environment section was not edited, yet it is still there in the saved copy.
            Assert.Equal("a.dll;b.dll", ((EnvironmentSettings)Open(copy).GetSection("PlexRuntime/Dispatcher/Environments/Default/Default")).AssemblyList);
        }

        [Fact]
        public void CandidatesArePerUserGivenCommonForEachNameWithObRunLast()
        {
            string[] paths = ConfigurationHelper.ListConfigurationFilePaths();
            string common = ConfigurationHelper.GetPlexSubdirectory(Environment.SpecialFolder.CommonApplicationData);

            // The entries next to web.config show the search order for one name: per-user Debug
            // folder first, then the bare name relative to the working directory, then the
            // common-data folder.
            int web = Array.IndexOf(paths, "web.config");
            Assert.Equal(Path.Combine(_home, "ExampleVendor", "Plex", "6.1", "ob.Net", "Debug", "web.config"), paths[web - 1]);
            Assert.Equal(Path.Combine(common, "web.config"), paths[web + 1]);
            // The test assembly's own config name comes later in the list than web.config.
            Assert.True(Array.FindIndex(paths, p => p.EndsWith("PlexCommon.Tests.dll.config")) > web);
            // The last three candidates are always Plex.ObRun.dll.config, in the same per-user,
            // bare, common order.
            Assert.Equal(new[] { Path.Combine(_userDir, "Plex.ObRun.dll.config"), "Plex.ObRun.dll.config", Path.Combine(common, "Plex.ObRun.dll.config") },
                new ArraySegment<string>(paths, paths.Length - 3, 3));
        }

        [Fact]
        public void LoadsSkipMissingFilesAndRuntimeLoadsFilesWithoutTheRuntimeGroup()
        {
            string own = Write("PlexCommon.Tests.dll.config", Runtime);
            // Only this candidate exists, so the missing files ahead of it in the list are
            // skipped.
            Assert.Equal(own, ConfigurationHelper.LoadPlexConfigurationFile().FilePath);
            string web = Write("web.config", "<configuration><appSettings/></configuration>");
            // web.config now exists and comes earlier, but it has no PlexRuntime group, so the
            // runtime load passes over it.
            Assert.Equal(own, ConfigurationHelper.LoadPlexRuntimeConfigurationFile().FilePath);

            Write("web.config", Runtime);
            // With the runtime group in it, the earlier web.config now wins.
            Assert.Equal(web, ConfigurationHelper.LoadPlexRuntimeConfigurationFile().FilePath);
        }

        [Fact]
        public void PasswordIsStoredEncryptedAndPlainTextReadsAsEmpty()
        {
            DatabaseSettings db = (DatabaseSettings)Open(Write("plain.config", Runtime)).GetSection(DatabasePath);
            // The file holds the password in plain text, which is not a stored encrypted value, so
            // the getter gives an empty string.
            Assert.Equal("", db.Password);

            db.Password = "PASSWORD";
            // The raw property holds the encrypted form, while the getter returns the plain text.
            Assert.NotEqual("PASSWORD", (string)db.ElementInformation.Properties["password"].Value);
            Assert.Equal("PASSWORD", db.Password);
        }
    }
}
