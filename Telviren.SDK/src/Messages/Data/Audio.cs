/*
 * Holds an encoded audio buffer together with its codec and time base. Every constructor funnels
 * into the four-argument one, which sets the inherited DataId and TimeBase as well as this class's
 * own properties.
 */
namespace Telviren.SDK.Messages.Data
{
	#region using directives


    using Telviren.SDK.Decoding.Codecs;
    using Telviren.SDK.Decoding.Interfaces.Media;
    using Telviren.SDK.Interfaces.Messages.Data;
    using Telviren.SDK.Interfaces.Messages.Types;
    using Telviren.SDK.Messages.Types;
    using Telviren.SDK.ProtocolBuffers;
    using Telviren.SDK.ProtocolBuffers.Coordinates;

    #endregion

    public class Audio : Data, IAudio
    {
        /// <summary>
        /// Chains through Audio(IAudioCodec), giving an empty id, a zero-length buffer, a 0/1 time
        /// base and the empty audio codec.
        /// </summary>
        public Audio() 
            : this(Decoding.Codecs.AudioCodec.Empty)
        {
        }

	    public Audio(string Id, byte[] data, IAudioCodec codec) 
            : this(Id, data, new Rational(0, 1), codec)
	    {
	    }

        public Audio(string Id, byte[] data, IRational timebase, IAudioCodec codec)
        {
            DataId = Id;
            Data = data;
            AudioCodec = codec;
            TimeBase = timebase;
        }

        public Audio(IAudioCodec codec)
            : this("", new byte[0], codec)
        {
        }

        public IAudioCodec AudioCodec { get; private set; }

        public byte[] Data { get; private set; }

        public virtual void Dispose()
        {
        }
    }
}
