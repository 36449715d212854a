namespace Telviren.MovieMaker.Plugins.IndoorMobileMapping
{
	partial class IndoorMobileMappingDialog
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

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.textBoxBaseDir = new System.Windows.Forms.TextBox();
			this.buttonReadBaseDir = new System.Windows.Forms.Button();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.progressBar1);
			this.groupBox1.Controls.Add(this.textBoxBaseDir);
			this.groupBox1.Controls.Add(this.buttonReadBaseDir);
			this.groupBox1.Location = new System.Drawing.Point(12, 12);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(582, 92);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "groupBox1";
			// 
			// progressBar1
			// 
			this.progressBar1.Location = new System.Drawing.Point(7, 49);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(497, 19);
			this.progressBar1.TabIndex = 1;
			// 
			// textBoxBaseDir
			// 
			this.textBoxBaseDir.Location = new System.Drawing.Point(7, 20);
			this.textBoxBaseDir.Name = "textBoxBaseDir";
			this.textBoxBaseDir.Size = new System.Drawing.Size(398, 20);
			this.textBoxBaseDir.TabIndex = 1;
			this.textBoxBaseDir.Text = "E:\\Data\\Recordings\\IndoorMM\\Recording2\\";
			// 
			// buttonReadBaseDir
			// 
			this.buttonReadBaseDir.Location = new System.Drawing.Point(429, 20);
			this.buttonReadBaseDir.Name = "buttonReadBaseDir";
			this.buttonReadBaseDir.Size = new System.Drawing.Size(126, 23);
			this.buttonReadBaseDir.TabIndex = 0;
			this.buttonReadBaseDir.Text = "READ-PROJECTS";
			this.buttonReadBaseDir.UseVisualStyleBackColor = true;
			this.buttonReadBaseDir.Click += new System.EventHandler(this.buttonReadBaseDir_Click);
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.Location = new System.Drawing.Point(12, 111);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Size = new System.Drawing.Size(582, 318);
			this.flowLayoutPanel1.TabIndex = 1;
			// 
			// IndoorMobileMappingDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(655, 493);
			this.Controls.Add(this.flowLayoutPanel1);
			this.Controls.Add(this.groupBox1);
			this.Name = "IndoorMobileMappingDialog";
			this.Text = "IndoorMobileMappingDialog";
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.TextBox textBoxBaseDir;
		private System.Windows.Forms.Button buttonReadBaseDir;
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
	}
}
