namespace Telviren.SDK.Data.IO.Ply
{
    /// <summary>
    /// Encoding named on the header's format line.
    /// </summary>
    public enum PlyFormat
    {
        Ascii,
        BinaryLittleEndian,
        BinaryBigEndian
    }
}
