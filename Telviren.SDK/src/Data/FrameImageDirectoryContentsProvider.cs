/*
 * Loads a frame's images straight from the JPEG files listed in its image index, resolving each
 * name against the recording's path. Each readable file becomes a bitmap wrapped as a frame image
 * whose stream index is the entry's offset. Audio and message lists are always empty. Files that
 * are missing, have another extension, or fail to load are left out with no error.
 */
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Decoding.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Drawing;

namespace Telviren.SDK.Data {
    public class FrameImageDirectoryContentsProvider : IFrameContentsProvider, IDisposable {
        private  IRecordingInfo _recordingInfo;

        /// <summary>
        /// Matching uses FileInfo.Extension and List.Contains, so it is case-sensitive: only these
        /// four spellings pass, and ".Jpg" is rejected.
        /// </summary>
        public static List<string> s_supportedExtensions = new List<string>() { ".jpg", ".jpeg", ".JPG", ".JPEG" };

        public static bool Supports(System.IO.FileInfo f) {
            return s_supportedExtensions.Contains(f.Extension);
        }

        public static bool Supports(string file) {
            return Supports(new System.IO.FileInfo(file));
        }

        public FrameImageDirectoryContentsProvider(IRecordingInfo info) {
            _recordingInfo = info;
        }

        public IFrameContents GetFrameContents(IFrame frame) {
            // Anything other than a Frame entity yields empty contents rather than an error.
            return frame is Data.Entities.Frame ? GetFrameContents(frame as Data.Entities.Frame) : new Data.Entities.FrameContents(new List<IFrameImage>(), new List<IEncodedAudio>(), new List<IMessage>());

        }
        /// <summary>
        /// streamNames is ignored, so every supported image in the index is returned.
        /// </summary>
        public IFrameContents GetFrameContents(IFrame frame, List<string> streamNames) {
            return GetFrameContents(frame);
        }

        public void Dispose() {
        }

        public IFrameContents GetFrameContents(Data.Entities.Frame f) {

            var resultingFrameImages = new List<IFrameImage>();

            foreach(var a in f.ImageIndex) {
                try {
                    var fileInfo = new System.IO.FileInfo(System.IO.Path.Combine(_recordingInfo.Path, a.File));

                    // The extension is checked again here because the factory only checks the
                    // first entry, and later entries may name other files.
                    if (fileInfo.Exists && Supports(fileInfo)) {
                        resultingFrameImages.Add(new InternalImageFrame(a, new Bitmap(fileInfo.FullName)));
                    }
                } catch(Exception) {
                }
            }
            return new Data.Entities.FrameContents(resultingFrameImages, new List<IEncodedAudio>(), new List<IMessage>());
        }

      

        private class InternalImageFrame : IFrameImage, IDisposable {
            IImageIndexEntry _entry;
            Bitmap _image;

            public InternalImageFrame(IImageIndexEntry entry, Bitmap image) {
                _entry = entry;
                _image = image;
            }

            public string Device { get { return "ImageFile"; } }

            public Bitmap Bitmap {
                get { return _image;}}

            /// <summary>
            /// The index entry's offset is reused as the stream index.
            /// </summary>
            public int StreamIndex { get{ return (int)(_entry.Offset); } }

            public void Dispose() {
                try {
                    _image.Dispose();
                }catch(Exception) {
                    
                }
            }

            /// <summary>
            /// No raw pixel pointer is exposed, so callers must read pixels through Bitmap.
            /// </summary>
            public IntPtr DataPtr { get { return IntPtr.Zero; } }

            public bool PtrInitialized { get { return false; } }

            public int Height { get { return _image.Height; } }

            public System.Drawing.Imaging.PixelFormat PixelFormat { get { return _image.PixelFormat; } }

            public int Width { get { return _image.Width; } }
        }
    }
}
