/*
 * Builds the WPF visual shown for a plugin on the pipeline canvas: a two-row grid with an icon
 * above a caption, and the full name as its tooltip. The plugin overloads choose a display name,
 * either a "Name" entry from the properties object or the plugin's DisplayName, and choose an
 * image. All of them then funnel into the name-and-image overload, which lays out the grid.
 * Grabber images arrive as raw bytes and are decoded into a BitmapImage. Pipeline component images
 * are used as they are, and a bundled resource icon fills in wherever no image is available.
 */
using Telviren.Recorder.PipelineBuilder.Data;
using Telviren.SDK.Recorder.Data;
using Telviren.SDK.Recorder.Interfaces;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
namespace Telviren.Recorder.PipelineBuilder
{
    /// <summary>
    /// The ContentFactory class.
    /// </summary>
    internal static class ContentFactory
    {
        #region Public Methods
        /// <summary>
        /// Creates the canvas item.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="image">The image.</param>
        internal static Grid CreateCanvasItem(string name, BitmapImage image)
        {
            #region Create the Grid that will be the final result
            Grid result = new Grid();//Create resulting grid

            //Create the grid's row definition.
            result.RowDefinitions.Add(new RowDefinition { Height = new GridLength(70, GridUnitType.Star) });
            // The star heights 70 and 30 split the grid's height so the icon gets 70% and the
            // caption 30%.
            result.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30, GridUnitType.Star) });
            #endregion
            // Split() with no arguments splits on whitespace, so "Video Motion Detector" gives
            // three parts. An empty name yields a single empty part and takes the two-or-fewer
            // branch.
            string[] names = name.Split();

            #region Create the image
            // First the image
            Image icon = new Image
            {
                Source = image,
                Stretch = Stretch.Uniform
            };
            #endregion

            #region Create the image's text
            //Then the text
            TextBlock text = new TextBlock
            {
                Text = names.Length <= 2 ? string.Join(Environment.NewLine, names) : name,
                FontSize = 12,
                VerticalAlignment = VerticalAlignment.Bottom,
                Foreground = Brushes.Black,
                HorizontalAlignment = HorizontalAlignment.Stretch
            };
            #endregion

            // Names of one or two words are stacked one word per line inside a Viewbox that only
            // shrinks them to fit, so "Motion Detector" becomes two lines. Names of three or more
            // words stay on one line at font size 12 with no scaling.
            if (names.Length <= 2)
            {
                #region Create a viewbox to contain the text and add it to the final result
                Viewbox tbViewBox = new Viewbox
                {
                    Child = text,
                    VerticalAlignment = VerticalAlignment.Bottom,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    StretchDirection = StretchDirection.DownOnly
                };
                result.Children.Add(tbViewBox);
                Grid.SetRow(tbViewBox, 1);//Position the viewbox in the Grid.Row 1.
                #endregion
            }
            else
            {
                result.Children.Add(text);
                Grid.SetRow(text, 1);
            }

            #region Add the image to the result and set the tooltip
            // The Border is what joins the grid, and it has no row set, so it sits in row 0 by the
            // grid's default.
            result.Children.Add(new Border { Child = icon });
            result.ToolTip = name;
            Grid.SetRow(icon, 0);//Position the image in row 0 that is its position in the Grid.
            #endregion

            return result;
        }
        /// <summary>
        /// Creates the canvas item.
        /// </summary>
        /// <param name="grabberPlugin">The grabber plugin.</param>
        internal static Grid CreateCanvasItem(IGrabberPlugin grabberPlugin)
        {
            return CreateCanvasItem(grabberPlugin, null);
        }
        /// <summary>
        /// Creates the canvas item.
        /// </summary>
        /// <param name="grabberPlugin">The grabber plugin.</param>
        /// <param name="propertiesObject">The properties object.</param>
        internal static Grid CreateCanvasItem(IGrabberPlugin grabberPlugin, IDynamicObject propertiesObject)
        {
            object nameObj;
            // Any "Name" entry overrides DisplayName here, even an empty one. The cast expects the
            // stored value to be a string or null.
            string name = propertiesObject != null && propertiesObject.TryGetValue("Name", out nameObj) ? (string)nameObj : grabberPlugin.DisplayName;
            BitmapImage image = grabberPlugin.Image != null ? GetBitmapImage(grabberPlugin.Image) : null;
            // This resource icon covers both a plugin with no image bytes and a null result from
            // decoding.
            image = image ?? new BitmapImage(new Uri("Resources/surveillance_camera.png", UriKind.Relative));
            return CreateCanvasItem(name, image);
        }
        /// <summary>
        /// Gets the bitmap image.
        /// </summary>
        /// <param name="imageBytes">The byte[] image.</param>
        private static BitmapImage GetBitmapImage(byte[] imageBytes)
        {
            if (imageBytes == null)
            {
                return null;
            }

            // StreamSource must be assigned between BeginInit and EndInit for the bitmap to take
            // it as its source.
            Stream stream = new MemoryStream(imageBytes);
            var bmp = new BitmapImage();
            bmp.BeginInit();
            bmp.StreamSource = stream;
            bmp.EndInit();

            return bmp;
        }
        /// <summary>
        /// Creates the canvas item.
        /// </summary>
        /// <param name="pipelineComponentPlugin">The pipeline component plugin.</param>
        internal static Grid CreateCanvasItem(IPipelineComponentPlugin pipelineComponentPlugin)
        {
            return CreateCanvasItem(pipelineComponentPlugin, null);
        }
        /// <summary>
        /// Creates the canvas item.
        /// </summary>
        /// <param name="pipelineComponentPlugin">The pipeline component plugin.</param>
        /// <param name="propertiesObject">The properties object.</param>
        internal static Grid CreateCanvasItem(IPipelineComponentPlugin pipelineComponentPlugin, IDynamicObject propertiesObject)
        {
            object nameObj;
            // Unlike the grabber overload, a null or empty "Name" falls back to DisplayName.
            string name = propertiesObject != null && propertiesObject.TryGetValue("Name", out nameObj) && !string.IsNullOrEmpty((string)nameObj) ? (string)nameObj : pipelineComponentPlugin.DisplayName;
            // Only the concrete PipelineComponentPlugin type supplies an image here. Any other
            // implementation of the interface always gets one of the resource icons below.
            BitmapImage image = pipelineComponentPlugin is PipelineComponentPlugin ? ((PipelineComponentPlugin)pipelineComponentPlugin).Image : null;

            if (image == null)
            {
                // A send-only component gets data_out and a receive-only one gets data_into. A
                // component that both sends and receives, or does neither, gets gear.
                if (!pipelineComponentPlugin.IsReceiving && pipelineComponentPlugin.IsSending)
                {
                    image = new BitmapImage(new Uri("Resources/data_out.png", UriKind.Relative));
                }
                else if (pipelineComponentPlugin.IsReceiving && !pipelineComponentPlugin.IsSending)
                {
                    image = new BitmapImage(new Uri("Resources/data_into.png", UriKind.Relative));
                }
                else
                {
                    image = new BitmapImage(new Uri("Resources/gear.png", UriKind.Relative));
                }
            }

            return CreateCanvasItem(name, image);
        }
        #endregion
    }
}
