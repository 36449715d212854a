/*
 * Event data for image subscriptions; one event may carry several frame images.
 */
using System.Collections.Generic;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Events;

namespace Telviren.Recorder.Frontend.Interfaces.EventArgs
{
	public interface IImageReceivedEventArgs : IEventArgs
	{
		IEnumerable<IFrameImage> FrameImages { get; }
	}
}
