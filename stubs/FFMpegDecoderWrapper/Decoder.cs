// Stand-in for FFMpegDecoderWrapper.Decoder, the native wrapper of FFmpeg's video decoders: it
// decodes packet by packet with Debian's libavcodec and turns each frame into 24-bit BGR rows
// (padded to four bytes, as System.Drawing's) with libswscale.
using System;
using System.Runtime.InteropServices;

namespace FFMpegDecoderWrapper
{
    /// <summary>
    /// setCodec must run before any packet: it replaces any open context with a new one set from
    /// the given parameters. Each addDataPacket copies the bytes into one reused packet and feeds
    /// the decoder. ReceiveFrame then converts each frame out to BGR in one native buffer, which
    /// grows only when a larger frame needs it and is freed by Dispose, so the pointer from
    /// getDecodedFrame changes only when that buffer grows.
    /// </summary>
    public unsafe class Decoder : IDisposable
    {
        private const int AVERROR_EAGAIN = -11;
        private const int AVMEDIA_TYPE_VIDEO = 0;
        private const int AV_PIX_FMT_BGR24 = 3;
        private const int AV_PKT_FLAG_KEY = 1;
        private const int SWS_BILINEAR = 2;
        private const int FF_THREAD_SLICE = 2;
        private const int AV_INPUT_BUFFER_PADDING_SIZE = 64;

        // Offsets of the fields used in FFmpeg's structures (the same from FFmpeg 4 to 7).
        private const int ParCodecType = 0, ParCodecId = 4, ParCodecTag = 8, ParExtradata = 16, ParExtradataSize = 24,
            ParFormat = 28, ParWidth = 56, ParHeight = 60;
        private const int PktPts = 8, PktData = 24, PktFlags = 40;
        private const int FrameLinesize = 64, FrameWidth = 104, FrameHeight = 108, FrameFormat = 116;

        private readonly int _threads;
        private IntPtr _context;
        private IntPtr _packet;
        private IntPtr _frame;
        private IntPtr _scaler;
        private IntPtr _output;
        private int _outputCapacity;
        private int _frameSize;
        private int _width;
        private int _height;

        public Decoder(int threads)
        {
            _threads = threads;
            _packet = av_packet_alloc();
            _frame = av_frame_alloc();
        }

        /// <summary>
        /// Opens FFmpeg's decoder for the codec (FFmpeg's codec and pixel format numbers); frames
        /// come out scaled to width x height. The coded size and the stream codec tag are worked
        /// out by libavcodec from the stream itself.
        /// </summary>
        public void setCodec(int codecId, uint width, uint height, int pixelFormat, byte[] extradata, int codecTag,
            int idctAlgo, int streamCodecTag, int codedWidth, int codedHeight)
        {
            CloseCodec();
            IntPtr codec = avcodec_find_decoder(codecId);
            if (codec == IntPtr.Zero)
                throw new NotSupportedException("FFmpeg has no decoder for codec " + codecId);

            _context = avcodec_alloc_context3(codec);
            IntPtr parameters = avcodec_parameters_alloc();
            byte* par = (byte*)parameters;
            *(int*)(par + ParCodecType) = AVMEDIA_TYPE_VIDEO;
            *(int*)(par + ParCodecId) = codecId;
            *(uint*)(par + ParCodecTag) = (uint)codecTag;
            *(int*)(par + ParFormat) = pixelFormat;
            *(int*)(par + ParWidth) = (int)width;
            *(int*)(par + ParHeight) = (int)height;
            if (extradata != null && extradata.Length > 0)
            {
                // libavcodec frees the extradata with the parameters, so it is allocated by it too.
                IntPtr copy = av_mallocz(new UIntPtr((uint)(extradata.Length + AV_INPUT_BUFFER_PADDING_SIZE)));
                Marshal.Copy(extradata, 0, copy, extradata.Length);
                *(IntPtr*)(par + ParExtradata) = copy;
                *(int*)(par + ParExtradataSize) = extradata.Length;
            }
            int result = avcodec_parameters_to_context(_context, parameters);
            avcodec_parameters_free(ref parameters);
            if (result < 0)
                throw new InvalidOperationException("FFmpeg refused the codec parameters: " + result);

            av_opt_set_int(_context, "threads", _threads, 0);
            // Slice threads keep one frame out per packet in; frame threads would hold frames back.
            av_opt_set_int(_context, "thread_type", FF_THREAD_SLICE, 0);
            av_opt_set_int(_context, "idct", idctAlgo, 0);
            result = avcodec_open2(_context, codec, IntPtr.Zero);
            if (result < 0)
                throw new InvalidOperationException("FFmpeg could not open the decoder of codec " + codecId + ": " + result);

            _width = (int)width;
            _height = (int)height;
        }

