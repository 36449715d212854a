using System.Drawing;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Lets a camera of type T be picked by a click on the screen.
    /// </summary>
    public interface ISupportCameraIDSelection<T>
    {
        /// <summary>
        /// Selects the camera shown at the given screen point.
        /// </summary>
        void SetSelectedCam(Point screenCoordinate);
    }
}
