/*
 * Picks an image decoder for an encoded image from the device name, the codec's type and the
 * options. The checks run in a fixed order: Ladybug devices first, then stream codecs, then JPEG
 * codecs. Stream codecs go to an AOS-then-Bayer pipeline, a plain Bayer stream or a generic stream
 * decoder. Anything left over, including a JPEG decoder that failed to build, gets a BitmapDecoder
 * whose rectifier comes from RectifyFactory. The three-argument overload forwards with a null
 * recording directory.
 */
using System.Collections.Generic;
using System.IO;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Decoding.AOS;
using Telviren.SDK.Decoding.Bayer;
using Telviren.SDK.Decoding.Codecs;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Decoding.Interfaces.Codecs;
using Telviren.SDK.Decoding.Interfaces.Enumerations;
using Telviren.SDK.Decoding.LibJpegTurbo;
using Telviren.SDK.Decoding.Rectification;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Decoding
{
    public static class ImageDecoderFactory
    {
        /// <summary>
        /// A "ladybug" device name (case-insensitive) wins over the codec type; other images fall
        /// back to BitmapDecoder.
        /// </summary>
        public static IImageDecoder CreateDecoder(string device, IEncodedImage image, IImageOptions options, DirectoryInfo recordingDirectory)
        {
            // This is a substring test, so any device name containing "ladybug" in any case, e.g.
            // "Ladybug5", takes this branch whatever the codec is.
            if (device.ToLower().Contains("ladybug"))
                if (options.AsEquirectangular)
                {
                    // The equirectangular decoder gets only the decoding options and the
                    // directory; options.Rectify is not passed to it.
                    return new LadybugEquirectangularImageDecoder(options.Decoding, recordingDirectory);
                }
                else
                {
                    return new LadybugImageDecoder(options.Decoding, options.Rectify, recordingDirectory);
                }
            else if (image.Codec is IStreamCodec)
            {
                // This codec ID gets an AOS transform run before the Bayer decoder; the check has
                // to come before the generic Bayer pixel-format test.
                if ((image.Codec as IStreamCodec).CodecID == 131073)
                {
                    var decoder = new ImageDecodingStream(new BayerDecoder());
                    decoder.Pre(new List<IEncodedImageTransform>() {new AOSDecoder()});
                    return decoder;
                }
                else if( ((PixelFormat)(image.Codec as IStreamCodec).PixelFormat).ToString().ToUpper().Contains("BAYER"))
                {
                    // Reached for any other stream codec whose pixel format enum name contains
                    // "BAYER" once upper-cased; no pre-transform is added.
                    return new ImageDecodingStream(new BayerDecoder());
                }

                // Stream codecs that match neither the AOS codec ID nor a Bayer pixel format end
                // up here.
                return CreateStreamDecoder(device, (image.Codec as IStreamCodec), options);
            }
            else if (image.Codec is IJPEGCodec)
            {
                try
                {
                    // If building the JPEG decoder throws, the error is swallowed and the generic
                    // bitmap decoder below is used.
                    return CreateJpegDecoder(options, recordingDirectory, image);
                }
                catch
                {
                }
            }

            // Reached for codecs that are neither stream nor JPEG, and for JPEG codecs whose
            // decoder construction threw.
            return new BitmapDecoder(RectifyFactory.Create(typeof (BitmapDecoder), recordingDirectory, options,  image), options);
        }

        private static IImageDecoder CreateJpegDecoder(IImageOptions options, DirectoryInfo recordingDirectory, IEncodedImage image)
        {
            // Only LibJpegTurbo selects the native decoder; any other JPEGDecoderType value gets
            // the same BitmapDecoder as the fallback in CreateDecoder.
            switch (options.Decoding.JPEGDecoder)
            {
                case JPEGDecoderType.LibJpegTurbo:
                    // Nothing from options, the image or the recording directory is passed to this
                    // decoder.
                    return new Decoder();
                    
                default:
                    return new BitmapDecoder( RectifyFactory.Create( typeof( BitmapDecoder ), recordingDirectory, options, image ), options );
            }
        }

        /// <summary>
        /// Passes a null recording directory.
        /// </summary>
        public static IImageDecoder CreateDecoder(string device, IEncodedImage image, IImageOptions options)
        {
            return CreateDecoder(device, image, options, null);
        }

        private static IImageDecoder CreateStreamDecoder(string device, IStreamCodec streamCodec, IImageOptions options)
        {
            Directory.GetCurrentDirectory();
            // The device name is not used; the decoder receives the codec and the full image
            // options.
            return new StreamImageDecoder(streamCodec, options);
        }



        private static Codec ConvertCodec()
        {
            Codec result = new Codec();


            return result;
        }



    }
}
