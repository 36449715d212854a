using System.Runtime.InteropServices;

namespace Telviren.SDK.Decoding.Ladybug
{
    /// <summary>
    /// Camera state stored with each image. Gain adjustment and shutter hold one value per
    /// sensor, six in all.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct LadybugImageInfo
    {
        public uint ulFingerprint;
        public uint ulVersion;
        public uint ulTimeSeconds;
        public uint ulTimeMicroSeconds;
        public uint ulSequenceId;
        public uint ulHRate;
        public fixed uint arulGainAdjust[6];
        public uint ulWhiteBalance;
        public uint ulBayerGain;
        public uint ulBayerMap;
        public uint ulBrightness;
        public uint ulGamma;
        public uint ulSerialNum;
        public fixed uint ulShutter[6];
        public double dGPSLatitude;
        public double dGPSLongitude;
        public double dGPSAltitude;
    }
}
