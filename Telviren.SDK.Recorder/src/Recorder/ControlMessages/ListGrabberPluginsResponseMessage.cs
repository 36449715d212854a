/*
 * Lists GrabberPlugin messages as repeated field 1. It has no other declared data, only the
 * extension slot.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace Telviren.Recorder.ControlMessages
{
	[global::ProtoBuf.ProtoContract(Name = "ListGrabberPluginsResponseMessage")]
	[Serializable]
	public class ListGrabberPluginsResponseMessage : IExtensible
	{
		/// <summary>
		/// Never null and has no setter. Incoming entries are appended, and an empty list writes
		/// nothing.
		/// </summary>
		private readonly List<GrabberPlugin> _GrabberPlugins = new List<GrabberPlugin>();

		private IExtension extensionObject;

		[global::ProtoBuf.ProtoMember(1, Name = "GrabberPlugins", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public List<GrabberPlugin> GrabberPlugins
		{
			get
			{
				return _GrabberPlugins;
			}
		}

		IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
