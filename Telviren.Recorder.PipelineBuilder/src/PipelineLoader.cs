/*
 * Rebuilds a saved recording pipeline on the designer canvas from a pipeline control message and
 * optional layout data. LoadPipeline copies recording settings into a properties object, then adds
 * grabbers, then components, then connections. The components step builds an id-to-DesignerItem
 * map that the connections step uses to find each connection's two endpoints. Stored property
 * values are first passed through upgrade strategies found via MEF, then deserialized by their
 * target type into dynamic property objects. The order matters: GrabberReader components look up
 * grabber items that AddGrabbers already placed, and connections need every component already
 * mapped.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using Telviren.Recorder.PipelineBuilder.Components;
using Telviren.Recorder.PipelineBuilder.Data;
using ControlMessages = Telviren.Recorder.ControlMessages;
using Telviren.SDK.Recorder.Interfaces;
using System.Globalization;
using Telviren.Recorder.PipelineBuilder.Upgrade;
using Point = System.Windows.Point;
using Size = System.Windows.Size;

namespace Telviren.Recorder.PipelineBuilder
{
    internal class PipelineLoader
    {
        /// <summary>
        /// Filled by ComposeParts in the constructor; MigrateProperties hands every property list
        /// to each strategy before the values are loaded.
        /// </summary>
        [ImportMany]
        private IEnumerable<IPipelineUpgradeStrategy> _upgradeStrategies;

        private ControlMessages.Pipeline _pipeline;
        /// <summary>
        /// May be null when the short constructor is used. Null skips connections and
        /// layout-defined components, and grabbers then fall back to the layout stored on the
        /// grabber itself.
        /// </summary>
        private PipelineLayout _layout;

        /// <summary>
        /// Null makes AddGrabbers add nothing.
        /// </summary>
        private IEnumerable<IGrabberPlugin> _grabberPlugins;
        /// <summary>
        /// Null makes AddComponents return an empty map, so no components and therefore no
        /// connections are loaded.
        /// </summary>
        private IEnumerable<IPipelineComponentPlugin> _pipelineComponentPlugins;

        /// <summary>
        /// Component definitions paired with layout entries by id; null skips
        /// AddLayoutPipelineComponents.
        /// </summary>
        private LayoutPipelineComponentCollection _layoutComponents;

        public PipelineLoader(ControlMessages.Pipeline pipeline, PipelineLayout layout, IEnumerable<IGrabberPlugin> grabberPlugins, IEnumerable<IPipelineComponentPlugin> pipelineComponentPlugins, LayoutPipelineComponentCollection layoutComponents)
        {
            this._pipeline = pipeline;
            this._layout = layout;

            this._grabberPlugins = grabberPlugins;
            this._pipelineComponentPlugins = pipelineComponentPlugins;
            this._layoutComponents = layoutComponents;


            // Compose MEF container so that upgrades can be loaded
            AssemblyCatalog catalog = new AssemblyCatalog(typeof(PipelineLoader).Assembly);
            // The catalog covers only this assembly, so only upgrade strategies exported from it
            // are imported.
            CompositionContainer container = new CompositionContainer(catalog);

            // Fulfill the imports of this object
            container.ComposeParts(this);
        }

        /// <summary>
        /// Passes null layout and layout components, so nothing is placed except grabbers that
        /// carry their own Layout. Plugin components need a layout entry to be placed, and
        /// connections need a layout.
        /// </summary>
        public PipelineLoader(
            ControlMessages.Pipeline pipeline,
            IEnumerable<IGrabberPlugin> grabberPlugins, IEnumerable<IPipelineComponentPlugin> pipelineComponentPlugins)
            : this(pipeline, null, grabberPlugins, pipelineComponentPlugins, null) { }

        /// <summary>
        /// Fills propertiesObjectToFill from the pipeline's recording settings and populates the
        /// controller's main window canvas as a side effect.
        /// </summary>
        internal void LoadPipeline(Controller controller, PipelineProperties propertiesObjectToFill)
        {
            propertiesObjectToFill.RecordingName = this._pipeline.RecordingSettings.Name;
            propertiesObjectToFill.RecordingNameSuffix = this._pipeline.RecordingSettings.NameSuffix;
            // Size limits are copied only when positive; zero or a negative value leaves the
            // existing FileSize on the properties object untouched.
            if (this._pipeline.RecordingSettings.MaximumPipelineSingleFileSize > 0)
            {
                propertiesObjectToFill.MaximumSingleFileWriterSize = new FileSize(this._pipeline.RecordingSettings.MaximumPipelineSingleFileSize);
            }
            if (this._pipeline.RecordingSettings.MaximumPipelineTotalSize > 0)
            {
                propertiesObjectToFill.MaximumTotalRecordingSize = new FileSize(this._pipeline.RecordingSettings.MaximumPipelineTotalSize);
            }

            this.AddGrabbers(controller.MainWindow);
            Dictionary<int, DesignerItem> idToDesignerItemMapping = AddComponents(controller.MainWindow);
            this.AddConnections(controller.MainWindow, idToDesignerItemMapping);
        }

        /// <summary>
        /// Pairs connection i of the settings with layout entry i purely by index. If the two
        /// counts differ, every connection is skipped rather than risking mismatched connector
        /// indices.
        /// </summary>
        private void AddConnections(MainWindow mainWindow, Dictionary<int, DesignerItem> mapping)
        {
            if (this._layout == null || this._pipeline.RecordingSettings.PipelineComponentConnections.Count != this._layout.Connections.Count) return;

            for (int i = 0; i < this._pipeline.RecordingSettings.PipelineComponentConnections.Count; i++)
            {
                ControlMessages.PipelineComponentConnection pcConnection = this._pipeline.RecordingSettings.PipelineComponentConnections[i];
                ConnectionLayout layout = this._layout.Connections[i];

                DesignerItem fromItem;
                DesignerItem toItem;
                // A connection whose FromId or ToId was never mapped (for example, its component
                // had no layout or plugin) is dropped.
                if (mapping.TryGetValue(pcConnection.FromId, out fromItem) && mapping.TryGetValue(pcConnection.ToId, out toItem))
                {
                    // Forces a layout pass on both items before their Connectors collection is
                    // read by index.
                    fromItem.UpdateLayout();
                    toItem.UpdateLayout();
                    // SourceConnector and SinkConnector are positions in the item's Connectors
                    // sequence. ElementAt throws for an out-of-range position rather than
                    // returning null.
                    Connector source = fromItem.Connectors.ElementAt(layout.SourceConnector);
                    Connector sink = toItem.Connectors.ElementAt(layout.SinkConnector);

                    if (source != null && sink != null)
                    {
                        // MULTI_THREADED and SINGLE_THREADED map to their designer counterparts;
                        // any other stored mode becomes Undefined.
                        Connection connection = new Connection(source, sink)
                        {
                            ThreadMode = pcConnection.ThreadMode == ControlMessages.PipelineComponentConnection.ThreadingMode.MULTI_THREADED ? Connection.ThreadingMode.MultiThreaded
                                : pcConnection.ThreadMode == ControlMessages.PipelineComponentConnection.ThreadingMode.SINGLE_THREADED ? Connection.ThreadingMode.SingleThreaded : Connection.ThreadingMode.Undefined,
                            Order = pcConnection.Order,
                            InactiveWhenNotRecording = pcConnection.InActiveWhenNotRecording
                        };
                        ((Controller)mainWindow.Controller).AddConnection(connection, false);
                    }
                }
            }
        }

        private Dictionary<int, DesignerItem> AddComponents(MainWindow mainWindow)
        {
            Dictionary<int, DesignerItem> idToDesignerItemMapping = new Dictionary<int, DesignerItem>();
            // The mapping is returned even when empty, so AddConnections can still run and simply
            // find no endpoints.
            if (this._pipelineComponentPlugins == null) return idToDesignerItemMapping;

            // First add new components.
            AddLayoutPipelineComponents(mainWindow, idToDesignerItemMapping);

            // Then add old components.
            AddPipelineComponentPluginComponents(mainWindow, idToDesignerItemMapping);

            return idToDesignerItemMapping;
        }


        /// <summary>
        /// Lazily yields each component with the entry from this._layout.Components whose Id
        /// matches, or null when none does. The layouts argument is not read.
        /// </summary>
        private IEnumerable<KeyValuePair<LayoutPipelineComponent, PipelineComponentLayout>> PairComponentsWithLayout(IEnumerable<LayoutPipelineComponent> components, IEnumerable<PipelineComponentLayout> layouts)
        {
            foreach (LayoutPipelineComponent component in components)
            {
                PipelineComponentLayout layout = this._layout.Components.FirstOrDefault(x => x.Id == component.Id);
                yield return new KeyValuePair<LayoutPipelineComponent, PipelineComponentLayout>(component, layout);
            }
        }

        private void AddLayoutPipelineComponents(MainWindow mainWindow, Dictionary<int, DesignerItem> mapping)
        {
            // We perform two operations here. First, we combine the definition of the components with their layout.
            // This is done before we filter the null layouts out so that the index matches. Afterwards, filter the
            // results so that only components that have a layout are added. This is so that only components that are
            // still available to the front end are added.
            if (this._layoutComponents == null || this._layout == null) return;
            // Nothing is evaluated until the OrderBy below enumerates this sequence.
            var parentChildComponents = PairComponentsWithLayout(this._layoutComponents.Components, this._layout.Components);

            // We order the results so that we don't try and find parents below ourself in the ordering which would return null.
            foreach (KeyValuePair<LayoutPipelineComponent, PipelineComponentLayout> component in parentChildComponents.OrderBy(x => x.Value != null ? x.Value.ParentId : -1))
            {
                // A factory is created even for entries with no layout; those are then skipped by
                // the check below.
                IPipelineComponentDesignerItemFactory factory = this.LoadComponentFactory(component.Key);

                if (component.Value != null && factory != null)
                {
                    DesignerItem parent = null;
                    if (component.Value.ParentId >= 0)
                    {
                        // The indexer throws KeyNotFoundException if the parent has not been
                        // mapped yet.
                        parent = mapping[component.Value.ParentId];
                    }

                    DesignerItem item = mainWindow.MyDesignerCanvas.AddItem(factory, parent, 
                        new Point(component.Value.Location.X, component.Value.Location.Y),
                        new Size(component.Value.Size.Width, component.Value.Size.Height));

                    // migrate additional properties that were not loaded
                    this.MigrateProperties(component.Key.ComponentType, component.Key.Properties);

                    // Load the properties into the object
                    this.LoadPropertyValues(item.PropertiesObject, component.Key.Properties);

                    // A duplicate id overwrites the earlier mapping, so connections reach the last
                    // item added.
                    mapping[component.Key.Id] = item;
                }
            }
        }

        /// <summary>
        /// Runs every imported strategy in turn over the same list. Each strategy sees the changes
        /// made by the ones before it, and the component name tells it which rules apply.
        /// </summary>
        private void MigrateProperties(string componentName, List<ControlMessages.Property> properties)
        {
            foreach (IPipelineUpgradeStrategy strategy in this._upgradeStrategies)
            {
                strategy.TransformProperties(componentName, properties);
            }
        }

        /// <summary>
        /// Returns null when the type name cannot be resolved (throwOnError is false) or the
        /// created object does not implement the factory interface. Activator.CreateInstance needs
        /// a public parameterless constructor.
        /// </summary>
        private IPipelineComponentDesignerItemFactory LoadComponentFactory(LayoutPipelineComponent layoutPipelineComponent)
        {
            Type componentType = Type.GetType(layoutPipelineComponent.ComponentType, false);

            if (componentType == null) return null;
            return Activator.CreateInstance(componentType) as IPipelineComponentDesignerItemFactory;
        }

        /// <summary>
        /// Walks the component definitions in the pipeline settings. A component is placed only
        /// when it has both a layout entry with the same id and a plugin whose Name equals its
        /// ComponentType exactly.
        /// </summary>
        private void AddPipelineComponentPluginComponents(MainWindow mainWindow, Dictionary<int, DesignerItem> mapping)
        {
            foreach (ControlMessages.PipelineComponentDefinition component in this._pipeline.RecordingSettings.PipelineComponents)
            {
                PipelineComponentLayout layout = this._layout != null ? this._layout.Components.FirstOrDefault(x => x.Id == component.Id) : null;
                IPipelineComponentPlugin pipelineComponent = this._pipelineComponentPlugins.FirstOrDefault(x => x.Name == component.ComponentType);
                if (layout != null && pipelineComponent != null)
                {
                    // The properties object starts with the plugin's full descriptor set, so
                    // stored keys that no descriptor knows are ignored when loading.
                    IDynamicObject propertiesObject = DynamicObjectFactory.CreateInstance(
                        pipelineComponent.Name, 
                        PropertyFactory.GetPropertiesForComponent(pipelineComponent).ToArray());

                    // migrate additional properties that were not loaded
                    this.MigrateProperties(component.ComponentType, component.Properties);

                    // Load property values
                    LoadPropertyValues(propertiesObject, component.Properties);

                    DesignerItem parent = null;
                    if (layout.ParentId >= 0)
                    {
                        parent = mapping[layout.ParentId];
                        // The parent is laid out before the child is added beneath it. As at 150,
                        // a parent not yet mapped throws.
                        parent.UpdateLayout();
                    }

                    DesignerItem item;
                    // For GrabberReader, the parent and layout position computed above are not
                    // used; the component is mapped to an existing grabber item instead.
                    if (pipelineComponent.Name == "GrabberReader")
                    {
                        // For the grabber reader no designer item is added; the grabber designer item that was already created (see AddGrabbers) is used
                        var grabberDesignerItems = mainWindow.MyDesignerCanvas.FindDescendants<GrabberDesignerItem>().ToList();
                        // First throws if the stored properties lack a GrabberName key, and
                        // Values[0] throws if that key has no values.
                        string grabberName = component.Properties.First(x => x.Key == "GrabberName").Values[0].StringValue;
                        // Matches on the "Name" entry of each grabber item's dynamic properties
                        // object, compared case-sensitively.
                        item = grabberDesignerItems.FirstOrDefault(x => (((IDictionary<string, object>)x.PropertiesObject)["Name"] as string) == grabberName);
                    }
                    else
                    {
                        item = mainWindow.MyDesignerCanvas.AddItem(
                            pipelineComponent, 
                            propertiesObject, 
                            parent,
                            new Point(layout.Location.X, layout.Location.Y),
                            new Size(layout.Size.Width, layout.Size.Height));
                    }

                    // Reached when no grabber item has the requested name, since AddItem results
                    // are not expected to be null.
                    if (item == null)
                        throw new InvalidOperationException("Could not find designer item");

                    mapping[component.Id] = item;
                }
            }
        }

        /// <summary>
        /// Properties with no values are skipped. A key matches a descriptor by its name or any of
        /// its aliases, and the value is stored under the descriptor's own name, so aliased keys
        /// are renamed. Collection descriptors take every value; others take only the first.
        /// </summary>
        private void LoadPropertyValues(IDynamicObject propertiesObject, IEnumerable<ControlMessages.Property> properties)
        {
            foreach (ControlMessages.Property property in properties)
            {
                if (property.Values.Any())
                {
                    DynamicObjectFactory.PropertyDescriptor descriptor = propertiesObject.PropertyDescriptors.FirstOrDefault(x => x.Name == property.Key || x.Aliases.Any(alias => alias == property.Key));

                    if (descriptor != null)
                    {
                        object value = descriptor.IsCollection ? 
                            DeserializeCollectionPropertyValues(descriptor.PropertyType, property.Values)
                            : DeserializePropertyValue(descriptor.PropertyType, property.Values.First());

                        ((IDictionary<string, object>)propertiesObject)[descriptor.Name] = value;
                    }
                }
            }
        }

        /// <summary>
        /// Chooses a parser by the target type. Types not listed, including string, receive the raw
        /// StringValue.
        /// </summary>
        private object DeserializePropertyValue(Type propertyType, ControlMessages.PropertyValue value)
        {
            if (propertyType == typeof(TimeSpan))
            {
                double timeSpanValue;
                // TimeSpan values are stored as milliseconds in invariant culture, with thousands
                // separators and surrounding spaces allowed; " 1,500.5 " becomes 1500.5 ms. A
                // value that fails to parse falls through and the raw string is returned.
                if (double.TryParse(value.StringValue, NumberStyles.Float | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out timeSpanValue))
                    return TimeSpan.FromMilliseconds(timeSpanValue);
            }
            else if (propertyType == typeof(File))
            {
                // Builds a File from the blob's bytes, using the blob's name only when the message
                // marks it as specified; no blob gives null.
                return value.BlobValue != null ? new File(value.BlobValue.Bytes, value.BlobValue.NameSpecified ? value.BlobValue.Name : null) : null;
            }
            else if (propertyType == typeof(Directory))
            {
                return value.StringValue != null ? new Directory(value.StringValue) : null;
            }
            else if (propertyType == typeof(SensorConfiguration))
            {
                return SensorConfiguration.DeserializeFromString(value.StringValue);
            }
            else if (propertyType == typeof(KVPList))
            {
                return KVPList.DeserializeFromString(value.StringValue);
            }
            else if (propertyType == typeof(FileSelection))
            {
                return FileSelection.DeserializeFromString(value.StringValue);
            }
            return value.StringValue;
        }

        /// <summary>
        /// Finds the IList&lt;T&gt; interface on the property type and creates an instance with its
        /// parameterless constructor. It then fills the instance through the non-generic IList
        /// interface, so the type must implement both.
        /// </summary>
        private object DeserializeCollectionPropertyValues(Type propertyType, List<ControlMessages.PropertyValue> values)
        {
            // Get the generic type
            Type genericList = propertyType.GetInterfaces().FirstOrDefault(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(IList<>));
            if (genericList == null)
                throw new InvalidOperationException("Property is a collection, but " + propertyType + " is not an IList<T>");

            IList propertyValue = (IList)Activator.CreateInstance(propertyType);

            // The above checks make sure we are dealing with a type that implements IList<>.
            foreach (ControlMessages.PropertyValue value in values)
            {
                // Each item is parsed as the list's element type; for List<TimeSpan>, "250"
                // becomes a 250 ms TimeSpan.
                object deserializedItem = this.DeserializePropertyValue(genericList.GetGenericArguments().First(), value);
                // Null results, such as a File value without a blob, are left out, so the list can
                // be shorter than the stored values.
                if(deserializedItem != null) 
                    propertyValue.Add(deserializedItem);
            }

            return propertyValue;
        }

        /// <summary>
        /// Places each grabber that has both a resolvable layout and a plugin whose Name equals its
        /// GrabberType. Grabbers are always added at the canvas root with no parent.
        /// </summary>
        private void AddGrabbers(MainWindow mainWindow)
        {
            if (_grabberPlugins == null) return;

            foreach (ControlMessages.GrabberDefinition grabber in this._pipeline.Grabbers)
            {
                LayoutInformation layout = this.GetGrabberLayoutInformation(grabber);
                IGrabberPlugin grabberPlugin = this._grabberPlugins.FirstOrDefault(x => x.Name == grabber.GrabberType);

                if (layout != null && grabberPlugin != null)
                {
                    // The GrabberReader plugin is looked up ignoring case here, unlike the
                    // exact-case match used for components. Its properties are merged into the
                    // grabber's descriptors when it is found.
                    IEnumerable<DynamicObjectFactory.PropertyDescriptor> propertyDescriptors = PropertyFactory.GetPropertiesForGrabber(grabberPlugin, this._pipelineComponentPlugins != null ? this._pipelineComponentPlugins.FirstOrDefault(x => x.Name.Equals("GrabberReader", StringComparison.OrdinalIgnoreCase)) : null);
                    IDynamicObject propertiesObject = DynamicObjectFactory.CreateInstance(grabberPlugin.Name, propertyDescriptors);

                    LoadPropertyValues(propertiesObject, grabber.Properties);
                    mainWindow.MyDesignerCanvas.AddItem(
                        grabberPlugin, 
                        propertiesObject, 
                        null, 
                        new Point(layout.Location.X, layout.Location.Y),
                        new Size(layout.Size.Width, layout.Size.Height));
                }
            }
        }

        /// <summary>
        /// Prefers the layout entry whose Name matches the grabber, then the layout embedded in the
        /// grabber definition. Null means the grabber is not placed.
        /// </summary>
        private LayoutInformation GetGrabberLayoutInformation(ControlMessages.GrabberDefinition grabber)
        {
            GrabberLayout layout = this._layout != null ? this._layout.Grabbers.FirstOrDefault(x => x.Name == grabber.Name) : null;
            if (layout != null)
            {
                return new LayoutInformation(layout);
            }
            else if (grabber.Layout != null)
            {
                return new LayoutInformation(grabber.Layout);
            }
            return null;
        }

        private class DesignerItemDetails
        {
            public DesignerItem DesignerItem { get; set; }
            public PipelineComponentLayout Layout { get; set; }
            public IDynamicObject PropertiesObject { get; set; }
        }

        /// <summary>
        /// Converts either layout source into WPF Point and Size so AddGrabbers can treat both
        /// sources the same way.
        /// </summary>
        private class LayoutInformation
        {
            public Point Location { get; private set; }
            public Size Size { get; private set; }

            public LayoutInformation(GrabberLayout layout)
            {
                this.Location = new Point(layout.Location.X, layout.Location.Y);
                this.Size = new Size(layout.Size.Width, layout.Size.Height);
            }

            public LayoutInformation(ControlMessages.LayoutInformation layoutInformation)
            {
                this.Location = new Point(layoutInformation.Location.X, layoutInformation.Location.Y);
                this.Size = new Size(layoutInformation.Size.Width, layoutInformation.Size.Height);
            }
        }
    }
}
