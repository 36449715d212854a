using System; 
using System.Linq; 
using System.Text; 
 
namespace Telviren.SDK.Recorder.Networking.Commands 
{ 
	/// <summary> 
	/// Unsubscribe command 
	/// </summary> 
	/// <typeparam name="T">Type of the class which extends ZeroMQClientBase</typeparam> 
	internal class UnsubscribeCommand<T> : Command<T> where T : ZeroMQClientBase 
	{ 
		#region Private properties 
		/// <summary>
		/// These topics must match bytewise the ones passed to subscribe.
		/// </summary>
		private byte[][] _topics; 
		#endregion 
 
		#region Construction 
		/// <summary> 
		/// Create a new UnsubscribeCommand instance 
		/// </summary> 
		/// <param name="topics">Byte array</param> 
		public UnsubscribeCommand(params byte[][] topics) 
		{ 
			_topics = topics; 
		} 
 
		/// <summary> 
		/// Create a new UnsubscribeCommand instance 
		/// </summary> 
		/// <param name="topics">String array, all will be converted to ASCII</param> 
		public UnsubscribeCommand(params string[] topics) 
		{ 
			// Encoded the same way as in SubscribeCommand, so equal strings produce equal topics.
			_topics = topics.Select(x => Encoding.ASCII.GetBytes(x)).ToArray(); 
		} 
		#endregion 
 
		#region Execution 
		/// <summary> 
		/// Excecute the command 
		/// </summary> 
		/// <param name="client">A instance of the client we operate on</param> 
		public override void Execute(T client) 
		{ 
			// A missing client or socket makes this a silent no-op.
			if (client != null && client.Socket != null) 
			{ 
				foreach (var topic in _topics) 
				{ 
					client.Socket.Unsubscribe(topic); 
				} 
			} 
		} 
		#endregion 
	} 
} 
