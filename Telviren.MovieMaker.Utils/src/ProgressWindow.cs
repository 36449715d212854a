/*
 * Two dialog windows show the progress of work running on another thread. MultiProgressWindow has
 * a total bar on top and a step bar below it, each with a label, and ProgressWindow has one bar
 * with a percentage label. Every public update method and CloseWindow sends itself to the UI
 * thread with a blocking Invoke and then runs again there, so a worker can call them directly. The
 * Cancel button appears only when the constructor asks for it. Clicking it raises an event, and
 * neither window stops the work or closes itself on a click.
 */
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

    /// <summary>
    /// The upper bar and label (progressBar1, labelProgress1) show the total, and the lower pair
    /// (progressBar2, labelProgress2) show the current step.
    /// </summary>
    public class MultiProgressWindow : Form
    {
        /// <summary>
        /// Raised at most once per window, on the UI thread, with arguments that carry no data.
        /// </summary>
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
                    // A marquee bar animates without regard to Value, so SetStepProgress may keep
                    // setting it while the step is unknown.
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
                // Invoke waits until the UI thread has run the call, so a thread the UI thread is
                // itself waiting on must not call this.
                this.Invoke(new MethodInvoker(delegate
                {
                    SetStepProgress(percentage, description);
                }));
            }
            else
            {
                // The range check keeps ProgressBar.Value, whose default range is 0 to 100, from
                // throwing. For 40 and "Copying" the bar reads 40 and the label "Copying - 40%",
                // and for -1 the bar keeps its old value.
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
                // Both bars keep the default Minimum of 0 and Maximum of 100, so a percentage is
                // used directly as the bar value.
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
                // Lets a worker end the window from its own thread, while Close itself runs on the
                // UI thread.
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
            // The button is the form's CancelButton, so the Escape key also clicks it, and
            // disabling it first covers that path too.
            buttonCancel.Enabled = false;
            // Clearing DialogResult keeps a ShowDialog loop from ending on this click or on
            // Escape.
            this.DialogResult = DialogResult.None;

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
            this.progressBar2.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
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
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.None;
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
            this.progressBar1.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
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

namespace Telviren.MovieMaker.Utils
{
	public class ProgressWindow : Form
	{
		private IContainer components;
		private ProgressBar progressBar;
		private Label labelProgress;
		private Button buttonCancel;

		/// <summary>
		/// This button is never disabled, so every click raises the event again.
		/// </summary>
		public event EventHandler Cancelled;

		public ProgressWindow(bool showCancelButton = false)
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
		/// Progress update function
		/// </summary>
		public void Progress(int percentage)
		{
			if (InvokeRequired)
			{
				// Invoke blocks the worker until the UI thread has run this same method, where
				// InvokeRequired is false.
				Invoke((MethodInvoker)(() => { Progress(percentage); }));
			}
			else if (percentage >= 0 && percentage <= 100)
			{
				// Values outside 0 to 100 are dropped silently, since ProgressBar.Value throws
				// outside its default range.
				progressBar.Value = percentage;
				// No description appears here, so 40 gives "40 %".
				labelProgress.Text = percentage + " %";
			}
		}

		/// <summary>
		/// Close progress window
		/// </summary>
		public void CloseWindow()
		{
			if (InvokeRequired)
			{
				Invoke((MethodInvoker)(() => { CloseWindow(); }));
			}
			else
			{
				Close();
			}
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			// Null when nobody subscribed, so Cancel then does nothing.
			if (Cancelled != null)
			{
				Cancelled(sender, e);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			progressBar = new ProgressBar();
			labelProgress = new Label();
			buttonCancel = new Button();
			SuspendLayout();
			//
			// progressBar
			//
			progressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			progressBar.Location = new Point(12, 12);
			progressBar.Name = "progressBar";
			progressBar.Size = new Size(536, 23);
			progressBar.TabIndex = 0;
			//
			// labelProgress
			//
			labelProgress.AutoSize = true;
			labelProgress.Location = new Point(275, 46);
			labelProgress.Name = "labelProgress";
			labelProgress.Size = new Size(24, 13);
			labelProgress.TabIndex = 3;
			labelProgress.Text = "0 %";
			//
			// buttonCancel
			//
			buttonCancel.Location = new Point(473, 41);
			buttonCancel.Name = "buttonCancel";
			buttonCancel.Size = new Size(75, 23);
			buttonCancel.TabIndex = 4;
			buttonCancel.Text = "Cancel";
			buttonCancel.UseVisualStyleBackColor = true;
			buttonCancel.Visible = false;
			buttonCancel.Click += new EventHandler(buttonCancel_Click);
			//
			// ProgressWindow
			//
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(561, 68);
			Controls.Add(buttonCancel);
			Controls.Add(labelProgress);
			Controls.Add(progressBar);
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			Name = "ProgressWindow";
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Progress";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
