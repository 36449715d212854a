using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Messages;

namespace Telviren.SDK.Data.Entities
{
    /// <summary>
    /// The decoded images, the audio and the messages of one frame.
    /// </summary>
    public class FrameContents : IFrameContents
    {
        public IEnumerable<IFrameImage> Images { get; private set; }

        public IAudioClip Audio { get; private set; }

        public IEnumerable<IMessage> RawMessages { get; private set; }

        public FrameContents(IEnumerable<IFrameImage> images, IEnumerable<IEncodedAudio> audio, IEnumerable<IMessage> messages)
        {
            // Taken as lists, so that the decoding behind a lazy sequence runs once.
            Images = images.ToList();
            Audio = new AudioClip(audio);
            RawMessages = messages.ToList();
        }

        private class AudioClip : List<IEncodedAudio>, IAudioClip
        {
            public AudioClip(IEnumerable<IEncodedAudio> audio) : base(audio) { }
        }
    }
}
