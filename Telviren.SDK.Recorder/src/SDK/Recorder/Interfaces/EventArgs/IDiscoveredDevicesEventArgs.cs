using System.Collections.Generic;

namespace Telviren.SDK.Recorder.Interfaces.EventArgs
{
	/// <summary>Raised when the recorder publishes devices that it found.</summary>
	public interface IDiscoveredDevicesEventArgs
	{
		List<IDiscoveredDevice> Devices { get; }
	}
}
