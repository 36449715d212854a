namespace PositionFixer.Views.oxyplots
{
    partial class FrequencyPlot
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
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "FrequencyPlot";
            this.Size = new System.Drawing.Size(582, 506);
            this.ResumeLayout(false);
        }
    }
}
