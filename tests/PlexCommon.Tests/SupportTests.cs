/*
 * Checks how INI-style build settings are read. BuildFileReader finds the .bld file beside the
 * model and gives an empty string for a missing section or key. IniFileReader refuses a repeated
 * key with ConstraintException, splits each line at its first '=', skips a comment before the
 * first section, and reads the file again on LoadSections.
 */
using System;
using System.Data;
using System.IO;
using Plex.Common;
using Plex.Common.Support;
using Xunit;

namespace PlexCommon.Tests
{
    public class SupportTests
    {
        [Fact]
        public void BuildFileBesideTheModelIsRead()
        {
            ModelTests.UseShopModel();
            BuildFileReader build = new BuildFileReader();

            Assert.EndsWith(Path.Combine("Model", "Shop.bld"), build.FileName);
            Assert.Equal("Release", build.getSetting("Build", "Configuration"));
            Assert.Equal("", build.getSetting("Build", "Missing"));
            Assert.Equal("", build.getSetting("Missing", "Target"));
        }

        [Fact]
        public void IniRefusesARepeatedKeySkipsLinesBeforeTheFirstSectionAndReloads()
        {
            string ini = Path.GetTempFileName();
            File.WriteAllText(ini, "[Build]\nTarget=a=b\nTarget=c\n");
            try
            {
                // The repeated Target key fails the whole load.
                Assert.Throws<ConstraintException>(() => new IniFileReader(ini));
                File.WriteAllText(ini, "[Build]\nTarget=a=b\n");
                IniFileReader reader = new IniFileReader(ini);
                // Only the first '=' splits the line, so the value keeps the second one.
                Assert.Equal("a=b", reader.getSetting("Build", "Target"));
                File.WriteAllText(ini, "; build settings\n[Build]\nTarget=c\n");
                // Reads the rewritten file again; the comment line before the first section is
                // skipped.
                reader.LoadSections();
                Assert.Equal("c", reader.getSetting("Build", "Target"));
            }
            finally { File.Delete(ini); }
        }
    }
}
