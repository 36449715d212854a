/*
 * Event data that holds the frame images passed to a single image handler. StreamSubscription
 * builds a separate instance, with its own shares, for each handler.
 */
using Telviren.Recorder.Frontend.Interfaces.EventArgs;
using Telviren.SDK.Interfaces;
using System.Collections.Generic;

namespace Telviren.Recorder.Frontend.Core.Streams
{
    class ImageReceivedEventArgs : IImageReceivedEventArgs
    {
        public IEnumerable<IFrameImage> FrameImages { get; private set; }
        public ImageReceivedEventArgs(IEnumerable<IFrameImage> frameImages)
        {
            FrameImages = frameImages;
        }
    }
}
