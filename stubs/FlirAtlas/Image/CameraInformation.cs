// Stand-in for the FLIR Atlas SDK (Flir.Atlas.Image): the camera that took an image.
namespace Flir.Atlas.Image
{
  public class CameraInformation
  {
    internal CameraInformation(string serialNumber)
    {
      SerialNumber = serialNumber;
    }

    public string SerialNumber { get; }
  }
}
