using System.Collections.Generic;

namespace Telviren.SDK.Recorder.Interfaces
{
	/// <summary>
	/// A stream of the recorder's output catalog: where it is published (Url), its options and the
	/// grabbers whose data it carries.
	/// </summary>
	public interface ICatalogEntry
	{
		string Url { get; }

		string Name { get; }

		CatalogEntryDirection Direction { get; }

		IDictionary<string, string> Options { get; }

		List<ICatalogEntryGrabber> Grabbers { get; }
	}
}
