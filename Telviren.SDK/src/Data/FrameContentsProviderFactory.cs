/*
 * Picks the contents provider for a frame: when the first image-index entry has a supported JPEG
 * extension, it reads files from the recording's directory, otherwise it uses a default
 * FrameContentsProvider.
 */
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Interfaces;
using System.Linq;

namespace Telviren.SDK.Data {
    public static class FrameContentsProviderFactory {

        public static IFrameContentsProvider Provider(Frame f) {
            if (IsFrameImageDirectory(f)) {
                return new FrameImageDirectoryContentsProvider(f.Recording);
            } else {
                return new FrameContentsProvider();
            }
        }

        public static IFrameContentsProvider Provider(IFrame f) {
            var ff = f as Frame;
            return ff != null ? Provider(ff) : new FrameContentsProvider();
        }

        private static bool IsFrameImageDirectory(Frame f) {
            // Any() guards First(), so a frame with an empty index gets the default provider
            // instead of throwing.
            return f.ImageIndex.Any() && FrameImageDirectoryContentsProvider.Supports(f.ImageIndex.First().File);
        }
    }
}
