using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Threading;

namespace Telviren.SDK.Recorder.Interprocess
{
    /// <summary>
    /// A one-slot channel to another process through a memory-mapped file: Push writes the latest
    /// message as [int32 sequence][int32 length][bytes], the sequence growing by one per message,
    /// so a reader takes a message whenever the sequence has changed. The file lies in the temp
    /// folder under the channel's name and grows when a message does not fit.
    /// </summary>
    public class SharedMemory : IDisposable
    {
        public const int HeaderSize = 8;

        private readonly object _lock = new object();
        private MemoryMappedFile _file;
        private MemoryMappedViewAccessor _view;
        private long _capacity;
        private int _sequence;

        public SharedMemory(string name)
        {
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), name);
        }

        /// <summary>The file that holds the channel.</summary>
        public string Path { get; private set; }

        public void Push(byte[] message)
        {
            lock (_lock)
            {
                if (_view == null || HeaderSize + message.Length > _capacity)
                {
                    Close();
                    _capacity = HeaderSize + message.Length;
                    _file = MemoryMappedFile.CreateFromFile(Path, FileMode.OpenOrCreate, null, _capacity, MemoryMappedFileAccess.ReadWrite);
                    _view = _file.CreateViewAccessor(0, _capacity);
                }

                _view.Write(4, message.Length);
                _view.WriteArray(HeaderSize, message, 0, message.Length);
                // The sequence goes last, so a reader that sees it changed finds the whole message.
                Thread.MemoryBarrier();
                _view.Write(0, ++_sequence);
                _view.Flush();
            }
        }

        private void Close()
        {
            if (_view != null) _view.Dispose();
            if (_file != null) _file.Dispose();
            _view = null;
            _file = null;
        }

        public void Dispose()
        {
            lock (_lock)
            {
                Close();
            }
        }
    }
}
