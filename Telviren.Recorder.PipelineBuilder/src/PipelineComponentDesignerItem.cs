using Telviren.Recorder.PipelineBuilder.Components;
using Telviren.Recorder.PipelineBuilder.Data;
using System.ComponentModel;

namespace Telviren.Recorder.PipelineBuilder
{
    /// <summary>
    /// Base for items that stand for a pipeline component. Each item is tied to the factory that
    /// created it.
    /// </summary>
    public abstract class PipelineComponentDesignerItem : DesignerItem
    {
        private IDynamicObject _propertiesObject;

        public IPipelineComponentDesignerItemFactory Factory { get; private set; }

        public PipelineComponentDesignerItem(IPipelineComponentDesignerItemFactory factory)
            : base()
        {
            this.Factory = factory;
        }

        internal override bool AcceptsConnectionsFrom(DesignerItem source)
        {
            return true;
        }

        /// <summary>
        /// Gets an object with the properties to show in the properties box.
        /// </summary>
        /// <remarks>
        /// This property is created lazily during the first time the property
        /// grid looks for the properties. At that time the pipeline component
        /// is displayed in the pipeline design surface, so the component can 
        /// query the connections of its own item to generate its properties if need
        /// be.
        /// </remarks>
        public override IDynamicObject PropertiesObject
        {
            get
            {
                if (_propertiesObject == null)
                {
                    // The dynamic object's change event is hooked only here, so a value assigned
                    // through the setter is not hooked and its changes do not reach
                    // OnPropertiesObjectPropertyChanged.
                    this._propertiesObject = DynamicObjectFactory.CreateInstance(Factory.DisplayName, PropertyFactory.GetPropertiesForComponent(this));
                    this._propertiesObject.PropertyChanged += OnPropertiesObjectPropertyChanged;
                }

                return _propertiesObject;
            }

            set
            {
                // Assigning null causes the next read to build a fresh object from the factory.
                _propertiesObject = value;
            }
        }

        protected virtual void OnPropertiesObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }
}
