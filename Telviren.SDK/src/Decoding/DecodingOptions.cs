/*
 * Holds the decoding settings a caller passes in: a JPEG quality kept within 1 to 100, a streaming
 * flag, the JPEG decoder choice and color processing values. Clone builds a new instance from each
 * of these properties.
 */
using System;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Decoding.Interfaces.Enumerations;

namespace Telviren.SDK.Decoding
{
    public class DecodingOptions : IDecodingOptions
    {
        public const int MaximumImageQuality = 100;

        public const int MinimumImageQuality = 1;

        private int _imageQuality = MaximumImageQuality;

        public int ImageQuality
        {
            get { return _imageQuality; }
            // Clamps instead of rejecting: 0 or any negative value becomes 1, 150 becomes 100, and
            // 75 stays 75.
            set { _imageQuality = System.Math.Min(MaximumImageQuality, System.Math.Max(MinimumImageQuality, value)); }
        }

        // the requested "speed" of this call. If this is false, then the caller might be 
        // decoding a lot of frames and will be slower if the rectification step is added.
        public bool Stream { get; set; }

        public DecodingOptions()
        {
            Stream = false;
        }

        public object Clone()
        {
            // Builds a DecodingOptions rather than the runtime type, so the copy does not carry a
            // derived instance's extra properties.
            return new DecodingOptions
            {
                ImageQuality = this._imageQuality,
                Stream = this.Stream,
                JPEGDecoder = this.JPEGDecoder,
                gamma = this.gamma,
                saturation = this.saturation,
                sharpening = this.sharpening,
                noiseReduction = this.noiseReduction,
                falseColorRemoval = this.falseColorRemoval
            };
        }

        public JPEGDecoderType JPEGDecoder { get; set; }

        public float gamma { get; set; }
        public float saturation { get; set; }
        public bool sharpening { get; set; }
        public bool noiseReduction { get; set; }
        public bool falseColorRemoval { get; set; }
    }
}
