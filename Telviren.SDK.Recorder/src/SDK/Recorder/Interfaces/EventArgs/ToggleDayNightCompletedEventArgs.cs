using System; 
using System.ComponentModel; 
 
namespace Telviren.SDK.Recorder.Interfaces.EventArgs 
{ 
	/// <summary> 
	/// Event args for ToggleDayNightCompletedEventArgs 
	/// </summary> 
	public class ToggleDayNightCompletedEventArgs : AsyncCompletedEventArgs 
	{ 
		#region Construction 
		/// <summary> 
		/// Instantiate new <see cref="ToggleDayNightCompletedEventArgs"/> instance 
		/// </summary> 
		/// <param name="userState">The request to cancel, i.e. user state</param> 
		public ToggleDayNightCompletedEventArgs(object userState) 
			: base(null, false, userState) 
		{ 
		} 
		#endregion 
	} 
} 
