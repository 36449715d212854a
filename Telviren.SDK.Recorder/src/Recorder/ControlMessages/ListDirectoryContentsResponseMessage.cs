/*
 * Pairs a required Path string (field 1) with a repeated list of FileSystemEntry messages (field
 * 2). It also has an extension slot for fields it does not declare.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace Telviren.Recorder.ControlMessages
{
	[global::ProtoBuf.ProtoContract(Name = "ListDirectoryContentsResponseMessage")]
	[Serializable]
	public class ListDirectoryContentsResponseMessage : IExtensible
	{
		private string _Path;

		/// <summary>
		/// Exposed without a setter and never null. Deserialized entries are appended here in the
		/// order they arrive.
		/// </summary>
		private readonly List<FileSystemEntry> _Contents = new List<FileSystemEntry>();

		private IExtension extensionObject;

		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = "Path", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string Path
		{
			get
			{
				return _Path;
			}
			set
			{
				_Path = value;
			}
		}

		[global::ProtoBuf.ProtoMember(2, Name = "Contents", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public List<FileSystemEntry> Contents
		{
			get
			{
				return _Contents;
			}
		}

		IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
