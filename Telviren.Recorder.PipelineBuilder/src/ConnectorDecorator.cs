using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace Telviren.Recorder.PipelineBuilder
{
    /// <summary>
    /// Creates a decorator that defines a placement of connectors on a DesignerItem control. It is used in DesignerItem.xaml file.
    /// </summary>
    internal class ConnectorDecorator : Control
    {
        /// <summary>
        /// The show connectors property
        /// </summary>
        public static readonly DependencyProperty ShowConnectorsProperty =
            DependencyProperty.Register("ShowConnectors", typeof(bool),
                typeof(ConnectorDecorator),
                new FrameworkPropertyMetadata(false, ShowConnectorsChanged));
        /// <summary>
        /// Gets or sets a value indicating whether [show connectors].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show connectors]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowConnectors
        {
            get { return (bool)(GetValue(ShowConnectorsProperty)); }
            set { SetValue(ShowConnectorsProperty, value); }
        }
        /// <summary>
        /// Shows the connectors changed.
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void ShowConnectorsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ConnectorDecorator connector = (ConnectorDecorator)d;
            // The decorator must sit inside a DesignerItem in the visual tree for the check below.
            DesignerItem designerItem = connector.FindAncestor<DesignerItem>();

            // Connectors appear only when this property is true and the enclosing DesignerItem's
            // ShowConnectors() also returns true; setting the property alone is not enough.
            bool visible = (bool)e.NewValue && designerItem.ShowConnectors();

            // Hidden rather than Collapsed keeps the decorator's layout space, so the item's size
            // does not change when connectors appear or disappear.
            connector.Visibility = visible ? Visibility.Visible : Visibility.Hidden;
        }
        /// <summary>
        /// Called before the <see cref="E:System.Windows.UIElement.MouseMove"/> event occurs.
        /// </summary>
        /// <param name="e">The data for the event.</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
        }
    }
}
