/*
 * Turns devices reported by the Controller's DiscoveredDevices event into toolbox entries for
 * binding. Each device not seen before is recorded and then matched to a grabber plugin whose Name
 * equals the device's GrabberType. The match is rendered as a two-row Grid, with the plugin image
 * above the device name, tagged with the device and appended to Devices. Event callbacks are moved
 * onto the UI dispatcher before either list is touched.
 */
using Telviren.SDK.Recorder;
using Telviren.SDK.Recorder.Interfaces;
using Telviren.SDK.Recorder.Interfaces.EventArgs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Telviren.Recorder.PipelineBuilder
{
    public class DiscoveredDevicesController : ObservableObject
    {        

        /// <summary>
        /// Holds every device already accepted. Duplicate detection depends on how the device type
        /// defines equality.
        /// </summary>
        private List<IDiscoveredDevice> _devices = new List<IDiscoveredDevice>();
        /// <summary>
        /// Each Grid's Tag holds its IDiscoveredDevice, which lets a consumer recover the device
        /// from a toolbox entry.
        /// </summary>
        private ObservableCollection<Grid> _devicesItems = new ObservableCollection<Grid>();
        private Controller _controller;

        public ObservableCollection<Grid> Devices
        {
            get { return _devicesItems; }
        }


        public DiscoveredDevicesController(Controller controller)
        {
            _controller = controller;
            _controller.DiscoveredDevices += OnDiscoveredDevices;
        }
        private void OnDiscoveredDevices(object sender, IDiscoveredDevicesEventArgs e)
        {
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                // Invoke runs the handler again synchronously on the UI thread. The return keeps
                // the list work from also running on the calling thread.
                Application.Current.Dispatcher.Invoke(() => OnDiscoveredDevices(sender, e));
                return;
            }

            foreach (var device in e.Devices)
            {
                if (!_devices.Contains(device))
                {
                    // The device is recorded before its item is built. A device with no matching
                    // plugin therefore gets no entry and is never retried when it is reported
                    // again.
                    _devices.Add(device);
                    AddDeviceItem(device);
                }
            }
        }

      

        private void AddDeviceItem(IDiscoveredDevice device)
        {
            // The first plugin whose Name matches exactly, including case, wins. When none
            // matches, the device is skipped silently.
            var grabberPlugin = _controller.GrabberPlugins.FirstOrDefault(x => x.Name == device.GrabberType);

            if (grabberPlugin != null)
            {
                var deviceItem = CreateToolboxItem(device.Name, grabberPlugin);
                if (deviceItem != null)
                {
                    deviceItem.Tag = device;
                    _devicesItems.Add(deviceItem);
                }
            }
        }

        public Grid CreateToolboxItem(string displayName, IGrabberPlugin plugin)
        {
            var toolboxItem = new Grid();
            // The item is displayed in the ToolBox as a grid with an icon on top and the text below

            toolboxItem.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(70, GridUnitType.Star) });
            // With star sizing, the rows split the height 70:30 between the icon and the label.
            toolboxItem.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(30, GridUnitType.Star) });


            var displayObject = CreateToolboxContent(plugin);
            // Content is null only when no plugin was given, and the caller then skips the device.
            if (displayObject == null) return null;

            // The label is not hit-testable, so mouse input passes through to the item beneath it.
            var label = new TextBlock()
            {
                Text = displayName,
                IsHitTestVisible = false,
                FontSize = 12,
                VerticalAlignment = VerticalAlignment.Bottom,
                Foreground = Brushes.Black,
                HorizontalAlignment = HorizontalAlignment.Left
            };

            toolboxItem.Children.Add(new Border() { Child = displayObject });
            toolboxItem.Children.Add(label);
            // The tooltip shows the plugin's display name on the first line and the device name on
            // the second.
            toolboxItem.ToolTip = (plugin != null ? plugin.DisplayName + Environment.NewLine : string.Empty) + displayName;

            Grid.SetRow(displayObject, 0);
            Grid.SetRow(label, 1);

            return toolboxItem;
        }

        private UIElement CreateToolboxContent(IGrabberPlugin grabber)
        {
            if (grabber == null) return null;

            var grid = new Grid()
            {
                Tag = grabber
            };
            var image = new Image()
            {
                Source = GetBitmapImage(grabber.Image)
            };

            grid.Children.Add(image);

            return grid;
        }

        private static BitmapImage GetBitmapImage(byte[] imageBytes)
        {
            // Plugins without image bytes fall back to a bundled camera picture loaded by relative
            // URI.
            if (imageBytes == null)
                return new BitmapImage(new Uri("Resources/surveillance_camera.png", UriKind.Relative));

            var stream = new MemoryStream(imageBytes);

            var image = new BitmapImage();
            image.BeginInit();
            image.StreamSource = stream;
            image.EndInit();
            return image;
        }
    }
}
