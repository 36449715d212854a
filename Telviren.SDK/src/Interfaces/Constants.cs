/*
 * Exposes one shared, read-only string naming a layer.
 */
namespace Telviren.SDK.Interfaces
{
	public class Constants
	{
		public static readonly string MouseLayerName = "MouseLayer";

	}
}
