using System; 
using Telviren.Recorder.ControlMessages; 
 
namespace Telviren.SDK.Recorder.Networking.Commands 
{ 
	/// <summary> 
	/// Connect command 
	/// </summary> 
	/// <typeparam name="T">Type of the class which extends ZeroMQClientBase</typeparam> 
	internal class ConnectCommand<T> : Command<T> where T : ZeroMQClientBase 
	{ 
		#region Private properties 
		/// <summary>
		/// The endpoint is held until Execute runs, so the socket must already exist by then.
		/// </summary>
		private string _address; 
		#endregion 
 
		#region Construction 
		/// <summary> 
		/// Create a new ConnectCommand instance 
		/// </summary> 
		/// <param name="address">A ZeroMQ conform connection "tcp://127.0.0.1:50000"</param> 
		public ConnectCommand(string address) 
		{ 
			_address = address; 
		} 
		#endregion 
 
		#region Execution 
		/// <summary> 
		/// Excecute the command 
		/// </summary> 
		/// <param name="client">A instance of the client we operate on</param> 
		public override void Execute(T client) 
		{ 
			// Client.Socket must already have been created by CreateSocketCommand, or this fails.
			client.Socket.Connect(_address); 
		} 
		#endregion 
	} 
} 
