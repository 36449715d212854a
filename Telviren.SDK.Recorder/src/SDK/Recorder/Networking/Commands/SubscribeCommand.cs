using System; 
using System.Linq; 
using System.Text; 
 
namespace Telviren.SDK.Recorder.Networking.Commands 
{ 
	/// <summary> 
	/// Subscribe command 
	/// </summary> 
	/// <typeparam name="T">Type of the class which extends ZeroMQClientBase</typeparam> 
	internal class SubscribeCommand<T> : Command<T> where T : ZeroMQClientBase 
	{ 
		#region Private properties 
		/// <summary>
		/// Topics are raw prefixes, and an empty array matches every message.
		/// </summary>
		private byte[][] _topics; 
		#endregion 
 
		#region Construction 
		/// <summary> 
		/// Create a new SubscribeCommand instance 
		/// </summary> 
		/// <param name="topics">Byte array</param> 
		public SubscribeCommand(params byte[][] topics) 
		{ 
			_topics = topics; 
		} 
 
		/// <summary> 
		/// Create a new SubscribeCommand instance 
		/// </summary> 
		/// <param name="topics">String array, all will be converted to ASCII</param> 
		public SubscribeCommand(params string[] topics) 
		{ 
			// Characters outside ASCII become '?' and may then match unintended topics.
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
					client.Socket.Subscribe(topic); 
				} 
			} 
		} 
		#endregion 
	} 
} 
