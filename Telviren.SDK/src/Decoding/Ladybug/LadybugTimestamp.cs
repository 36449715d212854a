using System.Runtime.InteropServices;

namespace Telviren.SDK.Decoding.Ladybug
{
    /// <summary>
    /// Capture time of an image: host time in seconds and microseconds since 1970, and the
    /// camera bus cycle time.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct LadybugTimestamp
    {
        public uint ulSeconds;
        public uint ulMicroSeconds;
        public uint ulCycleSeconds;
        public uint ulCycleCount;
        public uint ulCycleOffset;
    }
}
