/*
 * Serves images from a Ladybug PGR file by image index, opening one native stream context on first
 * use and keeping it until Dispose. Each request seeks to the index and reads one image. It copies
 * the pixel bytes into a managed buffer and wraps them with a codec describing the Ladybug image
 * layout. Only image fetches are supported; message, audio and raw fetches throw
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Telviren.SDK.Decoding.Codecs;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Decoding.Ladybug;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Interfaces.Signals;
using Telviren.SDK.Messages;

namespace Telviren.SDK.Data.FileFormat.PGR
{
    public class PgrRecordingObjectReader : IRecordingObjectReader, IDisposable
    {
        private readonly IRecordingInfo _recordingInfo;
        private LadybugStreamContext _streamContext;
        
        public PgrRecordingObjectReader(IRecordingInfo recordingInfo)
        {
            _recordingInfo = recordingInfo;
        }

        public IMessage FetchMessage(string device, long offset)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Offset is the image index within the stream. Returns a one-image list, or an empty list
        /// when the path is empty, the seek fails or the read fails; only a failure to open the
        /// stream throws.
        /// </summary>
        public unsafe IEnumerable<IEncodedImage> FetchImages(string device, long offset)
        {
            var filename = _recordingInfo.Path;
            // The stream is opened lazily, once per reader; later calls reuse it until Dispose
            // resets it.
            if (_streamContext == null && !string.IsNullOrEmpty(filename))
            {
                _streamContext = new LadybugStreamContext();
                var error = Ladybug.InitializeStreamForReading((IntPtr)_streamContext, filename, true);
                HandleError(error);
            }
            var images = new List<IEncodedImage>();
            if (_streamContext != null)
            {
                var error = Ladybug.GoToImage((IntPtr)_streamContext, (uint)offset);
                if (error == LadybugError.LADYBUG_OK)
                {
                    LadybugImage image;
                    error = Ladybug.ReadImageFromStream((IntPtr)_streamContext, out image);
                    if (error == LadybugError.LADYBUG_OK)
                    {
                        // Pixel data is copied out of the native buffer, so the returned image
                        // holds its own managed bytes.
                        var buffer = new byte[image.uiDataSizeBytes];
                        Marshal.Copy(new IntPtr(image.pData), buffer, 0, (int)(image.uiDataSizeBytes));
                        var stamp = UtilityMethods.DateTimeFromLadybugImage(image);
                        IImageCodec codec = new LadybugImageCodec()
                        {
                            Stippled = image.bStippled,
                            StippledFormat = image.stippledFormat,
                            Rows = image.uiRows,
                            Columns = image.uiCols,
                            DataFormat = (Data.Types.LadybugDataFormat)image.dataFormat,
                            Resolution = (Data.Types.LadybugResolution)image.resolution,
                            FullColumns = image.uiFullCols,
                            FullRows = image.uiFullRows,
                            ImageInfo = image.imageInfo,
                            Border = image.imageBorder,
                            Header = image.imageHeader,
                            SourceLadybugImage = image
                        };
                        var encodedImage = new EncodedImage(buffer, stamp, codec);
                        images.Add(encodedImage);
                    }
                }
            }
            return images;
        }

        public IEnumerable<IEncodedImage> FetchImagesAndMessage(string device, long offset, out IMessage message)
        {
            // The message is an empty Message; the images come from FetchImages.
            message = new Message();
            return FetchImages(device, offset);
        }

        public IEnumerable<IEncodedAudio> FetchAudio(string device, long offset)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<IEncodedAudio> FetchAudioAndMessage(string device, long offset, out IMessage message)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<object> FetchRaw(string device, long offset)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Clearing the field lets a later FetchImages open a new stream instead of using the
        /// disposed one.
        /// </summary>
        public void Dispose()
        {
            if (_streamContext != null)
            {
                _streamContext.Dispose();
                _streamContext = null;
            }
        }

        private static void HandleError(LadybugError error)
        {
            if (error != LadybugError.LADYBUG_OK)
            {
                throw new Exception(error.ToString());
            }
        }
    }
}
