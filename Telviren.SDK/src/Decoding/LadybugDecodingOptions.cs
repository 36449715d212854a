/*
 * Holds the same five Ladybug color processing settings that DecodingOptions carries, as plain
 * values with no logic.
 */
using Telviren.SDK.Decoding.Interfaces;

namespace Telviren.SDK.Decoding
{
    public class LadybugDecodingOptions : ILadybugDecodingOptions
    {
        public float gamma { get; set; }
        public float saturation { get; set; }
        public bool sharpening { get; set; }
        public bool noiseReduction { get; set; }
        public bool falseColorRemoval { get; set; }
    }
}
