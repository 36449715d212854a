using System;
using System.IO;
using Telviren.SDK.Data.FileFormat.Legacy;
using Telviren.SDK.Data.FileFormat.Protobuf;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.FileFormat
{
    /// <summary>
    /// Factory for getting recording repairers appropriate for a given recording
    /// </summary>
    public static class RecordingRepairerFactory
    {
        /// <summary>
        /// Returns the correct IRecordingRepairer for the given recording, determined by the recordings internal information.
        /// </summary>
        /// <param name="recordingInfo">
        /// A <see cref="IRecordingInfo"/> representation of a recording.
        /// </param>
        /// <returns>
        /// The <see cref="IRecordingRepairer"/> appropriate for the given directory.
        /// </returns>
        public static IRecordingRepairer GetRecordingRepairer(IRecordingInfo recordingInfo)
        {
            // A protobuf recording is tried before a legacy one, so a recording that matches both
            // gets the protobuf repairer.
            FileFormatInformation fileFormatInformation = new FileFormatInformation(recordingInfo);
            if (fileFormatInformation.IsProtobufRecording)
            {
                return new ProtobufRecordingRepairer(recordingInfo);
            }
            if (fileFormatInformation.IsLegacyRecording)
            {
                return new LegacyRecordingRepairer(recordingInfo);
            }
            // Thrown when the format is neither protobuf nor legacy.
            throw new ArgumentException(string.Format("Recording '{0}' has an unknown format", recordingInfo.Path));

        }

        /// <summary>
        /// Returns the correct IRecordingRepairer for the given recording, determined by the provided boolean.
        /// </summary>
        /// <param name="recordingInfo">
        /// A <see cref="IRecordingInfo"/> representation of a recording.
        /// </param>
        /// <param name="isProtobufRecording">
        /// A boolean indicating of the recording is a Protobuf recording
        /// </param>
        /// <returns>
        /// The <see cref="IRecordingRepairer"/> appropriate for the given directory.
        /// </returns>
        public static IRecordingRepairer GetRecordingRepairer(IRecordingInfo recordingInfo, bool isProtobufRecording)
        {
            // The caller decides the format here; false always selects the legacy repairer,
            // whatever is on disk.
            if (isProtobufRecording)
            {
                return new ProtobufRecordingRepairer(recordingInfo);
            }
            return new LegacyRecordingRepairer(recordingInfo);
        }
    }
}
