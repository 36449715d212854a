/*
 * Builds an editable drop-down editor for properties of dynamic objects shown in an Xceed property
 * grid. ResolveEditor finds the property's descriptor on the selected IDynamicObject and converts
 * that descriptor's suggested values to the property type. It then hands them to a subclass of
 * Xceed's items-source editor. The attribute that editor requires points at an empty dummy source,
 * and the real list is swapped in once the base binding has been resolved.
 */
using System.Linq;
using System.Windows;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace Telviren.Recorder.PipelineBuilder.Data
{
    internal class DynamicSuggestionsTypeEditor : ITypeEditor
    {
        public class DummyItemsSource : IItemsSource
        {
            public ItemCollection GetValues()
            {
                return new ItemCollection();
            }
        }

        public class MyItemsSourceAttributeEditor : ItemsSourceAttributeEditor
        {
            private ItemCollection _items;

            public MyItemsSourceAttributeEditor(ItemsSourceAttribute dummy, ItemCollection items) : base(dummy)
            {
                _items = items;
            }
            protected override void ResolveValueBinding(PropertyItem propertyItem)
            {
                base.ResolveValueBinding(propertyItem);
                // Runs after the base binding, so the converted suggestions replace the items from
                // the empty dummy source.
                Editor.ItemsSource = _items;
            }

            protected override void SetControlProperties()
            {
                // Makes the combo box editable, so the user can type a value that is not among the
                // suggestions.
                Editor.IsEditable = true;
                base.SetControlProperties();
            }
        }

        public FrameworkElement ResolveEditor(PropertyItem propertyItem)
        {
            // Assumes the property item sits directly in an Xceed PropertyGrid; a selected object
            // that is not an IDynamicObject yields no editor.
            var item = ((Xceed.Wpf.Toolkit.PropertyGrid.PropertyGrid)propertyItem.ParentElement).SelectedObject as IDynamicObject;
            if (item == null)
                return null;

            var descriptor = item.PropertyDescriptors.FirstOrDefault(x => x.Name == propertyItem.PropertyDescriptor.Name);
            if (descriptor == null)
                return null;

            if (descriptor.IsReadonly)
                return null;

            var list = new ItemCollection();
            if (descriptor.SuggestedValueCallback != null)
            {
                var sugestedValues = descriptor.SuggestedValueCallback(descriptor.Name);
                if (sugestedValues != null)
                {
                    foreach (var values in sugestedValues)
                    {
                        var converter = System.ComponentModel.TypeDescriptor.GetConverter(descriptor.PropertyType);
                        // Each suggestion's Value goes through the TypeConverter of the property
                        // type, so the list holds values of the type the property expects.
                        var convertedValue = converter.ConvertFrom(values.Value);
                        list.Add(convertedValue);
                    }
                }
            }

            var attribute = new ItemsSourceAttribute(typeof(DummyItemsSource));

            return new MyItemsSourceAttributeEditor(attribute, list).ResolveEditor(propertyItem);
        }
    }
}
