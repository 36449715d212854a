namespace Telviren.SDK.Decoding.Interfaces
{
    /// <summary>
    /// Colour processing settings of the Ladybug decoders.
    /// </summary>
    public interface ILadybugDecodingOptions
    {
        float gamma { get; set; }

        float saturation { get; set; }

        bool sharpening { get; set; }

        bool noiseReduction { get; set; }

        bool falseColorRemoval { get; set; }
    }
}
