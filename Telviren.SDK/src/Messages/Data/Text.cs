/*
 * Text data item whose payload is decoded once, at construction, from UTF-8 bytes into a string.
 */
namespace Telviren.SDK.Messages.Data
{
	#region using directives

	using System.Data;
	using System.Text;

	using Telviren.SDK.Interfaces.Messages.Data;
	using Telviren.SDK.Interfaces.Messages.Types;
	using Telviren.SDK.ProtocolBuffers;
	using Telviren.SDK.ProtocolBuffers.Coordinates;

	#endregion

	public class Text : Data, IText
	{
		public Text(string id, IRational timebase, byte[] buffer)
		{
            DataId = id;
			TimeBase = timebase;
			// Invalid UTF-8 sequences become replacement characters instead of throwing; a null
			// buffer throws from GetString.
			TextValue = Encoding.UTF8.GetString(buffer);
		}

        public string TextValue { get; private set; }

        public void Dispose()
		{
		}
	}
}
