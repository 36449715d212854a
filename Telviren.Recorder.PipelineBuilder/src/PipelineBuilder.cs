/*
 * Converts the items and connections drawn in a WPF pipeline designer into a Pipeline message,
 * along with separate layout records. ConstructPipeline clears the layout state and copies the
 * recording settings. It then handles grabbers before any other item, so each grabber and its
 * generated GrabberReader component take ids first. Connections are resolved only at the end,
 * because they look up both endpoints in Mapping. Mapping ties each designer item to a numeric id
 * drawn from the shared _mappingId counter, and positions are measured relative to the enclosing
 * canvas through TransformToAncestor. Every property value is turned into a Property through
 * PropertyValueSerializer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telviren.Recorder.ControlMessages;
using Telviren.Recorder.PipelineBuilder.Data;
using Telviren.Recorder.PipelineBuilder.Utility;
using Telviren.SDK.Recorder.Data;
using Telviren.SDK.Recorder.Interfaces;
using Point = System.Windows.Point;
using Property = Telviren.Recorder.ControlMessages.Property;
using DynamicObjectPropertyDescriptor = Telviren.Recorder.PipelineBuilder.Data.DynamicObjectFactory.PropertyDescriptor;

namespace Telviren.Recorder.PipelineBuilder
{
    internal class PipelineBuilder
    {
        /// <summary>
        /// Stamped into the Version field of each Pipeline built here.
        /// </summary>
        private const int CurrentPipelineVersion = 2;

        /// <summary>
        /// Next id to hand out; it is incremented after each assignment and ConstructPipeline does
        /// not reset it, so ids continue from the previous build.
        /// </summary>
        private int _mappingId;

        private LayoutPipelineComponentCollection _layoutComponents = new LayoutPipelineComponentCollection();

        /// <summary>
        /// Searched for the GrabberReader plugin whenever a grabber is exported.
        /// </summary>
        private IEnumerable<IPipelineComponentPlugin> _pipelineComponentPlugins;

        public PipelineBuilder(IEnumerable<IPipelineComponentPlugin> pipelineComponentPlugins)
        {
            Layout = new PipelineLayout();
            this._pipelineComponentPlugins = pipelineComponentPlugins;
        }

        /// <summary>
        /// Maps each designer item to its component id; a grabber maps to the id of its
        /// GrabberReader component. Connection endpoints and parent ids are resolved through it.
        /// </summary>
        private Dictionary<DesignerItem, int> _mapping = new Dictionary<DesignerItem, int>();

        public Dictionary<DesignerItem, int> Mapping
        {
            get { return this._mapping; }
        }

        public PipelineLayout Layout { get; private set; }
        public LayoutPipelineComponentCollection LayoutPipelineComponents
        {
            get { return this._layoutComponents; }
        }

      
        /// <summary>
        /// Layout, Mapping and LayoutPipelineComponents are replaced with new instances first, so
        /// references taken from an earlier call keep the old data. Size limits are only set when
        /// given; a null limit leaves the RecordingSettings default.
        /// </summary>
        internal Pipeline ConstructPipeline(IEnumerable<DesignerItem> items, IEnumerable<Connection> connections,
            PipelineProperties properties)
        {
            Layout = new PipelineLayout();
            _mapping = new Dictionary<DesignerItem, int>();
            _layoutComponents = new LayoutPipelineComponentCollection();
            var result = new Pipeline {Version = CurrentPipelineVersion};
            {
                result.RecordingSettings = new RecordingSettings
                {
                    Name = properties.RecordingName,
                    NameSuffix = properties.RecordingNameSuffix
                };
                if (properties.MaximumTotalRecordingSize != null)
                {
                    result.RecordingSettings.MaximumPipelineTotalSize = properties.MaximumTotalRecordingSize.Bytes;
                }
                if (properties.MaximumSingleFileWriterSize != null)
                {
                    result.RecordingSettings.MaximumPipelineSingleFileSize = properties.MaximumSingleFileWriterSize.Bytes;
                }
                // Grabbers go before the other items and the connections: their GrabberReader ids
                // enter Mapping here, and AddPipelineComponents skips them later.
                AddGrabbers(result, items.OfType<GrabberDesignerItem>());
                AddPipelineComponents(result, items);
                // Runs last because each connection looks up both endpoints in Mapping; an
                // endpoint that was not among the items throws KeyNotFoundException.
                AddComponentConnections(result, connections);
            }

            return result;
        }

        private void AddComponentConnections(Pipeline pipeline, IEnumerable<Connection> connections)
        {
            foreach (Connection connection in connections)
            {
                    AddComponentToComponentConnection(pipeline, connection);
            }
        }

        /// <summary>
        /// Writes each connection twice: as a PipelineComponentConnection in the recording settings
        /// and as a ConnectionLayout in Layout. The casts unbox values from the connection's
        /// properties object, so a missing key or a differently typed value fails here.
        /// </summary>
        private void AddComponentToComponentConnection(Pipeline pipeline, Connection connection)
        {
            DesignerItem from = connection.Source.DesignerItem;
            DesignerItem to = connection.Sink.DesignerItem;
            var pipelineConnection = new PipelineComponentConnection
            {
                FromId = Mapping[from],
                ToId = Mapping[to],
                Order = (int) connection.PropertiesObject["Order"],
                ThreadMode = MapThreadingMode((Connection.ThreadingMode)connection.PropertiesObject["ThreadMode"]),
                InActiveWhenNotRecording = (bool)connection.PropertiesObject["InactiveWhenNotRecording"]
            };

            // Connector positions are found by reference within each item's Connectors list,
            // giving -1 when absent; a sink that is the third connector is stored as "2".
            int sourceConnector = from.Connectors.ToList().FindIndex(x => ReferenceEquals(x, connection.Source));
            int targetConnector = to.Connectors.ToList().FindIndex(x => ReferenceEquals(x, connection.Sink));
            pipelineConnection.ConnectionLayoutInformation = new ConnectionLayoutInformation
            {
                SinkConnector = targetConnector.ToString(CultureInfo.InvariantCulture),
                SourceConnector = sourceConnector.ToString(CultureInfo.InvariantCulture)
            };
            pipeline.RecordingSettings.PipelineComponentConnections.Add(pipelineConnection);
            Layout.Connections.Add(new ConnectionLayout {SourceConnector = sourceConnector, SinkConnector = targetConnector});
        }

        /// <summary>
        /// Any threading mode other than the two listed maps to UNKNOWN.
        /// </summary>
        private PipelineComponentConnection.ThreadingMode MapThreadingMode(Connection.ThreadingMode threadingMode)
        {
            switch (threadingMode)
            {
                    case Connection.ThreadingMode.MultiThreaded:
                    return PipelineComponentConnection.ThreadingMode.MULTI_THREADED;
                    case Connection.ThreadingMode.SingleThreaded:
                    return PipelineComponentConnection.ThreadingMode.SINGLE_THREADED;
                default:
                    return PipelineComponentConnection.ThreadingMode.UNKNOWN;
            }
        }

        /// <summary>
        /// Components are exported only when the item sits inside some Canvas, but items without
        /// one still get an id so connections to them resolve. Grabbers are skipped after the
        /// export step because AddGrabbers already gave them ids. Ids follow the order of items:
        /// with the counter at 2, the next two non-grabber items get 2 and 3.
        /// </summary>
        private void AddPipelineComponents(Pipeline pipeline, IEnumerable<DesignerItem> componentItems)
        {
            foreach (DesignerItem item in componentItems)
            {
                var canvas = item.FindAncestor<Canvas>();
                if (canvas != null)
                {
                    if (item is PipelineComponentPluginDesignerItem)
                    {
                        AddPipelineComponentPluginItem(pipeline, _mappingId, (PipelineComponentPluginDesignerItem)item, canvas);
                    }
                    else if (item is PipelineComponentDesignerItem)
                    {
                        AddPipelineComponentItem(pipeline, _mappingId, (PipelineComponentDesignerItem)item, canvas);
                    }
                }

                if (item is GrabberDesignerItem)
                {
                    continue;
                }
                if (canvas != null)
                {
                    StorePipelineComponentLayout(item, _mappingId, canvas);
                }
                Mapping.Add(item, _mappingId++);
            }
        }

        /// <summary>
        /// Records a non-plugin component only in LayoutPipelineComponents, keyed by its factory's
        /// full type name and carrying all its properties; nothing is added to the pipeline itself.
        /// </summary>
        private void AddPipelineComponentItem(Pipeline pipeline, int id, PipelineComponentDesignerItem componentItem, Canvas canvas)
        {
            var componentLayout = new LayoutPipelineComponent
            {
                ComponentType = componentItem.Factory.GetType().FullName,
                Id = id
            };
            AddComponentProperties(componentLayout, componentItem);
           _layoutComponents.Components.Add(componentLayout);
        }

        /// <summary>
        /// Adds a plugin-backed component to the pipeline, typed by the plugin name and named from
        /// the "Name" property (cast to string). Its canvas-relative layout may be null.
        /// </summary>
        private void AddPipelineComponentPluginItem(Pipeline pipeline, int id, PipelineComponentPluginDesignerItem componentItem, Canvas canvas)
        {
            IDynamicObject dynObject = componentItem.PropertiesObject;
            var component = new PipelineComponentDefinition
            {
                ComponentType = componentItem.PipelineComponentPlugin.Name,
                Id = id,
                Name = (string) dynObject["Name"],
                Layout = GenerateLayout(componentItem)
            };
            AddComponentProperties(component, componentItem.PropertiesObject);
            pipeline.RecordingSettings.PipelineComponents.Add(component);
        }

        /// <summary>
        /// Stores position and size in double precision relative to the given canvas. The parent is
        /// the DesignerItem that contains that canvas, and it must already be in Mapping or the
        /// lookup throws; nested items therefore need their parent earlier in the sequence.
        /// Top-level items get ParentId -1.
        /// </summary>
        private void StorePipelineComponentLayout(DesignerItem component, int id, Canvas canvas)
        {
            var layout = new PipelineComponentLayout {Id = id};

            Point transformed = component.TransformToAncestor(canvas).Transform(new Point(0, 0));
            layout.Location = new Data.Point { X = transformed.X, Y = transformed.Y };
            layout.Size = new Data.Size {Width = component.ActualWidth, Height = component.ActualHeight};
            var parentItem = canvas.FindAncestor<DesignerItem>();
            layout.ParentId = parentItem != null ? Mapping[parentItem] : -1;
            Layout.Components.Add(layout);
        }

        #region Properties

        /// <summary>
        /// Copies every entry of the item's properties object, in enumeration order, as a
        /// serialized Property.
        /// </summary>
        private static void AddComponentProperties(LayoutPipelineComponent component,
            PipelineComponentDesignerItem componentItem)
        {
            IDynamicObject designerObject = componentItem.PropertiesObject;
            foreach (KeyValuePair<string, object> propertyPair in designerObject)
            {
                component.Properties.Add(ConvertProperty(propertyPair));
            }
        }

        private static void AddComponentProperties(PipelineComponentDefinition component,
           IDynamicObject propertiesObject)
        {
            foreach (KeyValuePair<string, object> propertyPair in propertiesObject)
            {
                component.Properties.Add(ConvertProperty(propertyPair));
            }
        }

        /// <summary>
        /// Used for GrabberReader components, whose entries come from the grabber's own properties
        /// object.
        /// </summary>
        private static void AddComponentProperties(PipelineComponentDefinition component, IPipelineComponentPlugin plugin,
            IDynamicObject propertiesObject)
        {
         
            foreach (KeyValuePair<string, object> propertyPair in propertiesObject)
            {
                    component.Properties.Add(ConvertProperty(propertyPair));
            }

        }

        #endregion

        #region Grabber exporter

        /// <summary>
        /// For each grabber inside a DesignerCanvas, a GrabberDefinition and a GrabberLayout are
        /// written. The GrabberReader component is added for every grabber, including one outside a
        /// canvas.
        /// </summary>
        private void AddGrabbers(Pipeline result, IEnumerable<GrabberDesignerItem> grabberItems)
        {
            foreach (GrabberDesignerItem grabberItem in grabberItems)
            {
                var canvas = grabberItem.FindAncestor<DesignerCanvas>();
                if (canvas != null)
                {
                    IDynamicObject dynObj = grabberItem.PropertiesObject;
                    // The grabber name comes from the "Name" property and also keys the
                    // GrabberLayout.
                    var grabber = new GrabberDefinition {Name = (string)dynObj["Name"], GrabberType = grabberItem.GrabberPlugin.Name, Layout = GenerateLayout(grabberItem)};
                    AddGrabberProperties(grabber, grabberItem.GrabberPlugin, dynObj ); 
                    AddGrabberStreamIndices(grabber, grabberItem.GrabberPlugin, dynObj);
                    result.Grabbers.Add(grabber);
                    var layout = new GrabberLayout { Name = grabber.Name };
                    Point transformed = grabberItem.TransformToAncestor(canvas).Transform(new Point(0, 0));
                    layout.Location = new Data.Point { X = transformed.X, Y = transformed.Y };
                    layout.Size = new Data.Size { Width = grabberItem.ActualWidth, Height = grabberItem.ActualHeight };
                    Layout.Grabbers.Add(layout);
                }
                AddGrabberReaderForGrabber(result, grabberItem);
            }
        }

        private void AddGrabberStreamIndices(GrabberDefinition grabber, IGrabberPlugin plugin, IDynamicObject propertiesObject)
        {
           // Only the properties that PropertyUtilities reports as stream indices are used.
           var descriptors = Recorder.PipelineBuilder.Utility.PropertyUtilities.GetStreamIndexProperties(propertiesObject);
            foreach (DynamicObjectPropertyDescriptor descriptor in descriptors)
            {
                // The value is unboxed as ushort, so it must be stored as exactly that type; it is
                // written as an invariant decimal string, for example 7 becomes "7".
                grabber.StreamIndices.Add(((ushort)propertiesObject[descriptor.Name]).ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Creates the GrabberReader component that stands for the grabber in the component graph.
        /// The grabber item is mapped to this component's id, so connections drawn from the grabber
        /// attach to the reader. Its properties start with "GrabberName", holding the grabber's
        /// name, followed by every grabber property.
        /// </summary>
        private void AddGrabberReaderForGrabber(Pipeline result, GrabberDesignerItem grabberItem)
        {
            // The lookup ignores case and yields null if no such plugin is registered.
            IPipelineComponentPlugin plugin =
           _pipelineComponentPlugins.FirstOrDefault(x => x.Name.Equals("GrabberReader", StringComparison.OrdinalIgnoreCase));
            Mapping.Add(grabberItem, _mappingId);
            var parentCanvas = grabberItem.FindAncestor<Canvas>();
            if (parentCanvas != null)
            {
                StorePipelineComponentLayout(grabberItem, _mappingId, parentCanvas);
            }
            var pipelineComponentDefinition = new PipelineComponentDefinition
            {
                ComponentType = "GrabberReader",
                Id = _mappingId++,
                Layout = GenerateLayout(grabberItem)
            };
            pipelineComponentDefinition.Properties.Add(ConvertProperty(new KeyValuePair<string, object>("GrabberName", grabberItem.PropertiesObject["Name"])));
            AddComponentProperties(pipelineComponentDefinition, plugin, grabberItem.PropertiesObject);
            result.RecordingSettings.PipelineComponents.Add(pipelineComponentDefinition);
        }

        #endregion Grabber exporter
        /// <summary>
        /// Returns null when the item is not inside a DesignerCanvas. Coordinates and size are cast
        /// to int, which truncates toward zero: a top-left corner at (12.7, 40.2) becomes (12, 40).
        /// </summary>
        private static LayoutInformation GenerateLayout(DesignerItem designerItem)
        {
            Canvas parentCanvas = designerItem.FindAncestor<DesignerCanvas>();
            if (parentCanvas == null)
            {
                return null;
            }
            var layout = new LayoutInformation();
            Point topLeft = designerItem.TransformToAncestor(parentCanvas).Transform(new Point(0, 0));
            layout.Location = new ControlMessages.Point {X = (int) topLeft.X, Y = (int) topLeft.Y};
            layout.Size = new ControlMessages.Size {Width = (int) designerItem.ActualWidth, Height = (int) designerItem.ActualHeight};
            return layout;
        }

        /// <summary>
        /// Copies each property with the grabber name prefixed to its key, so a grabber "Cam1" with
        /// key "Port" gives "Cam1Port".
        /// </summary>
        private static void AddNetFinderProperties(GrabberDefinition grabber, IGrabberPlugin plugin, IDynamicObject propertiesObject)
        {
            foreach (KeyValuePair<string, object> propertyPair in propertiesObject)
            {
                var newPair = new KeyValuePair<string, object>(grabber.Name + propertyPair.Key, propertyPair.Value);
                grabber.Properties.Add(ConvertProperty(newPair));
            }
        }

        private static void AddGrabberProperties(GrabberDefinition grabber, IGrabberPlugin plugin, IDynamicObject propertiesObject)
        {
            if (grabber.GrabberType == "NetFinder Grabber")
            {
                AddRegularGrabberProperties( grabber, plugin, propertiesObject);
            }
            else
            {
                AddRegularGrabberProperties(grabber, plugin, propertiesObject);
            }
        }

        /// <summary>
        /// Copies each property unchanged under its own key.
        /// </summary>
        private static void AddRegularGrabberProperties(GrabberDefinition grabber, IGrabberPlugin plugin, IDynamicObject propertiesObject)
        {
            foreach (KeyValuePair<string, object> propertyPair in propertiesObject)
            {
                grabber.Properties.Add(ConvertProperty(propertyPair));
            }
        }

        /// <summary>
        /// The serializer may yield several PropertyValue entries for one value, and all of them go
        /// under the single key.
        /// </summary>
        private static Property ConvertProperty(KeyValuePair<string, object> propertyPair)
        {
            IEnumerable<PropertyValue> values = PropertyValueSerializer.Serialize(propertyPair.Value);
            var property = new Property {Key = propertyPair.Key};
            property.Values.AddRange(values);
            return property;
        }
    }
}
