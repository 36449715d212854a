/*
 * Hosts a PipelineControl inside a scrolling tab. The presenter, built in the constructor, drives
 * it through the internal Show and Set methods. Zooming changes the tab's font size, which the
 * inner control inherits because its own font is not set. Ctrl+wheel and the button bar both feed
 * the same Zoom method.
 */
using Telviren.Recorder.ControlMessages;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace Telviren.Recorder.Frontend.Tabs
{
    public partial class PipelineTab : UserControl, Interfaces.IView
    {
        public const int WHEEL_DELTA = 120;
        PipelineTabPresenter _presenter;

        public event EventHandler Initialized;

        public Interfaces.IPresenter Presenter
        {
            get { return _presenter; }
        }

        public PipelineTab(Interfaces.IApplication application, PipelineTabButtonBar buttonBar)
        {
            // The presenter is created before the child controls exist.
            _presenter = new PipelineTabPresenter(this, application, buttonBar);
            InitializeComponent();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            // An exact comparison, so Ctrl combined with Shift or Alt does not zoom.
            if (ModifierKeys == Keys.Control)
            {
                // For one notch up, Delta is 120. With three scroll lines this gives 0.5 × 120 × 3
                // / 120 = 1.5 points. The 0.5f factor keeps the arithmetic in float.
                float change = 0.5f * e.Delta * SystemInformation.MouseWheelScrollLines / WHEEL_DELTA;
                Zoom(change);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Pinning the minimum size to the tab's size keeps the control filling the visible
            // area. If it grows larger, AutoScroll shows scrollbars.
            pipelineControl1.MinimumSize = Size;
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            // Initialized is raised on every parent change, not just the first one.
            OnInitialized();
        }

        public virtual void OnInitialized()
        {
            if (Initialized != null)
                Initialized(this, EventArgs.Empty);
        }

        internal void ShowPipeline(Pipeline pipeline)
        {
            pipelineControl1.Pipeline = pipeline;
        }

        internal void SetComponentPlugins(IEnumerable<SDK.Recorder.Interfaces.IPipelineComponentPlugin> plugins)
        {
            pipelineControl1.SetPipelineComponentPlugins(plugins);
        }

        internal void SetGrabberPlugins(IEnumerable<SDK.Recorder.Interfaces.IGrabberPlugin> plugins)
        {
            pipelineControl1.SetGrabberPlugins(plugins);
        }

        internal void SetConnectionStatistics(ReadOnlyCollection<SDK.Recorder.Interfaces.EventArgs.ConnectionStatistics> statistics)
        {
            pipelineControl1.SetConnectionStatistics(statistics);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            pipelineControl1.MinimumSize = Size;
            pipelineControl1.Invalidate();
        }

        internal void Zoom(float amount)
        {
            // A change that would bring the size to zero or below is ignored. For example, 1.0
            // with −1.5 leaves the font as it is.
            if (Font.Size + amount <= 0)
                return;
            Font = new System.Drawing.Font(Font.FontFamily, Font.Size + amount);
        }
    }
}
