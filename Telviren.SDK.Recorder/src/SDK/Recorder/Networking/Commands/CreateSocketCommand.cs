using System; 
using NetMQ; 
using Telviren.Recorder.ControlMessages; 
 
namespace Telviren.SDK.Recorder.Networking.Commands 
{ 
	/// <summary> 
	/// Create socket command 
	/// </summary> 
	/// <typeparam name="T">Type of the class which extends ZeroMQClientBase</typeparam> 
	internal class CreateSocketCommand<T> : Command<T> where T : ZeroMQClientBase 
	{ 
		#region Private properties 
		private SocketType _socketType; 
		#endregion 
 
		#region Construction 
		/// <summary> 
		/// Creates new CreateSocketCommand instance 
		/// </summary> 
		/// <param name="type">SocketType describing what socket to create</param> 
		public CreateSocketCommand(SocketType type) 
		{ 
			_socketType = type; 
		} 
		#endregion 
 
		#region Execution 
		/// <summary> 
		/// Excecute the command 
		/// </summary> 
		/// <param name="client">A instance of the client we operate on</param> 
		public override void Execute(T client) 
		{ 
			// Any existing socket is disposed first, so recreating it does not leak the old one.
			if (client.Socket != null) 
			{ 
				client.Socket.Dispose(); 
			} 
 
			client.Socket = CreateSocket(client.Context); 
			// Client options are applied right after creation and before any connect.
			client.SetSocketOptions(client.Socket); 
		} 
		 
		private NetMQSocket CreateSocket(NetMQContext netMQContext) 
		{ 
			NetMQSocket s = null; 
 
			switch (_socketType) 
			{ 
				case SocketType.REQ: 
					s = netMQContext.CreateRequestSocket(); 
					break; 
				case SocketType.SUB: 
					s = netMQContext.CreateSubscriberSocket(); 
					break; 
				case SocketType.PUSH: 
					s = netMQContext.CreatePushSocket(); 
					break; 
				default: 
					// Only REQ, SUB and PUSH are supported.
					throw new NotImplementedException("CreateSocketCommand: unknown socket type"); 
			} 
 
			if (s != null) 
			{ 
				// A short linger limits how long closing waits on unsent messages.
				s.Options.Linger = TimeSpan.FromMilliseconds(100); 
			} 
			return s; 
		} 
		#endregion 
	} 
} 
