using System; 
using NetMQ; 
 
namespace Telviren.SDK.Recorder.Networking.Commands 
{ 
	/// <summary> 
	/// Send command 
	/// </summary> 
	/// <typeparam name="T">Type of the class which extends ZeroMQClientBase</typeparam> 
	internal class SendCommand<T> : Command<T> where T : ZeroMQClientBase 
	{ 
		#region Private properties 
		private byte[] _message; 
		#endregion 
 
		#region Construction 
		/// <summary> 
		/// Create a new SendCommand instance 
		/// </summary> 
		/// <param name="message">The message to send</param> 
		public SendCommand(byte[] message) 
		{ 
			_message = message; 
		} 
		#endregion 
 
		#region Execution 
		/// <summary> 
		/// Excecute the command 
		/// </summary> 
		/// <param name="client">A instance of the client we operate on</param> 
		public override void Execute(T client) 
		{ 
			// The socket must exist and be connected, and the REQ pattern requires a receive
			// before the next send.
			client.Socket.Send(_message); 
		} 
		#endregion 
	} 
} 
