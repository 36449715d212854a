using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telviren.SDK.Data.FileFormat.Protobuf;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.FileFormat
{
    /// <summary>
    /// Factory for extracting all streams in a recording
    /// </summary>
    public static class RecordingStreamsFactory
    {
        /// <summary>
        /// <para>Retrieves the IRecordingStreams (Protobuf 2.0 format only) associated with the given recording directory.</para> 
        /// <para>If the <see cref="IRecordingInfo"/> does not have a protobuf recordingstream, the list will be empty.
        /// <seealso cref="IRecordingInfo"/></para>
        /// </summary>
        /// <param name="recordingInfo">
        /// A <see cref="IRecordingInfo"/> indicating the recording to fetch streams for.
        /// </param>
        /// <returns>
        /// The list of IRecordingStreams associated with the given recording.
        /// </returns>
        public static IEnumerable<IRecordingStream> GetRecordingStreams(IRecordingInfo recordingInfo)
        {
            FileFormatInformation fileFormatInformation = new FileFormatInformation(recordingInfo);
            if (fileFormatInformation.IsProtobufRecording)
            {
                // Returns an empty list, not null, for any recording that is not protobuf.
                return GetProtobufRecordingStreams(recordingInfo.Path).Cast<IRecordingStream>();
            }
            return new List<IRecordingStream>();
        }

        /// <summary>
        /// Gets the protobuf recording stream.
        /// </summary>
        /// <param name="dataFilePath">Path to .dat file</param>
        /// <returns></returns>
        public static IRecordingStream GetProtobufRecordingStream(string dataFilePath)
        {
            // The path is not checked; a missing file only fails later, when CreateReader opens
            // it.
            return new ProtobufRecordingStream(new FileInfo(dataFilePath));
        }

        private static IEnumerable<ProtobufRecordingStream> GetProtobufRecordingStreams(string path)
        {
            DirectoryInfo directory = new DirectoryInfo(path);

            if (directory.Exists)
            {
                // Each *.dat file becomes a stream, even if it has no matching .idx file.
                FileInfo[] files = directory.GetFiles("*.dat");

                // The sequence is evaluated lazily, but the file list has already been taken at
                // this point.
                return files.Select(x => new ProtobufRecordingStream(x));
            }
            return new List<ProtobufRecordingStream>();
        }
    }
}
