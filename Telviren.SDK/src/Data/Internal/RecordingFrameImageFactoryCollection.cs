/*
 * Adapts the frame image factory collection so that each decoder it creates is also given the
 * recording's location as a DirectoryInfo.
 */
using Telviren.SDK.Decoding;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Interfaces;
using System.IO;

namespace Telviren.SDK.Data.Internal
{
    internal class RecordingFrameImageFactoryCollection : FrameImageFactoryCollection
    {
        private IRecordingInfo _recordingInfo;

        public RecordingFrameImageFactoryCollection(IImageOptions imageOptions, IRecordingInfo recordingInfo)
            : base(imageOptions)
        {
            _recordingInfo = recordingInfo;
        }

        protected override IImageDecoder GetDecoder(string device, IEncodedImage encodedImage, IImageOptions options)
        {
            // For a RecordingInfo built from a file, Path is the file's full path, so the
            // DirectoryInfo points at that file rather than its folder.
            return ImageDecoderFactory.CreateDecoder(device, encodedImage, options, new DirectoryInfo(_recordingInfo.Path));
        }
    }
}
