/*
 * Completion args that also expose the standard Cancelled, Error and UserState through
 * IAsyncCompletedEventArgs.
 */
using System; 
using System.Linq; 
using Telviren.Recorder.ControlMessages; 
using Telviren.SDK.Recorder.Interfaces; 
 
namespace Telviren.SDK.Recorder.Networking.EventArgs 
{ 
	/// <summary> 
	/// Event args for an async call 
	/// </summary> 
	public class AsyncCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs, IAsyncCompletedEventArgs 
	{ 
		public AsyncCompletedEventArgs(Exception error, bool cancelled, object userState) : base(error, cancelled, userState) 
		{ 
		} 
 
		/// <summary>
		/// Turns the response's error list into Error; Cancelled is always false here.
		/// </summary>
		public AsyncCompletedEventArgs(ResponseBase response, object userState) : base(GetError(response), false, userState) 
		{ 
		} 
 
		private static Exception GetError(ResponseBase response) 
		{ 
			if (response != null && response.Errors.Any()) 
			{ 
				// One Exception whose message puts each error description on its own line, so two
				// errors give two lines.
				return new Exception(string.Join(Environment.NewLine, response.Errors.Select(x => x.Description).ToArray())); 
			} 
			// A null response or an empty error list leaves Error null.
			return null; 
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
