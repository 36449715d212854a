using OpenTK;

namespace Telviren.SDK.Utils.OpenGL
{
    /// <summary>
    /// The matrices and viewport a view is drawn with; a layer renderer takes them over from the
    /// active render strategy.
    /// </summary>
    public interface IGLViewPort
    {
        Matrix4d Projection { get; set; }

        Matrix4d ModelView { get; set; }

        /// <summary>
        /// X, Y, width and height of the viewport.
        /// </summary>
        Vector4d ViewPort { get; set; }
    }
}
