/*
 * Groups a pipeline's size limits and recording-directory naming settings for editing in a
 * property grid, with the Description text serving as on-screen help.
 */
using System.ComponentModel;

namespace Telviren.Recorder.PipelineBuilder.Data
{
    /// <summary>
    /// Pipeline properties, used on the UI side
    /// </summary>
    [DisplayName("Pipeline properties")]
    public class PipelineProperties
    {
        [Description("The maximum size that any FileWriter in a recording directory may consume for this pipeline. If this limit is reached, a new recording directory will be created. You can enter the value as bytes (e.g. '123'), kilobytes (e.g. '123kb'), megabytes or gigabytes.")]
        public FileSize MaximumSingleFileWriterSize { get; set; }
        [Description("The maximum total size that a single recording directory may consume for this pipeline. If this limit is reached, a new recording directory will be created. You can enter the value as bytes (e.g. '123'), kilobytes (e.g. '123kb'), megabytes or gigabytes.")]
        public FileSize MaximumTotalRecordingSize { get; set; }
        
        /// <summary>
        /// Combined with the default suffix, this gives "Recording_%DATE%_%TIME%" before any macro
        /// is expanded.
        /// </summary>
        private string _recordingName = "Recording";
        [Description("The name used for recording directories. You can (and should) use the following macros: '%DATE%', '%TIME%'")]
        public string RecordingName
        {
            get { return _recordingName;  }
            set { _recordingName = value; }
        }

        private string _recordingNameSuffix = "_%DATE%_%TIME%";
        [Description("A suffix for every recording name. The total recording directory name will be the combination of the RecordingName and this suffix. You can (and should) use the following macros: '%DATE%', '%TIME%'")]
        public string RecordingNameSuffix
        {
            get { return _recordingNameSuffix; }
            set { _recordingNameSuffix = value; }
        }
    }
}
