/*
 * Feeds a native decoder's output into a recording writer as Telviren messages. The constructor
 * copies the filename into unmanaged ANSI memory and creates the native converter. It passes the
 * converter function pointers to four managed handlers, which it keeps in fields. The codec
 * handlers register each native stream index once, with an id, a codec and a time base. The packet
 * handlers copy each packet's bytes, stamp them from the start time, pass them through the
 * optional user callbacks and write them. Convert runs the native converter, and Dispose frees the
 * filename and the native state.
 */
using Telviren.SDK;
using Telviren.SDK.Decoding.Interfaces.Media;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Messages.Types;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Telviren.Import
{
    /// <summary>
    /// Called with each message before it is written; returning null drops it.
    /// </summary>
    public delegate Telviren.SDK.Interfaces.Messages.IMessage MessageCallback(Telviren.SDK.Interfaces.Messages.IMessage message);

    /// <summary>
    /// Called with each video frame before its message is built; returning null drops it.
    /// </summary>
    public delegate Telviren.SDK.Interfaces.Messages.Data.IVideo VideoCallback(Telviren.SDK.Interfaces.Messages.Data.IVideo video);

    /// <summary>
    /// Called with each audio packet before its message is built; returning null drops it.
    /// </summary>
    public delegate Telviren.SDK.Interfaces.Messages.Data.IAudio AudioCallback(Telviren.SDK.Interfaces.Messages.Data.IAudio audio);

    /// <summary>
    /// Cdecl must match the native caller; this reports a video stream's format and its time base
    /// as a numerator/denominator pair.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void MANAGED_VIDEO_CODEC_CALLBACK(int stream, int codecId, int pixelformat, uint width, uint height, uint coded_width, uint coded_height, int numerator, int denominator);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void MANAGED_AUDIO_CODEC_CALLBACK(int stream, int codecId, int sample_fmt, int sample_rate, int channel_layout, int channels, int numerator, int denominator);

    /// <summary>
    /// keyFrame is marshalled as a one-byte bool; data points to size bytes, which the handler
    /// copies into a managed array before returning.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal unsafe delegate void MANAGED_VIDEO_CALLBACK(int stream, long pts, byte* data, int size, [MarshalAs(UnmanagedType.U1)] bool keyFrame);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal unsafe delegate void MANAGED_AUDIO_CALLBACK(int stream, long pts, byte* data, int size);

    /// <summary>
    /// Per-stream state built once by a codec handler and reused for every packet of that stream.
    /// </summary>
    internal class VideoInfo
    {
        public string id;
        public Telviren.SDK.Decoding.Interfaces.Media.IVideoCodec codec;
        /// <summary>
        /// Holds the native numerator and denominator swapped, which is the layout Stamp relies on.
        /// </summary>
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

        /// <summary>
        /// Set by Create in the constructor; Convert and Dispose null-check it before use.
        /// </summary>
        private unsafe MediaConverterInternal* _internal;
        /// <summary>
        /// ANSI copy of the filename in unmanaged memory, handed to Create and released in Dispose.
        /// </summary>
        private unsafe sbyte* _filename;
        /// <summary>
        /// Must box a DateTime: Stamp unboxes it with a cast that throws InvalidCastException for
        /// any other type.
        /// </summary>
        private ValueType _startTime;
        private string _streamId;
        private int _streamIndex;
        private bool _plusAudio;

        private MessageCallback _iMessageCallback;
        private VideoCallback _iVideoCallback;
        private AudioCallback _iAudioCallback;

        /// <summary>
        /// Keyed by native stream index; a packet whose index has no entry here is dropped by its
        /// handler.
        /// </summary>
        private Dictionary<int, VideoInfo> _videoStreams;
        private Dictionary<int, AudioInfo> _audioStreams;

        /// <summary>
        /// Held in fields so the garbage collector cannot reclaim these delegates while native code
        /// still holds their function pointers, since GetFunctionPointerForDelegate alone does not
        /// keep them alive.
        /// </summary>
        private MANAGED_VIDEO_CODEC_CALLBACK _videoCodecCallBack;
        private MANAGED_VIDEO_CALLBACK _videoCallBack;

        private MANAGED_AUDIO_CODEC_CALLBACK _audioCodecCallBack;
        private MANAGED_AUDIO_CALLBACK _audioCallBack;

        private void UnManagedVideoCodecCallBack(int stream, int codecId, int pixelformat, uint width, uint height, uint coded_width, uint coded_height, int numerator, int denominator)
        {
            // Only the first report for a stream index is kept; later reports for the same index
            // do not change its id, codec or time base.
            if (!_videoStreams.ContainsKey(stream))
            {
                var info = new VideoInfo();

                // The arguments go in as (denominator, numerator), and Stamp multiplies by
                // Denominator and divides by Numerator, so these two orders must change together.
                info.timebase = _messageFactory.GetRational((uint)denominator, (uint)numerator);

                // For example, codec 5, pixel format 0 and 640x480 give the id "5-0-640-480".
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

                // Builds codec-channels-rate; for example, codec 7 with 2 channels at 44100 Hz
                // gives "7-2-44100".
                info.id = string.Concat(codecId + "-", channels) + "-" + sample_rate;
                info.codec = _messageFactory.GetAudioCodec((Telviren.SDK.Decoding.Interfaces.Media.AudioCodecType)codecId, (uint)channels, (uint)sample_rate);

                _audioStreams.Add(stream, info);
            }
        }

        /// <summary>
        /// Converts the file's first video stream, and its first audio stream when plusAudio is
        /// set, into messages stamped from startTime (a DateTime) on, written to the stream
        /// "cam&lt;streamIndex&gt;" and "audio".
        /// </summary>
        public unsafe MediaConverter(string filename, ValueType startTime, IMessageFactory factory, IRecordingWriter recordingWriter, int streamIndex, bool plusAudio)
        {
            _messageFactory = factory;
            _recordingWriter = recordingWriter;
            _startTime = startTime;
            _streamIndex = streamIndex;
            _streamId = "cam" + streamIndex;
            _plusAudio = plusAudio;
            _videoStreams = new Dictionary<int, VideoInfo>();
            _audioStreams = new Dictionary<int, AudioInfo>();
            // Freed only in Dispose, so the memory stays allocated for as long as the native
            // converter might read it.
            _filename = (sbyte*)Marshal.StringToHGlobalAnsi(filename);

            _videoCodecCallBack = UnManagedVideoCodecCallBack;
            _videoCallBack = UnManagedVideoCallBack;
            _audioCodecCallBack = UnManagedAudioCodecCallBack;
            _audioCallBack = UnManagedAudioCallBack;
            // Every field the handlers read (factory, writer, dictionaries, start time, stream id)
            // is set above, before the native converter gets the handler pointers.
            _internal = MediaConverterInternal.Create(_filename, plusAudio,
                Marshal.GetFunctionPointerForDelegate(_videoCodecCallBack), Marshal.GetFunctionPointerForDelegate(_videoCallBack),
                Marshal.GetFunctionPointerForDelegate(_audioCodecCallBack), Marshal.GetFunctionPointerForDelegate(_audioCallBack));
        }

        /// <summary>
        /// Turns a pts into a timestamp: with Numerator 90000 and Denominator 1, pts 180000 gives
        /// 180000 * 1 / 90000 = 2 s, which adds 20,000,000 ticks to the start time.
        /// </summary>
        private DateTime Stamp(long pts, IRational timebase)
        {
            // The time base is kept inverted (see the codec callbacks), so pts * denominator /
            // numerator is seconds from the start.
            return ((DateTime)_startTime).AddTicks((long)((double)pts * timebase.Denominator / timebase.Numerator * TimeSpan.TicksPerSecond));
        }

        private unsafe void UnManagedVideoCallBack(int stream, long pts, byte* data, int size, bool keyFrame)
        {
            VideoInfo info;
            // Drops packets whose stream index has no registered codec.
            if (!_videoStreams.TryGetValue(stream, out info))
                return;
            var buffer = new byte[size];
            // Copies the bytes so the message holds no reference to native memory.
            Marshal.Copy(new IntPtr(data), buffer, 0, size);
            // The same UTC coordinate is attached to the video data and, below, to the message;
            // the pts coordinate goes only on the data.
            var time = _messageFactory.GetUTCTimeCoordinate(Stamp(pts, info.timebase));

            var video = _messageFactory.GetVideo(info.id, buffer, info.timebase, keyFrame, info.codec);
            _messageFactory.AddCoordinateToData(video, time);
            _messageFactory.AddCoordinateToData(video, _messageFactory.GetPtsTimeCoordinate(false, (ulong)pts));
            // The user callback may replace the frame; if it returns null, the frame is dropped
            // and nothing is written.
            if (_iVideoCallback != null && (video = _iVideoCallback(video)) == null)
                return;

            Telviren.SDK.Interfaces.Messages.IMessage message = _messageFactory.GetMessage(_streamId);
            message.Data.Add(video);
            message.Coordinates.Add(time);
            // MessageCallback sees the finished message last and can replace it or, by returning
            // null, keep it from being written.
            if (_iMessageCallback != null && (message = _iMessageCallback(message)) == null)
                return;
            // Video goes to the "cam" + streamIndex stream, whatever the native stream index was.
            _recordingWriter.Write(_streamId, message);
        }

        private unsafe void UnManagedAudioCallBack(int stream, long pts, byte* data, int size)
        {
            AudioInfo info;
            if (!_audioStreams.TryGetValue(stream, out info))
                return;
            var buffer = new byte[size];
            Marshal.Copy(new IntPtr(data), buffer, 0, size);
            var time = _messageFactory.GetUTCTimeCoordinate(Stamp(pts, info.timebase));

            var audio = _messageFactory.GetAudio(info.id, buffer, info.timebase, info.codec);
            _messageFactory.AddCoordinateToData(audio, time);
            _messageFactory.AddCoordinateToData(audio, _messageFactory.GetPtsTimeCoordinate(false, (ulong)pts));
            if (_iAudioCallback != null && (audio = _iAudioCallback(audio)) == null)
                return;

            // Every audio stream writes to the fixed "audio" stream id, and this path writes
            // straight to the writer without going through MessageCallback.
            Telviren.SDK.Interfaces.Messages.IMessage message = _messageFactory.GetMessage("audio");
            message.Data.Add(audio);
            message.Coordinates.Add(time);
            _recordingWriter.Write("audio", message);
        }

        /// <summary>
        /// Releases the native converter's memory.
        /// </summary>
        private static unsafe void Destroy(MediaConverterInternal* converter)
        {
            // FreeHGlobal requires that the block came from an HGlobal allocation; callers run
            // MediaConverterInternal.Destroy on its contents first.
            Marshal.FreeHGlobal(new IntPtr(converter));
        }

        /// <summary>
        /// Same as the main constructor with plusAudio set to true.
        /// </summary>
        public MediaConverter(string filename, ValueType startTime, IMessageFactory factory, IRecordingWriter recordingWriter, int streamIndex)
            : this(filename, startTime, factory, recordingWriter, streamIndex, true)
        {
        }

        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // When disposing is false, nothing is released.
            if (disposing)
            {
                Marshal.FreeHGlobal(new IntPtr(_filename));
                MediaConverterInternal* intrnl = _internal;
                if (intrnl != null)
                {
                    // The native state is torn down through its own Destroy before the block
                    // holding it is freed.
                    MediaConverterInternal.Destroy(ref *intrnl);
                    Destroy(intrnl);
                }
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public unsafe void Convert()
        {
            MediaConverterInternal* intrnl = _internal;
            // If Create returned null, Convert does nothing.
            if (intrnl != null)
            {
                MediaConverterInternal.Convert(ref *intrnl);
            }
        }

        /// <summary>
        /// The handlers read these callbacks on every packet, so a new value applies from the next
        /// packet, and null turns that hook off.
        /// </summary>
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
