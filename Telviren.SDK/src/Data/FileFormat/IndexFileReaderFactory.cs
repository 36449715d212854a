using System;
using Telviren.SDK.Data.FileFormat.Legacy;
using Telviren.SDK.Data.FileFormat.Protobuf;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.FileFormat
{
	public static class IndexFileReaderFactory
	{
		/// <summary>
		/// Protobuf is checked before legacy, as in RecordingObjectReaderFactory. The protobuf
		/// reader's entries are ProtobufIndexEntry, the legacy reader's SerializableIndexEntry.
		/// </summary>
		public static IIndexFileReader GetReaderForRecording(IRecordingInfo recordingInfo)
		{
			var fileFormat = new FileFormatInformation(recordingInfo);

			if (fileFormat.IsProtobufRecording)
				return new ProtobufIndexFileReader(recordingInfo);
			else if (fileFormat.IsLegacyRecording)
				return new IndexFileReader(recordingInfo);

			// Throws when the recording has no index of either format.
			throw new ArgumentException(string.Format("Recording '{0}' has no index file", recordingInfo.Path));
		}
	}
}
