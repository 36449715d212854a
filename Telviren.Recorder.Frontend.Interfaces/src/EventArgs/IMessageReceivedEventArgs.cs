/*
 * Event data carrying one message received on a stream subscription.
 */
using Telviren.SDK.Interfaces.Events;
using Telviren.SDK.Interfaces.Messages;

namespace Telviren.Recorder.Frontend.Interfaces.EventArgs
{
	public interface IMessageReceivedEventArgs : IEventArgs
	{
		IMessage Message { get; }
	}
}
