using System;
using System.IO;
using Telviren.SDK.Data.FileFormat;

namespace PositionFixer
{
    /// <summary>
    /// What an algorithm works on for one recording: its frames (read from frames.xml on first
    /// use), the pos file, the time offset, the time zones and the advanced settings.
    /// </summary>
    public class PositionFixingContext
    {
        private FramesSet _framesSet;

        public PositionFixingContext(string recordingPath, string posFile, TimeSpan offset, IPositionFixingAlgorithmSettings settings)
        {
            RecordingPath = recordingPath;
            PosFile = posFile;
            Offset = offset;
            Settings = settings;
        }

        public event EventHandler<LogMessageEventArgs> LogMessage;

        public string RecordingPath { get; private set; }
        public string PosFile { get; private set; }
        public TimeSpan Offset { get; private set; }
        public IPositionFixingAlgorithmSettings Settings { get; private set; }
        public TimeZoneInfo FramesTimeZone { get; set; }
        public TimeZoneInfo PosTimeZone { get; set; }

        /// <summary>
        /// The recording's frames.xml, or null when it has none.
        /// </summary>
        public FramesSet FramesSet
        {
            get
            {
                var path = Path.Combine(RecordingPath, "frames.xml");
                if (_framesSet == null && File.Exists(path))
                {
                    _framesSet = new FramesSet(path);
                }
                return _framesSet;
            }
        }

        public void Log(string message)
        {
            LogMessage?.Invoke(this, new LogMessageEventArgs(message));
        }
    }

    public class LogMessageEventArgs : EventArgs
    {
        public LogMessageEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }

    /// <summary>
    /// The frames data set of one frames.xml, saved back to the same file.
    /// </summary>
    public class FramesSet : FramesDataSet
    {
        public FramesSet(string path)
        {
            FilePath = path;
            ReadXml(path);
        }

        public string FilePath { get; private set; }

        public void Save()
        {
            WriteXml(FilePath);
        }
    }
}
