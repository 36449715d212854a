/*
 * Converts events in both directions between the protocol-buffer Event message and the SDK's
 * IEvent model. Decoding switches on the message's type tag and builds a GenericEvent, running its
 * attributes through AttributeFactory. Encoding starts from an unknown-type message and upgrades
 * the type when the event is generic. Only the generic kind is mapped in either direction.
 */
namespace Telviren.SDK.Messages
{
	#region using directives

	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Telviren.SDK.Interfaces.Messages.Attributes;
	using Telviren.SDK.Interfaces.Messages.Events;
	using Telviren.SDK.Messages.Events;
	using Telviren.SDK.ProtocolBuffers;
	using Telviren.SDK.ProtocolBuffers.Commands;

	#endregion

	public static class EventFactory
	{
		internal static IEvent GetEvent(Telviren.SDK.ProtocolBuffers.Events.Event protobufEvent)
		{
            // Any type other than GENERIC yields null, and MessageTransformFactory adds that null
            // to the message's Events list without filtering.
            switch (protobufEvent.Type)
		    {
                case ProtocolBuffers.Events.Event.EventType.GENERIC:
                    return BuildGenericEvent(protobufEvent);
                default:
                    return null;
		    }
		}

        private static IGenericEvent BuildGenericEvent(ProtocolBuffers.Events.Event protobufEvent)
        {
            // A GENERIC tag that has no GenericEvent payload also yields null.
            if (protobufEvent.GenericEvent != null)
            {
                var evt = new GenericEvent();

                evt.Type = protobufEvent.GenericEvent.Type;
                evt.Id = protobufEvent.GenericEvent.Id;

                foreach (var attribute in protobufEvent.Attributes)
                {
                    var transformedAttribute = AttributeFactory.Transform(attribute);
                    // Attributes that AttributeFactory returns as null are dropped, not stored.
                    if (transformedAttribute != null)
                    {
                        evt.Attributes.Add(transformedAttribute);
                    }
                }

                return evt;
            }

            return null;
        }

        internal static ProtocolBuffers.Events.Event Transform(IEvent evt)
        {
            // UNKNOWN_EVENT remains the type for any event that is not an IGenericEvent, but its
            // attributes are still copied.
            var result = new ProtocolBuffers.Events.Event { Type = ProtocolBuffers.Events.Event.EventType.UNKNOWN_EVENT };

            var genericEvt = evt as IGenericEvent;
            if (genericEvt != null)
            {
                result.GenericEvent = Transform(genericEvt);
                result.Type = ProtocolBuffers.Events.Event.EventType.GENERIC;
            }

            if (evt.Attributes != null)
            {
                result.Attributes.AddRange(evt.Attributes.Select(x => AttributeFactory.Transform(x)));
            }

            return result;
        }

        internal static ProtocolBuffers.Events.GenericEventMessage Transform(IGenericEvent evt)
        {
            return new ProtocolBuffers.Events.GenericEventMessage { Type = evt.Type, Id = evt.Id };
        }
	}
}
