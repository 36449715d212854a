using System.Drawing;

namespace Telviren.Interfaces
{
    /// <summary>
    /// Drawing informations for timeline
    /// </summary>
    public interface IStreamTab
    {
        /// <summary>
        /// Font of timeline
        /// </summary>
        Font Font { get; }

        /// <summary>
        /// Offset of timeline display
        /// </summary>
        int DisplayFrameOffset { get; }

        /// <summary>
        /// Length for timeline display
        /// </summary>
        int DisplayFrameLength { get; }
    }
}
