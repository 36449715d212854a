/*
 * Draws a recording pipeline as a canvas of child controls for grabbers and components, each
 * placed by its stored layout and joined by arrowed lines labelled with per-connection throughput.
 * Setting Pipeline or replacing a plugin list calls RebuildControl, which clears all child
 * controls and the id map. It then adds grabber controls before component controls, so that
 * grabber-reader components can be mapped onto grabber controls that already exist. OnPaint uses
 * that id map to draw the connections, and SetConnectionStatistics swaps the label data and
 * repaints. Plugin image bytes are decoded once into caches, and each child control receives its
 * own clone; `lock (this)` guards the pipeline across setter, rebuild and paint.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Telviren.Recorder.ControlMessages;
using Telviren.SDK.Recorder.Interfaces;
using Telviren.SDK.Recorder.Interfaces.EventArgs;
using EventArgs = System.EventArgs;
using Pen = System.Drawing.Pen;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using ConnectionStatistics = Telviren.SDK.Recorder.Interfaces.EventArgs.ConnectionStatistics;

namespace Telviren.Recorder.Frontend.Tabs
{
    public class PipelineControl : UserControl
    {
        private Pipeline _pipeline;
        /// <summary>
        /// Filled from plugin names in SetGrabberPlugins and read by grabber type in
        /// GetGrabberImage; values may be null when decoding failed, and the images are owned here,
        /// disposed on replacement and in Dispose.
        /// </summary>
        private readonly Dictionary<string, Image> _grabberImageCache = new Dictionary<string, Image>();
        private readonly Dictionary<string, Image> _componentImageCache = new Dictionary<string, Image>();
        /// <summary>
        /// Maps a pipeline component id to the control drawn for it; a grabber-reader id maps to
        /// its grabber's control, so its connections attach to the grabber box. Ids with no
        /// laid-out control are absent, and DrawConnections skips their connections.
        /// </summary>
        private readonly Dictionary<int, PipelineDisplayControlBase> _componentsById = new Dictionary<int, PipelineDisplayControlBase>();
        /// <summary>
        /// Starts empty so DrawConnections can query it before any statistics arrive.
        /// </summary>
        private ReadOnlyCollection<ConnectionStatistics> _statistics = new List<ConnectionStatistics>().AsReadOnly();
        private List<IPipelineComponentPlugin> _componentPlugins;
        private List<IGrabberPlugin> _grabberPlugins;
        private IContainer components;

        public PipelineControl()
        {
            InitializeComponent();
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            SetDoubleBuffered(this);
        }

        public Pipeline Pipeline
        {
            get
            {
                return this._pipeline;
            }
            set
            {
                // The lock keeps the field from changing while RebuildControl or OnPaint reads it;
                // RebuildControl runs after the lock is released because it may only post itself
                // to the UI thread.
                lock (this)
                {
                    this._pipeline = value;
                }
                RebuildControl();
            }
        }

        private void RebuildControl()
        {
            // Child controls must be created on the UI thread; BeginInvoke queues the rebuild and
            // returns at once, so a caller on another thread does not wait for it.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(RebuildControl));
                return;
            }

            lock (this)
            {
                Controls.Clear();
                _componentsById.Clear();

                if (_pipeline != null)
                {
                    // Grabbers must be added first, because AddComponentControls finds grabber
                    // controls by searching Controls.
                    AddGrabberControls();
                    AddComponentControls();
                    Invalidate();
                }
            }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            // Each display child gets the click handler on add and loses it on remove, so controls
            // dropped by Controls.Clear no longer react.
            if (e.Control is PipelineDisplayControlBase control)
            {
                control.MouseClick += displayControl_MouseClick;
            }
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            if (e.Control is PipelineDisplayControlBase control)
            {
                control.MouseClick -= displayControl_MouseClick;
            }
        }

        /// <summary>
        /// Marks only the clicked child; other children stay selected until a click on the canvas
        /// background runs ClearSelection.
        /// </summary>
        private void displayControl_MouseClick(object sender, MouseEventArgs e)
        {
            ((PipelineDisplayControlBase)sender).Selected = true;
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            ClearSelection();
        }

        private void ClearSelection()
        {
            foreach (var control in Controls.OfType<PipelineDisplayControlBase>())
            {
                control.Selected = false;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            lock (this)
            {
                if (_pipeline != null)
                {
                    // Lines are painted on this control's own surface, so child controls cover the
                    // parts of a line that run beneath them.
                    DrawConnections(e.Graphics, _pipeline.RecordingSettings.PipelineComponentConnections);
                }
            }
        }

        private static readonly Font ConnectionFont = new Font(FontFamily.GenericSansSerif, 10);

        private void DrawConnections(Graphics graphics, List<PipelineComponentConnection> connections)
        {
            foreach (var connection in connections)
            {
                // A connection is skipped when it has no layout or when either end has no entry in
                // the id map, such as a grabber reader whose grabber was not found.
                if (connection.ConnectionLayoutInformation == null)
                    continue;

                if (!_componentsById.TryGetValue(connection.FromId, out var from))
                    continue;

                if (!_componentsById.TryGetValue(connection.ToId, out var to))
                    continue;

                var fromConnectorInfo = GetConnectorInfo(from, connection.ConnectionLayoutInformation.SourceConnector);
                var toConnectorInfo = GetConnectorInfo(to, connection.ConnectionLayoutInformation.SinkConnector);

                // DrawLines needs at least two points, so shorter paths are not drawn.
                var path = PathFinder.GetConnectionLine(fromConnectorInfo, toConnectorInfo, drawIntermediates: true);
                if (path.Count < 2)
                    continue;

                using (var pen = new Pen(Color.LightGray, 3))
                {
                    pen.EndCap = LineCap.ArrowAnchor;
                    pen.CustomEndCap = new AdjustableArrowCap(3, 3);
                    graphics.DrawLines(pen, path.ToArray());
                }

                // The first statistics entry whose source and sink ids match this connection is
                // used; with no match the line has no label.
                var stats = _statistics.FirstOrDefault(x =>
                    x.SourceComponentId == connection.FromId && x.SinkComponentId == connection.ToId);

                if (stats != null)
                {
                    var textPoint = PathFinder.FindCenterOfPath(path);
                    // For example, 12.345 packets per second and 1,572,864 bytes per second give
                    // "12.3" on one line and "1MB/s" below it.
                    var text = $"{stats.PacketsPerSecond:0.0}{Environment.NewLine}{FormatSpeed(stats.BytesPerSecond)}";
                    graphics.DrawString(text, ConnectionFont, Brushes.Black, textPoint);
                }
            }
        }

        /// <summary>
        /// Divides by 1024 while the value is at least 1024 and a larger unit remains, in whole
        /// numbers: 1,572,864 becomes 1536 (KB) and then 1 (MB). GB is the largest unit, so values
        /// past it stay counted in GB.
        /// </summary>
        private string FormatSpeed(ulong bytesPerSecond)
        {
            var unit = new[] { "B", "KB", "MB", "GB" };
            var index = 0;
            while (bytesPerSecond >= 1024 && index + 1 < unit.Length)
            {
                index++;
                bytesPerSecond /= 1024;
            }

            var result = $"{bytesPerSecond:0.##}{unit[index]}";
            return result + "/s";
        }

        private ConnectorInfo GetConnectorInfo(PipelineDisplayControlBase component, string connectorId)
        {
            // The connector is described by the whole control's bounds plus the side it sits on.
            return new ConnectorInfo(component.Location, component.Size, MapConnectorOrientation(connectorId));
        }

        private ConnectorOrientation MapConnectorOrientation(string connectorId)
        {
            // Ids "0" to "3" select Left, Top, Right and Bottom; any other id, including null,
            // falls through to Bottom.
            switch (connectorId)
            {
                case "0":
                    return ConnectorOrientation.Left;
                case "1":
                    return ConnectorOrientation.Top;
                case "2":
                    return ConnectorOrientation.Right;
                case "3":
                    return ConnectorOrientation.Bottom;
            }

            return ConnectorOrientation.Bottom;
        }

        private void AddGrabberControls()
        {
            foreach (var grabber in _pipeline.Grabbers)
            {
                // A grabber without layout gets no control, so grabber readers naming it remain
                // unmapped.
                if (grabber.Layout == null)
                    continue;

                var grabberControl = new GrabberDisplayControl(grabber, GetGrabberImage(grabber));
                grabberControl.Location = new Point(grabber.Layout.Location.X, grabber.Layout.Location.Y);
                grabberControl.Size = new Size(grabber.Layout.Size.Width, grabber.Layout.Size.Height);
                Controls.Add(grabberControl);
            }
        }

        private void AddComponentControls()
        {
            foreach (var component in _pipeline.RecordingSettings.PipelineComponents)
            {
                if (component.Layout == null)
                    continue;

                // A grabber reader has no box of its own and is shown through the matching
                // grabber's control.
                if (IsGrabberReader(component))
                {
                    var grabberControl = FindGrabberControl(GetGrabberNameFromGrabberReader(component));
                    // FindGrabberControl returns null when no added grabber has that name; the
                    // component is then left out of the map.
                    if (grabberControl != null)
                        _componentsById[component.Id] = grabberControl;
                }
                else
                {
                    var componentControl = new ComponentDisplayControl(component, GetComponentImage(component));
                    componentControl.Location = new Point(component.Layout.Location.X, component.Layout.Location.Y);
                    componentControl.Size = new Size(component.Layout.Size.Width, component.Layout.Size.Height);
                    _componentsById[component.Id] = componentControl;
                    Controls.Add(componentControl);
                }
            }
        }

        private bool IsGrabberReader(PipelineComponentDefinition component)
        {
            return component.ComponentType == "GrabberReader";
        }

        private GrabberDisplayControl FindGrabberControl(string grabberName)
        {
            return Controls.OfType<GrabberDisplayControl>().FirstOrDefault(x => x.Grabber.Name == grabberName);
        }

        private string GetGrabberNameFromGrabberReader(PipelineComponentDefinition grabberReader)
        {
            // First throws when the reader has no "GrabberName" property, and the property must
            // have at least one value.
            var property = grabberReader.Properties.First(x => x.Key == "GrabberName");
            return property.Values[0].StringValue;
        }

        private Image GetGrabberImage(GrabberDefinition grabber)
        {
            lock (_grabberImageCache)
            {
                // A clone is returned so the cache can dispose its images without affecting
                // controls; null results when the type has no entry or its bytes did not decode.
                return _grabberImageCache.TryGetValue(grabber.GrabberType, out var image) && image != null
                    ? (Image)image.Clone()
                    : null;
            }
        }

        private Image GetComponentImage(PipelineComponentDefinition component)
        {
            lock (_componentImageCache)
            {
                return _componentImageCache.TryGetValue(component.ComponentType, out var image) && image != null
                    ? (Image)image.Clone()
                    : null;
            }
        }

        private void RedrawPipeline()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(RedrawPipeline));
                return;
            }

            // The size comes from DetermineSize, which is always 1500 by 1000.
            Size = DetermineSize();
            Invalidate();
        }
        
        public void SetPipelineComponentPlugins(IEnumerable<IPipelineComponentPlugin> plugins)
        {
            _componentPlugins = plugins.ToList();
            lock (_componentImageCache)
            {
                // Old cached images are disposed before clearing; existing controls hold clones,
                // so they keep working.
                foreach (var image in _componentImageCache.Values)
                {
                    image?.Dispose();
                }
                _componentImageCache.Clear();

                foreach (var plugin in plugins)
                {
                    // When two plugins share a name, the first one's image is kept and the later
                    // one is only written to the console.
                    if (!_componentImageCache.ContainsKey(plugin.Name))
                    {
                        _componentImageCache.Add(plugin.Name, BytesToImage(plugin.ImageData));
                    }
                    else
                    {
                        Console.WriteLine("Component already added: {0}", plugin.Name);
                    }
                }
            }

            // Rebuilding recreates the controls so they receive clones of the new images.
            RebuildControl();
        }

        public void SetGrabberPlugins(IEnumerable<IGrabberPlugin> plugins)
        {
            _grabberPlugins = plugins.ToList();
            lock (_grabberImageCache)
            {
                foreach (var image in _grabberImageCache.Values)
                {
                    image?.Dispose();
                }
                _grabberImageCache.Clear();

                foreach (var plugin in plugins)
                {
                    if (!_grabberImageCache.ContainsKey(plugin.Name))
                    {
                        _grabberImageCache.Add(plugin.Name, BytesToImage(plugin.Image));
                    }
                    else
                    {
                        Console.WriteLine("GrabberImageCache: plugin already added {0}", plugin.Name);
                    }
                }
            }
            
            RebuildControl();
        }

        private static Image BytesToImage(byte[] data)
        {
            if (data == null)
                return null;

            try
            {
                // Image.FromStream needs its stream for the image's lifetime, so the decoded image
                // is copied into a new Bitmap before the stream is closed. Any decoding exception
                // yields null, the same as no data.
                using (var stream = new MemoryStream(data))
                {
                    using (var decoded = Image.FromStream(stream))
                    {
                        return new Bitmap(decoded);
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private Size DetermineSize()
        {
            return new Size(1500, 1000);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // Cached images are disposed whatever the disposing flag is; components are disposed
            // only when disposing is true.
            lock (_grabberImageCache)
            {
                foreach (var image in _grabberImageCache.Values)
                {
                    image?.Dispose();
                }
            }

            lock (_componentImageCache)
            {
                foreach (var value in _componentImageCache.Values)
                {
                    value?.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private static void SetDoubleBuffered(System.Windows.Forms.Control c)
        {
            if (SystemInformation.TerminalServerSession)
                return;

            // DoubleBuffered is protected on Control, so it is set through reflection on the
            // instance. Under a terminal server session the method returns before this and leaves
            // it unchanged.
            PropertyInfo doubleBufferedProperty = typeof(System.Windows.Forms.Control).GetProperty("DoubleBuffered", BindingFlags.NonPublic | BindingFlags.Instance);

            doubleBufferedProperty.SetValue(c, true, null);
        }

        internal void SetConnectionStatistics(ReadOnlyCollection<ConnectionStatistics> statistics)
        {
            // The whole collection is replaced, not merged, and the repaint redraws every label
            // from it.
            _statistics = statistics;
            this.Invalidate();
        }

        /// <summary>
        /// Designer setup: a white background, font-based scaling and a default size of 518 by 374.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PipelineControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Name = "PipelineControl";
            this.Size = new System.Drawing.Size(518, 374);
            this.ResumeLayout(false);

        }
    }
}
