using System;
using Telviren.SDK.Decoding.Interfaces.Media;

namespace Telviren.SDK.Decoding.Codecs
{
    /// <summary>
    /// Describes an audio stream. Equality compares the codec, channel count and sample rate.
    /// </summary>
    public class AudioCodec : IAudioCodec, IEquatable<IAudioCodec>
    {
        /// <summary>
        /// Shared instance for audio without a codec; every value is None or zero.
        /// </summary>
        public static readonly AudioCodec Empty = new AudioCodec(AudioCodecType.None, 0, 0);

        public AudioCodec(AudioCodecType codec, uint channels, uint sampleRate)
        {
            Codec = codec;
            Channels = channels;
            SampleRate = sampleRate;
        }

        public AudioCodecType Codec { get; private set; }

        public uint Channels { get; private set; }

        public uint SampleRate { get; private set; }

        public bool Equals(IAudioCodec other)
        {
            return other != null && Codec == other.Codec && Channels == other.Channels && SampleRate == other.SampleRate;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IAudioCodec);
        }

        public override int GetHashCode()
        {
            return (int)Codec ^ ((int)Channels << 24) ^ (int)SampleRate;
        }
    }
}
