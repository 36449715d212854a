/*
 * Completion args for setting a grabber property value, carrying only the caller's user state.
 */
using System; 
using Telviren.SDK.Recorder.Interfaces; 
using Telviren.SDK.Recorder.Interfaces.EventArgs; 
 
namespace Telviren.SDK.Recorder.Networking.EventArgs 
{ 
	/// <summary> 
	/// Event args for a async set grabber property value method 
	/// </summary> 
	internal class SetGrabberPropertyValueCompletedEventArgs : AsyncCompletedEventArgs, ISetGrabberPropertyValueCompletedEventArgs, IAsyncCompletedEventArgs 
	{ 
		/// <summary>
		/// Error is always null and Cancelled false.
		/// </summary>
		public SetGrabberPropertyValueCompletedEventArgs(object userState) : base(null, false, userState) 
		{ 
		} 
 
		#region Implementation of IAsyncCompletedEventArgs 
		/// <summary>
		/// These explicit interface members forward to the inherited AsyncCompletedEventArgs
		/// values.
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
