using System;
using NAudio.Wave;
using Telviren.SDK.Audio.WaveProviders;
using Telviren.SDK.Interfaces.Audio;

namespace Telviren.SDK.Audio
{
    /// <summary>
    /// Plays a wave provider on the default sound output (NAudio's WaveOutEvent). The output opens
    /// when playback first starts. Where it cannot open (no sound device, or no winmm under Mono)
    /// OutputError says why, nothing is played, and the provider goes on buffering.
    /// </summary>
    public class AudioPlayer : IDisposable
    {
        private readonly ITelvirenWaveProvider _provider;
        // The provider's buffer when it has one that can be measured (not the MP3 provider).
        private readonly BufferedWaveProvider _buffer;
        private readonly bool _manualPlay;
        private WaveOutEvent _output;

        /// <summary>
        /// 16-bit PCM with the given sample rate and channels.
        /// </summary>
        public AudioPlayer(int sampleRate, int channels, bool manualPlay)
            : this(new WaveFormat(sampleRate, channels), manualPlay)
        {
        }

        public AudioPlayer(WaveFormat format, bool manualPlay)
            : this(new TelvirenWaveProvider(format), manualPlay)
        {
        }

        /// <summary>
        /// With manualPlay, playback starts only when Play is called; otherwise AddToBuffer starts
        /// it as soon as BufferedDurationMin seconds are buffered.
        /// </summary>
        public AudioPlayer(ITelvirenWaveProvider provider, bool manualPlay)
        {
            _provider = provider;
            _buffer = provider as BufferedWaveProvider;
            _manualPlay = manualPlay;
        }

        /// <summary>
        /// Seconds of audio that must be buffered before playback starts.
        /// </summary>
        public int BufferedDurationMin { get; set; }

        /// <summary>
        /// Seconds of buffered audio above which AddToBuffer drops what is buffered before adding,
        /// so playback does not lag further behind; 0 sets no limit.
        /// </summary>
        public int BufferedDurationMax { get; set; }

        /// <summary>
        /// Why the sound output could not open; null while it has not failed.
        /// </summary>
        public Exception OutputError { get; private set; }

        public bool IsPlaying
        {
            get { return _output != null && _output.PlaybackState == PlaybackState.Playing; }
        }

        public void AddToBuffer(byte[] data)
        {
            if (_buffer != null && BufferedDurationMax > 0 && _buffer.BufferedDuration.TotalSeconds > BufferedDurationMax)
            {
                _buffer.ClearBuffer();
            }
            _provider.AddSamples(data, 0, data.Length);
            if (!_manualPlay)
            {
                Play();
            }
        }

        /// <summary>
        /// Starts playback once the provider knows its format and BufferedDurationMin seconds are
        /// buffered; until then, and after the output failed to open, it does nothing.
        /// </summary>
        public void Play()
        {
            if (IsPlaying || OutputError != null || !_provider.IsInitialized)
            {
                return;
            }
            if (_buffer != null && _buffer.BufferedDuration.TotalSeconds < BufferedDurationMin)
            {
                return;
            }
            if (_output == null)
            {
                var output = new WaveOutEvent();
                try
                {
                    output.Init(_provider);
                }
                catch (Exception e)
                {
                    OutputError = e;
                    Console.WriteLine("AudioPlayer: the sound output cannot open, audio is not played: " + e.Message);
                    output.Dispose();
                    return;
                }
                _output = output;
            }
            _output.Play();
        }

        public void Dispose()
        {
            if (_output != null)
            {
                _output.Dispose();
                _output = null;
            }
        }
    }
}
