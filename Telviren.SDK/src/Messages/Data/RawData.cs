/*
 * Wraps an opaque byte array as a data item; the array is stored as given, with no decoding or
 * length checks.
 */
namespace Telviren.SDK.Messages.Data
{
	#region using directives


	using Telviren.SDK.Interfaces.Messages.Data;
	using Telviren.SDK.ProtocolBuffers;
	using Telviren.SDK.ProtocolBuffers.Coordinates;

	#endregion

	public class RawData : Data
	{
		public RawData(byte[] data)
		{
			Data = data;
		}

		public byte[] Data { get; private set; }
	}
}
