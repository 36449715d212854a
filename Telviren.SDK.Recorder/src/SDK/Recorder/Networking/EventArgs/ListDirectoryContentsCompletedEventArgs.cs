/*
 * Maps a directory listing response to SDK file system entries and keeps the listed path. The
 * mapping runs through an iterator, so entries are built when Entries is enumerated, not in the
 * constructor. The base is built with no error and not cancelled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Telviren.SDK.Recorder.Interfaces.EventArgs;
using Telviren.Recorder.ControlMessages;
using Telviren.SDK.Recorder.Interfaces;
using Telviren.SDK.Recorder.Interfaces.Enumerations;

namespace Telviren.SDK.Recorder.Networking.EventArgs
{
    internal class ListDirectoryContentsCompletedEventArgs : AsyncCompletedEventArgs, IListDirectoryContentsCompletedEventArgs
    {
        public IEnumerable<IFileSystemEntry> Entries { get; private set; }
        public string Path { get; private set; }

        private ResponseBase responseBase;

        public ListDirectoryContentsCompletedEventArgs(object userState, ResponseBase response)
            : base(null, false, userState)
        {
            // A null response or inner response leaves both Entries and Path null.
            if (response != null && response.ListDirectoryContentsResponse != null)
            {
                Entries = MapFileSystemEntries(response.ListDirectoryContentsResponse.Contents);
                Path = response.ListDirectoryContentsResponse.Path;
            }
        }

        /// <summary>
        /// Iterator method, so each enumeration of Entries reads the list again and yields new
        /// Data.FileSystemEntry objects.
        /// </summary>
        static IEnumerable<IFileSystemEntry> MapFileSystemEntries(List<FileSystemEntry> list)
        {
            foreach (var fileSystemEntry in list)
            {
                // The enum cast maps by numeric value, so a wire type maps to the SDK entry type
                // with the same number.
                yield return new Data.FileSystemEntry((FileSystemEntryType)fileSystemEntry.Type, fileSystemEntry.Name);
            }
        }

        bool IAsyncCompletedEventArgs.Cancelled { get { return Cancelled; } }

        Exception IAsyncCompletedEventArgs.Error { get { return Error; } }

        object IAsyncCompletedEventArgs.UserState { get { return UserState; } }

    }
}
