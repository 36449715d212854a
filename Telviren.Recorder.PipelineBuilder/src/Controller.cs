/*
 * Connects the WPF pipeline designer window to a remote recorder through a RecorderClient, and
 * keeps the plugin lists and pipeline-wide properties the designer works with. Connect creates the
 * client and subscribes its events. When the connection is made, the toolbox is rebuilt, and the
 * asynchronous plugin-list completions fill _grabberPlugins and _pipelineComponentPlugins. Toolbox
 * drops build a dynamic properties object with a name and stream indexes, then put a designer item
 * on the canvas. Save and send build a Pipeline from canvas items and connections with
 * PipelineBuilder, while loads deserialize protobuf data and rebuild the canvas with
 * PipelineLoader. Most members dereference _client or the plugin lists, so they expect Connect to
 * have succeeded and the lists to have arrived.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Serialization;
using Telviren.Recorder.ControlMessages;
using Telviren.Recorder.PipelineBuilder.Components;
using Telviren.Recorder.PipelineBuilder.Data;
using Telviren.Recorder.PipelineBuilder.Interfaces;
using Telviren.Recorder.PipelineBuilder.Utility;
using Telviren.SDK.Recorder;
using Telviren.SDK.Recorder.Data;
using Telviren.SDK.Recorder.Interfaces;
using Telviren.SDK.Recorder.Interfaces.EventArgs;
using Telviren.SDK.Recorder.Networking;
using Telviren.SDK.Recorder.Networking.EventArgs;
using ProtoBuf;
using File = System.IO.File;
using Point = System.Windows.Point;
using GrabberPlugin = Telviren.SDK.Recorder.Data.GrabberPlugin;
using PipelineComponentPlugin = Telviren.SDK.Recorder.Data.PipelineComponentPlugin;

namespace Telviren.Recorder.PipelineBuilder
{
    /// <summary>
    /// Holds the recorder client, the plugin lists the recorder reports and the pipeline-level
    /// properties object, and routes designer UI events to them.
    /// </summary>
    public class Controller : IController
    {
        private MainWindow _mainWindow;

        /// <summary>
        /// Null until Connect runs. Each Connect replaces it, disposing the previous one, and Exit
        /// disposes it and sets it back to null.
        /// </summary>
        private RecorderClient _client;
        /// <summary>
        /// Set only by OnListGrabberPluginsCompleted and stays null until the first list arrives.
        /// Discovered-device drops and pipeline loads read it.
        /// </summary>
        private IEnumerable<IGrabberPlugin> _grabberPlugins;
        /// <summary>
        /// Set only by OnListPipelineComponentPluginsCompleted. Drops, saves, sends and loads
        /// search it or pass it on, so they expect the list to have arrived.
        /// </summary>
        private IEnumerable<IPipelineComponentPlugin> _pipelineComponentPlugins;
        /// <summary>
        /// Shown in the property grid when nothing is selected, passed to PipelineBuilder on save
        /// and send, and filled by PipelineLoader on load. NewPipeline swaps in a fresh instance.
        /// </summary>
        private PipelineProperties _pipelinePropertiesObject = new PipelineProperties();
        /// <summary>
        /// Changed only by the start and stop recording completion handlers, so it reflects the
        /// last confirmed state rather than the last request. Record reads it to pick start or
        /// stop.
        /// </summary>
        private Boolean _recording = false;

        public event EventHandler Connected;
        public event EventHandler Disconnected;
        /// <summary>
        /// Re-raised from the client's SendPipelineToRecorderCompleted with the client's sender and
        /// arguments unchanged.
        /// </summary>
        public event GenericEventHandler<ISendPipelineToRecorderCompletedEventArgs> RecorderIsReady;
        /// <summary>
        /// Re-raised from the client's DiscoveredDevices after any NetFinder refresh has been
        /// requested.
        /// </summary>
        public event GenericEventHandler<IDiscoveredDevicesEventArgs> DiscoveredDevices;

        public IEnumerable<IGrabberPlugin> GrabberPlugins
        {
            get
            {
                return _grabberPlugins;
            }
        }

        public IRecorderClient RecorderClient
        {
            get
            {
                return _client;
            }
        }

        public MainWindow MainWindow
        {
            get
            {
                return _mainWindow;
            }

            set
            {
                _mainWindow = value;
            }
        }

        /// <summary>
        /// Only stores the window; no client exists until Connect is called.
        /// </summary>
        public Controller(MainWindow mainWindow)
        {
            _mainWindow = mainWindow;
        }

        /// <summary>
        /// Picks an overload by the payload's closed generic DragObject type. A payload of any
        /// other type is ignored without error.
        /// </summary>
        public void ProcessToolboxItemDrop(DragObject dragObject, DesignerItem dropTarget, Point point)
        {
            if (dragObject is DragObject<GrabberPlugin>)
            {
                ProcessToolboxItemDrop(((DragObject<GrabberPlugin>)dragObject).Source, dropTarget, point);
            }
            else if (dragObject is DragObject<PipelineComponentPlugin>)
            {
                ProcessToolboxItemDrop(((DragObject<PipelineComponentPlugin>)dragObject).Source, dropTarget, point);
            }
            else if (dragObject is DragObject<IPipelineComponentDesignerItemFactory>)
            {
                ProcessToolboxItemDrop(((DragObject<IPipelineComponentDesignerItemFactory>)dragObject).Source, dropTarget, point);
            }
            else if (dragObject is DragObject<IDiscoveredDevice>)
            {
                ProcessToolboxItemDrop(((DragObject<IDiscoveredDevice>)dragObject).Source, dropTarget, point);
            }
        }

        /// <summary>
        /// Designer item factories come from this assembly, not from the recorder, and the canvas
        /// also receives the drop target.
        /// </summary>
        private void ProcessToolboxItemDrop(IPipelineComponentDesignerItemFactory factory, DesignerItem dropTarget, Point point)
        {
            _mainWindow.MyDesignerCanvas.AddItem(factory, dropTarget, point);
        }

        /// <summary>
        /// The grabber's descriptors are combined with those of the component plugin named
        /// GrabberReader, matched case-insensitively; FirstOrDefault hands null on when no such
        /// plugin is listed.
        /// </summary>
        public void ProcessToolboxItemDrop(GrabberPlugin grabberPlugin, DesignerItem dropTarget, Point point)
        {
            IEnumerable<DynamicObjectFactory.PropertyDescriptor> propertyDescriptors = PropertyFactory.GetPropertiesForGrabber(grabberPlugin, _pipelineComponentPlugins.FirstOrDefault(x => x.Name.Equals("GrabberReader", StringComparison.OrdinalIgnoreCase)));

            IDynamicObject propertiesObject = DynamicObjectFactory.CreateInstance(grabberPlugin.DisplayName, propertyDescriptors);
            propertiesObject["Name"] = GetUniqueGrabberName(grabberPlugin);

            // Runs after the object is created so every stream index property it has, including
            // ones added from GrabberReader, gets a value.
            SetStreamIndexProperties(propertiesObject);

            AddToolboxItemToCanvas(grabberPlugin, propertiesObject, point);
        }

        /// <summary>
        /// Gives each stream index property of a new, not yet placed object a distinct value above
        /// every index already on the canvas. Example: the canvas holds 1 and 3 and the object has
        /// two such properties; the first gets 4, then 4 is excluded as well, so the second gets 5.
        /// </summary>
        private void SetStreamIndexProperties(IDynamicObject propertiesObject)
        {
            var streamIndexProperties = PropertyUtilities.GetStreamIndexProperties(propertiesObject);    // Get all of the streamIndex properties

            // Needed because the new object is not on the canvas yet, so without this list
            // GetUniqueStreamIndex would return the same value for every property.
            List<ushort> assignedStreamIndexes = new List<ushort>();

            foreach (var property in streamIndexProperties)
            {
                var streamIndex = GetUniqueStreamIndex(assignedStreamIndexes);    // Get the number
                propertiesObject[property.Name] = streamIndex;                      // Set the property
                assignedStreamIndexes.Add(streamIndex);
            }
        }

        /// <summary>
        /// Returns one more than the highest index among canvas items and excluded values, or 1
        /// when there are none, so gaps left by deleted items are never reused.
        /// </summary>
        private ushort GetUniqueStreamIndex(IEnumerable<ushort> excluded)
        {
            // The (ushort) cast unboxes, so each stored stream index must be a boxed ushort or the
            // cast throws InvalidCastException.
            var assigned = _mainWindow.MyDesignerCanvas.FindDescendants<DesignerItem>().SelectMany(x =>
                                        PropertyUtilities.GetStreamIndexProperties(x.PropertiesObject).Select(y =>
                                        (ushort)x.PropertiesObject[y.Name])).Concat(excluded).ToList();      // Get all the stream index properties of all the components

            // Max() + 1 is computed as int. With 65535 as the highest index, the result is 65536,
            // which the ushort cast turns into 0 in an unchecked context.
            return (ushort)(assigned.Count == 0 ? 1 : assigned.Max() + 1);
        }

        /// <summary>
        /// Looks up the grabber plugin whose Name equals the device's GrabberType exactly and
        /// case-sensitively. When none matches, the drop does nothing.
        /// </summary>
        public void ProcessToolboxItemDrop(IDiscoveredDevice discoveredDevice, DesignerItem dropTarget, Point point)
        {
            IGrabberPlugin plugin = _grabberPlugins.FirstOrDefault(x => x.Name == discoveredDevice.GrabberType);
            if (plugin != null)
            {
                IEnumerable<DynamicObjectFactory.PropertyDescriptor> propertyDescriptors = new List<DynamicObjectFactory.PropertyDescriptor>();
                // NetFinder devices get descriptors built from the device itself as well as the
                // plugin; other devices use the plugin's general grabber descriptors.
                if (discoveredDevice.GrabberType == "NetFinder Grabber")
                {
                    propertyDescriptors = PropertyFactory.GetPropertiesForNetFinder(discoveredDevice, plugin, _pipelineComponentPlugins.FirstOrDefault(x => x.Name.Equals("GrabberReader", StringComparison.OrdinalIgnoreCase)));
                }
                else
                {
                    propertyDescriptors = PropertyFactory.GetPropertiesForGrabber(plugin, _pipelineComponentPlugins.FirstOrDefault(x => x.Name.Equals("GrabberReader", StringComparison.OrdinalIgnoreCase)));
                }

                IDynamicObject propertiesObject = DynamicObjectFactory.CreateInstance(plugin.DisplayName, propertyDescriptors);
                // The device's name is used as it is and, unlike a toolbox grabber drop, is not
                // made unique against names on the canvas.
                propertiesObject["Name"] = discoveredDevice.Name;
                // Discovered values overwrite defaults before stream indexes are assigned, so any
                // stream index the device reports is replaced by the next line.
                CopyProperties(propertiesObject, discoveredDevice.Properties);

                SetStreamIndexProperties(propertiesObject);

                AddToolboxItemToCanvas(plugin, propertiesObject, point);
            }
        }

        /// <summary>
        /// Copies discovered values onto matching properties. Keys with no descriptor, an empty
        /// value list, a null first value or a descriptor with no type are skipped, leaving the
        /// default.
        /// </summary>
        private void CopyProperties(IDynamicObject propertiesObject, IDictionary<string, List<object>> properties)
        {
            foreach (var pair in properties)
            {
                DynamicObjectFactory.PropertyDescriptor descriptor = propertiesObject.PropertyDescriptors.FirstOrDefault(x => x.Name == pair.Key);

                if (descriptor == null)
                {
                    continue;
                }

                // Only the first value returned from the discovery methods is used, as a non array value
                if (pair.Value.Count < 1)
                {
                    continue;
                }

                if (pair.Value[0] == null)
                {
                    continue;
                }

                if (descriptor.PropertyType == null)
                {
                    continue;
                }

                // Only the value's ToString text reaches DeserializeFromString, together with the
                // descriptor's type, so the runtime type of the discovered value does not matter.
                propertiesObject[pair.Key] = PropertyValueDeserializer.DeserializeFromString(pair.Value[0].ToString(), descriptor.PropertyType);
            }
        }

        /// <summary>
        /// Component drops get a numbered name but no stream index assignment, and unlike grabber
        /// drops they pass the real drop target to the canvas.
        /// </summary>
        public void ProcessToolboxItemDrop(PipelineComponentPlugin plugin, DesignerItem dropTarget, Point point)
        {
            IDynamicObject propertiesObject = DynamicObjectFactory.CreateInstance(plugin.DisplayName, PropertyFactory.GetPropertiesForComponent(plugin));
            propertiesObject["Name"] = GetUniqueComponentName(plugin);

            _mainWindow.MyDesignerCanvas.AddItem(plugin, propertiesObject, dropTarget, point);
        }

        /// <summary>
        /// Always appends a counter starting at 1, so the first drop of "Mixer" is named "Mixer1".
        /// If "Mixer1" already exists, the result is "Mixer2". The comparison is exact and
        /// case-sensitive.
        /// </summary>
        private string GetUniqueComponentName(PipelineComponentPlugin plugin)
        {
            IEnumerable<DesignerItem> items = _mainWindow.MyDesignerCanvas.FindDescendants<DesignerItem>();

            // Only items whose properties include Name are considered. A null Name is kept in the
            // list but never equals a candidate.
            List<string> propertyValues = items.Where(x => x.PropertiesObject.PropertyDescriptors.Any(y => y.Name == "Name")).Select(x => (string)x.PropertiesObject["Name"]).ToList();

            string uniqueValue = plugin.DisplayName;
            int val = 0;
            string candidateValue;

            do
            {
                candidateValue = string.Format(CultureInfo.InvariantCulture, "{0}{1}", uniqueValue, ++val);
            }
            while (propertyValues.Contains(candidateValue));

            return candidateValue;
        }

        /// <summary>
        /// Unlike component names, the first grabber keeps the bare DisplayName. Later grabbers
        /// start at 2 because val begins at 1 and is pre-incremented, giving "Camera", "Camera2",
        /// "Camera3".
        /// </summary>
        private string GetUniqueGrabberName(GrabberPlugin grabberPlugin)
        {
            IEnumerable<DesignerItem> items = _mainWindow.MyDesignerCanvas.FindDescendants<DesignerItem>();
            // this is slightly odd, but it's a way to check if the propertiesObject contains Name.
            List<string> propertyValues = items.Where(x => x.PropertiesObject.PropertyDescriptors.Any(y => y.Name == "Name")).Select(x => (string)x.PropertiesObject["Name"]).ToList();

            string uniqueValue = grabberPlugin.DisplayName;
            int val = 1;
            string candidateValue = uniqueValue;

            while (propertyValues.Contains(candidateValue))
            {
                candidateValue = string.Format(CultureInfo.InvariantCulture, "{0}{1}", uniqueValue, ++val);
            }

            return candidateValue;
        }

        /// <summary>
        /// Grabbers are always placed with a null drop target, whatever item they were dropped on.
        /// </summary>
        private void AddToolboxItemToCanvas(IGrabberPlugin grabberPlugin, IDynamicObject propertiesObject, Point point)
        {
            _mainWindow.MyDesignerCanvas.AddItem(grabberPlugin, propertiesObject, null, point);
        }

        /// <summary>
        /// Shows properties by selection count: exactly one item shows its own properties, several
        /// clear the grid, and none shows the pipeline properties.
        /// </summary>
        public void OnSelectedCanvasItemsChanged(IEnumerable<ISelectable> selectedItems)
        {
            if (!_mainWindow.Dispatcher.CheckAccess())
            {
                // A call from another thread is re-run synchronously on the UI thread with a list
                // snapshot, so the selection is enumerated only on the calling thread.
                _mainWindow.Dispatcher.Invoke(new Action(() => OnSelectedCanvasItemsChanged(selectedItems.ToList())));
                return;
            }

            var count = selectedItems.Count();
            if (count == 1)
            {
                // If the single item is not IConfigurable, the grid keeps whatever it showed
                // before.
                ShowPropertiesForCanvasItem(selectedItems.First());
            }
            else if (count > 1)
            {
                _mainWindow.propertyGrid1.SelectedObject = null;
            }
            else if (count == 0)
            {
                _mainWindow.propertyGrid1.SelectedObject = _pipelinePropertiesObject;
            }
        }

        private void ShowPropertiesForCanvasItem(ISelectable selectable)
        {
            IConfigurable configurable = selectable as IConfigurable;

            if (configurable != null)
            {
                _mainWindow.propertyGrid1.SelectedObject = configurable.PropertiesObject;
            }
        }

        /// <summary>
        /// Only the Delete key is handled. SelectedItems is filtered again by IsSelected before
        /// deleting.
        /// </summary>
        public void OnKeyPressed(System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                DeleteCanvasItems(_mainWindow.MyDesignerCanvas.SelectedItems.Where(x => x.IsSelected));
            }
        }

        /// <summary>
        /// Removes the connections of each designer item before the item itself, because
        /// connections are separate canvas children and would otherwise stay on the canvas.
        /// </summary>
        private void DeleteCanvasItems(IEnumerable<ISelectable> items)
        {
            foreach (var item in items.OfType<UIElement>())
            {
                DesignerItem designerItem = item as DesignerItem;
                if (designerItem != null)
                {
                    foreach (Connection connection in designerItem.Connectors.SelectMany(x => x.Connections))
                    {
                        RemoveElementFromCanvas(connection);
                    }
                }

                RemoveElementFromCanvas(item);
            }
        }

        /// <summary>
        /// Removes the element from its nearest Canvas ancestor. An element with no Canvas ancestor
        /// is left where it is.
        /// </summary>
        private static void RemoveElementFromCanvas(UIElement element)
        {
            var canvas = element.FindAncestor<Canvas>();
            if (canvas != null)
            {
                canvas.Children.Remove(element);
            }
        }

        /// <summary>
        /// Writes only the bytes of the client's pipeline request message, with no layout. This
        /// needs a connected client, and the file is not in the three-message format that
        /// LoadPipeline(String, Boolean) reads.
        /// </summary>
        public void SaveSerialPipeline(string filename, IEnumerable<DesignerItem> items, IEnumerable<Connection> connections)
        {
            PipelineBuilder pipelineBuilder = new PipelineBuilder(_pipelineComponentPlugins);
            Pipeline pipeline = pipelineBuilder.ConstructPipeline(items, connections, this._pipelinePropertiesObject);

            // FileMode.Create truncates any existing file at the path.
            using (Stream stream = File.Open(filename, FileMode.Create))
            {
                byte[] protocolBufferMessage = _client.GeneratePipelineRequest(pipeline);
                stream.Write(protocolBufferMessage, 0, protocolBufferMessage.Count());
            }
        }

        /// <summary>
        /// Writes three base-128 length-prefixed protobuf messages in this order: pipeline, layout
        /// components, then layout. LoadPipeline(String, Boolean) reads them back in the same
        /// order, so the two must change together.
        /// </summary>
        public void SavePipeline(string filename, IEnumerable<DesignerItem> items, IEnumerable<Connection> connections)
        {
            PipelineBuilder pipelineBuilder = new PipelineBuilder(_pipelineComponentPlugins);
            Pipeline pipeline = pipelineBuilder.ConstructPipeline(items, connections, this._pipelinePropertiesObject);

            using (Stream stream = File.Open(filename, FileMode.Create))
            {
                Serializer.SerializeWithLengthPrefix(stream, pipeline, PrefixStyle.Base128);
                // Both layout messages are read from the same builder after ConstructPipeline has
                // run on it.
                Serializer.SerializeWithLengthPrefix(stream, pipelineBuilder.LayoutPipelineComponents, PrefixStyle.Base128);
                Serializer.SerializeWithLengthPrefix(stream, pipelineBuilder.Layout, PrefixStyle.Base128);
            }
        }

        /// <summary>
        /// Passes this as user state; OnGetPipeline ignores completions that carry any other state.
        /// </summary>
        public void LoadPipelineFromServer()
        {
            _client.GetPipelineAsync(this);
        }

        private void OnGetPipeline(object sender, GetPipelineCompletedEventArgs e)
        {
            // A null or empty payload is ignored, so the current canvas is not cleared.
            if (e.UserState == this && e.SerializedPipeline != null && e.SerializedPipeline.Length > 0)
            {
                LoadPipeline(e.SerializedPipeline);
            }
        }

        /// <summary>
        /// Loads a pipeline received from the server. The data is a single protobuf message with no
        /// length prefix and no layout, and it fills the existing pipeline properties object.
        /// </summary>
        private void LoadPipeline(Byte[] serializedPipeline)
        {
            if (!_mainWindow.Dispatcher.CheckAccess())
            {
                _mainWindow.Dispatcher.Invoke(new Action(() => LoadPipeline(serializedPipeline)));
                return;
            }

            // The canvas is cleared before deserializing, so a payload that fails to deserialize
            // leaves an empty canvas.
            this.MainWindow.MyDesignerCanvas.Children.Clear();

            Pipeline pipeline;
            using (Stream stream = new MemoryStream(serializedPipeline))
            {
                pipeline = Serializer.Deserialize<Pipeline>(stream);
            }

            PipelineLoader loader = new PipelineLoader(pipeline, _grabberPlugins, _pipelineComponentPlugins);
            loader.LoadPipeline(this, _pipelinePropertiesObject);
            this.MainWindow.MyDesignerCanvas.ClearSelection();

            this.MainWindow.propertyGrid1.SelectedObject = this._pipelinePropertiesObject;
        }

        /// <summary>
        /// With overwrite false, existing items stay and the loaded pipeline is merged in. Its
        /// settings go into a throwaway PipelineProperties, so the current pipeline settings are
        /// kept.
        /// </summary>
        public void LoadPipeline(String path, Boolean overwrite)
        {
            if (overwrite)
            {
                this.MainWindow.MyDesignerCanvas.Children.Clear();
            }

            Pipeline pipeline;
            PipelineLayout layoutInformation;
            LayoutPipelineComponentCollection layoutComponents;
            // The read order must match the write order in SavePipeline.
            using (Stream stream = File.OpenRead(path))
            {
                pipeline = Serializer.DeserializeWithLengthPrefix<Pipeline>(stream, PrefixStyle.Base128);
                layoutComponents = Serializer.DeserializeWithLengthPrefix<LayoutPipelineComponentCollection>(stream, PrefixStyle.Base128);
                layoutInformation = Serializer.DeserializeWithLengthPrefix<PipelineLayout>(stream, PrefixStyle.Base128);
            }

            {
                PipelineLoader loader = new PipelineLoader(pipeline, layoutInformation, _grabberPlugins, _pipelineComponentPlugins, layoutComponents);
                loader.LoadPipeline(this, overwrite ? _pipelinePropertiesObject : new PipelineProperties());
                this.MainWindow.MyDesignerCanvas.ClearSelection();

                this.MainWindow.propertyGrid1.SelectedObject = _pipelinePropertiesObject;
            }
        }

        /// <summary>
        /// Sends with a null user state; the completion reaches listeners through RecorderIsReady.
        /// </summary>
        public void SendPipeline(IEnumerable<DesignerItem> items, IEnumerable<Connection> connections)
        {
            PipelineBuilder pipelineBuilder = new PipelineBuilder(_pipelineComponentPlugins);
            Pipeline pipeline = pipelineBuilder.ConstructPipeline(items, connections, _pipelinePropertiesObject);
            _client.SendPipelineToRecorder(pipeline, null);
        }

        public void AddConnection(Connection newConnection, Boolean selectAfterAdding)
        {
            if (ValidateConnection(newConnection))
            {
                // The connection's properties object is built from its descriptors and seeded from
                // the connection itself before it is shown.
                IEnumerable<DynamicObjectFactory.PropertyDescriptor> propertyDescriptors = PropertyFactory.GetPropertiesForConnection(newConnection);
                newConnection.PropertiesObject = DynamicObjectFactory.CreateInstance("Connection", propertyDescriptors);
                ReflectionUtilities.CopyProperties(newConnection, newConnection.PropertiesObject);

                // Inserted at index 0 of Children, but the Z index set next draws it above the
                // designer items.
                _mainWindow.MyDesignerCanvas.Children.Insert(0, newConnection);
                System.Windows.Controls.Panel.SetZIndex(newConnection, System.Int32.MaxValue);
                // need to explicitly select the new item, in case the mouse is not over the
                // canvas.
                if (selectAfterAdding)
                {
                    _mainWindow.MyDesignerCanvas.SetSelection(newConnection);
                }
                // Runs after insertion so any FileWriter defaults land on a connection that is
                // already on the canvas.
                this.OnConnectionAdded(newConnection);
            }
        }

        private Boolean ValidateConnection(Connection newConnection)
        {
            return true;
        }

        /// <summary>
        /// Any connection into a FileWriter sink is marked inactive when not recording. When the
        /// source is also a grabber, the writer's empty Device is set to that grabber's Name.
        /// </summary>
        private void OnConnectionAdded(Connection connection)
        {
            PipelineComponentPluginDesignerItem sink = connection.Sink.DesignerItem as PipelineComponentPluginDesignerItem;
            GrabberDesignerItem source = connection.Source.DesignerItem as GrabberDesignerItem;

            if (sink != null && sink.PipelineComponentPlugin.Name.Equals("FileWriter", StringComparison.OrdinalIgnoreCase))
            {
                // The chained assignment stores the same value in the connection and in its
                // properties object, so the grid and the connection agree.
                connection.PropertiesObject["InactiveWhenNotRecording"] = connection.InactiveWhenNotRecording = true;
                if (source != null)
                {
                    // A Device that is already set is not overwritten; the cast expects a string
                    // or null.
                    if (string.IsNullOrEmpty((string)sink.PropertiesObject["Device"]))
                    {
                        sink.PropertiesObject["Device"] = source.PropertiesObject["Name"];
                    }
                }
            }
        }

        public void OnConnectionChanged(Connection changedConnection)
        {
            this.ValidateConnection(changedConnection);
        }

        private void RemoveConnection(Connection connection)
        {
            _mainWindow.MyDesignerCanvas.Children.Remove(connection);
        }

        /// <summary>
        /// Disposes and clears the client; a second call finds _client null and does nothing.
        /// </summary>
        public void Exit()
        {
            if (_client != null)
            {
                _client.Dispose();
                _client = null;
            }
        }

        /// <summary>
        /// Shows the connection dialog with default host and port values. Cancelling changes
        /// nothing, including any existing client.
        /// </summary>
        public void Connect()
        {
            // The ConnectionDialog now returns the hostname and port combination of the recorder to connect to
            ConnectDialog dialog = new ConnectDialog { Host = "localhost", Port = 12345 };

            // ShowDialog returns bool?, and null is treated as cancel.
            if (dialog.ShowDialog() ?? false)
            {
                String hostname = dialog.Host;
                Int32 port = dialog.Port;

                if (_client != null)
                {
                    _client.Dispose();
                }

                _client = new RecorderClient();

                _client.ListGrabberPluginsCompleted += OnListGrabberPluginsCompleted;
                _client.ListPipelineComponentPluginsCompleted += OnListPipelineComponentPluginsCompleted;
                _client.Connected += OnConnected;
                _client.Disconnected += OnDisconnected;
                _client.DiscoveredDevices += OnDiscoveredDevices;
                _client.GetPipelineStateCompleted += OnGetRunningStateCompleted;
                _client.Connect(hostname, port);
                _client.SendPipelineToRecorderCompleted += OnRecorderIsReady;
                _client.GetPipelineCompleted += OnGetPipeline;
                _client.StopRecordingCompleted += StopRecordingCompleted;
                _client.StartRecordingCompleted += StartRecordingCompleted;
                _client.StartCompleted += StartCompleted;
            }
        }

        private void StopRecordingCompleted(object sender, IStopRecordingCompletedEventArgs e)
        {
            _recording = false;
        }

        private void StartRecordingCompleted(object sender, IStartRecordingCompletedEventArgs e)
        {
            _recording = true;
        }

        private void StartCompleted(object sender, IAsyncCompletedEventArgs e)
        {
            
        }

        /// <summary>
        /// Any NetFinder device triggers a fresh grabber plugin list, whose completion replaces
        /// _grabberPlugins and updates the toolbox. The event is then forwarded with the client as
        /// sender.
        /// </summary>
        private void OnDiscoveredDevices(object sender, IDiscoveredDevicesEventArgs e)
        {
            if (e.Devices.Where(x => x.GrabberType == "NetFinder Grabber").Any())
            {
                _client.ListGrabberPluginsAsync();
            }

            if (DiscoveredDevices != null)
            {
                DiscoveredDevices(sender, e);
            }
        }

        private void OnGetRunningStateCompleted(object sender, IGetPipelineStateCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Re-raised with the controller, not the client, as sender.
        /// </summary>
        private void OnDisconnected(object sender, EventArgs e)
        {
            if (Disconnected != null)
            {
                Disconnected(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// When the connection is made, requests the pipeline state and directory contents,
        /// rebuilds the toolbox, refreshes the grid for the current selection, then raises
        /// Connected.
        /// </summary>
        private void OnConnected(object sender, EventArgs e)
        {
            _client.GetPipelineStateAsync();
            _client.ListDirectoryContentsAsync(""); //gets current media files in server

            SetToolboxItems();
            // With nothing selected, this puts the pipeline properties in the grid.
            this.OnSelectedCanvasItemsChanged(_mainWindow.MyDesignerCanvas.SelectedItems);

            if (Connected != null)
            {
                Connected(this, EventArgs.Empty);
            }
        }

        private void OnRecorderIsReady(object sender, ISendPipelineToRecorderCompletedEventArgs e)
        {
            if (RecorderIsReady != null)
            {
                RecorderIsReady(sender, e);
            }
        }

        /// <summary>
        /// The local factories appear right away, while grabber and component entries are added
        /// later by the list completion handlers.
        /// </summary>
        private void SetToolboxItems()
        {
            _mainWindow.ClearToolboxItems();
            _client.ListGrabberPluginsAsync();
            _client.ListPipelineComponentPluginsAsync();

            IEnumerable<IPipelineComponentDesignerItemFactory> components = LoadComponents();

            _mainWindow.AddToolboxItems(components);
        }

        /// <summary>
        /// Creates one instance of every concrete class in the interface's assembly that implements
        /// it, using the parameterless constructor; a class without one makes Activator throw
        /// MissingMethodException. The query is lazy, so each enumeration creates new instances.
        /// </summary>
        private IEnumerable<IPipelineComponentDesignerItemFactory> LoadComponents()
        {
            return typeof(IPipelineComponentDesignerItemFactory).Assembly.GetTypes().Where(x => typeof(IPipelineComponentDesignerItemFactory).IsAssignableFrom(x)
                                                                                                             && x.IsClass
                                                                                                             && !x.IsAbstract).Select(x => Activator.CreateInstance(x)).Cast<IPipelineComponentDesignerItemFactory>();
        }

        /// <summary>
        /// Replaces the stored list with each completion, including completions triggered by
        /// NetFinder discoveries.
        /// </summary>
        private void OnListGrabberPluginsCompleted(object sender, IListGrabberPluginsCompletedEventArgs args)
        {
            _grabberPlugins = args.Result;
            _mainWindow.AddGrabberToolboxItems(args.Result);
        }

        private void OnListPipelineComponentPluginsCompleted(object sender, IListPipelineComponentsCompletedEventArgs args)
        {
            _pipelineComponentPlugins = args.Result;
            _mainWindow.AddPipelineComponentToolboxItems(args.Result);
        }

        /// <summary>
        /// Starts the pipeline through the connected client.
        /// </summary>
        public void RecorderStart()
        {
            _client.StartPipelineAsync();
        }

        public void RecorderStop()
        {
            _client.StopPipelineAsync();
        }

        /// <summary>
        /// Sends start when not recording and stop when recording. Until the completion updates
        /// _recording, a second call repeats the same request.
        /// </summary>
        public void Record()
        {
            if(!_recording)
                _client.StartRecordingAsync();
            else
            {
                _client.StopRecordingAsync();
            }
        }

        /// <summary>
        /// The handler captures the item and its properties object and is never unsubscribed.
        /// </summary>
        public void OnDesignerItemAdded(DesignerItem designerItem, IDynamicObject propertiesObject)
        {
            propertiesObject.PropertyChanged += (s, a) => OnPropertiesObjectPropertyChanged(propertiesObject, a.PropertyName, designerItem);
        }

        /// <summary>
        /// On a Name change (matched case-insensitively), updates every TextBlock inside the item.
        /// It also pushes the new name into the GrabberName of each GrabberReader fed by this item,
        /// so the reader follows the renamed grabber.
        /// </summary>
        private void OnPropertiesObjectPropertyChanged(IDynamicObject propertiesObject, String propertyName, DesignerItem designerItem)
        {
            if (propertyName != null &&
                propertyName.Equals("Name", StringComparison.OrdinalIgnoreCase))
            {
                foreach (TextBlock item in designerItem.FindDescendants<TextBlock>())
                {
                    item.Text = (String)propertiesObject[propertyName];
                }
                // Only connections whose source is this item are followed; incoming connections
                // are ignored.
                IEnumerable<Connection> grabberConnections = designerItem.Connectors.SelectMany(x => x.Connections).Where(x => x.Source.DesignerItem == designerItem);

                foreach (Connection connection in grabberConnections)
                {
                    PipelineComponentPluginDesignerItem sinkItem = connection.Sink.DesignerItem as PipelineComponentPluginDesignerItem;
                    // Matched here by exact, case-sensitive name, unlike the case-insensitive
                    // lookups in the drop handlers.
                    if (sinkItem != null && sinkItem.PipelineComponentPlugin.Name == "GrabberReader")
                    {
                        sinkItem.PropertiesObject["GrabberName"] = propertiesObject["Name"];
                    }
                }
            }
        }

        /// <summary>
        /// Clears the canvas and selection and replaces the pipeline properties with a fresh
        /// object, so previous pipeline settings are dropped.
        /// </summary>
        internal void NewPipeline()
        {
            this.MainWindow.MyDesignerCanvas.Children.Clear();
            this._pipelinePropertiesObject = new PipelineProperties();
            this.MainWindow.MyDesignerCanvas.ClearSelection();
            this.MainWindow.propertyGrid1.SelectedObject = this._pipelinePropertiesObject;
        }
    }
}
