using System.Collections.Generic;

namespace Telviren.SDK.Recorder.Interfaces
{
	/// <summary>
	/// A grabber plug-in of the recorder, with the properties that its grabbers take.
	/// </summary>
	public interface IGrabberPlugin
	{
		string Name { get; }

		string DisplayName { get; }

		bool CanReceive { get; }

		List<IProperty> Properties { get; }

		/// <summary>The plug-in's icon, a PNG, or null.</summary>
		byte[] Image { get; }

		/// <summary>How many stream indices its grabbers take, or null.</summary>
		IGrabberStreamIndexConfiguration GrabberStreamIndexConfiguration { get; }
	}
}
