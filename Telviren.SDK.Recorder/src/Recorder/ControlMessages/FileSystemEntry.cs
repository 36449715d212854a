/*
 * Describes one disk, directory or file entry: required type and name at tags 1 and 2, plus
 * optional raw bytes at tag 3 that are written only when non-null.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace Telviren.Recorder.ControlMessages
{
	[Serializable]
	[ProtoContract(Name="FileSystemEntry")]
	public class FileSystemEntry : IExtensible
	{
		/// <summary>
		/// No member is 0, so a new instance holds 0 in Type, which matches none of DISK, DIRECTORY
		/// or FILE until it is set, and that 0 is still written because the field is required.
		/// </summary>
		[ProtoContract(Name="FileSystemEntryType")]
		public enum FileSystemEntryType
		{
			[ProtoEnum(Name = @"DISK", Value = 1)]
			DISK = 1,
			
			[ProtoEnum(Name = @"DIRECTORY", Value = 2)]
			DIRECTORY = 2,
			
			[ProtoEnum(Name = @"FILE", Value = 3)]
			FILE = 3
		}
		private FileSystemEntryType _Type;
		
		[ProtoMember(1, IsRequired = true, Name="Type", DataFormat = DataFormat.TwosComplement)]
		public FileSystemEntryType Type
		{
			get
			{
				return this._Type;
			}
			set
			{
				this._Type = value;
			}
		}
		private string _Name;
		
		[ProtoMember(2, IsRequired = true, Name="Name")]
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				this._Name = value;
			}
		}
		private byte[] _Image;
		
		[ProtoMember(3, IsRequired = false, Name="Image")]
		public byte[] Image
		{
			get
			{
				return this._Image ?? null;
			}
			set
			{
				this._Image = value;
			}
		}
		[global::System.Xml.Serialization.XmlIgnore]
		[global::System.ComponentModel.Browsable(false)]
		public bool ImageSpecified
		{
			get
			{
				return this._Image != null;
			}
			set
			{
				// Setting true while _Image is null stores this.Image, which is also null, so the
				// flag stays false; only false on a set field has an effect, and it drops the
				// bytes.
				if (value == (this._Image == null))
				{
					this._Image = value ? this.Image : null;
				}
			}
		}
		
		private bool ShouldSerializeImage()
		{
			return this.ImageSpecified;
		}
		
		private void ResetImage()
		{
			this.ImageSpecified = false;
		}
		
		private IExtension extensionObject;
		
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}
}
