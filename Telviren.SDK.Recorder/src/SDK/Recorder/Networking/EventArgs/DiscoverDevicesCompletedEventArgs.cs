/*
 * Completion args for a device discovery request, carrying the caller's user state.
 */
using System; 
using Telviren.Recorder.ControlMessages; 
using Telviren.Recorder.ControlMessages.Discovery; 
using Telviren.SDK.Recorder.Interfaces; 
using Telviren.SDK.Recorder.Interfaces.EventArgs; 
 
 
namespace Telviren.SDK.Recorder.Networking.EventArgs 
{ 
	/// <summary> 
	/// Event args for a async discover devices method 
	/// </summary> 
	public class DiscoverDevicesCompletedEventArgs : AsyncCompletedEventArgs, IDiscoverDevicesCompletedEventArgs, IAsyncCompletedEventArgs 
	{ 
		/// <summary>
		/// Error is always null and Cancelled always false.
		/// </summary>
		public DiscoverDevicesCompletedEventArgs(DiscoverDevicesResponseMessage response, object userState) : base(null, false, userState) 
		{ 
		} 
 
		#region Implementation of IAsyncCompletedEventArgs 
		/// <summary>
		/// The explicit interface members forward to the inherited Cancelled, Error and UserState.
		/// </summary>
		bool IAsyncCompletedEventArgs.Cancelled 
		{ 
			get { return Cancelled; } 
		} 
 
		Exception IAsyncCompletedEventArgs.Error 
		{ 
			get { return Error; } 
		} 
 
		object IAsyncCompletedEventArgs.UserState 
		{ 
			get { return UserState; } 
		} 
		#endregion 
	} 
} 
