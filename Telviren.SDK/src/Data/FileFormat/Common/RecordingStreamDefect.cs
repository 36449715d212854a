/*
 * Describes one defect found in a named stream of a recording, holding the recording, the stream
 * name and a readable description.
 */
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Interfaces;
using System;

namespace Telviren.SDK.Data.FileFormat.Common
{
    internal class RecordingStreamDefect : IRecordingStreamDefect
    {
        public IRecordingInfo Recording
        {
            get;
            set;
        }

        public string StreamName
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        public RecordingStreamDefect(IRecordingInfo recording, string streamName, string description)
        {
            Recording = recording;
            StreamName = streamName;
            Description = description;
        }

        /// <summary>
        /// The description is built with String.Format before delegating, so a format string whose
        /// placeholders exceed the arguments throws FormatException here.
        /// </summary>
        public RecordingStreamDefect(IRecordingInfo recording, string streamName, string descriptionFormat, params object[] descriptionArgs)
            : this(recording, streamName, String.Format(descriptionFormat, descriptionArgs))
        {
        }
        
    }
}
