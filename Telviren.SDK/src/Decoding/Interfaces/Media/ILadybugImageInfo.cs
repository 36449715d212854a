using System.Collections.Generic;

namespace Telviren.SDK.Decoding.Interfaces.Media
{
    /// <summary>
    /// Camera settings that a Ladybug camera stores with each image.
    /// </summary>
    public interface ILadybugImageInfo
    {
        List<uint> arulGainAdjust { get; }

        uint ulWhiteBalance { get; }

        uint ulBayerGain { get; }

        uint ulBayerMap { get; }

        uint ulBrightness { get; }

        uint ulGamma { get; }

        uint ulSerialNum { get; }

        List<uint> ulShutter { get; }
    }
}
