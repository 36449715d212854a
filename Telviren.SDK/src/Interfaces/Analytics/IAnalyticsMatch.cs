using System.Drawing;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Geometries;

namespace Telviren.SDK.Interfaces.Analytics
{
    /// <summary>
    /// IAnalyticsMatch interface.
    /// 
    /// To provide analytics information the main things we want to tell someone (whoever
    /// or whatever consumes the data) are as follows:
    /// 
    /// The Geometry of the match
    /// The Frame Information associated with the match
    /// Any other auxiliary information, such as images matching the area seen in the frame information
    /// 
    /// The interface provides the methods needed to set the appropriate information
    /// associated with an IAnalyticsMatch instance.
    /// 
    /// </summary>
    public interface IAnalyticsMatch
    {
        /// <summary>
        /// Sets the frame info.
        /// </summary>
        /// <param name="info">Frame Info.</param>
        void SetFrameInfo(IFrame info);

        /// <summary>
        /// Sets the index of the frame.
        /// </summary>
        /// <param name="index">Index.</param>
        void SetFrameIndex(int index);

        /// <summary>
        /// Sets the geometry of the match.
        /// </summary>
        /// <param name="geom">Geom.</param>
        void SetGeometry(IGeometry geom);

        /// <summary>
        /// Sets the well-known-text geometry of the match.
        /// </summary>
        /// <param name="wkt">Wkt.</param>
        void SetGeometry(string wkt);
        /// <summary>
        /// Free text that describes the match to whoever consumes it.
        /// </summary>
        void SetDescription(string text);
        /// <summary>
        /// Short title shown for the match.
        /// </summary>
        void SetTitle(string title);
        /// <summary>
        /// Attaches an image under the given name, such as the area seen in the frame.
        /// </summary>
        void AddImage(Bitmap image, string name);
    }
}
