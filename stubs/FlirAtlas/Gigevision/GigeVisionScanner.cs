// Stand-in for the FLIR Atlas SDK (Flir.Atlas.Gigevision): discovery of GigE Vision cameras,
// here the stand-in cameras that FLIR_ATLAS_STANDIN_CAMERAS names (see StandInCameras).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Flir.Atlas.Gigevision
{
  public class GigeVisionScanner : IDisposable
  {
    public Task<List<GigeVisionDevice>> Scan()
    {
      return Task.Run(() => StandInCameras.List());
    }

    // The stand-in holds no network resources.
    public void Dispose()
    {
    }
  }
}
