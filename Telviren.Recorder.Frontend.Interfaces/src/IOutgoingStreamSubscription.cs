using System;
using Telviren.SDK.Interfaces.Messages;

namespace Telviren.Recorder.Frontend.Interfaces
{
	/// <summary>
	///   A stream subscription for outgoing messages.
	/// </summary>
	public interface IOutgoingStreamSubscription : IDisposable
	{
		/// <summary>
		///   Sends a message to the stream.
		/// </summary>
		/// <param name="message"> The message to send. </param>
		void Push(IMessage message);
	}
}
