using System.Runtime.InteropServices;

namespace Telviren.SDK.Decoding.Ladybug
{
    /// <summary>
    /// Sensor readings of the camera head stored with an image. needSoftwareAdjustment tells the
    /// library to work out the borders of a 12-bit image that the camera did not compress.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct LadybugImageHeader
    {
        public uint uiTemperature;
        public uint uiHumidity;
        public uint uiAirPressure;
        public LadybugTriplet compass;
        public LadybugTriplet accelerometer;
        public LadybugTriplet gyroscope;
        [MarshalAs(UnmanagedType.I1)]
        public bool needSoftwareAdjustment;
    }
}
