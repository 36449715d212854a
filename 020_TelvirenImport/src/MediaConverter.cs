using Telviren.SDK;
using Telviren.SDK.Decoding.Interfaces.Media;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Messages.Types;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Telviren.Import
{
    internal class VideoInfo
    {
        public string id;
        public Telviren.SDK.Decoding.Interfaces.Media.IVideoCodec codec;
        public IRational timebase;
    }

    internal class AudioInfo
    {
        public string id;
        public Telviren.SDK.Decoding.Interfaces.Media.IAudioCodec codec;
        public IRational timebase;
    }

    public partial class MediaConverter : IDisposable
    {
        private IMessageFactory _messageFactory;
        private IRecordingWriter _recordingWriter;

        private unsafe MediaConverterInternal* _internal;
        private unsafe sbyte* _filename;
        private ValueType _startTime;
        private string _streamId;
        private int _streamIndex;
        private bool _plusAudio;

        private MessageCallback _iMessageCallback;
        private VideoCallback _iVideoCallback;
        private AudioCallback _iAudioCallback;

        private Dictionary<int, VideoInfo> _videoStreams;
        private Dictionary<int, AudioInfo> _audioStreams;

        /// <summary>
        /// Held in fields so the delegates stay alive for as long as native code may call them.
        /// </summary>
        private MANAGED_VIDEO_CODEC_CALLBACK _videoCodecCallBack;
        private MANAGED_VIDEO_CALLBACK _videoCallBack;

        private MANAGED_AUDIO_CODEC_CALLBACK _audioCodecCallBack;
        private MANAGED_AUDIO_CALLBACK _audioCallBack;

        private void UnManagedVideoCodecCallBack(int stream, int codecId, int pixelformat, uint width, uint height, uint coded_width, uint coded_height, int numerator, int denominator)
        {
            // Only the first codec report per stream index is kept; later reports for the same
            // stream, even with different values, are ignored so the id and time base stay stable.
            if (!_videoStreams.ContainsKey(stream))
            {
                var info = new VideoInfo();

                // The factory receives the denominator first and the numerator second; the ints
                // are cast to uint, so a negative value wraps to a large unsigned one.
                info.timebase = _messageFactory.GetRational((uint)denominator, (uint)numerator);

                // Identifier joins codec, pixel format, width and height, e.g. 27, 0, 1920, 1080
                // gives "27-0-1920-1080"; coded sizes are not part of it.
                info.id = string.Format("{0}-{1}-{2}-{3}", codecId, pixelformat, width, height);
                info.codec = _messageFactory.GetVideoCodec((Telviren.SDK.Decoding.Interfaces.Media.VideoCodecType)codecId, (Telviren.SDK.Decoding.Interfaces.Media.PixelFormatType)pixelformat, width, height, coded_width, coded_height);

                _videoStreams.Add(stream, info);
            }
        }

        private void UnManagedAudioCodecCallBack(int stream, int codecId, int sample_fmt, int sample_rate, int channel_layout, int channels, int numerator, int denominator)
        {
            if (!_audioStreams.ContainsKey(stream))
            {
                var info = new AudioInfo();

                info.timebase = _messageFactory.GetRational((uint)denominator, (uint)numerator);

                // Identifier is codec, channel count and sample rate, e.g. 86018, 2, 48000 gives
                // "86018-2-48000"; sample format and channel layout are not part of it.
                info.id = string.Concat(codecId + "-", channels) + "-" + sample_rate;
                info.codec = _messageFactory.GetAudioCodec((Telviren.SDK.Decoding.Interfaces.Media.AudioCodecType)codecId, (uint)channels, (uint)sample_rate);

                _audioStreams.Add(stream, info);
            }
        }

        /// <summary>
        /// Delegates with the last argument true, so audio is converted along with video.
        /// </summary>
        public MediaConverter(string filename, ValueType startTime, IMessageFactory factory, IRecordingWriter recordingWriter, int streamIndex)
            : this(filename, startTime, factory, recordingWriter, streamIndex, true)
        {
        }

        /// <summary>
        /// Frees the file name buffer with FreeHGlobal, so it must have come from the HGlobal
        /// allocator; then tears down the native converter before releasing its memory.
        /// </summary>
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                IntPtr ocharPtr = new IntPtr(_filename);
                Marshal.FreeHGlobal(ocharPtr);
                MediaConverterInternal* intrnl = _internal;
                if (intrnl != null)
                {
                    MediaConverterInternal* internalPtr = intrnl;
                    // The native state is torn down first so nothing refers to the memory released
                    // on the next line.
                    MediaConverterInternal.Destroy(ref *internalPtr);
                    Destroy(internalPtr);
                }
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Does nothing when no native converter exists.
        /// </summary>
        public unsafe void Convert()
        {
            MediaConverterInternal* intrnl = _internal;
            if (intrnl != null)
            {
                MediaConverterInternal.Convert(ref *intrnl);
            }
        }

        public MessageCallback MessageCallback
        {
            set
            {
                _iMessageCallback = value;
            }

            get
            {
                return _iMessageCallback;
            }
        }

        public VideoCallback VideoCallback
        {
            set
            {
                _iVideoCallback = value;
            }

            get
            {
                return _iVideoCallback;
            }
        }

        public AudioCallback AudioCallback
        {
            set
            {
                _iAudioCallback = value;
            }

            get
            {
                return _iAudioCallback;
            }
        }
    }
}
