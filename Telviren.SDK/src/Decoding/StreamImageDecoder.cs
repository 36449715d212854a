/*
 * Turns encoded stream frames into bitmaps through a native FFmpeg decoder wrapper. Assigning
 * Codec configures that decoder, except for the AOS codec id, which only creates an AOS decoder.
 * In that case Decode transforms each image first and takes the codec from the first transformed
 * image. Raw 16-bit greyscale data is copied straight into a bitmap. Other data goes to the native
 * decoder, whose finished frame is either handed out by pointer or copied into a new 24-bit
 * bitmap. A static lock serialises decoder creation and codec setup across all instances.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Telviren.SDK.Decoding.AOS;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Decoding.Interfaces.Codecs;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Decoding
{
    public class StreamImageDecoder : IImageDecoder
    {
        /// <summary>
        /// Streams with this codec id are first transformed by the AOS decoder and then decoded
        /// with codec id 13 (FFmpeg's raw video).
        /// </summary>
        private const int AosCodecId = 131073;
        /// <summary>
        /// Codec pixel-format value for which the image data bypasses the native decoder and is
        /// copied raw into a 16-bit greyscale bitmap.
        /// </summary>
        private const int Res16BppGreyscalePixelFormat = 32;

        private AOSDecoder _aosDecoder;
        private static object s_lock = new object();
        /// <summary>
        /// Created once over the decoder's frame buffer in the reuse or stream path, and only when
        /// a row of 24-bit pixels is a multiple of four bytes, as a GDI+ stride requires; released
        /// in Dispose.
        /// </summary>
        private Bitmap _bmp;
        private IStreamCodec _codec;
        private FFMpegDecoderWrapper.Decoder _decoder;
        /// <summary>
        /// One-pixel placeholder given to handles that carry a native frame pointer instead of
        /// their own pixels.
        /// </summary>
        private Bitmap _dummybmp = new Bitmap(1, 1);

        public StreamImageDecoder(IStreamCodec codec, IImageOptions options)
        {
            lock (s_lock)
            {
                Options = options;
                _decoder = new FFMpegDecoderWrapper.Decoder(3);
            }

            Codec = codec;
        }

        public IStreamCodec Codec
        {
            get { return _codec; }
            set
            {
                lock (s_lock)
                {
                    var codecId = value.CodecID == AosCodecId ? 13 : value.CodecID;

                    if (value.CodecID == AosCodecId)
                        _aosDecoder = new AOSDecoder();
                    else
                    {
                        _decoder.setCodec(codecId, (uint) value.Width, (uint) value.Height, value.PixelFormat,
                            value.Extradata, value.CodecTag, value.IdctAlgo,
                            value.StreamCodecTag, value.CodedWidth, value.CodedHeight);
                        _codec = value;
                    }
                }
            }
        }

        public IImageOptions Options { get; private set; }

        public bool ReuseMemory { get; set; }

        public IEnumerable<IBitmapHandle> Decode(IEncodedImage encodedImage)
        {
            return this.Decode(encodedImage, new DecodingOptions());
        }

        public IEnumerable<IBitmapHandle> Decode(IEncodedImage encodedImage, IDecodingOptions options)
        {
            if (_aosDecoder != null)
            {
                // On the first call, assigning Codec from the transformed image configures the
                // native decoder, because the AOS branch of the setter leaves _codec null.
                encodedImage = _aosDecoder.Transform(encodedImage);
                if (_codec == null)
                    Codec = (IStreamCodec) encodedImage.Codec;
            }


            var bitmaps = new List<IBitmapHandle>();

            var iencoded = (IEncodedStreamImage) encodedImage;

            //res 16 bpp grayscale
            if (((IStreamCodec) encodedImage.Codec).PixelFormat == Res16BppGreyscalePixelFormat)
            {
                var codec = (IStreamCodec) encodedImage.Codec;
                var format = PixelFormat.Format16bppGrayScale;
                var bmp = new Bitmap(codec.Width, codec.Height, format);

                var rect = new Rectangle(0, 0, codec.Width, codec.Height);
                var bmpData = bmp.LockBits(rect, ImageLockMode.ReadWrite, format);

                // Copies at most stride times height bytes, so longer data is cut off; for 640x480
                // with a 1280-byte stride that limit is 614400 bytes.
                var capacity = System.Math.Abs(bmpData.Stride) * bmpData.Height;
                var length = System.Math.Min(encodedImage.ImageData.Length, capacity);
                Marshal.Copy(encodedImage.ImageData, 0, bmpData.Scan0, length);

                bmp.UnlockBits(bmpData);
                bitmaps.Add(new BitmapHandle(bmp, true));
                return bitmaps;
            }

            var result = _decoder.addDataPacket(iencoded.ImageData, (uint) iencoded.ImageData.Length, iencoded.Pts,
                iencoded.IsKeyFrame);

            if (result)
            {
                var frameSize = _decoder.getDecodedFrameSize();
                // In this path the handle points into the decoder's own frame buffer instead of
                // copying it.
                if (ReuseMemory || options.Stream)
                {
                    var format = PixelFormat.Format24bppRgb;
                    if (_bmp == null && (_codec.Width*3) % 4 == 0)
                        _bmp = new Bitmap(_codec.Width, _codec.Height, _codec.Width*3, format,
                            _decoder.getDecodedFrame());

                    bitmaps.Add(new BitmapHandle(_dummybmp, false, _decoder.getDecodedFrame())
                    {
                        Height = _codec.Height,
                        Width = _codec.Width,
                        PixelFormat = PixelFormat.Format24bppRgb
                    });
                }
                else
                {
                    var bmp = new Bitmap(Codec.Width, Codec.Height, PixelFormat.Format24bppRgb);

                    var bd = bmp.LockBits(new Rectangle(new Point(0, 0), bmp.Size), ImageLockMode.WriteOnly,
                        bmp.PixelFormat);

                    unsafe
                    {
                        var sz = System.Math.Abs(bd.Stride) * bd.Height;
                        var dst = (byte*) _decoder.getDecodedFrame().ToPointer();
                        // Copies the last sz bytes of the decoded frame; for 640x480 at 3 bytes
                        // per pixel the stride is 1920 and sz is 921600, so a frame of exactly
                        // that size is copied from its start.
                        NativeMethods.memcpy((byte*) bd.Scan0, dst + frameSize - sz, sz);
                    }

                    bmp.UnlockBits(bd);

                    bitmaps.Add(new BitmapHandle(bmp, true));
                }
            }

            return bitmaps;
        }

        #region NativeMethods

        private static class NativeMethods
        {
            [DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory")]
            public static extern void CopyMemory(IntPtr destination, IntPtr source, uint Length);

            [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern unsafe byte* memcpy(byte* dst, byte* src, int count);
        }

        #endregion

        public void Dispose()
        {
            if (_bmp != null)
                _bmp.Dispose();

            _decoder.Dispose();
        }
    }
}
