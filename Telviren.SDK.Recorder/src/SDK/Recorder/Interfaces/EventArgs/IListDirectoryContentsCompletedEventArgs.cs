/*
 * Completion of ListDirectoryContentsAsync: the disks, directories or files found, and the path.
 */
using System.Collections.Generic;

namespace Telviren.SDK.Recorder.Interfaces.EventArgs
{
	public interface IListDirectoryContentsCompletedEventArgs : IAsyncCompletedEventArgs
	{
		IEnumerable<IFileSystemEntry> Entries { get; }

		string Path { get; }
	}
}
