/*
 * Subscription from IStreamsManager.SubscribeToImages that adds frame-image events and image
 * options to a message subscription.
 */
using Telviren.Recorder.Frontend.Interfaces.EventArgs;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Recorder.Interfaces;

namespace Telviren.Recorder.Frontend.Interfaces
{
	public interface IImageStreamSubscription : IStreamSubscription
	{
		event GenericEventHandler<IImageReceivedEventArgs> ImageReceived;

		IImageOptions ImageOptions { get; }
	}
}
