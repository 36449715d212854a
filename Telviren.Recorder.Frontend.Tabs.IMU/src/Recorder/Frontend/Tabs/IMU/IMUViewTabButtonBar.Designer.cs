namespace Telviren.Recorder.Frontend.Tabs.IMU
{
	partial class IMUViewTabButtonBar
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private System.Windows.Forms.CheckBox gpsActiveButton;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.gpsActiveButton = new System.Windows.Forms.CheckBox();
			this.flowLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.AutoSize = true;
			this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.flowLayoutPanel1.Controls.Add(this.gpsActiveButton);
			this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Size = new System.Drawing.Size(134, 115);
			this.flowLayoutPanel1.TabIndex = 0;
			// 
			// gpsActiveButton
			// 
			this.gpsActiveButton.Appearance = System.Windows.Forms.Appearance.Button;
			this.gpsActiveButton.BackgroundImage = global::Telviren.Recorder.Frontend.Tabs.IMU.Properties.Resources.gps;
			this.gpsActiveButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			this.gpsActiveButton.Location = new System.Drawing.Point(0, 0);
			this.gpsActiveButton.Margin = new System.Windows.Forms.Padding(0);
			this.gpsActiveButton.Name = "gpsActiveButton";
			this.gpsActiveButton.Size = new System.Drawing.Size(134, 115);
			this.gpsActiveButton.TabIndex = 0;
			this.gpsActiveButton.UseVisualStyleBackColor = true;
			this.gpsActiveButton.CheckedChanged += new System.EventHandler(this.gpsActiveButton_CheckedChanged);
			// 
			// IMUViewTabButtonBar
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.flowLayoutPanel1);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "IMUViewTabButtonBar";
			this.Size = new System.Drawing.Size(134, 115);
			this.flowLayoutPanel1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
