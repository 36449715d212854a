/*
 * Wraps one OutputCatalog as a required nested message under field 1. It also has the usual
 * extension slot for undeclared fields.
 */
using ProtoBuf;
using System;

namespace Telviren.Recorder.ControlMessages
{
	[global::ProtoBuf.ProtoContract(Name = "GetOutputCatalogResponseMessage")]
	[Serializable]
	public class GetOutputCatalogResponseMessage : IExtensible
	{
		private OutputCatalog _Catalog;

		private IExtension extensionObject;

		/// <summary>
		/// DataFormat.Default writes the catalog as a length-prefixed embedded message, not as a
		/// flat value.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = "Catalog", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public OutputCatalog Catalog
		{
			get
			{
				return _Catalog;
			}
			set
			{
				_Catalog = value;
			}
		}

		IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
