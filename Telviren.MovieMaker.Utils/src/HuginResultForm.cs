/*
 * Shows a stitched image loaded from a directory and lets the user open that directory's
 * project.pto in Hugin. setImage stores the directory that the Hugin button later uses, so it
 * should run before that button is pressed. When called from another thread, the constructor and
 * setImage run their work on the form's thread through Invoke.
 */
using System.Drawing;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;

namespace Telviren.MovieMaker.Utils
{
    public class HuginResultForm : Form
    {
        private string _imageDir;
        private string _imageName;

        private IContainer components;
        private PictureBox pictureBox;
        private Button buttonOpenHugin;
        private Button buttonOK;

        public HuginResultForm()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate
                {
                    InitializeComponent();
                }));
            }
            else
            {
                InitializeComponent();
            }
        }

        public void setImage(string dir, string name)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate
                {
                    // This call re-enters on the form's thread, where InvokeRequired is false.
                    setImage(dir, name);
                }));
            }
            else
            {
                _imageDir = dir;
                _imageName = name;

                // If the file is missing, the picture is left unchanged, but the directory is
                // still stored.
                if (File.Exists(_imageDir + "\\" + _imageName))
                {
                    Bitmap im = new Bitmap(_imageDir + "\\" + _imageName);

                    // GDI+ keeps a file locked while a Bitmap made from it is alive, so the copy
                    // is shown and the loaded bitmap is disposed to release the file.
                    pictureBox.Image = new Bitmap(im);
                    Refresh();
                    im.Dispose();
                }
            }
        }

        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void buttonOpenHugin_Click(object sender, System.EventArgs e)
        {
            // startProgram waits for hugin.exe to exit, so the form closes only after Hugin is
            // closed; if no Hugin install is found, nothing is launched.
            HuginUtils.editHuginProjectFile(_imageDir + "\\project.pto");
            Close();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.buttonOpenHugin = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox
            // 
            this.pictureBox.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
                | AnchorStyles.Left) | AnchorStyles.Right;
            this.pictureBox.Location = new System.Drawing.Point(-1, -1);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(1024, 512);
            this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox.TabIndex = 0;
            this.pictureBox.TabStop = false;
            // 
            // buttonOpenHugin
            // 
            this.buttonOpenHugin.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonOpenHugin.Location = new System.Drawing.Point(881, 517);
            this.buttonOpenHugin.Name = "buttonOpenHugin";
            this.buttonOpenHugin.Size = new System.Drawing.Size(127, 23);
            this.buttonOpenHugin.TabIndex = 1;
            this.buttonOpenHugin.Text = "Open project in Hugin";
            this.buttonOpenHugin.UseVisualStyleBackColor = true;
            this.buttonOpenHugin.Click += new System.EventHandler(this.buttonOpenHugin_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.buttonOK.Location = new System.Drawing.Point(12, 517);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // HuginResultForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1020, 543);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonOpenHugin);
            this.Controls.Add(this.pictureBox);
            this.Name = "HuginResultForm";
            this.Text = "The result from Hugin";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
