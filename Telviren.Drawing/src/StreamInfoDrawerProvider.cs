/*
 * Picks the drawer for one stream on a streams tab. A stream that already holds a drawer gets that
 * drawer back. Otherwise a new ImagesDrawer is built for image streams and an AudioDrawer for all
 * others. Either way, the drawer first receives the tab's current font and the tab itself.
 */
using Telviren.Drawing.StreamsTab.StreamInfo;
using Telviren.Interfaces;
using Telviren.Interfaces.Drawing;

namespace Telviren.Drawing
{
    public static class StreamInfoDrawerProvider
    {
        public static IStreamDrawer Get(IStreamTab tab, IStreamInfo stream)
        {
            if (stream.StreamDrawer != null)
            {
                // An existing drawer is re-pointed at the requesting tab on every call, so it
                // draws with the settings of whichever tab asked last.
                stream.StreamDrawer.Font = tab.Font;
                stream.StreamDrawer.StreamTab = tab;
                return stream.StreamDrawer;
            }

            IStreamDrawer drawer;

            if (stream.IsImage)
            {
                drawer = new ImagesDrawer();
            }
            else
            {
                drawer = new AudioDrawer();
            }
            // The new drawer is not assigned to the stream, so each call for such a stream builds
            // a fresh one.
            drawer.Font = tab.Font;
            drawer.StreamTab = tab;

            return drawer;
        }
    }
}
