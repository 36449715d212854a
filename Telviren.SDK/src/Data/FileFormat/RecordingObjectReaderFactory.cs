/*
 * Picks a reader for a recording by probing its file format in the order protobuf, PGR, legacy,
 * then a frames XML image directory. The first match wins, so this order settles recordings that
 * pass several checks. When none matches, an ArgumentException naming the recording path is
 * thrown.
 */
using System;
using Telviren.SDK.Data.FileFormat.Legacy;
using Telviren.SDK.Data.FileFormat.PGR;
using Telviren.SDK.Data.FileFormat.Protobuf;
using Telviren.SDK.Data.FileFormat.FramesImageDirectory;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.FileFormat
{
	public static class RecordingObjectReaderFactory
	{
		public static IRecordingObjectReader GetObjectReaderForRecording(IRecordingInfo recordingInfo)
		{
            var fileFormat = new FileFormatInformation(recordingInfo);

            if (fileFormat.IsProtobufRecording)
                return new ProtobufRecordingObjectReader(recordingInfo);
            else if (fileFormat.IsPgrRecording)
                return new PgrRecordingObjectReader(recordingInfo);
            else if (fileFormat.IsLegacyRecording)
				return new RecordingObjectReader(recordingInfo);
            else if (recordingInfo.HasFramesXml)
                return new FramesImageDirectoryObjectReader(recordingInfo);

            throw new ArgumentException(string.Format("Recording '{0}' has an unknown format", recordingInfo.Path));
		}
	}
}
