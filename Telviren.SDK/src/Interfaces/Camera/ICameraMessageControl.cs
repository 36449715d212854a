/*
 * Accepts a camera control request and announces new ones through an event whose handler receives
 * the ICameraControl.
 */
namespace Telviren.SDK.Interfaces.Camera
{
    public delegate void NewCamerMessageControlEventHandler(object sender, ICameraControl cameracontrol);

    public interface ICameraMessageControl
    {
        bool SetCameraControl(ICameraControl cameracontrol);

        event NewCamerMessageControlEventHandler NewCamerMessageControlEvent;
    }
}
