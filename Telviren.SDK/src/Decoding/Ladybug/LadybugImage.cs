using System.Runtime.InteropServices;

namespace Telviren.SDK.Decoding.Ladybug
{
    /// <summary>
    /// One frame of the six sensors as the library reads it from a stream or takes it for
    /// conversion. pData points at uiDataSizeBytes bytes that the caller (or the stream context)
    /// owns; the struct never copies them.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct LadybugImage
    {
        public uint uiCols;
        public uint uiRows;
        public uint uiFullCols;
        public uint uiFullRows;
        public LadybugDataFormat dataFormat;
        public LadybugResolution resolution;
        public LadybugTimestamp timeStamp;
        public LadybugImageInfo imageInfo;
        public byte* pData;
        public uint uiDataSizeBytes;
        public uint uiSeqNum;
        public uint uiBufferIndex;
        [MarshalAs(UnmanagedType.I1)]
        public bool bStippled;
        public LadybugStippledFormat stippledFormat;
        public LadybugImageBorder imageBorder;
        public LadybugImageHeader imageHeader;
        public fixed uint ulReserved[3];
    }
}
