using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace Telviren.MovieMaker.Utils
{
    /// <summary>
    /// Inside this namespace, this class takes precedence over
    /// System.ComponentModel.CancelEventArgs. It carries no Cancel flag.
    /// </summary>
    public class CancelEventArgs : EventArgs
    {
        public CancelEventArgs() : base() { }
    }

    public class MultiProgressWindow : Form
    {
        public event EventHandler<CancelEventArgs> Cancel;
        /// <summary>
        /// Affects only the step bar; the total bar is always continuous.
        /// </summary>
        public bool StepProgressUnknown
        {
            set
            {
                if (value)
                {
                    progressBar2.Style = ProgressBarStyle.Marquee;
                }
                else
                {
                    progressBar2.Style = ProgressBarStyle.Continuous;
                }
            }
            get { return progressBar2.Style == ProgressBarStyle.Marquee; }
        }

        public MultiProgressWindow(bool showCancelButton = false)
        {
            InitializeComponent();

            if (showCancelButton)
            {
                buttonCancel.Visible = true;
            }
            else
            {
                buttonCancel.Visible = false;
            }
        }
        
        /// <summary>
        /// Marshals to the UI thread. 0 to 100 sets the bar and the label, e.g. "Copying - 40%". A
        /// negative value changes only the label text. Above 100 is ignored entirely.
        /// </summary>
        public void SetStepProgress(int percentage, string description)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate
                {
                    SetStepProgress(percentage, description);
                }));
            }
            else
            {
                if (percentage >= 0 && percentage <= 100)
                {
                    progressBar2.Value = percentage;

                    labelProgress2.Text = string.Format("{0} - {1}%", description, percentage);
                }
                else if (percentage < 0)
                {
                    labelProgress2.Text = description;
                }
            }
        }

        /// <summary>
        /// Same rules as SetStepProgress, applied to the total bar.
        /// </summary>
        public void SetTotalProgress(int percentage, string description)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate
                {
                    SetTotalProgress(percentage, description);
                }));
            }
            else
            {
                if (percentage >= 0 && percentage <= 100)
                {
                    progressBar1.Value = percentage;

                    labelProgress1.Text = string.Format("{0} - {1}%", description, percentage);
                }
                else if (percentage < 0)
                {
                    labelProgress1.Text = description;
                }
            }
        }

        public void CloseWindow()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate
                {
                    CloseWindow();
                }));
            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// Disabled on the first click so Cancel fires at most once. The window stays open; the
        /// subscriber must stop the work and close it.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            buttonCancel.Enabled = false;

            CancelEventArgs ce = new CancelEventArgs();

            if (this.Cancel != null)
            {
                this.Cancel(sender, ce);
            }
        }

        #region Windows Forms Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ProgressBar progressBar2;
        private System.Windows.Forms.Label labelProgress2;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Label labelProgress1;
        private System.Windows.Forms.ProgressBar progressBar1;

        private void InitializeComponent()
        {
            this.progressBar2 = new System.Windows.Forms.ProgressBar();
            this.labelProgress2 = new System.Windows.Forms.Label();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelProgress1 = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // progressBar2
            // 
            this.progressBar2.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar2.Location = new System.Drawing.Point(12, 83);
            this.progressBar2.Name = "progressBar2";
            this.progressBar2.Size = new System.Drawing.Size(536, 23);
            this.progressBar2.TabIndex = 0;
            // 
            // labelProgress2
            // 
            this.labelProgress2.AutoSize = true;
            this.labelProgress2.Location = new System.Drawing.Point(12, 67);
            this.labelProgress2.Name = "labelProgress2";
            this.labelProgress2.Size = new System.Drawing.Size(24, 13);
            this.labelProgress2.TabIndex = 3;
            this.labelProgress2.Text = "0 %";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(434, 121);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(114, 32);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Visible = false;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // labelProgress1
            // 
            this.labelProgress1.AutoSize = true;
            this.labelProgress1.Location = new System.Drawing.Point(12, 15);
            this.labelProgress1.Name = "labelProgress1";
            this.labelProgress1.Size = new System.Drawing.Size(24, 13);
            this.labelProgress1.TabIndex = 6;
            this.labelProgress1.Text = "0 %";
            // 
            // progressBar1
            // 
            this.progressBar1.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar1.Location = new System.Drawing.Point(12, 31);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(536, 23);
            this.progressBar1.TabIndex = 5;
            // 
            // MultiProgressWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(561, 160);
            this.ControlBox = false;
            this.Controls.Add(this.labelProgress1);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.labelProgress2);
            this.Controls.Add(this.progressBar2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "MultiProgressWindow";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Progress";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
