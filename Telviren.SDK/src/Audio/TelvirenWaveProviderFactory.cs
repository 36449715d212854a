using NAudio.Wave;
using Telviren.SDK.Audio.WaveProviders;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Decoding.Interfaces.Media;
using Telviren.SDK.Interfaces.Audio;

namespace Telviren.SDK.Audio
{
    public static class TelvirenWaveProviderFactory
    {
        /// <summary>
        /// A provider for the codec of the given audio: MP3 is decoded by an Mp3WaveProvider,
        /// anything else is taken as 16-bit PCM at the codec's sample rate and channel count. The
        /// provider is empty; the caller adds the audio's data.
        /// </summary>
        public static ITelvirenWaveProvider Provider(IEncodedAudio encodedAudio)
        {
            if (encodedAudio.Codec.Codec == AudioCodecType.MP3)
            {
                return new Mp3WaveProvider();
            }
            return new TelvirenWaveProvider(new WaveFormat((int)encodedAudio.Codec.SampleRate, (int)encodedAudio.Codec.Channels));
        }
    }
}
