/*
 * Dialog that turns a panorama PTO project file into a camera setup by one of two methods chosen
 * in a combo box. A method must be picked first, which locks the combo box and enables the
 * settings group. With MovieMaker, picking a file runs Hugin's pano_trafo through
 * HuginMeshGenerator to replace each matched camera window's mesh, blending values and mask in
 * _csc, and Save writes _csc as XML. With Telviren.SDK, picking a file only records it and
 * prefills stream indices, and Save launches hrssetup.exe with the PTO, the output path and those
 * indices. Load closes the dialog with OK so the caller can read FileName.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using Telviren.SDK.Data.Types;
using Telviren.SDK.GUI.Controls;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Utils.InstalledPrograms;
using Telviren.SDK.Utils.MeshGenerators;
using Telviren.SDK.Utils.OpenGL;

namespace MovieMaker
{
    public class CreateSetupFromPTO : Form
    {
        /// <summary>
        /// _type starts at NONE, and the designer leaves groupBox1 disabled, so no file action is
        /// possible until a method is chosen.
        /// </summary>
        public CreateSetupFromPTO(bool recordingOpen, FrameViewerControl fvc)
        {
            _fvc = fvc;
            _csc = _fvc.CameraServerConfiguration;
            _recordingOpen = recordingOpen;
            InitializeComponent();
            // The first item is only a prompt, and the selection handler compares the displayed
            // text against these strings.
            comboBoxMethod.DataSource = new List<string> { "Select method:", "Telviren.SDK", "MovieMaker" };
            _type = Type.NONE;
            Closing += Form_Closing;
        }

        /// <summary>
        /// Only Load sets _closedBySaveButton, so Load yields OK and both Done and the window's
        /// close box yield Cancel.
        /// </summary>
        private void Form_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (sender == this)
            {
                if (_closedBySaveButton)
                {
                    DialogResult = DialogResult.OK;
                }
                else
                {
                    DialogResult = DialogResult.Cancel;
                }
            }
        }

        private void buttonLoadPTO_Click(object sender, EventArgs e)
        {
            var ofd = new OpenFileDialog();
            ofd.Multiselect = false;
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                string filename = ofd.FileName;
                textBoxPTOFile.Text = filename;
                // The MovieMaker path changes _csc as soon as a file is picked. The Telviren.SDK
                // path only remembers the file and fills in stream indices for hrssetup.exe to use
                // later.
                switch(_type)
                {
                    case Type.MOVIE_MAKER:
                        this.ProcessHuginPTO();
                        break;
                    case Type.TELVIREN_SDK:
                        labelStreamindex.Visible = true;
                        textBoxStreamindex.Visible = true;
                        _telviren_sdk_pto_file = new FileInfo(filename);
                        // For example, camera windows with stream indices 1, 2 and 9 give "1 2 9",
                        // which the user may edit before saving.
                        var streamPositions = string.Join(" ", Streamindices().Select(x => x.ToString())) ?? "";
                        textBoxStreamindex.Text = streamPositions;
                        break;
                        
                }
            }
        }

        private void buttonDone_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            var sfd = new SaveFileDialog();
            sfd.OverwritePrompt = true;
            sfd.FileName = "new";
            sfd.DefaultExt = "hsf";
            sfd.Filter = "Telviren setup file (*.hsf)|*.hsf|All files (*.*)|*.*";
            if (sfd.ShowDialog() == DialogResult.OK)
            {
                string filename = sfd.FileName;
                textBoxSavedAs.Text = filename;
                switch(_type)
                {
                    case Type.TELVIREN_SDK:
                        try
                        {
                            _telviren_sdk_hsf_file = new FileInfo(filename);
                            // hrssetup.exe is expected in a "programs" folder beside the entry
                            // assembly. Any exception in this block, including its absence, is
                            // shown in a message box instead of propagating.
                            var moviemakerLocation = Assembly.GetEntryAssembly().Location;
                            var mf = new FileInfo(moviemakerLocation);
                            var hrs = new FileInfo(Path.Combine(mf.Directory.FullName, "programs", "hrssetup.exe"));
                            if (!hrs.Exists)
                            {
                                throw new Exception("Could not find hrssetup.exe at: " + hrs);
                            }
                            var hrssetup = new ProcessStartInfo(hrs.FullName);
                            // Keeps only integer tokens, so "1 x 2\t9" becomes "1 2 9".
                            var text = string.Join(" ", (textBoxStreamindex.Text ?? "")
                                .Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries)
                                .Where(s => int.TryParse(s, out _)));
                            if (!(text is null))
                            {
                                hrssetup.Arguments =
                                    $"-p \"{_telviren_sdk_pto_file.FullName}\"  \"{_telviren_sdk_hsf_file.FullName}\" {text}  -v";
                            }
                            else
                            {
                                hrssetup.Arguments =
                                    $"-p \"{_telviren_sdk_pto_file.FullName}\"  \"{_telviren_sdk_hsf_file.FullName}\"  -v";
                            }

                            hrssetup.UseShellExecute = true;
                            // Process.Start returns without waiting for hrssetup.exe, so the .hsf
                            // file may still be in progress when Load is clicked.
                            Process.Start(hrssetup);
                        }
                        catch(Exception ex)
                        {
                            MessageBox.Show(ex.ToString());
                        }
                        break;
                    case Type.MOVIE_MAKER:
                        // The serializer is built for the concrete CameraServerConfiguration type,
                        // so _csc must be that type for Serialize to succeed.
                        var serializer = new XmlSerializer(typeof(CameraServerConfiguration));
                        var fileStream = new FileStream(filename, FileMode.Create);
                        serializer.Serialize(fileStream, _csc);
                        fileStream.Close();
                        break;
                }
                // Load becomes usable only after a save, and only when a recording was open when
                // the dialog was created.
                buttonLoad.Enabled = _recordingOpen;
                label3.Enabled = _recordingOpen;
            }
        }

        /// <summary>
        /// Collects the StreamIndex of every camera window across all camera servers of the render
        /// strategy's configuration, in order. It returns an empty list when the viewer, its render
        /// strategy or its render configuration is null.
        /// </summary>
        private List<int> Streamindices()
        {
            var streamindices = new List<int>();
            if (_fvc != null && _fvc.RenderStrategy() != null && _fvc.RenderStrategy().RenderConfiguration != null)
            {
                foreach (var cameraServer in _fvc.RenderStrategy()
                                                 .RenderConfiguration.CameraServerConfiguration.CameraServerCollection)
                {
                    foreach (ICameraWindow camera in cameraServer.CameraWindowConfig.CameraWindowCollection)
                    {
                        streamindices.Add(camera.StreamIndex);
                    }
                }
            }
            return streamindices;
        }

        private void buttonLoad_Click(object sender, EventArgs e)
        {
            _closedBySaveButton = true;
            Close();
        }

        /// <summary>
        /// Path chosen in the last save, or an empty string if nothing was saved.
        /// </summary>
        public string FileName()
        {
            return textBoxSavedAs.Text;
        }

        /// <summary>
        /// Uses the first Hugin install whose bin folder contains pano_trafo.exe.
        /// </summary>
        private void ProcessHuginPTO()
        {
            List<ICameraWindow> cwl = _csc.CameraServerCollection.SelectMany(cs => cs.CameraWindowConfig.CameraWindowCollection).ToList();
            InstalledPrograms instance = InstalledPrograms.Instance();
            List<string> hugins = instance.Search("Hugin");
            bool found = false;

            int index = 0;
            FileInfo hugin = null;
            while (index != hugins.Count && !found)
            {
                var installDir = instance.InstallDir(hugins[index]);
                hugin = new FileInfo(Path.Combine(installDir, "bin\\pano_trafo.exe"));
                index++;
                if (hugin.Exists) found = true;
            }

            if (found)
            {
                HuginMeshGenerator hmg = new HuginMeshGenerator(textBoxPTOFile.Text, hugin.FullName);
                // PTO camera i is paired with the i-th window in server-then-window order, so the
                // PTO may not have more cameras than there are windows. Windows beyond the PTO's
                // camera count keep their old mesh and mask.
                if (PerformHuginPTOTest(hmg))
                {
                    for (int i = 0; i < hmg.NumCams(); i++)
                    {
                        // UpdateMask reads the crop and blend percentages, so windows using the
                        // older single MaskValue have them derived first.
                        if (!cwl[i].UsesNewBlendingParameters())
                        {
                            this.UpdateBlendingParameters(cwl[i]);
                        }
                        this.UpdateMask(cwl[i]);
                        cwl[i].MeshVertices = hmg.Generate(i, 32, 32).Cast<IVertex>();
                    }

                    // The suffix is appended on every successful run, so processing twice appends
                    // it twice.
                    _csc.Description = _csc.Description + " - stitched by hugin";
                }
                else
                {
                    MessageBox.Show("Could not Perform Hugin, make sure you have the correct hsf/hugin combination");
                }
            }
            else
            {
                MessageBox.Show("Could not find Hugin on system, try to install from http://hugin.sourceforge.net/download/");
            }
        }
        /// <summary>
        /// Creates one texture per camera ID on first use and re-uploads the image into that same
        /// texture on later calls.
        /// </summary>
        private void SetMask(IDictionary<int, ITexture> Masks, int camID, Bitmap image)
        {
            if (!Masks.ContainsKey(camID))
            {
                var tex = TextureFactory.CreateTexture(image.Size, image.PixelFormat);
                tex.Upload(image);
                Masks.Add(camID, tex);
            }
            else
            {
                Masks[camID].Upload(image);
            }
        }
        bool PerformHuginPTOTest(HuginMeshGenerator hmg)
        {
            List<ICameraWindow> cwl = _csc.CameraServerCollection.SelectMany(cs => cs.CameraWindowConfig.CameraWindowCollection).ToList();

            if (hmg.NumCams() > cwl.Count)
                return false;

            return true;
        }

        /// <summary>
        /// A null MaskValue becomes 0. All four blend widths take that one value, and every crop is
        /// reset to 0.
        /// </summary>
        private void UpdateBlendingParameters(ICameraWindow cw)
        {
            if (cw.MaskValue == null)
            {
                cw.MaskValue = 0;
            }
            cw.BlendLeft = cw.MaskValue;
            cw.BlendRight = cw.MaskValue;
            cw.BlendDown = cw.MaskValue;
            cw.BlendUp = cw.MaskValue;
            cw.CropDown = 0;
            cw.CropLeft = 0;
            cw.CropRight = 0;
            cw.CropUp = 0;
        }
        /// <summary>
        /// Builds a 256×256 8-bit weight mask: 0 outside the crop rectangle, 255 in its interior,
        /// and linear ramps across the blend widths. Crop and blend values are percentages of 256,
        /// and the array is indexed [y, x].
        /// </summary>
        private void UpdateMask(ICameraWindow cw)
        {
            if (cw.Mask == null)
            {
                // A greyscale palette, so pixel index i shows as grey level i.
                cw.Mask = new Bitmap(256, 256, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
                var pal = cw.Mask.Palette;
                for (var i = 0; i < cw.Mask.Palette.Entries.Length; i++)
                {
                    pal.Entries[i] = Color.FromArgb(i, i, i);
                }
                cw.Mask.Palette = pal;
            }
            var localmask = new byte[256, 256];
            for (var i = 0; i < localmask.GetLength(0); i++)
                for (var j = 0; j < localmask.GetLength(1); j++)
                {
                    localmask[i, j] = 255;
                }
            double maskSize = 256.0;
            // For example, CropLeft = 10 gives startx = (int)25.6 = 25, and BlendLeft = 20 then
            // gives startblendx = 25 + 51 = 76.
            int startx = (int)(maskSize * cw.CropLeft / 100);
            int endx = 256 - (int)(maskSize * cw.CropRight / 100);
            int starty = (int)(maskSize * cw.CropUp / 100);
            int endy = 256 - (int)(maskSize * cw.CropDown / 100);

            int startblendx = startx + (int)(maskSize * cw.BlendLeft / 100);
            int endblendx = endx - (int)(maskSize * cw.BlendRight / 100);
            int startblendy = starty + (int)(maskSize * cw.BlendUp / 100);
            int endblendy = endy - (int)(maskSize * cw.BlendDown / 100);

            // These four passes zero the columns and rows cut away by cropping.
            if (startx > 0)
            {
                for (int i = 0; i < startx; i++)
                {
                    for (int j = 0; j < 256; j++)
                    {
                        localmask[j, i] = 0;
                    }
                }
            }

            if (endx < 256)
            {
                for (int i = endx; i < 256; i++)
                {
                    for (int j = 0; j < 256; j++)
                    {
                        localmask[j, i] = 0;
                    }
                }
            }

            if (starty > 0)
            {
                for (int i = 0; i < 256; i++)
                {
                    for (int j = 0; j < starty; j++)
                    {
                        localmask[j, i] = 0;
                    }
                }
            }

            if (endy < 256)
            {
                for (int i = 0; i < 256; i++)
                {
                    for (int j = endy; j < 256; j++)
                    {
                        localmask[j, i] = 0;
                    }
                }
            }

            // Horizontal ramps are written first. With startx = 25 and startblendx = 76, x1 = 50
            // gets 255·25/51 = 125. A zero blend width skips the loop, so no division by zero
            // occurs.
            byte val = 0;
            for (int y = starty; y < endy; y++)
            {
                for (int x1 = startx; x1 < startblendx; x1++)
                {
                    val = (byte)(255.0 * (x1 - startx) / (startblendx - startx));
                    localmask[y, x1] = val;
                }

                for (int x1 = endblendx; x1 < endx; x1++)
                {
                    val = (byte)(255.0 - 255.0 * (x1 - endblendx) / (endx - endblendx));
                    localmask[y, x1] = val;
                }

                // Vertical ramps multiply the value already present, so in corners the horizontal
                // and vertical weights combine as a product rather than overwriting each other.
                if (y < startblendy)
                {
                    for (int x1 = startx; x1 < endx; x1++)
                    {
                        val = (byte)(255.0 * (y - starty) / (startblendy - starty) * localmask[y, x1] / 255.0);
                        localmask[y, x1] = val;
                    }
                }

                if (y > endblendy)
                {
                    for (int x1 = startx; x1 < endx; x1++)
                    {
                        val = (byte)(255.0 * ((1.0 - (double)(y - endblendy) / (endy - endblendy)) * localmask[y, x1] / 255.0));
                        localmask[y, x1] = val;
                    }
                }
            }

            // foreach over a 2D array goes row by row, so maskBytes is the mask in row-major order.
            // This matches the bitmap layout, because a 256-wide 8bpp row has a stride of exactly
            // 256 bytes.
            var maskBytes = new byte[localmask.Length];
            int ii = 0;
            foreach (var b in localmask)
            {
                maskBytes[ii] = b;
                ii++;
            }
            // Writes the 65536 mask bytes straight into the bitmap's pixel memory.
            var bitmapData = cw.Mask.LockBits(new Rectangle(new Point(0, 0), cw.Mask.Size), System.Drawing.Imaging.ImageLockMode.WriteOnly,
                cw.Mask.PixelFormat);
            System.Runtime.InteropServices.Marshal.Copy(maskBytes, 0, bitmapData.Scan0, maskBytes.Length);

            cw.Mask.UnlockBits(bitmapData);
            if (cw.VerticalFlip)
            {
                // Rotate180FlipX is equivalent to a vertical flip, which keeps the mask aligned
                // with a vertically flipped camera image.
                cw.Mask.RotateFlip(RotateFlipType.Rotate180FlipX);
            }
        }

        private enum Type
        {
            NONE,
            TELVIREN_SDK,
            MOVIE_MAKER
        }

        /// <summary>
        /// Once a real method is chosen, the combo box is disabled, so the method cannot change for
        /// the life of the dialog.
        /// </summary>
        private void comboBoxMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            string currentItem = comboBoxMethod.Text;
            if(!currentItem.Equals("Select method"))
            {
                if(currentItem.Equals("Telviren.SDK"))
                {
                    _type = Type.TELVIREN_SDK;
                }
                else if(currentItem.Equals("MovieMaker"))
                {
                    _type = Type.MOVIE_MAKER;
                }
            }
            if(_type != Type.NONE)
            {
                comboBoxMethod.Enabled = false;
                groupBox1.Enabled = true;
            }
        }


        #region Windows Form Designer code
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.buttonLoadPTO = new System.Windows.Forms.Button();
            this.textBoxPTOFile = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonSave = new System.Windows.Forms.Button();
            this.textBoxSavedAs = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.buttonLoad = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.buttonDone = new System.Windows.Forms.Button();
            this.comboBoxMethod = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.textBoxStreamindex = new System.Windows.Forms.TextBox();
            this.labelStreamindex = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonLoadPTO
            // 
            this.buttonLoadPTO.Location = new System.Drawing.Point(192, 16);
            this.buttonLoadPTO.Name = "buttonLoadPTO";
            this.buttonLoadPTO.Size = new System.Drawing.Size(75, 23);
            this.buttonLoadPTO.TabIndex = 0;
            this.buttonLoadPTO.Text = "File...";
            this.buttonLoadPTO.UseVisualStyleBackColor = true;
            this.buttonLoadPTO.Click += new System.EventHandler(this.buttonLoadPTO_Click);
            // 
            // textBoxPTOFile
            // 
            this.textBoxPTOFile.Location = new System.Drawing.Point(8, 18);
            this.textBoxPTOFile.Name = "textBoxPTOFile";
            this.textBoxPTOFile.Size = new System.Drawing.Size(178, 20);
            this.textBoxPTOFile.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(72, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Load PTO file";
            // 
            // buttonSave
            // 
            this.buttonSave.Location = new System.Drawing.Point(190, 101);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(75, 23);
            this.buttonSave.TabIndex = 3;
            this.buttonSave.Text = "Save...";
            this.buttonSave.UseVisualStyleBackColor = true;
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // textBoxSavedAs
            // 
            this.textBoxSavedAs.Location = new System.Drawing.Point(6, 103);
            this.textBoxSavedAs.Name = "textBoxSavedAs";
            this.textBoxSavedAs.Size = new System.Drawing.Size(180, 20);
            this.textBoxSavedAs.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 87);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(108, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "Save Telviren setup file";
            // 
            // buttonLoad
            // 
            this.buttonLoad.Enabled = false;
            this.buttonLoad.Location = new System.Drawing.Point(190, 130);
            this.buttonLoad.Name = "buttonLoad";
            this.buttonLoad.Size = new System.Drawing.Size(75, 23);
            this.buttonLoad.TabIndex = 6;
            this.buttonLoad.Text = "Load";
            this.buttonLoad.UseVisualStyleBackColor = true;
            this.buttonLoad.Click += new System.EventHandler(this.buttonLoad_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Enabled = false;
            this.label3.Location = new System.Drawing.Point(15, 135);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(171, 13);
            this.label3.TabIndex = 7;
            this.label3.Text = "Use immediately in open recording:";
            // 
            // buttonDone
            // 
            this.buttonDone.Location = new System.Drawing.Point(190, 158);
            this.buttonDone.Name = "buttonDone";
            this.buttonDone.Size = new System.Drawing.Size(75, 23);
            this.buttonDone.TabIndex = 8;
            this.buttonDone.Text = "Done";
            this.buttonDone.UseVisualStyleBackColor = true;
            this.buttonDone.Click += new System.EventHandler(this.buttonDone_Click);
            // 
            // comboBoxMethod
            // 
            this.comboBoxMethod.FormattingEnabled = true;
            this.comboBoxMethod.Location = new System.Drawing.Point(123, 10);
            this.comboBoxMethod.Name = "comboBoxMethod";
            this.comboBoxMethod.Size = new System.Drawing.Size(159, 21);
            this.comboBoxMethod.TabIndex = 9;
            this.comboBoxMethod.SelectedIndexChanged += new System.EventHandler(this.comboBoxMethod_SelectedIndexChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.labelStreamindex);
            this.groupBox1.Controls.Add(this.textBoxStreamindex);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.buttonLoadPTO);
            this.groupBox1.Controls.Add(this.buttonDone);
            this.groupBox1.Controls.Add(this.textBoxPTOFile);
            this.groupBox1.Controls.Add(this.buttonSave);
            this.groupBox1.Controls.Add(this.buttonLoad);
            this.groupBox1.Controls.Add(this.textBoxSavedAs);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Enabled = false;
            this.groupBox1.Location = new System.Drawing.Point(15, 53);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(279, 255);
            this.groupBox1.TabIndex = 10;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Settings";
            // 
            // textBoxStreamindex
            // 
            this.textBoxStreamindex.Location = new System.Drawing.Point(8, 64);
            this.textBoxStreamindex.Name = "textBoxStreamindex";
            this.textBoxStreamindex.Size = new System.Drawing.Size(257, 20);
            this.textBoxStreamindex.TabIndex = 9;
            this.textBoxStreamindex.Visible = false;
            // 
            // labelStreamindex
            // 
            this.labelStreamindex.AutoSize = true;
            this.labelStreamindex.Enabled = false;
            this.labelStreamindex.Location = new System.Drawing.Point(7, 48);
            this.labelStreamindex.Name = "labelStreamindex";
            this.labelStreamindex.Size = new System.Drawing.Size(157, 13);
            this.labelStreamindex.TabIndex = 10;
            this.labelStreamindex.Text = "Streamindices ( example: 1 2 9 )";
            this.labelStreamindex.Visible = false;
            // 
            // CreateSetupFromPTO
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((byte)(200)), ((byte)(210)), ((byte)(240)));
            this.ClientSize = new System.Drawing.Size(299, 316);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.comboBoxMethod);
            this.Controls.Add(this.label1);
            this.Name = "CreateSetupFromPTO";
            this.Text = "CreateSetupFromPTO";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private bool _recordingOpen;
        private bool _closedBySaveButton;
        private ICameraServerConfiguration _csc;
        private FrameViewerControl _fvc;
        /// <summary>
        /// Set once by the method combo box. It decides what the file and save buttons do.
        /// </summary>
        private Type _type;
        /// <summary>
        /// PTO file recorded when picking a file and output file chosen in Save, both used only on
        /// the Telviren.SDK path.
        /// </summary>
        FileInfo _telviren_sdk_pto_file;
        FileInfo _telviren_sdk_hsf_file;
        private IContainer components;
        private Button buttonLoadPTO;
        private TextBox textBoxPTOFile;
        private Label label1;
        private Button buttonSave;
        private TextBox textBoxSavedAs;
        private Label label2;
        private Button buttonLoad;
        private Label label3;
        private Button buttonDone;
        private ComboBox comboBoxMethod;
        private GroupBox groupBox1;
        private TextBox textBoxStreamindex;
        private Label labelStreamindex;
    }
}
