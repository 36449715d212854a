using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using Telviren.SDK.Data.FileFormat.Protobuf;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Messages;

namespace Telviren.SDK.Data.FileFormat
{
    /// <summary>
    /// Thread safe class that allows writing multiple streams to multiple .dat & .idx file pairs streams to the same directory.
    /// </summary>
    public class RecordingWriter : IRecordingWriter
    {
        private readonly ReaderWriterLockSlim _streamWritersLock = new ReaderWriterLockSlim();
        /// <summary>
        /// Stream names are compared without regard to case, so "Gps" and "GPS" share one writer
        /// and one pair of files.
        /// </summary>
        private readonly Dictionary<string, IRecordingStreamWriter> _streamWriters 
            = new Dictionary<string, IRecordingStreamWriter>(StringComparer.OrdinalIgnoreCase);

        private bool _disposed;
        /// <summary>
        /// Gets the parent directory of the recording.
        /// Note that new files is created automatically if it is not existing.
        /// </summary>
        public string ParentDirectory { get; private set; }

        /// <summary>
        /// Gets the name of the recording.
        /// Note that new folder is created automatically if it is not existing.
        /// </summary>
        public string RecordingName { get; private set; }

        /// <summary>
        /// Creates a recording writer for the given directory
        /// </summary>
        /// <param name="parentDirectory">The recording folder</param>
        /// <param name="recordingName">
        /// The name of the recording.
        /// This will also be the name of the folder within <paramref name="parentDirectory"/>.
        /// </param>
        public RecordingWriter(string parentDirectory, string recordingName)
        {
            var parentDir = new DirectoryInfo(parentDirectory);
            if (!parentDir.Exists) throw new ArgumentException("Parent directory does not exist", "parentDirectory");

            ParentDirectory = parentDirectory;
            RecordingName = recordingName;

            // An existing recording folder is reused as is; streams are only truncated when
            // GetStreamWriter first creates their writer.
            if (!Directory.Exists(Path.Combine(parentDirectory, recordingName)))
            {
                parentDir.CreateSubdirectory(RecordingName);
            }
        }

        /// <summary>
        /// Creates a recording writer for the given directory
        /// </summary>
        /// <param name="parentDirectory">The recording folder</param>
        public RecordingWriter(string parentDirectory)
            : this(parentDirectory, DateTime.Now)
        { }

        /// <summary>
        /// Creates a recording writer for the given directory
        /// </summary>
        /// <param name="parentDirectory">The recording folder</param>
        /// <param name="startTime">The time when this recording was started</param>
        public RecordingWriter(string parentDirectory, DateTime startTime)
            : this(parentDirectory, string.Format(CultureInfo.InvariantCulture, "Recording{0:yyyy-MM-dd_HH-mm-ss}", startTime))
        { }

        /// <summary>
        /// Gets the or creates a strem writer for the given stream.
        /// </summary>
        /// <param name="name">The name of the stream to write to</param>
        /// <returns>A <see cref="IRecordingStreamWriter"/> for this </returns>
        public IRecordingStreamWriter GetStreamWriter(string name)
        {
            // Fast path: a read lock is enough when the writer already exists.
            _streamWritersLock.EnterReadLock();
            IRecordingStreamWriter streamWriter;
            try
            {
                if (_streamWriters.TryGetValue(name, out streamWriter))
                {
                    return streamWriter;
                }
            }
            finally
            {
                _streamWritersLock.ExitReadLock();
            }

            _streamWritersLock.EnterWriteLock();
            try
            {
                // Checked again under the write lock, because another thread may have added the
                // writer between the two locks.
                if (_streamWriters.TryGetValue(name, out streamWriter))
                {
                    return streamWriter;
                }

                // Creating the writer truncates any existing files for this stream, but only the
                // first time a name is requested during this writer's lifetime.
                streamWriter = new ProtobufRecordingStreamWriter(Path.Combine(ParentDirectory, RecordingName), name);
                _streamWriters.Add(name, streamWriter);
            }
            finally
            {
                _streamWritersLock.ExitWriteLock();
            }
            return streamWriter;
        }

        /// <summary>
        /// Writes the given message to the stream with the given name.
        /// </summary>
        /// <param name="stream">The name of the stream</param>
        /// <param name="message">The message to write</param>
        public bool Write(string stream, IMessage message)
        {
            IRecordingStreamWriter streamWriter = GetStreamWriter(stream);
            return streamWriter.Write(message);
        }

        /// <summary>
        /// Flushes all stream files to disk.
        /// </summary>
        public void Flush()
        {
            _streamWritersLock.EnterReadLock();

            try
            {
                foreach (IRecordingStreamWriter writer in _streamWriters.Values)
                {
                    writer.Flush();
                }
            }
            finally
            {
                _streamWritersLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Creates a recording writer for an existing recording
        /// </summary>
        /// <param name="path">The path to the recording</param>
        /// <returns>A <see cref="RecordingWriter"/> for the given recording</returns>
        public static RecordingWriter ForExisting(string path)
        {
            if (path == null)
                throw new ArgumentNullException(path);

            var directory = new DirectoryInfo(path);
            if (!directory.Exists)
                throw new ArgumentException("Directory does not exist");

            if (directory.Parent == null)
                throw new ArgumentException("Cannot open root folders");

            // Reopening an existing recording truncates each stream when its writer is first
            // requested, because the stream writers open their files with FileMode.Create.
            return new RecordingWriter(directory.Parent.FullName, directory.Name);
        }

        /// <summary>
        /// Dispose all writers
        /// </summary>
        public void Dispose()
        {
            // _disposed is never set to true here, so every call disposes the stream writers
            // again; the stream writers themselves tolerate being disposed twice.
            if (!_disposed)
            {
                _streamWritersLock.EnterWriteLock();
                try
                {
                    foreach (var writer in _streamWriters.Values)
                    {
                        writer.Dispose();
                    }
                }
                finally
                {
                    _streamWritersLock.ExitWriteLock();
                }
            }
        }
    }
}
