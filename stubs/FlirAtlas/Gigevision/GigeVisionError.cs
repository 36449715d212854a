// Stand-in for the FLIR Atlas SDK (Flir.Atlas.Gigevision): result of connecting to a camera.
namespace Flir.Atlas.Gigevision
{
  public enum GigeVisionError
  {
    NoError,
    // No camera answers at the address given.
    DeviceNotFound
  }
}
