namespace Telviren.SDK.Decoding.Interfaces.Media
{
    /// <summary>
    /// Describes an audio stream: codec, channel count and sample rate.
    /// </summary>
    public interface IAudioCodec
    {
        AudioCodecType Codec { get; }

        uint Channels { get; }

        uint SampleRate { get; }

        bool Equals(IAudioCodec other);
    }
}
