// Stand-in for the FLIR Atlas SDK (Flir.Atlas.Gigevision): a GigE Vision thermal camera, here a
// stand-in camera on loopback (see StandInCameras).
using System;
using System.Threading.Tasks;
using Flir.Atlas.Gigevision.Streaming;

namespace Flir.Atlas.Gigevision
{
  public class GigeVisionThermalCamera : IDisposable
  {
    public ThermalStream ThermalStream { get; } = new ThermalStream();

    public Task<GigeVisionError> Connect(string ip)
    {
      return Task.Run(() =>
      {
        var device = StandInCameras.Find(ip);
        if (device == null)
          return GigeVisionError.DeviceNotFound;
        ThermalStream.Open(device.SerialNumber);
        return GigeVisionError.NoError;
      });
    }

    public void Disconnect()
    {
      ThermalStream.StopGrabbing();
      ThermalStream.Close();
    }

    public void Dispose()
    {
      Disconnect();
    }
  }
}
