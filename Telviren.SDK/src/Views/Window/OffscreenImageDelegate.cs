using Telviren.SDK.Decoding.Interfaces.Media;

namespace Telviren.SDK.Views.Window
{
    /// <summary>
    /// Receives each frame an off-screen window drew, as width * height * 4 bytes.
    /// </summary>
    public delegate void OffscreenImageDelegate(int width, int height, byte[] image, PixelFormatType pixelFormat);
}
