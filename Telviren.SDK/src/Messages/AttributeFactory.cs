/*
 * Converts attributes between the protobuf Attribute message and the SDK's IAttribute objects.
 * Incoming messages are read by their type field, and only the GENERIC type becomes an object: a
 * GenericAttribute built from the message's key and value. Outgoing conversion builds a new
 * protobuf Attribute carrying just the Id.
 */
using Telviren.SDK.Interfaces.Messages.Attributes;
using Telviren.SDK.ProtocolBuffers.Attributes;

namespace Telviren.SDK.Messages {
    public static class AttributeFactory {

        internal static IAttribute Transform(Telviren.SDK.ProtocolBuffers.Attributes.Attribute attribute) {
            switch (attribute.type) {
                case Telviren.SDK.ProtocolBuffers.Attributes.Attribute.AttributeType.GENERIC:
                    return Transform(attribute.GenericAttribute);
            }
            // Any type other than GENERIC falls through to here, so callers must be ready for a
            // null result.
            return null;
        }

        private static IGenericAttribute Transform(GenericAttributeMessage genericAttributeMessage) {
            var ga = new Attributes.GenericAttribute(genericAttributeMessage.Key,
                                                     genericAttributeMessage.Value);
            return ga;
        }

        internal static Telviren.SDK.ProtocolBuffers.Attributes.Attribute Transform(IAttribute attribute) {

            // Only the Id is copied into the new message.
            var retVal = new Telviren.SDK.ProtocolBuffers.Attributes.Attribute() {
                Id = attribute.Id
            };
            return retVal;
        }
    }
}
