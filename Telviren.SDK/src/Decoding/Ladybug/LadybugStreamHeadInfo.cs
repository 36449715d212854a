using System.Runtime.InteropServices;

namespace Telviren.SDK.Decoding.Ladybug
{
    /// <summary>
    /// Header of a Ladybug stream file.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct LadybugStreamHeadInfo
    {
        /// <summary>
        /// Frames per second at which the stream was recorded.
        /// </summary>
        public uint ulFrameRate;
    }
}
