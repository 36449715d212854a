using System.Drawing;

namespace Telviren.Interfaces.Drawing
{
    /// <summary>
    /// Interface for the drawing timeline for streams. Used by the drawers in the module.
    /// </summary>
    public interface IStreamDrawer
    {
        /// <summary>
        /// Information about the drawing tab
        /// </summary>
        IStreamTab StreamTab { get; set; }

        /// <summary>
        /// Used font
        /// </summary>
        Font Font { get; set; }

        /// <summary>
        /// Draws a streams and its 
        /// </summary>
        /// <param name="stream">The stream to draw</param>
        /// <param name="g">Drawing surface</param>
        /// <param name="box">Box to draw in</param>
        void Draw(IStreamInfo stream, Graphics g, Rectangle box);

        /// <summary>
        /// Draws a streams and its 
        /// </summary>
        /// <param name="stream">The stream to draw</param>
        /// <param name="g">Drawing surface</param>
        /// <param name="box">Box to draw in</param>
        /// <param name="brush">Brush to fill things</param>
        void Draw(IStreamInfo stream, Graphics g, Rectangle box, Brush brush);

        /// <summary>
        /// Draws a streams and its 
        /// </summary>
        /// <param name="stream">The stream to draw</param>
        /// <param name="g">Drawing surface</param>
        /// <param name="box">Box to draw in</param>
        /// <param name="pen">pen for drawing contours</param>
        void Draw(IStreamInfo stream, Graphics g, Rectangle box, Pen pen);

        /// <summary>
        /// Draws a streams and its 
        /// </summary>
        /// <param name="stream">The stream to draw</param>
        /// <param name="g">Drawing surface</param>
        /// <param name="box">Box to draw in</param>
        /// <param name="brush">Brush to fill things</param>
        /// <param name="pen">pen for drawing contours</param>
        void Draw(IStreamInfo stream, Graphics g, Rectangle box, Brush brush, Pen pen);
    }
}
