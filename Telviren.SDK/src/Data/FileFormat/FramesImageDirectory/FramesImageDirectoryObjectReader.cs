/*
 * Serves objects for a recording stored as a directory of image files: the device argument names a
 * file inside the recording's directory, and the offset becomes the image's stream index. Only the
 * image fetches return content, one image per call, read from disk when its data is first used.
 * Messages come back as new empty Message objects, audio and raw fetches return empty lists, and
 * Dispose does nothing.
 */
using System.Collections.Generic;
using System.IO;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Messages;

namespace Telviren.SDK.Data.FileFormat.FramesImageDirectory
{
    class FramesImageDirectoryObjectReader : IRecordingObjectReader
    {
        private IRecordingInfo _recordingInfo;
        private DirectoryInfo _dir;

        public FramesImageDirectoryObjectReader(IRecordingInfo recordingInfo)
        {
            _recordingInfo = recordingInfo;
            _dir = new DirectoryInfo(_recordingInfo.Path);
        }

        public IMessage FetchMessage(string device, long offset)
        {
            //No need to support for frame directory since messages needs to be frame precise
            return new Message();
        }

        public IEnumerable<IEncodedImage> FetchImages(string device, long offset)
        {
            // The file's existence is not checked here; FramesImageDirectoryEncodedImage reads the
            // bytes only when ImageData is first accessed.
            return new List<IEncodedImage> { new FramesImageDirectoryEncodedImage((int)offset, new FileInfo(Path.Combine(_dir.FullName,device)))};
        }
        public IEnumerable<IEncodedImage> FetchImagesAndMessage(string device, long offset, out IMessage message)
        {
            message = new Message();
            return FetchImages(device, offset);
        }

        public IEnumerable<IEncodedAudio> FetchAudio(string device, long offset)
        {
            return new List<IEncodedAudio>();
        }
        public IEnumerable<IEncodedAudio> FetchAudioAndMessage(string device, long offset, out IMessage message)
        {
            // Unlike FetchImagesAndMessage, which returns an empty Message, this sets the message
            // to null.
            message = null;
            return new List<IEncodedAudio>();
        }

        public IEnumerable<object> FetchRaw(string device, long offset)
        {
            return new List<object>();
        }

        public void Dispose()
        {

        }
    }
}
