using System; 
 
namespace Telviren.SDK.Recorder.Interfaces.EventArgs 
{ 
	/// <summary> 
	/// Event args for BackendLogMessageReceived 
	/// </summary> 
	public class BackendLogMessageReceivedEventArgs : System.EventArgs 
	{ 
		/// <summary> 
		/// Gets the message examined 
		/// </summary> 
		public string Message { get; private set; } 
 
		/// <summary> 
		/// Constructor 
		/// </summary> 
		/// <param name="message">The log message</param> 
		public BackendLogMessageReceivedEventArgs(string message) 
		{ 
			// Stored as given, and may be null.
			Message = message; 
		} 
	} 
} 
