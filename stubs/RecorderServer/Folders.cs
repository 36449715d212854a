// Stand-in recorder server: the recorder's disk, a folder on this machine. Paths come as the
// clients build them: "" lists the disk, then "DISK", "DISK\dir" or "DISK/dir".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telviren.Recorder.ControlMessages;

namespace Telviren.Stubs.RecorderServer
{
    internal class Folders
    {
        private readonly string _root;
        private readonly string _disk;

        public Folders(string root)
        {
            _root = Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar);
            Directory.CreateDirectory(_root);
            _disk = new DirectoryInfo(root).Name;
        }

        public IEnumerable<FileSystemEntry> List(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return new[] { new FileSystemEntry { Type = FileSystemEntry.FileSystemEntryType.DISK, Name = _disk } };
            }
            var directory = new DirectoryInfo(Local(path));
            return directory.GetDirectories().OrderBy(x => x.Name)
                .Select(x => new FileSystemEntry { Type = FileSystemEntry.FileSystemEntryType.DIRECTORY, Name = x.Name })
                .Concat(directory.GetFiles().OrderBy(x => x.Name)
                .Select(x => new FileSystemEntry { Type = FileSystemEntry.FileSystemEntryType.FILE, Name = x.Name }))
                .ToList();
        }

        public void Create(string path)
        {
            Directory.CreateDirectory(Local(path));
        }

        public void Delete(string path)
        {
            var local = Local(path);
            if (local == _root)
            {
                throw new InvalidOperationException("The disk itself cannot be deleted");
            }
            if (Directory.Exists(local))
            {
                Directory.Delete(local, true);
            }
            else if (File.Exists(local))
            {
                File.Delete(local);
            }
            else
            {
                throw new FileNotFoundException("No such file or directory: " + path);
            }
        }

        public void Rename(string oldPath, string newPath)
        {
            var from = Local(oldPath);
            var to = Local(newPath);
            if (Directory.Exists(from))
            {
                Directory.Move(from, to);
            }
            else
            {
                File.Move(from, to);
            }
        }

        /// <summary>The local path of a recorder path; it must lie on the disk.</summary>
        private string Local(string path)
        {
            var parts = (path ?? "").Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0] != _disk || parts.Any(x => x == ".." || x == "."))
            {
                throw new ArgumentException("Not a path on the recorder's disk " + _disk + ": " + path);
            }
            return Path.Combine(new[] { _root }.Concat(parts.Skip(1)).ToArray());
        }
    }
}
