/*
 * Base for SDK events, holding the attribute list that EventFactory fills when decoding and reads
 * when encoding.
 */
namespace Telviren.SDK.Messages.Events
{
	#region using directives

	using System.Collections.Generic;
	using System.Linq;

	using Telviren.SDK.Interfaces.Messages.Attributes;
	using Telviren.SDK.Interfaces.Messages.Events;

	#endregion

	public class EventBase : IEvent
	{
		public EventBase()
		{
			this.Attributes = new List<IAttribute>();
		}

		public EventBase(IEnumerable<IAttribute> attributes)
		{
			// ToList copies the sequence, so later changes to the caller's collection do not reach
			// the event; a null argument throws.
			this.Attributes = attributes.ToList();
		}

		public IList<IAttribute> Attributes { get; protected set; }
	}
}
