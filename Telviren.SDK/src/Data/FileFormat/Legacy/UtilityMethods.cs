/*
 * Treats a device name as a camera if it contains "cam" or "ladybug", any case.
 */
namespace Telviren.SDK.Data.FileFormat.Legacy
{
 class UtilityMethods
 {
    internal static bool DeviceIsCamera(string dev)
    {
      return dev != null && (dev.ToLowerInvariant().Contains("ladybug") || dev.ToLowerInvariant().Contains("cam"));
    }

 }
}
