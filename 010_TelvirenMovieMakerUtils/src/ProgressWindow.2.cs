using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Telviren.MovieMaker.Utils
{
	public class ProgressWindow : Form
	{
		private IContainer components;
		private ProgressBar progressBar;
		private Label labelProgress;
		private Button buttonCancel;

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
