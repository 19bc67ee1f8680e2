/*
 * Starts a local server with a user, a password and a code page, and checks sign-on, the returned
 * fields, error logging and field conversion. RemoteCaller's Call sends a key and returns the
 * output row and whether the call succeeded. Log holds what the client wrote, and Settings holds
 * the configuration it used. The server upper-cases the key into AAgA and reverses it into AAbA:
 * "blob1" gives "BLOB1" and "1bolb".
 */
using System.Data;
using System.Text.RegularExpressions;
using Xunit;

namespace Remote.Tests
{
    public class RemoteAS400Tests
    {
        // The stand-in's user and password are those of the shipped configuration's "Default RPG".
        [Fact]
        public void SignOnCallAndPackedPasswordWrittenBack()
        {
            using (RemoteCaller caller = new RemoteCaller("Default RPG", AS400Server.Server.Start(0, "PLEXUSER", "Secret1", "IBM037")))
            {
                bool called;
                DataRow output = caller.Call("blob1", out called);
                Assert.True(called, caller.Log);
                Assert.Equal("BLOB1", output["AAgA"]);
                Assert.Equal("1bolb", output["AAbA"]);
                // After the first sign-on the settings hold the password packed as 1280 lowercase
                // hex characters (640 bytes).
                Assert.Matches(new Regex("^[0-9a-f]{1280}$"), caller.Settings.Password);

                // A new conversation signs on with the packed password from the settings.
                caller.App.M_ObCallMgr.cleanUp();
                output = caller.Call("other", out called);
                Assert.True(called, caller.Log);
                Assert.Equal("rehto", output["AAbA"]);
            }
        }

        // A refused sign-on, and a call error, which the client reads after one leading byte.
        [Theory]
        [InlineData("Other22", "blob1", "CPF22E2 Password not correct for user profile PLEXUSER.")]
        [InlineData("Secret1", " ", "CPF9898 AA5F: the key is blank.")]
        public void ServerErrorsReachTheLogWhole(string serverPassword, string key, string logged)
        {
            using (RemoteCaller caller = new RemoteCaller("Default RPG", AS400Server.Server.Start(0, "PLEXUSER", serverPassword, "IBM037")))
            {
                bool called;
                // With the wrong password the sign-on fails, and with a blank key the server
                // returns a call error. In either case called is false, and the full message text
                // must appear in the log.
                caller.Call(key, out called);
                Assert.False(called);
                Assert.Contains(logged, caller.Log);
            }
        }

        [Theory]
        [InlineData("IBM273", "IBM273", null)]                    // a .NET code page name
        [InlineData("GXT1399", "IBM037", "The GXT table file")]   // no GXT tables: logged, CP037
        public void EncodingSettingConvertsTheFields(string setting, string serverCodePage, string logged)
        {
            using (RemoteCaller caller = new RemoteCaller("Default RPG", AS400Server.Server.Start(0, "PLEXUSER", "Secret1", serverCodePage)))
            {
                // The setting takes effect before the first call. "blöd" comes back as "BLÖD" and
                // "dölb" only if the client converts with the server's code page; a table name
                // with no table file falls back and logs why.
                caller.Settings.Encoding = setting;
                bool called;
                DataRow output = caller.Call("blöd", out called);
                Assert.True(called, caller.Log);
                Assert.Equal("BLÖD", output["AAgA"]);
                Assert.Equal("dölb", output["AAbA"]);
                if (logged != null)
                    Assert.Contains(logged, caller.Log);
            }
        }
    }
}
