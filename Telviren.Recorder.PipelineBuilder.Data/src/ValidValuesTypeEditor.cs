/*
 * Supplies a property-grid editor that offers a drop-down of allowed values for a property of an
 * IDynamicObject. ResolveEditor looks up the descriptor whose name matches the grid item. It then
 * converts each valid-value string to the property's type and hands the results to an
 * ItemsSourceAttributeEditor subclass, which swaps them in after the normal binding. It returns
 * null when the selected object is not an IDynamicObject, when no descriptor matches, or when the
 * property is read-only.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace Telviren.Recorder.PipelineBuilder.Data
{
    public class ValidValuesTypeEditor : ITypeEditor
    {
        public System.Windows.FrameworkElement ResolveEditor(PropertyItem propertyItem)
        {
            // The cast requires the item's parent to be a PropertyGrid; any other parent throws
            // InvalidCastException.
            var dynamicObject = ((Xceed.Wpf.Toolkit.PropertyGrid.PropertyGrid)propertyItem.ParentElement).SelectedObject as IDynamicObject;
            if (dynamicObject == null)
                return null;

            // If several descriptors share a name, FirstOrDefault takes the first.
            var propertyDescriptor = dynamicObject.PropertyDescriptors.FirstOrDefault(x => x.Name == propertyItem.PropertyDescriptor.Name);
            if(propertyDescriptor == null)
                return null;

            if(propertyDescriptor.IsReadonly)
                return null;

            ItemCollection items = new ItemCollection();
            foreach (string value in propertyDescriptor.ValidValues)
            {
                var converter = TypeDescriptor.GetConverter(propertyDescriptor.PropertyType);
                // For an Int32 property, the string "5" becomes the boxed int 5; the invariant
                // culture makes "1.5" parse the same way whatever the UI culture is.
                object itemValue = converter.ConvertFrom(null, CultureInfo.InvariantCulture, value);
                items.Add(itemValue);
            }


            // The attribute needs an IItemsSource type; DummyItemsSource gives an empty
            // collection, which is replaced in ResolveValueBinding.
            ItemsSourceAttribute attribute = new ItemsSourceAttribute(typeof(DummyItemsSource));
            return new MyItemsSourceAttributeEditor(attribute, items).ResolveEditor(propertyItem);
            
        }

        public class MyItemsSourceAttributeEditor : ItemsSourceAttributeEditor 
        {
            private ItemCollection _items;

            public MyItemsSourceAttributeEditor(ItemsSourceAttribute dummy, ItemCollection items)
                : base(dummy)
            {
                _items = items;
            }


            protected override void ResolveValueBinding(PropertyItem propertyItem)
            {
                // The base binding runs first, so the assignment below overrides whatever items
                // source the attribute supplied.
                base.ResolveValueBinding(propertyItem);
                
                Editor.ItemsSource = _items; 
            }
        }

        public class DummyItemsSource : Xceed.Wpf.Toolkit.PropertyGrid.Attributes.IItemsSource
        {
            public Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemCollection GetValues()
            {
                return new Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemCollection();
            }
        }
    }

    public class ItemsSourceTypeFactory
    {
        public static Type GetItemsSourceType(Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemCollection items, Type parentType)
        {
            // For parentType Foo this yields ItemsSource<Foo>; MakeGenericType throws
            // ArgumentException if Foo breaks the IDynamicObject/new() constraint.
            return typeof (ItemsSource<>).MakeGenericType(new []{parentType});
        }

        public class ItemsSource<T> : Xceed.Wpf.Toolkit.PropertyGrid.Attributes.IItemsSource
            where T : IDynamicObject, new()
        {
            public Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemCollection GetValues()
            {
                return new Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemCollection();
            }
        }
    }
}
