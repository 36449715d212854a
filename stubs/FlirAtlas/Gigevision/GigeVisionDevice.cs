// Stand-in for the FLIR Atlas SDK (Flir.Atlas.Gigevision): a camera that discovery found.
namespace Flir.Atlas.Gigevision
{
  public class GigeVisionDevice
  {
    internal GigeVisionDevice(string name, string ipAddress, string deviceId, string serialNumber)
    {
      Name = name;
      IpAddress = ipAddress;
      DeviceId = deviceId;
      SerialNumber = serialNumber;
    }

    public string Name { get; }
    public string IpAddress { get; }
    public string DeviceId { get; }
    internal string SerialNumber { get; }
  }
}
