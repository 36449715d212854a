namespace Telviren.SDK.Recorder.Interfaces.Enumerations
{
	/// <summary>
	/// Kind of an entry on the recorder's disks; the values are those of the control messages'
	/// FileSystemEntry.FileSystemEntryType, which is cast to this.
	/// </summary>
	public enum FileSystemEntryType
	{
		Disk = 1,
		Directory = 2,
		File = 3
	}
}
