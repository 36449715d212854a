using Telviren.Recorder.PipelineBuilder.Data;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;

namespace Telviren.Recorder.PipelineBuilder.Components
{
    internal abstract class PropertyContainerDesignerItemFactory
        : PipelineComponentDesignerItemFactoryBase
    {
    }

    /// <summary>
    /// Base class for design time items that represent components that can contain other components.
    /// </summary>
    internal abstract class PropertyContainerDesignerItem : PipelineComponentDesignerItem
    {
        /// <summary>
        /// When implemented in a derived class, returns the internal panel of the container component
        /// that the child should be added to.
        /// </summary>
        /// <remarks>
        /// This method may return null. In this case the child will not be added to this container.
        /// </remarks>
        protected abstract Panel FindContainerForChild(DesignerItem child);

        #region IPipelineComponentContainerDesignerItem Members

        public PropertyContainerDesignerItem(IPipelineComponentDesignerItemFactory factory) : base(factory) { }

        /// <summary>
        /// The child is placed into the panel before properties are pushed to it, and only then are
        /// the property objects updated. This means the child is already a descendant when
        /// UpdatePropertiesObjects searches the visual tree.
        /// </summary>
        internal override bool AddChildItem(DesignerItem child)
        {
            Panel container = FindContainerForChild(child);
            if (container != null)
            {
                container.Children.Add(child);
                PropagatePropertiesToChild(child);
                UpdatePropertiesObjects();
                
                return true;
            }

            return false;
        }

        private void PropagatePropertiesToChild(DesignerItem child)
        {
            // Only keys the child already defines are copied. Keys the child does not have are
            // skipped, not added.
            foreach (var pair in this.PropertiesObject)
            {
                if (child.PropertiesObject.ContainsKey(pair.Key))
                {
                    child.PropertiesObject[pair.Key] = pair.Value;
                }
            }
        }

        #endregion

        /// <summary>
        /// Containers show no connectors of their own.
        /// </summary>
        internal override bool ShowConnectors()
        {
            return false;
        }

        protected virtual void UpdatePropertiesObjects()
        {
        }

        /// <summary>
        /// Any change on the container is pushed again to every nested item, including items nested
        /// at deeper levels.
        /// </summary>
        protected override void OnPropertiesObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var descendantItems = this.FindDescendants<DesignerItem>().Where(x => x != this).ToList();
            foreach (var child in descendantItems)
            {
                PropagatePropertiesToChild(child);
            }
        }
    }
}
