/*
 * An IJPEGCodec implementation with no state or behavior beyond a parameterless constructor.
 */
using Telviren.SDK.Decoding.Interfaces.Codecs;

namespace Telviren.SDK.Decoding.Codecs
{
    public class JPEGCodec : IJPEGCodec
    {
        public JPEGCodec()
        {
        }
    }
}
