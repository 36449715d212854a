/*
 * CatalogEntry and CatalogEntryGrabber turn the recorder's OutputCatalogEntry and
 * OutputCatalogEntryGrabber messages into the ICatalogEntry and ICatalogEntryGrabber interfaces.
 * Each constructor copies everything from the message at once: scalars directly, options into a
 * new dictionary, and grabbers and stream indices into new lists. All properties have private
 * setters, so an entry is only ever filled by its constructor.
 */
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Recorder.Interfaces;
using Messages = Telviren.Recorder.ControlMessages;

namespace Telviren.SDK.Recorder.Data
{
	/// <summary>
	/// An entry of the recorder's output catalog.
	/// </summary>
	public class CatalogEntry : ICatalogEntry
	{
		public string Url { get; private set; }

		public string Name { get; private set; }

		public CatalogEntryDirection Direction { get; private set; }

		public IDictionary<string, string> Options { get; private set; }

		public List<ICatalogEntryGrabber> Grabbers { get; private set; }

		public CatalogEntry(Messages.OutputCatalogEntry message)
		{
			Url = message.Url;
			Name = message.Name;
			// The cast keeps the numeric value, so the two Direction enums must use matching
			// numbers.
			Direction = (CatalogEntryDirection)message.Direction;
			// A key sent twice keeps its last value.
			Options = new Dictionary<string, string>();
			foreach (var option in message.Options)
			{
				Options[option.Key] = option.Value;
			}
			// Every grabber message is wrapped in a new CatalogEntryGrabber, and ToList builds the
			// result list once, at construction.
			Grabbers = message.Grabbers.Select(x => (ICatalogEntryGrabber)new CatalogEntryGrabber(x)).ToList();
		}

		public override string ToString()
		{
			// ToString returns Name, so an entry bound to a list control shows its name.
			return Name;
		}
	}

	/// <summary>
	/// A grabber whose data a catalog entry carries.
	/// </summary>
	public class CatalogEntryGrabber : ICatalogEntryGrabber
	{
		public string Name { get; private set; }

		public string GrabberType { get; private set; }

		public IEnumerable<string> StreamIndices { get; private set; }

		public CatalogEntryGrabber(Messages.OutputCatalogEntryGrabber message)
		{
			Name = message.Name;
			GrabberType = message.Type;
			// The indices are copied into a new list, so this object does not keep the message's
			// collection.
			StreamIndices = message.StreamIndices.ToList();
		}
	}
}
