// Stand-in for the Xceed Extended WPF Toolkit: the attributes and item lists that choose a
// property's editor in the property grid.
using System;
using System.Collections.Generic;

namespace Xceed.Wpf.Toolkit.PropertyGrid.Attributes
{
    /// <summary>One choice of a drop-down editor: the value and the text shown for it.</summary>
    public class Item
    {
        public string DisplayName { get; set; }
        public object Value { get; set; }
    }

    public class ItemCollection : List<Item>
    {
        public void Add(object value)
        {
            Add(new Item { Value = value, DisplayName = value == null ? "" : value.ToString() });
        }
    }

    /// <summary>Hands out the choices of a drop-down editor.</summary>
    public interface IItemsSource
    {
        ItemCollection GetValues();
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ItemsSourceAttribute : Attribute
    {
        public ItemsSourceAttribute(Type type) { Type = type; }
        public Type Type { get; private set; }
    }

    /// <summary>The grid lists the property's own properties beneath it.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ExpandableObjectAttribute : Attribute
    {
    }

    /// <summary>The types that a collection editor offers for new items.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class NewItemTypesAttribute : Attribute
    {
        public NewItemTypesAttribute(params Type[] types) { Types = new List<Type>(types); }
        public IList<Type> Types { get; private set; }
    }
}
