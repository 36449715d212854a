/*
 * Dialog that asks for the horizontal field of view of one camera and for the lens projection.
 * After the dialog closes, the caller reads getHFOV and getType. Form_Closing turns the
 * closedByStartButton flag into a DialogResult of OK or Cancel.
 */
namespace Telviren.MovieMaker.Utils
{
    using Telviren.SDK.Utils.InstalledPrograms;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    public class HuginPresetForm : Form
    {
        /// <summary>
        /// Only the Start button sets this, so every other way of closing leaves it false and gives
        /// Cancel.
        /// </summary>
        private bool closedByStartButton;
        private IContainer components;
        private System.Windows.Forms.Button buttonStart;
        private System.Windows.Forms.Button buttonCancel;
        private Label label1;
        private Label label2;
        private ComboBox comboBox1;
        private NumericUpDown numericUpDown;

        public HuginPresetForm()
        {
            this.InitializeComponent();
            // Closing fires for Start, for Cancel and for the title-bar close alike, so the result
            // is decided in one place.
            this.Closing += new CancelEventHandler(this.Form_Closing);
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        private void buttonStart_Click(object sender, EventArgs e)
        {
            this.closedByStartButton = true;
            base.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void Form_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (sender == this)
            {
                if (this.closedByStartButton)
                {
                    base.DialogResult = DialogResult.OK;
                }
                else
                {
                    base.DialogResult = DialogResult.Cancel;
                }
            }
        }

        /// <summary>
        /// The cast truncates the decimal; the control allows 0 to 360 and starts at 80.
        /// </summary>
        public int getHFOV() => (int) this.numericUpDown.Value;

        /// <summary>
        /// The items are anonymous objects with Text and Value, so dynamic binding reads Value at
        /// run time.
        /// </summary>
        public HuginUtils.ImageProjection getType() => ((dynamic) this.comboBox1.SelectedItem).Value;

        private void InitializeComponent()
        {
            this.buttonStart = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.label1 = new Label();
            this.label2 = new Label();
            this.comboBox1 = new ComboBox();
            this.numericUpDown = new NumericUpDown();
            this.numericUpDown.BeginInit();
            base.SuspendLayout();
            this.buttonStart.Location = new System.Drawing.Point(0xc5, 0x53);
            this.buttonStart.Name = "buttonStart";
            this.buttonStart.Size = new Size(0x4b, 0x17);
            this.buttonStart.TabIndex = 0;
            this.buttonStart.Text = "Start";
            this.buttonStart.UseVisualStyleBackColor = true;
            this.buttonStart.Click += new EventHandler(this.buttonStart_Click);
            this.buttonCancel.Location = new System.Drawing.Point(12, 0x53);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(0x4b, 0x17);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 9);
            this.label1.Name = "label1";
            this.label1.Size = new Size(140, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Horizontal FOV of 1 camera:";
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 0x27);
            this.label2.Name = "label2";
            this.label2.Size = new Size(0x6a, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Type of camera lens:";
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.DisplayMember = "Text";
            this.comboBox1.ValueMember = "Value";
            var itemArray = new[] { 
                new { Text = "Normal (rectilinear)", Value = HuginUtils.ImageProjection.RECTILINEAR }, new { Text = "Panoramic (cylindrical)", Value = HuginUtils.ImageProjection.PANORAMIC }, new { Text = "Circular fisheye", Value = HuginUtils.ImageProjection.CIRCULARFISHEYE }, new { Text = "Full frame fisheye", Value = HuginUtils.ImageProjection.FULLFRAMEFISHEYE }, new { Text = "Equirectangular", Value = HuginUtils.ImageProjection.EQUIRECTANGULAR }, new { Text = "Orthographic", Value = HuginUtils.ImageProjection.ORTHOGRAPHICFISHEYE }, new { Text = "Stereographic", Value = HuginUtils.ImageProjection.STEREOGRAPHICFISHEYE }, new { Text = "Equisolid", Value = HuginUtils.ImageProjection.EQUISOLIDFISHEYE }, 
                new { Text = "Fisheye Thoby", Value = HuginUtils.ImageProjection.FISHEYETHOBY }
             };
            this.comboBox1.DataSource = itemArray;
            this.comboBox1.Location = new System.Drawing.Point(0x79, 0x24);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new Size(0x97, 0x15);
            this.comboBox1.TabIndex = 5;
            this.numericUpDown.Location = new System.Drawing.Point(0xb9, 7);
            NumericUpDown local1 = this.numericUpDown;
            int[] bits = new int[4];
            bits[0] = 360;
            local1.Maximum = new decimal(bits);
            this.numericUpDown.Name = "numericUpDown";
            this.numericUpDown.Size = new Size(0x57, 20);
            this.numericUpDown.TabIndex = 6;
            this.numericUpDown.TextAlign = HorizontalAlignment.Right;
            NumericUpDown local2 = this.numericUpDown;
            int[] numArray2 = new int[4];
            numArray2[0] = 80;
            local2.Value = new decimal(numArray2);
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x11c, 0x70);
            base.Controls.Add(this.numericUpDown);
            base.Controls.Add(this.comboBox1);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.buttonCancel);
            base.Controls.Add(this.buttonStart);
            base.Name = "HuginPresetForm";
            this.Text = "Initial Hugin Settings";
            this.numericUpDown.EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
