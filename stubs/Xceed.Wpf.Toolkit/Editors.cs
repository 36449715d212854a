// Stand-in for the Xceed Extended WPF Toolkit: the editors that the property grid puts beside a
// property's name, each bound to the grid's PropertyItem.Value.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace Xceed.Wpf.Toolkit.PropertyGrid.Editors
{
    public interface ITypeEditor
    {
        FrameworkElement ResolveEditor(PropertyItem propertyItem);
    }

    /// <summary>Creates a T, binds its ValueProperty to the item's value and returns it.</summary>
    public abstract class TypeEditor<T> : ITypeEditor where T : FrameworkElement, new()
    {
        protected T Editor { get; set; }
        protected DependencyProperty ValueProperty { get; set; }

        public virtual FrameworkElement ResolveEditor(PropertyItem propertyItem)
        {
            Editor = new T();
            SetValueDependencyProperty();
            SetControlProperties();
            ResolveValueBinding(propertyItem);
            return Editor;
        }

        protected abstract void SetValueDependencyProperty();

        protected virtual void SetControlProperties()
        {
        }

        protected virtual void ResolveValueBinding(PropertyItem propertyItem)
        {
            var binding = new Binding("Value")
            {
                Source = propertyItem,
                Mode = propertyItem.IsReadOnly ? BindingMode.OneWay : BindingMode.TwoWay,
                ValidatesOnExceptions = true,
                ValidatesOnDataErrors = true
            };
            Editor.SetBinding(ValueProperty, binding);
        }
    }

    public class TextBoxEditor : TypeEditor<TextBox>
    {
        protected override void SetValueDependencyProperty()
        {
            ValueProperty = TextBox.TextProperty;
        }
    }

    /// <summary>A drop-down of the values that the attribute's IItemsSource gives.</summary>
    public class ItemsSourceAttributeEditor : TypeEditor<ComboBox>
    {
        private readonly ItemsSourceAttribute _attribute;

        public ItemsSourceAttributeEditor(ItemsSourceAttribute attribute)
        {
            _attribute = attribute;
        }

        protected override void SetValueDependencyProperty()
        {
            ValueProperty = ComboBox.SelectedValueProperty;
        }

        protected override void SetControlProperties()
        {
            Editor.DisplayMemberPath = "DisplayName";
            Editor.SelectedValuePath = "Value";
        }

        protected override void ResolveValueBinding(PropertyItem propertyItem)
        {
            Editor.ItemsSource = ((IItemsSource)Activator.CreateInstance(_attribute.Type)).GetValues();
            base.ResolveValueBinding(propertyItem);
        }
    }

    /// <summary>Lists the items of a collection property.</summary>
    public class CollectionEditor : TypeEditor<ListBox>
    {
        protected override void SetValueDependencyProperty()
        {
            ValueProperty = ItemsControl.ItemsSourceProperty;
        }

        /// <summary>
        /// The collection is shown as a list bound one way, so items cannot be added, removed or
        /// edited, while the toolkit's collection editor is a button that opens a dialog for that.
        /// </summary>
        protected override void ResolveValueBinding(PropertyItem propertyItem)
        {
            Editor.SetBinding(ValueProperty, new Binding("Value") { Source = propertyItem, Mode = BindingMode.OneWay });
        }
    }
}
