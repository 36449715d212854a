using System; 
using NetMQ; 
 
namespace Telviren.SDK.Recorder.Networking.Commands 
{ 
	/// <summary> 
	/// Recv command 
	/// </summary> 
	/// <typeparam name="T">Type of the class which extends ZeroMQClientBase</typeparam> 
	internal class RecvCommand<T> : Command<T> where T : ZeroMQClientBase 
	{ 
		#region Private properties 
		private ReceiveHandlerInternal<T> _callback; 
		private bool _respondOnTimeout; 
		#endregion 
 
		#region Construction 
		/// <summary> 
		/// Create a new RecvCommand instance 
		/// </summary> 
		/// <param name="callback">Method to call when a reply has been received</param> 
		/// <param name="respondOnTimeout">Whether to wait at most one second for a reply</param> 
		public RecvCommand(ReceiveHandlerInternal<T> callback, bool respondOnTimeout) 
		{ 
			_callback = callback; 
			_respondOnTimeout = respondOnTimeout; 
		} 
		#endregion 
 
		#region Execution 
		/// <summary> 
		/// Excecute the command 
		/// </summary> 
		/// <param name="client">A instance of the client we operate on</param> 
		public override void Execute(T client) 
		{ 
			if (!_respondOnTimeout) 
			{ 
				ReadReply(client); 
				return; 
			} 
 
			// With a timeout, the poll raises ReceiveReady, and the handler reads the reply on
			// this thread.
			EventHandler<NetMQSocketEventArgs> handler = (s, a) => { ReadReply(client); }; 
			client.Socket.ReceiveReady += handler; 
			if (!client.Socket.Poll(TimeSpan.FromSeconds(1))) 
			{ 
				// After one second with no reply, the callback receives a null message, so
				// callbacks must handle null.
				_callback(this, null); 
			} 
			// The handler is detached so a later poll does not read twice.
			client.Socket.ReceiveReady -= handler; 
		} 
 
		private void ReadReply(T client) 
		{ 
			bool more = true; 
			while (more) 
			{ 
				// Only the last frame of a multipart message is passed on, and earlier frames are
				// dropped.
				var message = client.Socket.Receive(out more); 
				if (!more) 
				{ 
					_callback(this, message); 
				} 
			} 
		} 
		#endregion 
	} 
} 
