using Telviren.SDK.Recorder.Interfaces;
using Telviren.SDK.Recorder.Interfaces.Enumerations;

namespace Telviren.SDK.Recorder.Data
{
	/// <summary>
	/// A disk, directory or file on the recorder.
	/// </summary>
	public class FileSystemEntry : IFileSystemEntry
	{
		public FileSystemEntryType Type { get; private set; }

		public string Name { get; private set; }

		public FileSystemEntry(FileSystemEntryType type, string name)
		{
			Type = type;
			Name = name;
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
