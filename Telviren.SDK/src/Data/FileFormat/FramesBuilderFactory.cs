using System;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Data.FileFormat.Legacy;
using Telviren.SDK.Data.FileFormat.PGR;
using Telviren.SDK.Data.FileFormat.Protobuf;

namespace Telviren.SDK.Data.FileFormat
{
	/// <summary>
	/// The factory class <see cref="FramesBuilderFactory"/> is responsible
	/// to construct a specific handler for a certain recording based on the specified file format.
	/// </summary>
	public static class FramesBuilderFactory
	{
		/// <summary>
		/// Formats are checked in a fixed order, protobuf, then legacy, then PGR, so a recording
		/// that matches more than one gets the first builder. A recording that matches none throws
		/// ArgumentException.
		/// </summary>
		public static IFramesBuilder GetFramesBuilderForRecording(IRecordingInfo recordingInfo, IFrameFactory factory)
		{
			var info = new FileFormatInformation(recordingInfo);
			if (info.IsProtobufRecording)
			{
				return new ProtobufFramesBuilder(recordingInfo, factory);
			}

			if (info.IsLegacyRecording)
			{
				return new LegacyFramesBuilder(recordingInfo, factory);
			}

			if (info.IsPgrRecording)
			{
				return new PgrFramesBuilder(recordingInfo, factory);
			}

			throw new ArgumentException(String.Format("Recording '{0}' has an unknown format", recordingInfo.Path));
		}
	}
}
