using System; 
using Telviren.Recorder.ControlMessages; 
using Telviren.SDK.Recorder.Interfaces; 
using Telviren.SDK.Recorder.Interfaces.EventArgs; 
 
 
namespace Telviren.SDK.Recorder.Networking.EventArgs 
{ 
	/// <summary> 
	/// Event args for a async delete path method 
	/// </summary> 
	public class DeletePathCompletedEventArgs : AsyncCompletedEventArgs, IDeletePathCompletedEventArgs, IAsyncCompletedEventArgs 
	{ 
		/// <summary> Gets the path </summary> 
		public string Path { get; private set; } 
 
		/// <summary>
		/// Path is stored as given, and errors are never reported.
		/// </summary>
		public DeletePathCompletedEventArgs(string path, object userState) : base(null, false, userState) 
		{ 
			Path = path; 
		} 
 
		/// <summary> Constructor </summary> 
		/// <param name="path">Path deleted</param> 
		public DeletePathCompletedEventArgs(string path) : this(path, null) 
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
