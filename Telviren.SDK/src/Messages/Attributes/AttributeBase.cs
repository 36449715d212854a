/*
 * Common base for attribute classes that supplies the Id, which only subclasses can set.
 */
using Telviren.SDK.Interfaces.Messages.Attributes;

namespace Telviren.SDK.Messages.Attributes {
    internal abstract class AttributeBase : IAttribute {
        public string Id { get; protected set; }
    }
}
