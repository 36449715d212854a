using System;
using ProtoBuf;

namespace Telviren.Recorder.ControlMessages
{
	/// <summary>
	/// One error of a failed request, reported in ResponseBase.Errors.
	/// </summary>
	[Serializable]
	[ProtoContract(Name = "ResponseError")]
	public class ResponseError : IExtensible
	{
		[ProtoMember(1, IsRequired = true, Name = "Description")]
		public string Description { get; set; }

		private IExtension extensionObject;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}
}
