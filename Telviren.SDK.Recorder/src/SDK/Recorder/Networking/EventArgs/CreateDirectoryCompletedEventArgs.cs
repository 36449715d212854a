using System; 
using Telviren.Recorder.ControlMessages; 
using Telviren.SDK.Recorder.Interfaces; 
using Telviren.SDK.Recorder.Interfaces.EventArgs; 
 
 
namespace Telviren.SDK.Recorder.Networking.EventArgs 
{ 
	/// <summary> 
	/// Event args for a async create directory method 
	/// </summary> 
	internal class CreateDirectoryCompletedEventArgs : AsyncCompletedEventArgs, ICreateDirectoryCompletedEventArgs, IAsyncCompletedEventArgs 
	{ 
		/// <summary>
		/// Errors that the response lists become Error.
		/// </summary>
		public CreateDirectoryCompletedEventArgs(object userState, ResponseBase response) : base(response, userState) 
		{ 
		} 
 
		#region Implementation of IAsyncCompletedEventArgs 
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
