/*
 * Holds one static test that treats a device name as a camera when it contains "ladybug" or "cam"
 * in any case; null gives false.
 */
using Telviren.SDK.Interfaces;
using Telviren.SDK.ProtocolBuffers;
using Telviren.SDK.ProtocolBuffers.Data;

namespace Telviren.SDK.Data.FileFormat.Protobuf
{
	internal class UtilityMethods
	{
		internal static bool DeviceIsCamera(string dev)
		{
			return dev != null && (dev.ToLowerInvariant().Contains("ladybug") || dev.ToLowerInvariant().Contains("cam"));
		}
	}
}
