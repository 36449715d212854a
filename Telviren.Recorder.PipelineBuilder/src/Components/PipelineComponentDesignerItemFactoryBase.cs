using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Telviren.Recorder.PipelineBuilder.Components
{
    /// <summary>
    /// Base class for all pipeline component designer item factories.
    /// </summary>
    internal abstract class PipelineComponentDesignerItemFactoryBase : IPipelineComponentDesignerItemFactory
    {
        /// <summary>
        /// Creates a control to display inside the component designer item on the pipeline surface.
        /// </summary>
        /// <param name="resources">
        /// A dictionary with application resources. This can be used to access colors and brushes.
        /// </param>
        protected abstract UIElement CreateContent(ResourceDictionary resources);

        /// <summary>
        /// Constructs the designer item instance that is created by this factory.
        /// </summary>
        protected abstract PipelineComponentDesignerItem ConstructDesignerItem();

        #region IPipelineComponentDesignerItemFactory Members

        /// <summary>
        /// Creates an instance of the component designer item bound to this factory.
        /// </summary>
        public PipelineComponentDesignerItem CreateDesignerItem()
        {
            var item = ConstructDesignerItem();
            item.Content = CreateContent(Application.Current.Resources);

            return item;
        }

        /// <summary>
        /// Gets the displayname for this component.
        /// </summary>
        public virtual string DisplayName
        {
            get
            {
                // If a subclass does not override this, the name defaults to the class name.
                return this.GetType().Name;
            }
        }

        /// <summary>
        /// Creates a control to be presented on the button in the toolbox.
        /// </summary>
        /// <remarks>
        /// By default this returns the same control as used in the pipeline area.
        /// Override this method to provide a different control for the toolbox.
        /// </remarks>
        protected virtual UIElement CreateToolboxContent(ResourceDictionary resources)
        {
            return CreateContent(resources);
        }

        /// <summary>
        /// Creates an item for use in the recorder toolbox.
        /// </summary>
        public Grid CreateToolboxItem(ResourceDictionary resources)
        {
            var grid = new Grid();
            // The star heights split the toolbox tile 70/30 between the icon and its label.
            grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(70.0, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(30.0, GridUnitType.Star) });
            var content = CreateToolboxContent(resources);

            // Each space in the display name becomes a line break, so the Viewbox can shrink a
            // multi-word name onto several lines. StretchDirection DownOnly means short names are
            // never scaled up.
            var textBlock = new TextBlock { Text = DisplayName.Replace(" ", Environment.NewLine), IsHitTestVisible = false, FontSize = 12, VerticalAlignment = VerticalAlignment.Bottom, Foreground = Brushes.Black, HorizontalAlignment = HorizontalAlignment.Stretch };
            // Scale done with a viewbox
            var viewBox = new Viewbox { Child = textBlock, VerticalAlignment = VerticalAlignment.Bottom, HorizontalAlignment = HorizontalAlignment.Stretch, StretchDirection = StretchDirection.DownOnly };

            grid.Children.Add(new Border() { Child = content });
            grid.Children.Add(viewBox);
            // The tooltip shows the name with its spaces kept, since the label may be scaled down
            // and hard to read.
            grid.ToolTip = DisplayName;

            Grid.SetRow(content, 0);
            Grid.SetRow(viewBox, 1);

            return grid;
        }

        #endregion
    }
}
