using System.Collections.Generic;

namespace Telviren.SDK.Recorder.Interfaces
{
	/// <summary>
	/// A grabber whose data a catalog entry carries, with its stream indices.
	/// </summary>
	public interface ICatalogEntryGrabber
	{
		string Name { get; }

		string GrabberType { get; }

		IEnumerable<string> StreamIndices { get; }
	}
}
