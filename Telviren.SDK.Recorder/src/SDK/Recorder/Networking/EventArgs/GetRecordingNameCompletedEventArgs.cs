/*
 * Completion args that carry the recording name from a get-recording-name response, along with the
 * caller's user state.
 */
using System; 
using Telviren.Recorder.ControlMessages; 
using Telviren.SDK.Recorder.Interfaces; 
using Telviren.SDK.Recorder.Interfaces.EventArgs; 
 
 
namespace Telviren.SDK.Recorder.Networking.EventArgs 
{ 
	/// <summary> 
	/// Event args for a async get recording name method 
	/// </summary> 
	internal class GetRecordingNameCompletedEventArgs : AsyncCompletedEventArgs, IGetRecordingNameCompletedEventArgs, IAsyncCompletedEventArgs 
	{ 
		/// <summary> 
		/// The recording name 
		/// </summary> 
		public string RecordingName { get; private set; } 
		 
	 	/// <summary>
	 	/// Error stays null and Cancelled false; the response must not be null, because it is read
	 	/// directly.
	 	/// </summary>
	 	public GetRecordingNameCompletedEventArgs(object userState, ResponseBase response) : base(null, false, userState) 
		{ 
			// Without the sub-response, RecordingName stays null.
			if (response.GetRecordingNameResponse != null) 
			{ 
				RecordingName = response.GetRecordingNameResponse.RecordingName; 
			} 
		} 
 
		#region Implementation of IAsyncCompletedEventArgs 
		/// <summary>
		/// The explicit interface members forward to the inherited values.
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
