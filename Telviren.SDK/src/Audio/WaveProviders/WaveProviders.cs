/*
 * Turns audio bytes pushed in by callers into PCM that a player can pull out. TelvirenWaveProvider
 * takes samples already in its fixed wave format straight into a 20-second buffer. Mp3WaveProvider
 * writes pushed bytes into a pipe instead. A worker thread started by its constructor reads MP3
 * frames from that pipe, builds a decompressor from the first frame, raises Initialized, and
 * decodes each frame into an inner buffer that Read drains. Dispose only clears the run flag; the
 * worker thread closes the streams itself when its loop next checks that flag.
 */
using System;
using System.Threading;
using Telviren.SDK.Audio.Streams;
using Telviren.SDK.Interfaces.Audio;
using NAudio.Wave;

namespace Telviren.SDK.Audio.WaveProviders
{
    /// <summary>
    /// Accepts PCM whose format is fixed at construction, so it can be read from at once.
    /// </summary>
    public class TelvirenWaveProvider : BufferedWaveProvider, ITelvirenWaveProvider
    {
        public event WaveProviderInitialized Initialized;
        public TelvirenWaveProvider(WaveFormat format) : base(format)
        {
            // When the 20-second buffer is full, new samples are dropped instead of AddSamples
            // throwing.
            DiscardOnBufferOverflow = true;
            BufferDuration = new TimeSpan(0, 0, 20);
        }

        /// <summary>
        /// Always true because the format is supplied to the constructor; Initialized is not raised
        /// anywhere in this class.
        /// </summary>
        public bool IsInitialized { get { return true; } }

        void ITelvirenWaveProvider.AddSamples(byte[] buffer, int offset, int count)
        {
            base.AddSamples(buffer, offset, count);
        }
    }

    public class Mp3WaveProvider : IDisposable, ITelvirenWaveProvider
    {
        private WaveFormat _format;
        private readonly PipeStream _ms;
        private BufferedWaveProvider _bufferedWaveProvider;
        private readonly ReadFullyStream _fullStream;
        private IMp3FrameDecompressor _decompressor;
        public event WaveProviderInitialized Initialized;
        public void Dispose()
        {
            _running = false;
        }

        object _lock = new object();
        /// <summary>
        /// Scratch space for one decoded frame; 64 KB is well above a typical decoded frame, e.g.
        /// 1152 stereo 16-bit samples come to 4608 bytes.
        /// </summary>
        private byte[] _buffer = new byte[1024 * 64];
        public bool _running = true;

        public Mp3WaveProvider()
        {
            _running = true;
            _ms = new PipeStream();
            _fullStream = new ReadFullyStream(_ms);
            _thread = new Thread(Running);
            _thread.Start();

        }
        private void CreateDecompressor(Mp3Frame frame)
        {           
            // Channel count is 1 only for mono; every other channel mode is treated as two
            // channels.
            var format = new Mp3WaveFormat(frame.SampleRate,frame.ChannelMode == ChannelMode.Mono ? 1 : 2, frame.FrameLength, frame.BitRate);
            if (format != null)
            {
                _decompressor = new AcmMp3FrameDecompressor(format);
                if (_decompressor != null)
                {
                    // Setting _format here is what makes IsInitialized true and gives WaveFormat a
                    // value.
                    _format = _decompressor.OutputFormat;
                    _bufferedWaveProvider = new BufferedWaveProvider(_format);
                    _bufferedWaveProvider.BufferDuration = TimeSpan.FromSeconds(20);
                }
            }
        }

        public void Running()
        {
            // Back-pressure: when less than a quarter second of free space remains, the thread
            // waits 500 ms before decoding more. For 44.1 kHz 16-bit stereo, AverageBytesPerSecond
            // is 176400, so it pauses once fewer than 44100 free bytes are left.
            while (_running)
            {   if (_bufferedWaveProvider != null && _bufferedWaveProvider.BufferLength - _bufferedWaveProvider.BufferedBytes <
                _bufferedWaveProvider.WaveFormat.AverageBytesPerSecond / 4)
                {
                    Thread.Sleep(500);
                    Console.WriteLine("Sleeping");
                }
                else
                {
                    Mp3Frame frame = null;
                    try
                    {
                        // Reads through ReadFullyStream on the pipe; a null frame is skipped and
                        // the loop tries again.
                        frame = Mp3Frame.LoadFromStream(_fullStream);
                        if (frame != null)
                        {
                            if (_decompressor == null)
                            {
                                CreateDecompressor(frame);
                                // Runs only for the first frame, while no decompressor exists, so
                                // subscribers are told of initialization once.
                                if (IsInitialized && Initialized != null)
                                {
                                    Initialized.Invoke(this, this);
                                }
                            }
                        }
                        if (frame != null)
                        {
                            if (_decompressor != null)
                            {
                                var bytesRecieved = _decompressor.DecompressFrame(frame, _buffer, 0);
                                _bufferedWaveProvider.AddSamples(_buffer, 0, bytesRecieved);
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        // An error while loading or decoding one frame is logged, and the loop
                        // moves on to the next frame.
                        Console.WriteLine(exception);
                    }
                }
            }           
            // The streams are disposed here on the worker thread after Dispose has cleared
            // _running, not inside Dispose itself.
            _fullStream.Dispose();
            _ms.Dispose();
        }

        /// <summary>
        /// Returns decoded PCM from the inner buffer, which the worker thread creates from the
        /// first frame.
        /// </summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            lock (_lock)
            {
                return _bufferedWaveProvider.Read(buffer, offset, count);
            }
        }

        public WaveFormat WaveFormat { get { return _format; } }

        public void AddSamples(byte[] buffer, int offset, int count)
        {
            // Raw MP3 bytes go into the pipe that the worker thread reads from; nothing is decoded
            // on the caller's thread.
            _ms.Write(buffer, offset, count);
        }
        Thread _thread;
        public bool IsInitialized { get { return _format != null; } }
    }
}
