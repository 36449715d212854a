using Telviren.SDK.Recorder.Interfaces.Enumerations;

namespace Telviren.SDK.Recorder.Interfaces
{
	/// <summary>
	/// A disk, directory or file on the recorder.
	/// </summary>
	public interface IFileSystemEntry
	{
		FileSystemEntryType Type { get; }

		string Name { get; }
	}
}
