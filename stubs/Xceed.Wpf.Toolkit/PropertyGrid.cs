// Stand-in for the Xceed Extended WPF Toolkit: a property grid that lists the browsable
// properties of its SelectedObject, a name and an editor a row, the editor taken from the
// property's EditorAttribute (an ITypeEditor) or else a text box; an ExpandableObject property's
// own properties follow it.
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit.PropertyGrid")]

namespace Xceed.Wpf.Toolkit.PropertyGrid
{
    public class CustomPropertyItem : ContentControl
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(object), typeof(CustomPropertyItem),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>The property grid that shows this item.</summary>
        public FrameworkElement ParentElement { get; internal set; }

        public bool IsReadOnly { get; internal set; }
    }

    /// <summary>One row of the grid: a property of the selected object.</summary>
    public class PropertyItem : CustomPropertyItem
    {
        public PropertyDescriptor PropertyDescriptor { get; internal set; }
        public object Instance { get; internal set; }
        public string DisplayName { get { return PropertyDescriptor.DisplayName; } }
    }

    public class PropertyGrid : ContentControl
    {
        public static readonly DependencyProperty SelectedObjectProperty =
            DependencyProperty.Register("SelectedObject", typeof(object), typeof(PropertyGrid),
                new FrameworkPropertyMetadata(null, (d, e) => ((PropertyGrid)d).Fill()));

        public object SelectedObject
        {
            get { return GetValue(SelectedObjectProperty); }
            set { SetValue(SelectedObjectProperty, value); }
        }

        /// <summary>Whether the grid lists the selected object's properties itself.</summary>
        public bool AutoGenerateProperties { get; set; } = true;

        private void Fill()
        {
            var rows = new Grid();
            rows.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            rows.ColumnDefinitions.Add(new ColumnDefinition());
            var selected = SelectedObject;
            // With AutoGenerateProperties off, the grid stays empty in this stub, since it has no
            // property definitions, which the toolkit lists instead.
            if (selected != null && AutoGenerateProperties)
            {
                var properties = TypeDescriptor.GetProperties(selected).Cast<PropertyDescriptor>().Where(x => x.IsBrowsable);
                foreach (var group in properties.GroupBy(x => x.Category))
                {
                    AddRow(rows, new TextBlock { Text = group.Key, FontWeight = FontWeights.Bold }, null);
                    foreach (var property in group)
                    {
                        AddRows(rows, selected, property, 4);
                    }
                }
            }
            Content = new ScrollViewer { Content = rows, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
        }

        /// <summary>An ExpandableObject property is followed by its value's own properties, indented.</summary>
        private void AddRows(Grid rows, object selected, PropertyDescriptor property, double indent)
        {
            var expandable = property.Attributes.OfType<ExpandableObjectAttribute>().Any();
            var item = CreateItem(selected, property, expandable);
            AddRow(rows, new TextBlock { Text = item.DisplayName, ToolTip = property.Description, Margin = new Thickness(indent, 1, 4, 1) }, item);
            // Nested properties are always listed open in this stub, while the toolkit shows an
            // expandable object collapsed behind an expander.
            var value = expandable ? property.GetValue(selected) : null;
            if (value != null)
            {
                foreach (var inner in TypeDescriptor.GetProperties(value).Cast<PropertyDescriptor>().Where(x => x.IsBrowsable))
                {
                    AddRows(rows, value, inner, indent + 12);
                }
            }
        }

        private static void AddRow(Grid rows, UIElement label, UIElement editor)
        {
            rows.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Grid.SetRow(label, rows.RowDefinitions.Count - 1);
            rows.Children.Add(label);
            if (editor != null)
            {
                Grid.SetRow(editor, rows.RowDefinitions.Count - 1);
                Grid.SetColumn(editor, 1);
                rows.Children.Add(editor);
            }
        }

        private PropertyItem CreateItem(object selected, PropertyDescriptor property, bool readOnly)
        {
            var item = new PropertyItem { PropertyDescriptor = property, Instance = selected, ParentElement = this, IsReadOnly = readOnly || property.IsReadOnly };
            item.SetBinding(CustomPropertyItem.ValueProperty, new Binding(property.Name)
            {
                Source = selected,
                Mode = item.IsReadOnly ? BindingMode.OneWay : BindingMode.TwoWay,
                ValidatesOnExceptions = true
            });

            FrameworkElement editor = null;
            var editorAttribute = property.Attributes.OfType<EditorAttribute>().FirstOrDefault();
            var editorType = editorAttribute != null ? Type.GetType(editorAttribute.EditorTypeName) : null;
            if (editorType != null && typeof(ITypeEditor).IsAssignableFrom(editorType))
            {
                editor = ((ITypeEditor)Activator.CreateInstance(editorType)).ResolveEditor(item);
            }
            // Without a usable EditorAttribute, every property gets a text box here, whereas the
            // toolkit picks an editor by type (check box, enum drop-down, numeric box) and honours
            // ItemsSourceAttribute.
            item.Content = editor ?? new TextBoxEditor().ResolveEditor(item);
            return item;
        }
    }
}
