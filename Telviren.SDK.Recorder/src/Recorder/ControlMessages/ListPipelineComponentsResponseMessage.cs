/*
 * Holds a repeated list of PipelineComponentPlugin messages under field 1, plus the extension slot
 * for undeclared wire fields.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace Telviren.Recorder.ControlMessages
{
	[global::ProtoBuf.ProtoContract(Name = "ListPipelineComponentsResponseMessage")]
	[Serializable]
	public class ListPipelineComponentsResponseMessage : IExtensible
	{
		/// <summary>
		/// Created empty and only exposed through a getter, so deserialization fills this same list
		/// instance.
		/// </summary>
		private readonly List<PipelineComponentPlugin> _PipelineComponentPlugins = new List<PipelineComponentPlugin>();

		private IExtension extensionObject;

		[global::ProtoBuf.ProtoMember(1, Name = "PipelineComponentPlugins", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public List<PipelineComponentPlugin> PipelineComponentPlugins
		{
			get
			{
				return _PipelineComponentPlugins;
			}
		}

		IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
