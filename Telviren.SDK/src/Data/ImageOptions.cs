using Telviren.SDK.Decoding;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Interfaces;
namespace Telviren.SDK.Data {
    /// <summary>
    /// Options for decoding one or more images.
    /// By default, rectification and equiretingular conversion of the images are
    /// turned off
    /// </summary>
    public class ImageOptions : IImageOptions {
        /// <summary>
        /// Rectify is left at its default of false, so both conversions start off.
        /// </summary>
        public ImageOptions() {
            AsEquirectangular = false;
        }
        /// <summary>
        /// If set to true, the resultant images are rectified if camera information is available
        /// </summary>
        public bool Rectify { get; set; }

        /// <summary>
        /// If set to true, the resulting image is given back as an equirectangular shot.
        /// </summary>
        public bool AsEquirectangular { get; set; }

        /// <summary>
        /// Each instance gets its own decoding options. The setter accepts any value, including
        /// null.
        /// </summary>
        private IDecodingOptions _decodingOptions = new DecodingOptions();

        /// <summary>
        /// Formatting options for the image returned in the result
        /// </summary>
        public IDecodingOptions Decoding {
            get {
                return _decodingOptions;
            }
            set {
                _decodingOptions = value;
            }
        }
    }
}
