/*
 * Carries a video stream codec's parameters as mutable properties with no logic. No value is
 * checked, and Extradata stays null until it is assigned.
 */
using Telviren.SDK.Decoding.Interfaces.Codecs;

namespace Telviren.SDK.Decoding.Codecs
{
    public class VideoCodec: IStreamCodec
    {
        public int CodecID { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public int PixelFormat { get; set; }

        public byte[] Extradata { get; set; }

        public int CodecTag { get; set; }

        public int IdctAlgo { get; set; }

        public int StreamCodecTag { get; set; }

        public int CodedWidth { get; set; }

        public int CodedHeight { get; set; }
    }
}
