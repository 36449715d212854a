using System.Runtime.InteropServices;

namespace Telviren.SDK.Decoding.Ladybug
{
    /// <summary>
    /// Tone mapping settings of a context, read and written with Get/SetToneMappingParams.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct LadybugToneMappingParams
    {
        public double dCompressionScale;
        public double dLocalAreaSize;
        public LadybugToneMappingMode toneMappingMode;
    }
}
