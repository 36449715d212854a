/*
 * Wraps what travels in one protobuf-net message: an optional request on tag 1, an optional
 * response on tag 2 and a list of events on tag 3. None of them is required, so any combination
 * serialises, including none at all.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Telviren.Recorder.ControlMessages
{
	/// <summary>"Container" for all event and request message types</summary>
	[Serializable(), ProtoContract(Name=@"MessageBase")]
	public partial class MessageBase : IExtensible
	{
		private RequestBase _Request;
		/// <summary>"Client" to "server" request message</summary>
		[ProtoMember(1, IsRequired = false, Name=@"Request", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(default(RequestBase))]
		public RequestBase Request
		{
			get { return _Request; }
			set { _Request = value; }
		}
		private ResponseBase _Response;
		/// <summary>"Server" to "client" response message</summary>
		[ProtoMember(2, IsRequired = false, Name=@"Response", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(default(ResponseBase))]
		public ResponseBase Response
		{
			get { return _Response; }
			set { _Response = value; }
		}
		/// <summary>
		/// Created once and never replaced, so Events is never null. Decoding adds each received
		/// event to this same list, and an empty list writes nothing.
		/// </summary>
		private readonly List<Events.EventBase> _Events = new List<Events.EventBase>();
		/// <summary>"Server" to "client" event message</summary>
		[ProtoMember(3, Name=@"Events", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public List<Events.EventBase> Events
		{
			get { return _Events; }
		}

		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