        /// <summary>
        /// Decodes one packet; true when a frame came out, which getDecodedFrame then holds until
        /// the next frame.
        /// </summary>
        public bool addDataPacket(byte[] data, uint size, long pts, bool keyFrame)
        {
            if (_context == IntPtr.Zero)
                throw new InvalidOperationException("setCodec must come before the first packet");
            if (av_new_packet(_packet, (int)size) < 0)
                throw new OutOfMemoryException();
            Marshal.Copy(data, 0, *(IntPtr*)((byte*)_packet + PktData), (int)size);
            *(long*)((byte*)_packet + PktPts) = pts;
            if (keyFrame)
                *(int*)((byte*)_packet + PktFlags) |= AV_PKT_FLAG_KEY;

            bool decoded = false;
            int result = avcodec_send_packet(_context, _packet);
            if (result == AVERROR_EAGAIN)
            {
                // The decoder holds a frame back: take it out, then the packet goes in.
                decoded = ReceiveFrame();
                result = avcodec_send_packet(_context, _packet);
            }
            av_packet_unref(_packet);
            if (result < 0)
                return decoded;
            return ReceiveFrame() || decoded;
        }

        private bool ReceiveFrame()
        {
            if (avcodec_receive_frame(_context, _frame) < 0)
                return false;

            byte* frame = (byte*)_frame;
            int width = *(int*)(frame + FrameWidth), height = *(int*)(frame + FrameHeight);
            int outWidth = _width > 0 ? _width : width, outHeight = _height > 0 ? _height : height;
            _scaler = sws_getCachedContext(_scaler, width, height, *(int*)(frame + FrameFormat), outWidth, outHeight,
                AV_PIX_FMT_BGR24, SWS_BILINEAR, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            if (_scaler == IntPtr.Zero)
                return false;

            int stride = (outWidth * 3 + 3) & ~3;
            _frameSize = stride * outHeight;
            if (_outputCapacity < _frameSize)
            {
                if (_output != IntPtr.Zero)
                    Marshal.FreeHGlobal(_output);
                _output = Marshal.AllocHGlobal(_frameSize);
                _outputCapacity = _frameSize;
            }
            IntPtr* dst = stackalloc IntPtr[4];
            int* dstStride = stackalloc int[4];
            dst[0] = _output;
            dstStride[0] = stride;
            for (int i = 1; i < 4; i++) { dst[i] = IntPtr.Zero; dstStride[i] = 0; }
            sws_scale(_scaler, _frame, (IntPtr)(frame + FrameLinesize), 0, height, (IntPtr)dst, (IntPtr)dstStride);
            return true;
        }

        /// <summary>
        /// Bytes of the last decoded frame: rows of width * 3 bytes padded to four.
        /// </summary>
        public int getDecodedFrameSize()
        {
            return _frameSize;
        }

        public IntPtr getDecodedFrame()
        {
            return _output;
        }

        private void CloseCodec()
        {
            if (_context != IntPtr.Zero)
                avcodec_free_context(ref _context);
        }

        public void Dispose()
        {
            CloseCodec();
            if (_packet != IntPtr.Zero)
                av_packet_free(ref _packet);
            if (_frame != IntPtr.Zero)
                av_frame_free(ref _frame);
            if (_scaler != IntPtr.Zero)
                sws_freeContext(_scaler);
            _scaler = IntPtr.Zero;
            if (_output != IntPtr.Zero)
                Marshal.FreeHGlobal(_output);
            _output = IntPtr.Zero;
            _outputCapacity = 0;
        }

        [DllImport("avcodec")] private static extern IntPtr avcodec_find_decoder(int id);
        [DllImport("avcodec")] private static extern IntPtr avcodec_alloc_context3(IntPtr codec);
        [DllImport("avcodec")] private static extern void avcodec_free_context(ref IntPtr context);
        [DllImport("avcodec")] private static extern IntPtr avcodec_parameters_alloc();
        [DllImport("avcodec")] private static extern void avcodec_parameters_free(ref IntPtr parameters);
        [DllImport("avcodec")] private static extern int avcodec_parameters_to_context(IntPtr context, IntPtr parameters);
        [DllImport("avcodec")] private static extern int avcodec_open2(IntPtr context, IntPtr codec, IntPtr options);
        [DllImport("avcodec")] private static extern IntPtr av_packet_alloc();
        [DllImport("avcodec")] private static extern void av_packet_free(ref IntPtr packet);
        [DllImport("avcodec")] private static extern int av_new_packet(IntPtr packet, int size);
        [DllImport("avcodec")] private static extern void av_packet_unref(IntPtr packet);
        [DllImport("avcodec")] private static extern int avcodec_send_packet(IntPtr context, IntPtr packet);
        [DllImport("avcodec")] private static extern int avcodec_receive_frame(IntPtr context, IntPtr frame);
        [DllImport("avutil")] private static extern IntPtr av_frame_alloc();
        [DllImport("avutil")] private static extern void av_frame_free(ref IntPtr frame);
        [DllImport("avutil")] private static extern IntPtr av_mallocz(UIntPtr size);
        [DllImport("avutil", CharSet = CharSet.Ansi)] private static extern int av_opt_set_int(IntPtr obj, string name, long value, int searchFlags);
        [DllImport("swscale")] private static extern IntPtr sws_getCachedContext(IntPtr context, int srcW, int srcH, int srcFormat,
            int dstW, int dstH, int dstFormat, int flags, IntPtr srcFilter, IntPtr dstFilter, IntPtr param);
        [DllImport("swscale")] private static extern int sws_scale(IntPtr context, IntPtr srcSlice, IntPtr srcStride, int srcSliceY, int srcSliceH,
            IntPtr dst, IntPtr dstStride);
        [DllImport("swscale")] private static extern void sws_freeContext(IntPtr context);
    }
}
