/*
 * Property bag of per-image settings exposed through ILadybugImageInfo. It applies no defaults, so
 * both list properties stay null until a caller assigns them.
 */
namespace Telviren.SDK.Messages.Media
{
    #region using directives

    using System.Collections.Generic;

    using Telviren.SDK.Decoding.Interfaces.Media;

    #endregion

    public class LadybugImageInfo : ILadybugImageInfo
    {
        public List<uint> arulGainAdjust { get; set; }

        public uint ulWhiteBalance { get; set; }

        public uint ulBayerGain { get; set; }

        public uint ulBayerMap { get; set; }

        public uint ulBrightness { get; set; }

        public uint ulGamma { get; set; }

        public uint ulSerialNum { get; set; }

        public List<uint> ulShutter { get; set; }
    }
}
