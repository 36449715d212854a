namespace Telviren.Recorder.Frontend.Tabs
{
    partial class PipelineTab
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.pipelineControl1 = new Telviren.Recorder.Frontend.Tabs.PipelineControl();
            this.SuspendLayout();
            // 
            // pipelineControl1
            // 
            this.pipelineControl1.AutoSize = true;
            this.pipelineControl1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pipelineControl1.Location = new System.Drawing.Point(0, 0);
            this.pipelineControl1.Name = "pipelineControl1";
            this.pipelineControl1.Pipeline = null;
            this.pipelineControl1.Size = new System.Drawing.Size(0, 0);
            this.pipelineControl1.TabIndex = 0;
            // 
            // PipelineTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.pipelineControl1);
            this.Name = "PipelineTab";
            this.Size = new System.Drawing.Size(879, 600);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private PipelineControl pipelineControl1;

    }
}
