using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Recorder;
using Telviren.SDK.Recorder.Interfaces;

namespace Telviren.Recorder.Frontend.Tabs.Arduino
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Telviren.Recorder.Frontend.Tabs.Arduino.Models;
    using Telviren.SDK.Messages;

    /// <summary>
    ///     Represents a tab in the user interface
    /// </summary>
    public class ArduinoTab : UserControlView
    {
        private IApplication application;

        private ITabPresenter dockedPresenter;

        /// <summary>
        ///     The presenter
        /// </summary>
        private readonly ArduinoPresenter _presenter;

        /// <summary>
        ///     The components of the form
        /// </summary>
        private IContainer components;


        /// <summary>
        ///     Gets or sets the application
        /// </summary>
        public IApplication Application { get; private set; }

        /// <summary>
        ///     Gets or sets the presenter
        /// </summary>
        public ITabPresenter TabPresenter { get; private set; }


        /// <summary>
        ///     Creates a new instance of the default design-time constructor
        /// </summary>
        public ArduinoTab()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The docked tab: no docked presenter.
        /// </summary>
        public ArduinoTab(IApplication application) : this(application, null)
        {
        }

        /// <summary>
        /// Used for full-screen mode, where the docked presenter is kept in TabPresenter.
        /// </summary>
        public ArduinoTab(IApplication application, ITabPresenter dockedPresenter) : this()
        {
            this.TabPresenter = dockedPresenter;
            this.Application = application;

            Presenter = this._presenter = new ArduinoPresenter(this, application, this.TabPresenter);
        }


        /// <summary>
        ///     Adds a model
        /// </summary>
        /// <param name="model"></param>
        public void Add(IArduinoModel model)
        {
            // Add may be called from a non-UI thread, so the call is re-posted to the control's
            // own thread instead of touching the tab control directly.
            if (this.InvokeRequired)
            {
                // BeginInvoke queues the call and returns at once, so the page appears later and
                // the caller never waits on the UI thread.
                this.BeginInvoke(() => this.Add(model));
                return;
            }

            // The page title is the model's name; two models with the same name give two pages
            // with equal titles.
            var page = new TabPage(model.Name);

            // The model must also be a UserControl; any other IArduinoModel makes this cast throw
            // InvalidCastException.
            page.Controls.Add((UserControl)model);

            this.tabControlArduino.TabPages.Add(page);
        }


        /// <summary>
        ///     Cleans up all of the resources
        /// </summary>
        /// <param name="disposing">Set to <i>true</i> to close resources, set to <i>false</i> otherwise</param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit dispose, not from the finalizer
            // path.
            if (disposing)
                if (this.components != null)
                    this.components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        ///     Initializes the components of the user interface
        /// </summary>
        private void InitializeComponent()
        {
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabControlArduino = new System.Windows.Forms.TabControl();

            this.tabControlArduino.SuspendLayout();

            this.SuspendLayout();
            // 
            // tabPage1
            // 
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(463, 392);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tabControlArduino
            // 
            this.tabControlArduino.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlArduino.Location = new System.Drawing.Point(0, 0);
            this.tabControlArduino.Name = "tabControlArduino";
            this.tabControlArduino.SelectedIndex = 0;
            this.tabControlArduino.Size = new System.Drawing.Size(471, 418);
            this.tabControlArduino.TabIndex = 0;
            // 
            // ArduinoTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControlArduino);
            this.Name = "ArduinoTab";
            this.Size = new System.Drawing.Size(471, 418);
            this.tabControlArduino.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabControl tabControlArduino;
    }
}
