/*
 * A Windows Forms window that fetches stored bytes by a typed key, then shows and saves them.
 * Clicking Read fills an input DataSet from ObUserApi with the key and calls the function. It then
 * puts the returned name in a text box, shows the bytes as a picture when that name ends in .bmp,
 * and writes the bytes to a file of that name. GetOutputPath keeps that file inside a fixed
 * folder.
 */
using System.Data;
using System.IO;

using ObRun.ObUtils;

namespace BlobTest
{
    public class Form1 : System.Windows.Forms.Form
    {
        //Constructor
        public Form1()
        {
            // Initiate the Visual Studio .NET Form Designer.
            InitializeComponent();
        }

        //Dispose any components claimed
        protected override void Dispose(bool disposing)
        {
            // The null check covers a form whose designer created no component container.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            tb_BlobKey = new System.Windows.Forms.TextBox();
            lbl_blobkey = new System.Windows.Forms.Label();
            lbl_blobName = new System.Windows.Forms.Label();
            tb_blobName = new System.Windows.Forms.TextBox();
            pb_Blob = new System.Windows.Forms.PictureBox();
            btn_Read = new System.Windows.Forms.Button();
                ((System.ComponentModel.ISupportInitialize) (pb_Blob)).BeginInit();
            this.SuspendLayout();
            tb_BlobKey.Location = new System.Drawing.Point(108, 30);
            tb_BlobKey.Name = "tb_BlobKey";
            tb_BlobKey.Size = new System.Drawing.Size(100, 20);
            tb_BlobKey.TabIndex = 0;
            lbl_blobkey.AutoSize = true;
            lbl_blobkey.Location = new System.Drawing.Point(32, 36);
            lbl_blobkey.Name = "lbl_blobkey";
            lbl_blobkey.Size = new System.Drawing.Size(49, 13);
            lbl_blobkey.TabIndex = 1;
            lbl_blobkey.Text = "Blob Key";
            lbl_blobName.AutoSize = true;
            lbl_blobName.Location = new System.Drawing.Point(35, 72);
            lbl_blobName.Name = "lbl_blobName";
            lbl_blobName.Size = new System.Drawing.Size(59, 13);
            lbl_blobName.TabIndex = 2;
            lbl_blobName.Text = "Blob Name";
            tb_blobName.Location = new System.Drawing.Point(108, 72);
            tb_blobName.Name = "tb_blobName";
            tb_blobName.Size = new System.Drawing.Size(172, 20);
            tb_blobName.TabIndex = 3;
            pb_Blob.Location = new System.Drawing.Point(54, 145);
            pb_Blob.Name = "pb_Blob";
            pb_Blob.Size = new System.Drawing.Size(100, 50);
            pb_Blob.TabIndex = 4;
            pb_Blob.TabStop = false;
            btn_Read.Location = new System.Drawing.Point(35, 216);
            btn_Read.Name = "btn_Read";
            btn_Read.Size = new System.Drawing.Size(75, 23);
            btn_Read.TabIndex = 5;
            btn_Read.Text = "Read";
            btn_Read.UseVisualStyleBackColor = true;
            btn_Read.Click += new System.EventHandler(btn_Read_Click);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Controls.Add(btn_Read);
            this.Controls.Add(pb_Blob);
            this.Controls.Add(tb_blobName);
            this.Controls.Add(lbl_blobName);
            this.Controls.Add(lbl_blobkey);
            this.Controls.Add(tb_BlobKey);
            this.Name = "Form1";
            this.Text = "APITestClient";
                ((System.ComponentModel.ISupportInitialize) (pb_Blob)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        //These are the control declarations
        private System.Windows.Forms.TextBox tb_BlobKey;
        private System.Windows.Forms.Label lbl_blobkey;
        private System.Windows.Forms.Label lbl_blobName;
        private System.Windows.Forms.TextBox tb_blobName;
        private System.Windows.Forms.PictureBox pb_Blob;
        private System.Windows.Forms.Button btn_Read;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private void btn_Read_Click(object sender, System.EventArgs e)
        {
            #region Build the calling parameters table

            // The DataSet comes back with its tables and first rows in place, so row 0 can be
            // filled directly before the call.
            DataSet callDS = ObUserApi.getInputParmDataSet("TUTORIALWIN.AA5F");
            callDS.Tables["CallInfo"].Rows[0]["FunctionName"] = "TUTORIALWIN.AA5F_ObFnc";
            callDS.Tables["InAA5F_FetchKey"].Rows[0]["AAgA"] = tb_BlobKey.Text;

            #endregion

            #region Call the function

            DataSet retDS = ObUserApi.callFunction(callDS, false);

            #endregion

            #region Display results

            tb_blobName.Text = (string) retDS.Tables["OutAA5F_FetchedData"].Rows[0]["AAbA"];
            var intArray = (byte[]) retDS.Tables["OutAA5F_FetchedData"].Rows[0]["AAcA"];
            // Only names ending in .bmp, in any letter case, are decoded; other names clear the
            // picture so an earlier image does not stay shown.
            if (tb_blobName.Text.EndsWith(".bmp", System.StringComparison.CurrentCultureIgnoreCase))
                pb_Blob.Image = new System.Drawing.Bitmap(new MemoryStream(intArray));
            else
                pb_Blob.Image = null;

            // FileMode.Create replaces any existing file with the same name.
            var stream = new FileStream(GetOutputPath(@"C:\_PlexBlob\Resource\OutputBy.NETClient\", tb_blobName.Text), FileMode.Create,
                                        FileAccess.Write);
            stream.Write(intArray, 0, intArray.Length);
            stream.Close();

            #endregion
        }

        private static string GetOutputPath(string baseFolder, string fileName)
        {
            string root = Path.GetFullPath(baseFolder);
            string fullPath = Path.GetFullPath(Path.Combine(root, fileName));
            // With root C:\out\, the name ..\x.txt resolves to C:\x.txt and fails the prefix test,
            // and a rooted name elsewhere fails the same way. An empty name resolves to the root
            // itself, whose equal length is rejected too.
            if (fullPath.Length <= root.Length || !fullPath.StartsWith(root, System.StringComparison.OrdinalIgnoreCase))
                throw new IOException("The file name leads outside the output folder: " + fileName);
            return fullPath;
        }
    }
}
