/*
 * Defines response bodies for recorder control requests and the per-connection statistics they
 * carry, each a protobuf contract with explicit tags. Several responses return a name or path as
 * required strings. Property listings and suggestions carry repeated Property or
 * SuggestedValueMessage entries, while two responses carry nothing but extension storage. Every
 * class keeps unknown fields in its own extension object, so messages from a peer with more tags
 * keep them on a round trip.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using ProtoBuf;

namespace Telviren.Recorder.ControlMessages
{
	/// <summary>
	/// Holds the recording name as a required string at tag 1; GetRecordingNameResponseMessage
	/// below has the same shape but is a separate contract.
	/// </summary>
	[Serializable]
	[ProtoContract(Name="SetRecordingNameResponseMessage")]
	public class SetRecordingNameResponseMessage : IExtensible
	{
		private string _RecordingName;
		
		[ProtoMember(1, IsRequired = true, Name="RecordingName")]
		public string RecordingName
		{
			get
			{
				return this._RecordingName;
			}
			set
			{
				this._RecordingName = value;
			}
		}
		
		private IExtension extensionObject;
		
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}
	[Serializable]
	[ProtoContract(Name="GetRecordingNameResponseMessage")]
	public class GetRecordingNameResponseMessage : IExtensible
	{
		private string _RecordingName;
		
		[ProtoMember(1, IsRequired = true, Name="RecordingName")]
		public string RecordingName
		{
			get
			{
				return this._RecordingName;
			}
			set
			{
				this._RecordingName = value;
			}
		}
		
		private IExtension extensionObject;
		
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}
	/// <summary>
	/// Holds one required Path string at tag 1.
	/// </summary>
	[Serializable]
	[ProtoContract(Name="DeletePathResponseMessage")]
	public class DeletePathResponseMessage : IExtensible
	{
		private string _Path;
		
		[ProtoMember(1, IsRequired = true, Name="Path")]
		public string Path
		{
			get
			{
				return this._Path;
			}
			set
			{
				this._Path = value;
			}
		}
		
		private IExtension extensionObject;
		
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}
	/// <summary>
	/// Carries OldPath and NewPath as required strings at tags 1 and 2.
	/// </summary>
	[Serializable]
	[ProtoContract(Name="RenamePathResponseMessage")]
	public class RenamePathResponseMessage : IExtensible
	{
		private string _OldPath;
		
		[ProtoMember(1, IsRequired = true, Name="OldPath")]
		public string OldPath
		{
			get
			{
				return this._OldPath;
			}
			set
			{
				this._OldPath = value;
			}
		}
		private string _NewPath;
		
		[ProtoMember(2, IsRequired = true, Name="NewPath")]
		public string NewPath
		{
			get
			{
				return this._NewPath;
			}
			set
			{
				this._NewPath = value;
			}
		}
		
		private IExtension extensionObject;
		
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}
	/// <summary>
	/// Lists properties at repeated tag 1 with GrabberName at tag 2. The list is read-only, so
	/// callers fill it with Add. An empty list writes no tag 1 at all, and a reader then sees an
	/// empty list.
	/// </summary>
	[Serializable]
	[ProtoContract(Name="GetGrabberPropertyValuesResponseMessage")]
	public class GetGrabberPropertyValuesResponseMessage : IExtensible
	{
		private readonly List<Property> _Properties = new List<Property>();
		
		[ProtoMember(1, Name="Properties", DataFormat = DataFormat.Default)]
		public List<Property> Properties {
			get { return this._Properties; }
		}
		private string _GrabberName;
		
		[ProtoMember(2, IsRequired = true, Name="GrabberName")]
		public string GrabberName
		{
			get
			{
				return this._GrabberName;
			}
			set
			{
				this._GrabberName = value;
			}
		}
		
		private IExtension extensionObject;
		
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}
	/// <summary>
	/// Has no fields besides extension storage, so an instance with no unknown fields encodes to
	/// zero bytes.
	/// </summary>
	[Serializable]
	[ProtoContract(Name="SetGrabberPropertyValueResponseMessage")]
	public class SetGrabberPropertyValueResponseMessage : IExtensible
	{
		private IExtension extensionObject;
		
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}
	/// <summary>
	/// Pairs a required Property value with an optional Description, which follows the nullable
	/// pattern: it returns the empty string when unset while DescriptionSpecified reports false.
	/// </summary>
	[Serializable]
	[ProtoContract(Name="SuggestedValueMessage")]
	public class SuggestedValueMessage : IExtensible
	{
		private Property _Value;
		
		[ProtoMember(1, IsRequired = true, Name="Value")]
		public Property Value
		{
			get
			{
				return this._Value;
			}
			set
			{
				this._Value = value;
			}
		}
		private string _Description;
		
		[ProtoMember(2, IsRequired = false, Name="Description")]
		public string Description
		{
			get
			{
				return this._Description ?? "";
			}
			set
			{
				this._Description = value;
			}
		}
		[global::System.Xml.Serialization.XmlIgnore]
		[global::System.ComponentModel.Browsable(false)]
		public bool DescriptionSpecified
		{
			get
			{
				return this._Description != null;
			}
			set
			{
				// For example, with _Description null, true stores "", so the flag becomes true
				// and an empty tag 2 is written; false on a set description nulls it, so tag 2 is
				// skipped.
				if (value == (this._Description == null))
				{
					this._Description = value ? this.Description : null;
				}
			}
		}
		
		private bool ShouldSerializeDescription()
		{
			return this.DescriptionSpecified;
		}
		
		private void ResetDescription()
		{
			this.DescriptionSpecified = false;
		}
		
		private IExtension extensionObject;
		
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}
	[Serializable]
	[ProtoContract(Name="GetPropertyValueSuggestionsResponseMessage")]
	public class GetPropertyValueSuggestionsResponseMessage : IExtensible
	{
		private readonly List<SuggestedValueMessage> _SuggestedValues = new List<SuggestedValueMessage>();
		
		/// <summary>
		/// Declared before tag 1, but fields are identified by tag number, not by position in the
		/// class.
		/// </summary>
		[ProtoMember(2, Name="SuggestedValues", DataFormat = DataFormat.Default)]
		public List<SuggestedValueMessage> SuggestedValues {
			get { return this._SuggestedValues; }
		}
		private string _GrabberPluginName;
		
		[ProtoMember(1, IsRequired = true, Name="GrabberPluginName")]
		public string GrabberPluginName
		{
			get
			{
				return this._GrabberPluginName;
			}
			set
			{
				this._GrabberPluginName = value;
			}
		}
		
		private IExtension extensionObject;
		
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}
	/// <summary>
	/// Wraps a single required Pipeline at tag 1.
	/// </summary>
	[Serializable]
	[ProtoContract(Name="GetPipelineResponseMessage")]
	public class GetPipelineResponseMessage : IExtensible
	{
		private Pipeline _Pipeline;
		
		[ProtoMember(1, IsRequired = true, Name="Pipeline")]
		public Pipeline Pipeline
		{
			get
			{
				return this._Pipeline;
			}
			set
			{
				this._Pipeline = value;
			}
		}
		
		private IExtension extensionObject;
		
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}
	/// <summary>
	/// Repeated ConnectionStatistics at tag 1. The list instance is fixed, so merging data into an
	/// existing object appends entries rather than replacing them.
	/// </summary>
	[Serializable]
	[ProtoContract(Name="GetConnectionStatisticsResponseMessage")]
	public class GetConnectionStatisticsResponseMessage : IExtensible
	{
		private readonly List<ConnectionStatistics> _ConnectionStatistics = new List<ConnectionStatistics>();
		
		[ProtoMember(1, Name="ConnectionStatistics", DataFormat = DataFormat.Default)]
		public List<ConnectionStatistics> ConnectionStatistics {
			get { return this._ConnectionStatistics; }
		}
		
		private IExtension extensionObject;
		
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}
	/// <summary>
	/// Has no fields besides extension storage.
	/// </summary>
	[Serializable]
	[ProtoContract(Name="ToggleDayNightResponseMessage")]
	public class ToggleDayNightResponseMessage : IExtensible
	{
		private IExtension extensionObject;
		
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}
	/// <summary>
	/// Traffic figures between one source and one sink component, identified by both names and
	/// integer ids, with per-second rates. All six fields are required and written even when zero.
	/// </summary>
	[Serializable]
	[ProtoContract(Name="ConnectionStatistics")]
	public class ConnectionStatistics : IExtensible
	{
		private string _SourceComponentName;
		
		[ProtoMember(1, IsRequired = true, Name="SourceComponentName")]
		public string SourceComponentName
		{
			get
			{
				return this._SourceComponentName;
			}
			set
			{
				this._SourceComponentName = value;
			}
		}
		private string _SinkComponentName;
		
		[ProtoMember(2, IsRequired = true, Name="SinkComponentName")]
		public string SinkComponentName
		{
			get
			{
				return this._SinkComponentName;
			}
			set
			{
				this._SinkComponentName = value;
			}
		}
		private int _SourceComponentId;
		
		/// <summary>
		/// TwosComplement writes a plain varint: an id of 5 takes one byte, while any negative id
		/// takes ten.
		/// </summary>
		[ProtoMember(3, IsRequired = true, Name="SourceComponentId", DataFormat=DataFormat.TwosComplement)]
		public int SourceComponentId
		{
			get
			{
				return this._SourceComponentId;
			}
			set
			{
				this._SourceComponentId = value;
			}
		}
		private int _SinkComponentId;
		
		[ProtoMember(4, IsRequired = true, Name="SinkComponentId", DataFormat=DataFormat.TwosComplement)]
		public int SinkComponentId
		{
			get
			{
				return this._SinkComponentId;
			}
			set
			{
				this._SinkComponentId = value;
			}
		}
		private float _PacketsPerSecond;
		
		/// <summary>
		/// FixedSize writes the float as exactly four bytes whatever its value, so 0.5 and 12345.0
		/// cost the same.
		/// </summary>
		[ProtoMember(5, IsRequired = true, Name="PacketsPerSecond", DataFormat=DataFormat.FixedSize)]
		public float PacketsPerSecond
		{
			get
			{
				return this._PacketsPerSecond;
			}
			set
			{
				this._PacketsPerSecond = value;
			}
		}
		private long _BytesPerSecond;
		
		/// <summary>
		/// Varint encoding: 1,000,000 bytes per second fits in 21 bits and so takes three bytes.
		/// </summary>
		[ProtoMember(6, IsRequired = true, Name="BytesPerSecond", DataFormat=DataFormat.TwosComplement)]
		public long BytesPerSecond
		{
			get
			{
				return this._BytesPerSecond;
			}
			set
			{
				this._BytesPerSecond = value;
			}
		}
		
		private IExtension extensionObject;
		
		/// <summary>
		/// Returns the extension store, creating it only when createIfMissing is true; with false
		/// and nothing stored, it returns null.
		/// </summary>
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}
}
