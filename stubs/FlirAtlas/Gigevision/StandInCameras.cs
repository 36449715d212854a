// Stand-in for the FLIR Atlas SDK (Flir.Atlas.Gigevision): the stand-in cameras on this machine.
using System;
using System.Collections.Generic;
using System.Net;

namespace Flir.Atlas.Gigevision
{
  // The environment variable FLIR_ATLAS_STANDIN_CAMERAS lists the loopback addresses at which a
  // stand-in camera answers, separated by ';' or ','; unset, one camera answers at 127.0.0.1.
  // Addresses that are not loopback are skipped: the stand-in cameras live on this machine.
  internal static class StandInCameras
  {
    public const string Setting = "FLIR_ATLAS_STANDIN_CAMERAS";

    public static List<GigeVisionDevice> List()
    {
      var devices = new List<GigeVisionDevice>();
      var setting = Environment.GetEnvironmentVariable(Setting) ?? "127.0.0.1";
      foreach (var entry in setting.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
      {
        IPAddress address;
        if (!IPAddress.TryParse(entry.Trim(), out address) || !IPAddress.IsLoopback(address))
          continue;
        var serial = (55001000 + devices.Count + 1).ToString();
        devices.Add(new GigeVisionDevice("FLIR stand-in thermal camera", address.ToString(),
          "standin-" + serial, serial));
      }
      return devices;
    }

    public static GigeVisionDevice Find(string ip)
    {
      IPAddress address;
      if (ip == null || !IPAddress.TryParse(ip, out address))
        return null;
      return List().Find(d => IPAddress.Parse(d.IpAddress).Equals(address));
    }
  }
}
