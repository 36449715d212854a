namespace Telviren.Recorder.Frontend.Tabs.DirectShowVirtualCam
{
	partial class DirectShowVirtualCamTabButtonBar
	{
		private System.ComponentModel.IContainer components;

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
			this.components = new System.ComponentModel.Container();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.selectionModeButton = new System.Windows.Forms.RadioButton();
			this.panoramicModeButton = new System.Windows.Forms.RadioButton();
			this.sphereModeButton = new System.Windows.Forms.RadioButton();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.flowLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.AutoSize = true;
			this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.flowLayoutPanel1.Controls.Add(this.selectionModeButton);
			this.flowLayoutPanel1.Controls.Add(this.panoramicModeButton);
			this.flowLayoutPanel1.Controls.Add(this.sphereModeButton);
			this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Size = new System.Drawing.Size(303, 95);
			this.flowLayoutPanel1.TabIndex = 0;
			// 
			// selectionModeButton
			// 
			this.selectionModeButton.Appearance = System.Windows.Forms.Appearance.Button;
			this.selectionModeButton.BackgroundImage = Properties.Resources.selection;
			this.selectionModeButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			this.selectionModeButton.Location = new System.Drawing.Point(3, 0);
			this.selectionModeButton.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
			this.selectionModeButton.Name = "selectionModeButton";
			this.selectionModeButton.Size = new System.Drawing.Size(95, 95);
			this.selectionModeButton.TabIndex = 0;
			this.selectionModeButton.TabStop = true;
			this.toolTip1.SetToolTip(this.selectionModeButton, "Selection");
			this.selectionModeButton.UseVisualStyleBackColor = true;
			this.selectionModeButton.CheckedChanged += new System.EventHandler(this.OnRenderModeButtonChecked);
			// 
			// panoramicModeButton
			// 
			this.panoramicModeButton.Appearance = System.Windows.Forms.Appearance.Button;
			this.panoramicModeButton.BackgroundImage = Properties.Resources.panorama;
			this.panoramicModeButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			this.panoramicModeButton.Location = new System.Drawing.Point(104, 0);
			this.panoramicModeButton.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
			this.panoramicModeButton.Name = "panoramicModeButton";
			this.panoramicModeButton.Size = new System.Drawing.Size(95, 95);
			this.panoramicModeButton.TabIndex = 1;
			this.panoramicModeButton.TabStop = true;
			this.toolTip1.SetToolTip(this.panoramicModeButton, "Panoramic");
			this.panoramicModeButton.UseVisualStyleBackColor = true;
			this.panoramicModeButton.CheckedChanged += new System.EventHandler(this.OnRenderModeButtonChecked);
			// 
			// sphereModeButton
			// 
			this.sphereModeButton.Appearance = System.Windows.Forms.Appearance.Button;
			this.sphereModeButton.BackgroundImage = Properties.Resources.sphere;
			this.sphereModeButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			this.sphereModeButton.Location = new System.Drawing.Point(205, 0);
			this.sphereModeButton.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
			this.sphereModeButton.Name = "sphereModeButton";
			this.sphereModeButton.Size = new System.Drawing.Size(95, 95);
			this.sphereModeButton.TabIndex = 2;
			this.sphereModeButton.TabStop = true;
			this.toolTip1.SetToolTip(this.sphereModeButton, "Spherical");
			this.sphereModeButton.UseVisualStyleBackColor = true;
			this.sphereModeButton.CheckedChanged += new System.EventHandler(this.OnRenderModeButtonChecked);
			// 
			// DirectShowVirtualCamTabButtonBar
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.flowLayoutPanel1);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "StreamerTabButtonBar";
			this.Size = new System.Drawing.Size(303, 95);
			this.flowLayoutPanel1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private System.Windows.Forms.RadioButton selectionModeButton;
		private System.Windows.Forms.RadioButton panoramicModeButton;
		private System.Windows.Forms.RadioButton sphereModeButton;
		private System.Windows.Forms.ToolTip toolTip1;
	}
}
