/*
 * Defines the "Recording location" container: a factory that builds its toolbox image and its
 * on-surface look, and the designer item that holds child components. The factory's content is a
 * framed grid with a header row (icon and path text) over a white Canvas named "ContainerControl".
 * That Canvas is where the item places added children. The item keeps its settings as keys in its
 * PropertiesObject. When a child is added, the container's values are copied into the child's
 * matching keys and those four keys are made read-only on every descendant. A later edit to the
 * container is pushed down again, and a RecordingLocation change is also shown as header text.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Telviren.Recorder.PipelineBuilder.Data;
using Telviren.Recorder.PipelineBuilder.PropertyGrid;

namespace Telviren.Recorder.PipelineBuilder.Components
{
    /// <summary>
    /// Factory that builds RecordingLocationDesignerItem instances and their visuals.
    /// </summary>
    internal class RecordingLocationDesignerItemFactory : PropertyContainerDesignerItemFactory
    {
        /// <summary>
        /// A single static image shared by every toolbox entry and item header, loaded from a
        /// relative resource path.
        /// </summary>
        private static BitmapImage DefaultImage = new BitmapImage(new System.Uri("Resources/hard_drive_add.png",UriKind.Relative));

        /// <summary>
        /// Hidden from the property grid by the standard Browsable attribute.
        /// </summary>
        [Browsable(false)]
        public override string DisplayName
        {
            get
            {
                // The base toolbox builder turns spaces into line breaks, so this caption shows as
                // "Recording" over "location". The base item also passes it as the name when it
                // creates the PropertiesObject.
                return "Recording location";
            }
        }

        /// <summary>
        /// The toolbox shows only the icon; the base CreateToolboxItem adds the caption below it.
        /// </summary>
        protected override UIElement CreateToolboxContent(ResourceDictionary resources)
        {
            var image = new Image() { Source = DefaultImage };

            return image;
        }

        /// <summary>
        /// Wraps a given control in a border.
        /// </summary>
        private Border WrapInBorder(UIElement control)
        {
            return new Border() { Child = control, BorderThickness = new Thickness(1), BorderBrush = Brushes.Gray };
        }

        /// <summary>
        /// Like the one-argument overload, but with a caller-chosen edge thickness, for example a
        /// bottom-only divider.
        /// </summary>
        private Border WrapInBorder(UIElement control, Thickness thickness)
        {
            return new Border() { Child = control, BorderThickness = thickness, BorderBrush = Brushes.Gray };
        }

        protected override UIElement CreateContent(ResourceDictionary resources)
        {
            // The 200 by 200 minimum keeps an empty container large enough to drop children into.
            var grid = new Grid() { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch, MinWidth = 200, MinHeight = 200 };
            grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto  });
            grid.RowDefinitions.Add(new RowDefinition());

            // The name "ContainerControl" is the key FindContainerForChild searches for. The white
            // background makes empty areas hit-testable, and ClipToBounds hides children that
            // extend past the edge.
            var containerControlPanel = new Canvas() { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch, Name = "ContainerControl", ClipToBounds = true, Background = Brushes.White };
            // Created without a child; the header grid is attached below. The bottom-only line
            // separates the header from the drop area.
            var headerBorder = WrapInBorder(null, new Thickness(0,0,0,1));

            // The "as" cast yields null when the resource is missing or not a Brush, which leaves
            // the header without a background.
            headerBorder.Background = resources["LightBrush"] as Brush;

            // Starts empty; OnPropertiesObjectPropertyChanged finds this block by its name and
            // fills it when RecordingLocation changes.
            var headerTextBlock = new TextBlock() { Name="HeaderTextBlock", FontFamily=new FontFamily("SegoeUI"), FontSize=12, Foreground= new SolidColorBrush(Color.FromRgb(76, 76, 76)),  HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };

            // The image and the text share headerGrid's single cell: the icon sits at the left and
            // the text is centred over it.
            var headerImage = new Image() { Source= DefaultImage, HorizontalAlignment= HorizontalAlignment.Left, MaxHeight=50, MaxWidth=50 };

            var headerGrid = new Grid();
            headerGrid.Children.Add(headerImage);
            headerGrid.Children.Add(headerTextBlock);

            headerBorder.Child = headerGrid;

            // headerTextBlock is a child of headerGrid, which has no row definitions, so setting
            // its row has no effect on layout.
            Grid.SetRow(headerTextBlock, 0);
            // Row 1 is star-sized, so the drop canvas fills all height left after the auto-sized
            // header in row 0. The header keeps the default row 0.
            Grid.SetRow(containerControlPanel, 1);
            grid.Children.Add(containerControlPanel);
            grid.Children.Add(headerBorder);

            // Adds a 1-pixel gray frame around the whole container.
            return WrapInBorder(grid);
        }

        protected override PipelineComponentDesignerItem ConstructDesignerItem()
        {
            return new RecordingLocationDesignerItem(this);
        }
    }

    /// <summary>
    /// Container item whose location settings are pushed down to, and locked on, its child
    /// components.
    /// </summary>
    internal class RecordingLocationDesignerItem : PropertyContainerDesignerItem
    {
        public RecordingLocationDesignerItem(IPipelineComponentDesignerItemFactory factory) : base(factory)
        {
            // Interlocked.Increment returns the new value, so the first item gets 1, the next 2,
            // and so on across the process. Writing through PropertiesObject here also forces its
            // lazy creation during construction.
            this.RecordingLocationId = Interlocked.Increment(ref CurrentRecordingLocationId);
        }

        #region Pipeline component properties

        /// <summary>
        /// Shared by all instances and never reset in this code.
        /// </summary>
        static int CurrentRecordingLocationId = 0;

        /// <summary>
        /// The grid shows this value as read-only, and the setter is private.
        /// </summary>
        [ReadOnly(true)]
        public int RecordingLocationId
        {
            get
            {
                // The getters unbox or cast whatever the dictionary holds, so each key must carry
                // a value of the matching type.
                return (int)this.PropertiesObject["RecordingLocationId"];
            }
            private set
            {
                this.PropertiesObject["RecordingLocationId"] = value;
            }
        }

        [Description("The maximum size that any FileWriter in a recording directory can consume for this recording location. If this limit is reached, a new recording directory will be created. You can enter the value as bytes (e.g. '123'), kilobytes (e.g. '123kb'), megabytes or gigabytes.")]
        public FileSize MaximumLocationSingleFileSize
        {
            get
            {
                return (FileSize)this.PropertiesObject["MaximumLocationSingleFileSize"];
            }
            set
            {
                this.PropertiesObject["MaximumLocationSingleFileSize"] = value;
            }
        }

        [Description("The maximum size that a single recording directory can consume for this recording location. If this limit is reached, a new recording directory will be created. You can enter the value as bytes (e.g. '123'), kilobytes (e.g. '123kb'), megabytes or gigabytes.")]
        public FileSize MaximumLocationTotalSize
        {
            get
            {
                return (FileSize)this.PropertiesObject["MaximumLocationTotalSize"];
            }
            set
            {
                this.PropertiesObject["MaximumLocationTotalSize"] = value;
            }
        }

        /// <summary>
        /// The grid edits this through a text box paired with a directory browser and labels it
        /// "Recording location".
        /// </summary>
        [Editor(typeof(TextWithBrowserEditor<RemoteDirectoryBrowser>), typeof(TextWithBrowserEditor<RemoteDirectoryBrowser>))]
        [Description("The actual physical location on disk that all file writers within this container will write to. For example: \"d:\\recordings\\\"")]
        [DisplayName("Recording location")]
        public string RecordingLocation
        {
            get
            {
                return (string)this.PropertiesObject["RecordingLocation"];
            }
            set
            {
                this.PropertiesObject["RecordingLocation"] = value;
            }
        }

        #endregion

        /// <summary>
        /// Called by the base AddChildItem after the new child has received this container's
        /// values. It covers every descendant, not only the new child, and replaces each one's
        /// PropertiesObject with a version whose four location keys cannot be edited.
        /// </summary>
        protected override void UpdatePropertiesObjects()
        {
            var descendants = this.FindDescendants<DesignerItem>();
            foreach (DesignerItem item in descendants.Where(x => x != this))
            {
                item.PropertiesObject = DynamicObjectFactory.MakePropertiesReadOnly(item.PropertiesObject, "RecordingLocationId", "RecordingLocation", "MaximumLocationTotalSize", "MaximumLocationSingleFileSize");
            }
        }

        /// <summary>
        /// Returns only public instance properties declared on the runtime type of the given
        /// object, not inherited ones.
        /// </summary>
        private System.Collections.Generic.IEnumerable<PropertyInfo> GetProperties(Telviren.Recorder.PipelineBuilder.Data.IDynamicObject propertiesObject)
        {
            return propertiesObject.GetType().GetProperties(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance);
        }

        /// <summary>
        /// Ignores the child and returns the Canvas named "ContainerControl". If it is not found,
        /// this returns null and AddChildItem reports failure.
        /// </summary>
        protected override Panel FindContainerForChild(DesignerItem child)
        {
            return this.FindDescendants<Panel>().FirstOrDefault(x => x.Name == "ContainerControl");
        }

        protected override void OnPropertiesObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The base first copies the changed values down to every descendant.
            base.OnPropertiesObjectPropertyChanged(sender, e);
            // Forces a synchronous measure and arrange pass before the header is updated.
            this.UpdateLayout();
            if (e.PropertyName == "RecordingLocation")
            {
                var headerTextBlock = this.FindDescendant<TextBlock>("HeaderTextBlock");
                if (headerTextBlock != null)
                {
                    // The header shows the raw path string, for example d:\recordings\.
                    headerTextBlock.Text = (string)this.PropertiesObject[e.PropertyName];
                }
            }
        }
    }
}
