using System;
using Telviren.SDK.Decoding.Interfaces.Enumerations;

namespace Telviren.SDK.Decoding.Interfaces
{
    /// <summary>
    /// Settings for decoding images; they include the Ladybug colour settings.
    /// </summary>
    public interface IDecodingOptions : ILadybugDecodingOptions, ICloneable
    {
        /// <summary>
        /// Quality from 1 to 100.
        /// </summary>
        int ImageQuality { get; set; }

        /// <summary>
        /// True when many frames are decoded in a row and speed matters more than rectification.
        /// </summary>
        bool Stream { get; set; }

        /// <summary>
        /// Which decoder JPEG images go to.
        /// </summary>
        JPEGDecoderType JPEGDecoder { get; set; }
    }
}
