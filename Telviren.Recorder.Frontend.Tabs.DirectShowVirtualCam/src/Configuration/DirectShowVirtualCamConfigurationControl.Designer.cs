namespace Telviren.Recorder.Frontend.Tabs.DirectShowVirtualCam.Configuration
{
    partial class DirectShowVirtualCamConfigurationControl
    {
        private System.ComponentModel.IContainer components = null;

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
            this.comboFps = new System.Windows.Forms.ComboBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.checkBoxEnableDisable = new System.Windows.Forms.CheckBox();
            this.rendermode = new System.Windows.Forms.Label();
            this.comboRendermode = new System.Windows.Forms.ComboBox();
            this.fps = new System.Windows.Forms.Label();
            this.size = new System.Windows.Forms.Label();
            this.comboSize = new System.Windows.Forms.ComboBox();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboFps
            // 
            this.comboFps.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboFps.FormattingEnabled = true;
            this.comboFps.Location = new System.Drawing.Point(87, 32);
            this.comboFps.Name = "comboFps";
            this.comboFps.Size = new System.Drawing.Size(150, 23);
            this.comboFps.TabIndex = 4;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.checkBoxEnableDisable);
            this.panel1.Controls.Add(this.rendermode);
            this.panel1.Controls.Add(this.comboRendermode);
            this.panel1.Controls.Add(this.fps);
            this.panel1.Controls.Add(this.comboFps);
            this.panel1.Controls.Add(this.size);
            this.panel1.Controls.Add(this.comboSize);
            this.panel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(417, 120);
            this.panel1.TabIndex = 4;
            // 
            // checkBoxEnableDisable
            // 
            this.checkBoxEnableDisable.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxEnableDisable.AutoSize = true;
            this.checkBoxEnableDisable.Location = new System.Drawing.Point(87, 90);
            this.checkBoxEnableDisable.Name = "checkBoxEnableDisable";
            this.checkBoxEnableDisable.Size = new System.Drawing.Size(56, 25);
            this.checkBoxEnableDisable.TabIndex = 14;
            this.checkBoxEnableDisable.Text = "Enable";
            this.checkBoxEnableDisable.UseVisualStyleBackColor = true;
            // 
            // rendermode
            // 
            this.rendermode.AutoSize = true;
            this.rendermode.Location = new System.Drawing.Point(3, 64);
            this.rendermode.Name = "rendermode";
            this.rendermode.Size = new System.Drawing.Size(83, 15);
            this.rendermode.TabIndex = 11;
            this.rendermode.Text = "Rendermode:";
            // 
            // comboRendermode
            // 
            this.comboRendermode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboRendermode.FormattingEnabled = true;
            this.comboRendermode.Location = new System.Drawing.Point(87, 61);
            this.comboRendermode.Name = "comboRendermode";
            this.comboRendermode.Size = new System.Drawing.Size(150, 23);
            this.comboRendermode.TabIndex = 10;
            // 
            // fps
            // 
            this.fps.AutoSize = true;
            this.fps.Location = new System.Drawing.Point(3, 35);
            this.fps.Name = "fps";
            this.fps.Size = new System.Drawing.Size(30, 15);
            this.fps.TabIndex = 5;
            this.fps.Text = "Fps:";
            // 
            // size
            // 
            this.size.AutoSize = true;
            this.size.Location = new System.Drawing.Point(3, 6);
            this.size.Name = "size";
            this.size.Size = new System.Drawing.Size(34, 15);
            this.size.TabIndex = 3;
            this.size.Text = "Size:";
            // 
            // comboSize
            // 
            this.comboSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboSize.FormattingEnabled = true;
            this.comboSize.Location = new System.Drawing.Point(87, 3);
            this.comboSize.Name = "comboSize";
            this.comboSize.Size = new System.Drawing.Size(150, 23);
            this.comboSize.TabIndex = 2;
            // 
            // DirectShowVirtualCamConfigurationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "DirectShowVirtualCamConfigurationControl";
            this.Size = new System.Drawing.Size(426, 128);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ComboBox comboFps;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label fps;
        private System.Windows.Forms.Label size;
        private System.Windows.Forms.ComboBox comboSize;
        private System.Windows.Forms.Label rendermode;
        private System.Windows.Forms.ComboBox comboRendermode;
        private System.Windows.Forms.CheckBox checkBoxEnableDisable;
    }
}
