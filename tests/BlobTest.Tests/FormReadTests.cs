/*
 * Stores a row through ObUserApi, then reads it back through Form1's private Read handler and
 * checks the controls it fills and the file it writes. The constructor sets the current directory
 * to the test binaries' folder and creates the output folder. xUnit builds a new instance for each
 * test, so this happens before every test, and Dispose runs after every test. Store makes a
 * BT-prefixed key, Read types that key into the form and invokes the handler, and Dispose deletes
 * every row whose key starts with BT. One test expects the name, the picture and the written file
 * for an ordinary name. The other expects an IOException and no picture for a name starting with
 * ../.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using BlobTest;
using Npgsql;
using ObRun.ObUtils;
using Xunit;

namespace BlobTest.Tests
{
    // Drives the real Form1 as a user does: a row stored through TUTORIALWIN.AA9F, a key typed
    // into "Blob Key", a click on Read. Needs a display (xvfb-run -a dotnet test).
    public class FormReadTests : IDisposable
    {
        const string OutputFolder = @"C:\_PlexBlob\Resource\OutputBy.NETClient\";

        public FormReadTests()
        {
            // The runtime finds its configuration, and the form its output folder, from here.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            Directory.CreateDirectory(OutputFolder);
        }

        /// <summary>
        /// Deleting by the BT prefix, rather than by the keys these tests made, also removes BT
        /// rows left by any earlier run that stopped before its cleanup.
        /// </summary>
        public void Dispose()
        {
            // Removes the rows these tests stored (keys start with "BT").
            using (var c = new NpgsqlConnection("Host=127.0.0.1;Database=tutorialwin;Username=plex;Password=plex"))
            using (var cmd = new NpgsqlCommand("DELETE FROM aa1t WHERE aaga LIKE $1", c))
            {
                cmd.Parameters.Add(new NpgsqlParameter { Value = "BT%" });
                c.Open();
                cmd.ExecuteNonQuery();
            }
        }

        static string Store(string name, byte[] data)
        {
            // Example: an N-format GUID is 32 hex digits, and its first 8 after BT give a
            // 10-character key such as BT3f9a0c12, which the BT% pattern in Dispose matches.
            string key = "BT" + Guid.NewGuid().ToString("N").Substring(0, 8);
            DataSet ds = ObUserApi.getInputParmDataSet("TUTORIALWIN.AA9F");
            // Rows[0] needs the dataset to come with a row in InAA9F_InsertData; the key, name and
            // bytes go into its AAgA, AAbA and AAcA columns.
            DataRow row = ds.Tables["InAA9F_InsertData"].Rows[0];
            row["AAgA"] = key;
            row["AAbA"] = name;
            row["AAcA"] = data;
            ObUserApi.callFunction(ds, false);
            return key;
        }

        static void Read(Form1 form, string key)
        {
            form.Controls["tb_BlobKey"].Text = key;
            try
            {
                // The click handler is private, so reflection finds it. Invoke wraps whatever the
                // handler throws in TargetInvocationException, and rethrowing the inner exception
                // lets Assert.Throws see the handler's own IOException.
                typeof(Form1).GetMethod("btn_Read_Click", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(form, new object[] { form.Controls["btn_Read"], EventArgs.Empty });
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        [Fact]
        public void ReadShowsNamePictureAndWritesFile()
        {
            byte[] bmp;
            using (var b = new Bitmap(3, 2))
            using (var ms = new MemoryStream())
            {
                // The bitmap is 3 by 2, and (2, 1) is its bottom-right corner. A single red pixel
                // there lets the test check both the size and the pixel data of the picture the
                // form shows.
                b.SetPixel(2, 1, Color.Red);
                b.Save(ms, ImageFormat.Bmp);
                bmp = ms.ToArray();
            }
            string name = "t" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".bmp";
            string key = Store(name, bmp);

            using (var form = new Form1())
            {
                Read(form, key);
                Assert.Equal(name, form.Controls["tb_blobName"].Text);
                var image = (Bitmap) ((PictureBox) form.Controls["pb_Blob"]).Image;
                Assert.Equal(new Size(3, 2), image.Size);
                Assert.Equal(Color.Red.ToArgb(), image.GetPixel(2, 1).ToArgb());
            }
            // The written file is compared byte for byte with the stored bytes, under the stored
            // name inside the full path of the output folder.
            Assert.Equal(bmp, File.ReadAllBytes(Path.Combine(Path.GetFullPath(OutputFolder), name)));
        }

        [Fact]
        public void NameLeadingOutsideTheOutputFolderIsRefused()
        {
            string file = Guid.NewGuid().ToString("N").Substring(0, 8) + ".bin";
            // The stored name begins with ../, so joined to the output folder it would name a file
            // in that folder's parent.
            string key = Store("../" + file, new byte[] { 1, 2, 3 });

            using (var form = new Form1())
            {
                Assert.Throws<IOException>(() => Read(form, key));
                // The name box is still filled when the read is refused, but no picture is set.
                Assert.Equal("../" + file, form.Controls["tb_blobName"].Text);
                Assert.Null(((PictureBox) form.Controls["pb_Blob"]).Image);
            }
            // A bare file name resolves against the current directory, which the constructor set
            // to the test binaries' folder.
            Assert.False(File.Exists(file));
        }
    }
}
