/*
 * Defines the protobuf-net contract for a client-to-server request. It has a required integer Id
 * and MessageType on tags 1 and 2, plus one optional sub-message property per kind of request on
 * tags 50 through 79. Each sub-message starts null, and null matches its declared default, so it
 * is left off the wire; a request carries only the parts that were set. This class does not check
 * that Type agrees with the sub-message that is set, or that only one is set. Fields with
 * undeclared tags received from a peer are held in the extension object.
 */
using System;
using ProtoBuf;

namespace Telviren.Recorder.ControlMessages
{
	/// <summary>"Client" to "server" request message</summary>
    [Serializable, ProtoContract(Name = @"RequestBase")]
    public partial class RequestBase : IExtensible
    {
        /// <summary>
        /// Tag 1, written as a plain varint because of TwosComplement. The key byte is 0x08, and an
        /// Id of 300 then follows as 0xAC 0x02, while a negative Id takes ten bytes. Being
        /// required, it is written even when it is 0.
        /// </summary>
        private int _Id;
        /// <summary>Message identifier</summary>
        [ProtoMember(1, IsRequired = true, Name = @"Id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }
        /// <summary>
        /// Tag 2, where the enum is written as its integer value after key byte 0x10. It is also
        /// required, so it is written even when it holds the enum's zero value.
        /// </summary>
        private MessageType _Type;
        /// <summary>Message type</summary>
        [ProtoMember(2, IsRequired = true, Name = @"Type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public MessageType Type
        {
            get { return _Type; }
            set { _Type = value; }
        }
        /// <summary>
        /// Tag 51. Sub-messages use wire type 2, so the key is 51*8+2 = 410, written as the two
        /// varint bytes 0x9A 0x03, followed by the body length and body. The inner message marks
        /// its Pipeline member as required.
        /// </summary>
        private SetPipelineRequestMessage _SetPipelineRequest;
        [ProtoMember(51, IsRequired = false, Name = @"SetPipelineRequest", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(SetPipelineRequestMessage))]
        public SetPipelineRequestMessage SetPipelineRequest
        {
            get { return _SetPipelineRequest; }
            set { _SetPipelineRequest = value; }
        }
        /// <summary>
        /// Declared between tags 51 and 50, but declaration order has no effect on decoding, which
        /// matches fields by tag alone. Its message has no fields, so an empty instance is written
        /// as B2 04 00: key 562, then length 0.
        /// </summary>
        private AutoCalibrateRequestMessage _AutoCalibrateRequest;
        [ProtoMember(70, IsRequired = false, Name = @"AutoCalibrateRequest", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(AutoCalibrateRequestMessage))]
        public AutoCalibrateRequestMessage AutoCalibrateRequest
        {
            get { return _AutoCalibrateRequest; }
            set { _AutoCalibrateRequest = value; }
        }
        /// <summary>
        /// Tag 50 is the lowest sub-message tag. Any tag above 15 needs a two-byte key, here 402
        /// (0x92 0x03). An empty StartPipelineRequestMessage is enough to send it, because any
        /// non-null value differs from the null default.
        /// </summary>
        private StartPipelineRequestMessage _StartPipelineRequest;
        [ProtoMember(50, IsRequired = false, Name = @"StartPipelineRequest", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(StartPipelineRequestMessage))]
        public StartPipelineRequestMessage StartPipelineRequest
        {
            get { return _StartPipelineRequest; }
            set { _StartPipelineRequest = value; }
        }
        /// <summary>
        /// Tag 53. Setting the property back to null drops the stop request from the next
        /// serialised output, because null equals the declared default.
        /// </summary>
        private StopPipelineRequestMessage _StopPipelineRequest;
        [ProtoMember(53, IsRequired = false, Name = @"StopPipelineRequest", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(StopPipelineRequestMessage))]
        public StopPipelineRequestMessage StopPipelineRequest
        {
            get { return _StopPipelineRequest; }
            set { _StopPipelineRequest = value; }
        }
        /// <summary>
        /// Tag 52. The setter stores the caller's instance itself, so changes made to that object
        /// after assignment appear when this request is serialised.
        /// </summary>
        private ListGrabberPluginsRequestMessage _ListGrabberPluginsRequest;
        [ProtoMember(52, IsRequired = false, Name = @"ListGrabberPluginsRequest", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(ListGrabberPluginsRequestMessage))]
        public ListGrabberPluginsRequestMessage ListGrabberPluginsRequest
        {
            get { return _ListGrabberPluginsRequest; }
            set { _ListGrabberPluginsRequest = value; }
        }
        /// <summary>
        /// Tag 54. The property holds at most one message of this kind, so two device discoveries
        /// need two RequestBase instances.
        /// </summary>
        private DiscoverDevicesRequestMessage _DiscoverDevicesRequest;
        [ProtoMember(54, IsRequired = false, Name = @"DiscoverDevicesRequest", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(DiscoverDevicesRequestMessage))]
        public DiscoverDevicesRequestMessage DiscoverDevicesRequest
        {
            get { return _DiscoverDevicesRequest; }
            set { _DiscoverDevicesRequest = value; }
        }
        /// <summary>
        /// Tag 55. The Name string is the field name used in generated schema; only the tag number
        /// identifies the field in the bytes.
        /// </summary>
        private ListPipelineComponentsRequestMessage _ListPipelineComponentsRequest;
        [ProtoMember(55, IsRequired = false, Name = @"ListPipelineComponentsRequest", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(ListPipelineComponentsRequestMessage))]
        public ListPipelineComponentsRequestMessage ListPipelineComponentsRequest
        {
            get { return _ListPipelineComponentsRequest; }
            set { _ListPipelineComponentsRequest = value; }
        }
        /// <summary>
        /// Tag 56. Renumbering any of these members breaks peers using the old numbers, since they
        /// would read the bytes as another request kind or skip them.
        /// </summary>
        private GetOutputCatalogRequestMessage _GetOutputCatalogRequest;
        [ProtoMember(56, IsRequired = false, Name = @"GetOutputCatalogRequest", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(GetOutputCatalogRequestMessage))]
        public GetOutputCatalogRequestMessage GetOutputCatalogRequest
        {
            get { return _GetOutputCatalogRequest; }
            set { _GetOutputCatalogRequest = value; }
        }
        /// <summary>
        /// Tag 57. If this tag occurs twice in one received buffer, standard protobuf decoding
        /// merges the two sub-messages into one rather than keeping both.
        /// </summary>
        private GetRunningStateRequestMessage _GetRunningStateRequest;
        [ProtoMember(57, IsRequired = false, Name = @"GetRunningStateRequest", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(GetRunningStateRequestMessage))]
        public GetRunningStateRequestMessage GetRunningStateRequest
        {
            get { return _GetRunningStateRequest; }
            set { _GetRunningStateRequest = value; }
        }
        /// <summary>
        /// Tag 58, key 466 (0xD2 0x03). Setting this property does not set Type; the caller sets
        /// both.
        /// </summary>
        private PingRequestMessage _PingRequest;
        [ProtoMember(58, IsRequired = false, Name = @"PingRequest", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(PingRequestMessage))]
        public PingRequestMessage PingRequest
        {
            get { return _PingRequest; }
            set { _PingRequest = value; }
        }
        /// <summary>
        /// Tag 59. A RequestBase fresh from its constructor has every sub-message null, so it
        /// serialises only Id and Type.
        /// </summary>
        private ListComponentInstancesRequestMessage _ListComponentInstancesRequest;
        [ProtoMember(59, IsRequired = false, Name = @"ListComponentInstancesRequest", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(ListComponentInstancesRequestMessage))]
        public ListComponentInstancesRequestMessage ListComponentInstancesRequest
        {
            get { return _ListComponentInstancesRequest; }
            set { _ListComponentInstancesRequest = value; }
        }
        /// <summary>
        /// Tag 60, key 482 (0xE2 0x03). Decoding a request that lacks this tag leaves the property
        /// null, so readers test for null before use.
        /// </summary>
        private ListGrabberInstancesRequestMessage _ListGrabberInstancesRequest;
        [ProtoMember(60, IsRequired = false, Name = @"ListGrabberInstancesRequest", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(ListGrabberInstancesRequestMessage))]
        public ListGrabberInstancesRequestMessage ListGrabberInstancesRequest
        {
            get { return _ListGrabberInstancesRequest; }
            set { _ListGrabberInstancesRequest = value; }
        }
        /// <summary>
        /// Tag 61. Component and grabber property requests use separate tags (61/62 here, 73/74
        /// further down), so they are told apart by tag, not by the inner message's contents.
        /// </summary>
        private GetComponentPropertyValuesRequestMessage _GetComponentPropertyValuesRequest;
        [ProtoMember(61, IsRequired = false, Name = @"GetComponentPropertyValuesRequest", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(GetComponentPropertyValuesRequestMessage))]
        public GetComponentPropertyValuesRequestMessage GetComponentPropertyValuesRequest
        {
            get { return _GetComponentPropertyValuesRequest; }
            set { _GetComponentPropertyValuesRequest = value; }
        }

        /// <summary>
        /// Tag 62, key 498 (0xF2 0x03). Setting both tag 61 and tag 62 in one request is not
        /// rejected by this class.
        /// </summary>
        private SetComponentPropertyValueRequestMessage _SetComponentPropertyValueRequest;
        [ProtoMember(62, IsRequired = false, Name = @"SetComponentPropertyValueRequest", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(SetComponentPropertyValueRequestMessage))]
        public SetComponentPropertyValueRequestMessage SetComponentPropertyValueRequest
        {
            get { return _SetComponentPropertyValueRequest; }
            set { _SetComponentPropertyValueRequest = value; }
        }

        /// <summary>
        /// Tag 63, key 506 (0xFA 0x03). Recording start, stop and pause sit on the three
        /// consecutive tags 63 to 65.
        /// </summary>
        private StartRecordingRequestMessage _StartRecordingRequest;
        [ProtoMember(63, IsRequired = false, Name = @"StartRecordingRequest", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(StartRecordingRequestMessage))]
        public StartRecordingRequestMessage StartRecordingRequest
        {
            get { return _StartRecordingRequest; }
            set { _StartRecordingRequest = value; }
        }

        /// <summary>
        /// Tag 64 gives key 512, and from here on the second key byte is 0x04 because the key
        /// passes 511. Here the low seven bits are 0, so the bytes are 0x80 0x04.
        /// </summary>
        private StopRecordingRequestMessage _StopRecordingRequest;
        [ProtoMember(64, IsRequired = false, Name = @"StopRecordingRequest", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(StopRecordingRequestMessage))]
        public StopRecordingRequestMessage StopRecordingRequest
        {
            get { return _StopRecordingRequest; }
            set { _StopRecordingRequest = value; }
        }

        /// <summary>
        /// Tag 65. Like every sub-request here it is optional, so a decoder that does not know this
        /// tag skips it or keeps it as extension data rather than failing.
        /// </summary>
        private PauseRecordingRequestMessage _PauseRecordingRequest;
        [ProtoMember(65, IsRequired = false, Name = @"PauseRecordingRequest", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(PauseRecordingRequestMessage))]
        public PauseRecordingRequestMessage PauseRecordingRequest
        {
            get { return _PauseRecordingRequest; }
            set { _PauseRecordingRequest = value; }
        }

        /// <summary>
        /// Tag 66, key 530 (0x92 0x04). Directory and path requests take tags 66–67 and 71–72, with
        /// the recording-name and auto-calibration tags between them.
        /// </summary>
        private ListDirectoryContentsRequestMessage _ListDirectoryContentsRequest;
        [ProtoMember(66, IsRequired = false, Name = @"ListDirectoryContentsRequest", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(ListDirectoryContentsRequestMessage))]
        public ListDirectoryContentsRequestMessage ListDirectoryContentsRequest
        {
            get { return _ListDirectoryContentsRequest; }
            set { _ListDirectoryContentsRequest = value; }
        }

        /// <summary>
        /// Tag 67. The body is length-prefixed, so a receiver can skip the whole sub-message by its
        /// length even when it cannot decode the contents.
        /// </summary>
        private CreateDirectoryRequestMessage _CreateDirectoryRequest;

        [ProtoMember(67, IsRequired = false, Name = @"CreateDirectoryRequest", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(CreateDirectoryRequestMessage))]
        public CreateDirectoryRequestMessage CreateDirectoryRequest
        {
            get { return _CreateDirectoryRequest; }
            set { _CreateDirectoryRequest = value; }
        }
        /// <summary>
        /// Tag 68, key 546 (0xA2 0x04). Setting and reading the recording name sit on the adjacent
        /// tags 68 and 69.
        /// </summary>
        private SetRecordingNameRequestMessage _SetRecordingNameRequest;

        [ProtoMember(68, IsRequired = false, Name = @"SetRecordingNameRequest", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(SetRecordingNameRequestMessage))]
        public SetRecordingNameRequestMessage SetRecordingNameRequest
        {
            get { return _SetRecordingNameRequest; }
            set { _SetRecordingNameRequest = value; }
        }
        /// <summary>
        /// Tag 69, key 554 (0xAA 0x04), the last tag before the AutoCalibrateRequest tag 70 that is
        /// declared near the top.
        /// </summary>
        private GetRecordingNameRequestMessage _GetRecordingNameRequest;
        [ProtoMember(69, IsRequired = false, Name = @"GetRecordingNameRequest", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(GetRecordingNameRequestMessage))]
        public GetRecordingNameRequestMessage GetRecordingNameRequest
        {
            get { return _GetRecordingNameRequest; }
            set { _GetRecordingNameRequest = value; }
        }
        /// <summary>
        /// Tag 71, key 570 (0xBA 0x04). It follows tag 70 in number even though
        /// AutoCalibrateRequest is declared much earlier.
        /// </summary>
        private DeletePathRequestMessage _DeletePathRequest;
        [ProtoMember(71, IsRequired = false, Name = @"DeletePathRequest", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(DeletePathRequestMessage))]
        public DeletePathRequestMessage DeletePathRequest
        {
            get { return _DeletePathRequest; }
            set { _DeletePathRequest = value; }
        }

        /// <summary>
        /// Tag 72, key 578 (0xC2 0x04). Like the others, setting it to null removes it from the
        /// output.
        /// </summary>
        private RenamePathRequestMessage _RenamePathRequest;
        [ProtoMember(72, IsRequired = false, Name = @"RenamePathRequest", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(RenamePathRequestMessage))]
        public RenamePathRequestMessage RenamePathRequest
        {
            get { return _RenamePathRequest; }
            set { _RenamePathRequest = value; }
        }
        /// <summary>
        /// Tag 73, key 586 (0xCA 0x04). This is the grabber counterpart of the component property
        /// tag 61.
        /// </summary>
        private GetGrabberPropertyValuesRequestMessage _GetGrabberPropertyValuesRequest;
        [ProtoMember(73, IsRequired = false, Name = @"GetGrabberPropertyValuesRequest", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(GetGrabberPropertyValuesRequestMessage))]
        public GetGrabberPropertyValuesRequestMessage GetGrabberPropertyValuesRequest
        {
            get { return _GetGrabberPropertyValuesRequest; }
            set { _GetGrabberPropertyValuesRequest = value; }
        }

        /// <summary>
        /// Tag 74, key 594 (0xD2 0x04). This is the grabber counterpart of tag 62.
        /// </summary>
        private SetGrabberPropertyValueRequestMessage _SetGrabberPropertyValueRequest;
        [ProtoMember(74, IsRequired = false, Name = @"SetGrabberPropertyValueRequest", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(SetGrabberPropertyValueRequestMessage))]
        public SetGrabberPropertyValueRequestMessage SetGrabberPropertyValueRequest
        {
            get { return _SetGrabberPropertyValueRequest; }
            set { _SetGrabberPropertyValueRequest = value; }
        }

        /// <summary>
        /// Tag 75, key 602 (0xDA 0x04). It is optional and null by default, like every sub-request
        /// here.
        /// </summary>
        private GetPropertyValueSuggestionsRequestMessage _GetPropertyValueSuggestionsRequest;
        [ProtoMember(75, IsRequired = false, Name = @"GetPropertyValueSuggestionsRequest", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(GetPropertyValueSuggestionsRequestMessage))]
        public GetPropertyValueSuggestionsRequestMessage GetPropertyValueSuggestionsRequest
        {
            get { return _GetPropertyValueSuggestionsRequest; }
            set { _GetPropertyValueSuggestionsRequest = value; }
        }
       
        /// <summary>
        /// Tag 76, key 610 (0xE2 0x04). Pipeline-related tags are spread out (50, 51, 53, 55, 76),
        /// so tag order is no guide to grouping.
        /// </summary>
        private GetPipelineRequestMessage _GetPipelineRequest;
        [ProtoMember(76, IsRequired = false, Name = @"GetPipelineRequest", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(GetPipelineRequestMessage))]
        public GetPipelineRequestMessage GetPipelineRequest
        {
            get { return _GetPipelineRequest; }
            set { _GetPipelineRequest = value; }
        }

        /// <summary>
        /// Tag 77, key 618 (0xEA 0x04). Tags must stay unique within this class, or protobuf-net
        /// rejects the contract.
        /// </summary>
        private GetConnectionStatisticsRequestMessage _GetConnectionStatisticsRequest;
        [ProtoMember(77, IsRequired = false, Name = @"GetConnectionStatisticsRequest", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(GetConnectionStatisticsRequestMessage))]
        public GetConnectionStatisticsRequestMessage GetConnectionStatisticsRequest
        {
            get { return _GetConnectionStatisticsRequest; }
            set { _GetConnectionStatisticsRequest = value; }
        }

        /// <summary>
        /// Tag 78, key 626 (0xF2 0x04). The setter stores the reference without checking it, so
        /// null simply clears the request.
        /// </summary>
        private ToggleDayNightRequestMessage _ToggleDayNightRequest;
        [ProtoMember(78, IsRequired = false, Name = @"ToggleDayNightRequest", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(ToggleDayNightRequestMessage))]
        public ToggleDayNightRequestMessage ToggleDayNightRequest
        {
            get { return _ToggleDayNightRequest; }
            set { _ToggleDayNightRequest = value; }
        }

        /// <summary>
        /// Tag 79, key 634 (0xFA 0x04), the highest tag used. Tags 50 through 79 are all taken, so
        /// a new sub-request needs a fresh tag such as 80, and existing numbers must stay as they
        /// are.
        /// </summary>
        private DiscoverSystemsRequestMessage _DiscoverSystemRequest;

        [ProtoMember(79, IsRequired = false, Name = @"DiscoverSystemRequest", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(DiscoverSystemsRequestMessage))]
        public DiscoverSystemsRequestMessage DiscoverSystemRequest
        {
            get { return _DiscoverSystemRequest; }
            set { _DiscoverSystemRequest = value; }
        }

        /// <summary>
        /// Holds fields whose tags this class does not declare, such as a sub-request on tag 80, so
        /// re-serialising the object passes them on. GetExtensionObject creates this store only
        /// when createIfMissing is true.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
