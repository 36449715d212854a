namespace Telviren.SDK.Decoding.Interfaces.Enumerations
{
    /// <summary>
    /// Decoder for JPEG images. Zero, the value when none is set, leaves them to the bitmap
    /// decoder.
    /// </summary>
    public enum JPEGDecoderType
    {
        LibJpegTurbo = 1
    }
}
