/*
 * Event identified by a free-form type string and an optional id. Every constructor implicitly
 * runs the EventBase default, so Attributes starts as an empty list.
 */
namespace Telviren.SDK.Messages.Events
{
	#region using directives

	using System;

	using Telviren.SDK.Interfaces.Messages.Attributes;
	using Telviren.SDK.Interfaces.Messages.Events;

	#endregion

	public class GenericEvent : EventBase, IGenericEvent
	{
		public GenericEvent()
		{
		}

		public GenericEvent(string type, string id)
		{
			this.Type = type;
			this.Id = id;
		}

		public GenericEvent(string type)
		{
			this.Type = type;
		}

		public string Type { get; set; }

		public string Id { get; set; }
	}
}
