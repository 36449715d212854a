using System;

namespace Telviren.SDK.Recorder.Data
{
	/// <summary>
	/// A named block of bytes, the value of a BLOB property.
	/// </summary>
	[Serializable]
	public class Blob
	{
		public Blob()
		{
		}

		public Blob(byte[] contents, string name)
		{
			Contents = contents;
			Name = name;
		}

		public virtual byte[] Contents { get; set; }

		public string Name { get; set; }
	}
}
