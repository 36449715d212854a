using System.Collections.Generic;

namespace Telviren.SDK.Recorder.Interfaces
{
	/// <summary>
	/// A device that the recorder found, the grabber plug-in that reads it and the property values
	/// for such a grabber.
	/// </summary>
	public interface IDiscoveredDevice
	{
		string Name { get; }

		string GrabberType { get; }

		IDictionary<string, List<object>> Properties { get; }
	}
}
