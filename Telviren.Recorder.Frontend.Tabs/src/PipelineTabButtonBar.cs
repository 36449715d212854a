/*
 * A bar of three image buttons in a non-wrapping flow panel, each re-raising its Click as one of
 * this bar's public events and leaving the action to subscribers. When built with an IApplication,
 * every button takes its width and height from the layout settings page, applied at construction
 * and again on each resize.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.Recorder.Frontend.Interfaces.Configuration;
using Telviren.Recorder.Frontend.Tabs.Properties;

namespace Telviren.Recorder.Frontend.Tabs
{
    public class PipelineTabButtonBar : UserControl
    {
        private IApplication _application;
        private IContainer components;
        private FlowLayoutPanel flowLayoutPanel1;
        private Button sendPipelineButton;
        private ToolTip toolTip1;
        private Button zoomInButton;
        private Button zoomOutButton;

        public event EventHandler SendPipelineButtonClick;
        public event EventHandler ZoomInButtonClick;
        public event EventHandler ZoomOutButtonClick;

        /// <summary>
        /// Used on its own, this leaves _application null, so ResizeButtons does nothing and the
        /// buttons keep their initial size.
        /// </summary>
        public PipelineTabButtonBar()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="application">IApplication</param>
        public PipelineTabButtonBar(IApplication application)
            : this()
        {
            _application = application;
            // Any resize raised during InitializeComponent came before _application was set, so
            // the settings are first applied here.
            ResizeButtons();
        }

        /// <summary>
        /// Runs on every resize and reapplies the layout settings, so button sizes follow those
        /// settings rather than the 134 by 115 set in InitializeComponent.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            ResizeButtons();
        }

        private void ResizeButtons()
        {
            if (_application != null)
            {
                // All three buttons get the same width and height, and the settings page is read
                // again for each value, so a changed setting takes effect at the next resize.
                sendPipelineButton.Width = _application.Settings.GetPage<ILayoutSettingsPage>().LayoutButtonWidth;
                sendPipelineButton.Height = _application.Settings.GetPage<ILayoutSettingsPage>().LayoutButtonHeight;

                zoomInButton.Width = _application.Settings.GetPage<ILayoutSettingsPage>().LayoutButtonWidth;
                zoomInButton.Height = _application.Settings.GetPage<ILayoutSettingsPage>().LayoutButtonHeight;

                zoomOutButton.Width = _application.Settings.GetPage<ILayoutSettingsPage>().LayoutButtonWidth;
                zoomOutButton.Height = _application.Settings.GetPage<ILayoutSettingsPage>().LayoutButtonHeight;
            }
        }

        /// <summary>
        /// Forwards the click with the button, not this bar, as sender. The zoom handlers do the
        /// same.
        /// </summary>
        private void OnSendPipelineButtonClick(object sender, EventArgs e)
        {
            SendPipelineButtonClick?.Invoke(sender, e);
        }

        private void zoomInButton_Click(object sender, EventArgs e)
        {
            // With no subscriber, the click is dropped.
            ZoomInButtonClick?.Invoke(sender, e);
        }

        private void zoomOutButton_Click(object sender, EventArgs e)
        {
            ZoomOutButtonClick?.Invoke(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            // components holds only the tooltip made in InitializeComponent. The panel and buttons
            // sit in Controls and are disposed by base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Places the buttons at x 0, 134 and 268 with zero margins, so they sit flush at the
        /// designer size of 134 by 115.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.sendPipelineButton = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.zoomInButton = new System.Windows.Forms.Button();
            this.zoomOutButton = new System.Windows.Forms.Button();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.BackColor = System.Drawing.SystemColors.Control;
            this.flowLayoutPanel1.Controls.Add(this.sendPipelineButton);
            this.flowLayoutPanel1.Controls.Add(this.zoomInButton);
            this.flowLayoutPanel1.Controls.Add(this.zoomOutButton);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(402, 115);
            this.flowLayoutPanel1.TabIndex = 0;
            this.flowLayoutPanel1.WrapContents = false;
            // 
            // sendPipelineButton
            // 
            this.sendPipelineButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.sendPipelineButton.BackgroundImage = global::Telviren.Recorder.Frontend.Tabs.Properties.Resources.documents_gear;
            this.sendPipelineButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.sendPipelineButton.Location = new System.Drawing.Point(0, 0);
            this.sendPipelineButton.Margin = new System.Windows.Forms.Padding(0);
            this.sendPipelineButton.Name = "sendPipelineButton";
            this.sendPipelineButton.Size = new System.Drawing.Size(134, 115);
            this.sendPipelineButton.TabIndex = 0;
            this.toolTip1.SetToolTip(this.sendPipelineButton, "Send pipeline");
            this.sendPipelineButton.UseVisualStyleBackColor = true;
            this.sendPipelineButton.Click += new System.EventHandler(this.OnSendPipelineButtonClick);
            // 
            // zoomInButton
            // 
            this.zoomInButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.zoomInButton.BackgroundImage = global::Telviren.Recorder.Frontend.Tabs.Properties.Resources.zoom_in_large;
            this.zoomInButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.zoomInButton.Location = new System.Drawing.Point(134, 0);
            this.zoomInButton.Margin = new System.Windows.Forms.Padding(0);
            this.zoomInButton.Name = "zoomInButton";
            this.zoomInButton.Size = new System.Drawing.Size(134, 115);
            this.zoomInButton.TabIndex = 1;
            this.toolTip1.SetToolTip(this.zoomInButton, "Zoom in");
            this.zoomInButton.UseVisualStyleBackColor = true;
            this.zoomInButton.Click += new System.EventHandler(this.zoomInButton_Click);
            // 
            // zoomOutButton
            // 
            this.zoomOutButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.zoomOutButton.BackgroundImage = global::Telviren.Recorder.Frontend.Tabs.Properties.Resources.zoom_out_large;
            this.zoomOutButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.zoomOutButton.Location = new System.Drawing.Point(268, 0);
            this.zoomOutButton.Margin = new System.Windows.Forms.Padding(0);
            this.zoomOutButton.Name = "zoomOutButton";
            this.zoomOutButton.Size = new System.Drawing.Size(134, 115);
            this.zoomOutButton.TabIndex = 2;
            this.toolTip1.SetToolTip(this.zoomOutButton, "Zoom out");
            this.zoomOutButton.UseVisualStyleBackColor = true;
            this.zoomOutButton.Click += new System.EventHandler(this.zoomOutButton_Click);
            // 
            // PipelineTabButtonBar
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.MinimumSize = new System.Drawing.Size(200, 0);
            this.Name = "PipelineTabButtonBar";
            this.Size = new System.Drawing.Size(402, 115);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
