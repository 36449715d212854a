/*
 * Connection is a WPF control that draws a line between the canvas positions of two Connectors,
 * with a filled arrowhead at the sink, and takes part in the DesignerCanvas selection. The
 * constructor adds the connection to the Connections list of both connectors. A connector walks
 * that list to repaint its lines whenever its own position changes. Selection lives in the
 * IsSelected dependency property, whose change callback repaints the line and raises
 * PropertyChanged. A click with Shift or Ctrl toggles the line in canvas.SelectedItems, and a
 * plain click on an unselected line makes it the canvas's only selection through SetSelection.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telviren.Recorder.PipelineBuilder.Data;
using Point = System.Windows.Point;

namespace Telviren.Recorder.PipelineBuilder
{
    /// <summary>
    /// A line on the DesignerCanvas from a source connector to a sink connector, drawn with an
    /// arrow at the sink. Its Order, ThreadMode and InactiveWhenNotRecording are copied into its
    /// PropertiesObject, which the property grid edits and the PipelineBuilder saves.
    /// </summary>
    public class Connection : Control, ISelectable, IConfigurable, INotifyPropertyChanged
    {
        /// <summary>How the recorder runs the connection.</summary>
        public enum ThreadingMode
        {
            /// <summary>
            /// Undefined is the enum's zero value, so a new Connection starts with this ThreadMode
            /// until something sets it.
            /// </summary>
            Undefined,
            SingleThreaded,
            MultiThreaded
        }

        /// <summary>
        /// The metadata default is false. Any change of value, including one made by SetValue from
        /// code, runs OnIsSelectedChanged.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(Connection),
                new FrameworkPropertyMetadata(false, (d, e) => ((Connection)d).OnIsSelectedChanged()));

        /// <summary>
        /// Only IsSelected raises this event. Order, ThreadMode and InactiveWhenNotRecording are
        /// plain auto-properties and report no changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Registers the connection in both connectors.</summary>
        public Connection(Connector source, Connector sink)
        {
            Source = source;
            Sink = sink;
            // Registering in both lists lets either end repaint this line when its item moves.
            source.Connections.Add(this);
            sink.Connections.Add(this);
        }

        /// <summary>
        /// Browsable(false) keeps this and the next three properties out of the property grid, so
        /// it shows only Order, ThreadMode and InactiveWhenNotRecording.
        /// </summary>
        [Browsable(false)]
        public Connector Source { get; private set; }

        [Browsable(false)]
        public Connector Sink { get; private set; }

        [Browsable(false)]
        public IDynamicObject PropertiesObject { get; set; }

        [Browsable(false)]
        public bool IsSelected
        {
            // The value is stored in the dependency property, so bindings and styles can read it
            // like any WPF property.
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public int Order { get; set; }

        public ThreadingMode ThreadMode { get; set; }

        public bool InactiveWhenNotRecording { get; set; }

        private void OnIsSelectedChanged()
        {
            // Repainting is needed because OnRender picks the pen colour and width from
            // IsSelected.
            InvalidateVisual();
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsSelected"));
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Both points are connector centres in DesignerCanvas coordinates, kept current by
            // Connector.OnLayoutUpdated.
            Point from = Source.Position, to = Sink.Position;
            // A selected line is drawn DodgerBlue and 3 wide; an unselected one is DimGray and 2
            // wide.
            var pen = new Pen(IsSelected ? Brushes.DodgerBlue : Brushes.DimGray, IsSelected ? 3 : 2);
            drawingContext.DrawLine(pen, from, to);

            var direction = to - from;
            // When the ends are less than one unit apart there is no usable direction to
            // normalize, so only the line is drawn and no arrowhead.
            if (direction.Length < 1) return;
            direction.Normalize();
            // across is direction turned a quarter turn, which gives the sideways axis of the
            // arrowhead.
            var across = new Vector(-direction.Y, direction.X);
            var head = new StreamGeometry();
            using (var context = head.Open())
            {
                // The figure starts at the sink point and is closed and filled, so it becomes a
                // triangle with its tip on the sink.
                context.BeginFigure(to, true, true);
                // The base corners lie 10 units back along the line and 5 units to each side. For
                // example, from (0,0) to (100,0) the corners are (90,5) and (90,-5).
                context.LineTo(to - direction * 10 + across * 5, false, false);
                context.LineTo(to - direction * 10 - across * 5, false, false);
            }
            // The head is filled with the line's brush and has no outline, so it matches the
            // selection colour.
            drawingContext.DrawGeometry(pen.Brush, null, head);
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            var canvas = this.FindAncestor<DesignerCanvas>();
            if (canvas != null)
            {
                // Holding either Shift or Ctrl toggles this line alone and keeps the rest of the
                // selection.
                if ((Keyboard.Modifiers & (ModifierKeys.Shift | ModifierKeys.Control)) != 0)
                {
                    // The list is updated before IsSelected flips, because this test reads the old
                    // state.
                    if (IsSelected) canvas.SelectedItems.Remove(this); else canvas.SelectedItems.Add(this);
                    IsSelected = !IsSelected;
                }
                else if (!IsSelected)
                {
                    // A click on an already selected line does nothing here, so a multi-selection
                    // survives a plain click on one of its lines.
                    canvas.SetSelection(this);
                }
                Focus();
            }
            // Marking the event handled stops the click from bubbling on to ancestor elements.
            e.Handled = true;
        }
    }
}
