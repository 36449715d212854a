using System.Drawing;
using Telviren.SDK.Interfaces.Events;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Provide access on changed component of view
    /// </summary>
    public interface IViewChangesObservable
    {
        /// <summary>
        /// event if changed on Png Mask Render strategy
        /// </summary>
        event ViewChangedEventHandler ViewChangedEvent;

        /// <summary>
        ///  event if fov has changed
        /// </summary>
        event FieldOfViewChangedEventHandler FieldOfViewChangedEvent;
    }


    /// <summary>
    /// Telviren IView interface. IVIew represents a display for Telviren.
    /// </summary>
    public interface IView
    {
        /// <summary>
        /// Sets the brightness of the view. 0 is brightest, 100 is darkest.
        /// Please note that the brightness level is logarithmic. This is, 
        /// a level <0-50> doesn't differ much, while a level <50-100> is a 
        /// scale 1:100 
        /// </summary>
        /// <param name="brightness"></param>
        void SetBrightness(double brightness);

        /// <summary>
        /// Captures the screen and returns it as a bitmap.
        /// </summary>
        /// <returns>Bitmap</returns>
        Bitmap CaptureScreen();

        /// <summary>
        /// Removes all render strategies.
        /// </summary>
        void ClearRenderStrategies();

        /// <summary>
        /// Changes the configuration of the cameras.
        /// </summary>
        /// <param name="config"></param>
        void ReRender(ICameraServerConfiguration config);

        /// <summary>
        /// Returns if currently the camera indicator markers are shown.
        /// </summary>
        /// <value><c>true</c> if camera indicator shown; otherwise, <c>false</c>.</value>
        bool ShowCameraIndicator { get; set; }

        /// <summary>
        ///  Inits the View
        /// </summary>
        void RenderDisplay();
    }
}
