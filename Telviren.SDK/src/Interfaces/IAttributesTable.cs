using System.Collections.Generic;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Named value of a feature.
    /// </summary>
    public interface IAttribute
    {
        string Name { get; }

        object Value { get; }
    }

    /// <summary>
    /// Attributes of a feature in the order they were added; names are unique.
    /// </summary>
    public interface IAttributesTable : IEnumerable<IAttribute>
    {
        int Count { get; }

        /// <summary>
        /// The attribute with this name, or null when there is none.
        /// </summary>
        IAttribute this[string name] { get; }

        void Add(IAttribute attribute);

        void Add(string name, object value);

        bool Remove(string name);

        void Clear();
    }
}
