/*
 * Key/value attribute that AttributeFactory builds from a generic protobuf attribute; its Id stays
 * unset because the constructor assigns only Key and Value.
 */
using Telviren.SDK.Interfaces.Messages.Attributes;

namespace Telviren.SDK.Messages.Attributes {
    internal class GenericAttribute : AttributeBase, IGenericAttribute {
        public string Key { get; set; }
        public string Value { get; set; }
        public GenericAttribute(string key,string value) {
            Key = key;
            Value = value;
        }
    }
}
