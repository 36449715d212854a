/*
 * Converts a discovery event message into a list of discovered devices, one per device entry, in
 * the message's order.
 */
using System; 
using System.Collections.Generic; 
using Telviren.Recorder.ControlMessages.Discovery; 
using Telviren.Recorder.ControlMessages.Events; 
using Telviren.SDK.Recorder.Data; 
using Telviren.SDK.Recorder.Interfaces; 
using Telviren.SDK.Recorder.Interfaces.EventArgs; 
 
namespace Telviren.SDK.Recorder.Networking.EventArgs 
{ 
	/// <summary> 
	/// Event args for discovered devices 
	/// </summary> 
	internal class DiscoveredDevicesEventArgs : IDiscoveredDevicesEventArgs 
	{ 
		/// <summary>
		/// A plain List, so handlers can add or remove entries.
		/// </summary>
		public List<IDiscoveredDevice> Devices { get; private set; } 
 
		public DiscoveredDevicesEventArgs(DiscoveredDeviceEventMessage eventMessage) 
		{ 
			Devices = new List<IDiscoveredDevice>(); 
			foreach (var message in eventMessage.Devices) 
			{ 
				// Each device keeps its grabber type, grabber name and properties from the
				// message.
				var device = new DiscoveredDevice( 
					message.GrabberType, 
					message.GrabberName, 
					message.Properties 
					); 
				Devices.Add(device); 
			} 
		} 
	} 
} 
