using System.Drawing.Imaging;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Decoding.Interfaces.Codecs;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Decoding.AOS
{
    public partial class AOSDecoder
    {
        #region Private Fields
        /// <summary>
        /// All dimensions stay zero until the decoder is initialized, so zero means not yet known.
        /// </summary>
        private int _version = 0;
        private int _demodulatedWidth = 0;
        private int _modulatedWidth = 0;
        private int _imageWidth = 0;
        private int _imageHeight = 0;
        private bool _isInitialized = false;
        private bool _isColor = false;
        /// <summary>
        /// The buffer stays null until the first decode needs it.
        /// </summary>
        private byte[] _buffer = null;
        private IStreamCodec _codec = null;
        #endregion
    }
}
