/*
 * Reports a finished rename with the old and new paths. The base is built with no error and not
 * cancelled. Its explicit interface members forward the base Cancelled, Error and UserState.
 */
using System;
using System.ComponentModel;
using Telviren.SDK.Recorder.Interfaces;
using Telviren.SDK.Recorder.Interfaces.EventArgs;

namespace Telviren.SDK.Recorder.Networking.EventArgs
{
    public class RenamePathCompletedEventArgs : AsyncCompletedEventArgs, IRenamePathCompletedEventArgs
    {
        public string OldPath { get; private set; }
        public string NewPath { get; private set; }

        /// <summary>
        /// Both paths are stored exactly as given, with no check that they differ or are non-null.
        /// </summary>
        public RenamePathCompletedEventArgs(string oldPath, string newPath,object userState)
            : base(null, false,userState)
        {
            OldPath = oldPath;
            NewPath = newPath;
        }

        /// <summary>
        /// Convenience form that leaves UserState null.
        /// </summary>
        public RenamePathCompletedEventArgs(string oldPath, string newPath)
            : this(oldPath, newPath,null)
        {
        }
        bool IAsyncCompletedEventArgs.Cancelled { get { return Cancelled; } }

        Exception IAsyncCompletedEventArgs.Error { get { return Error; } }

        object IAsyncCompletedEventArgs.UserState { get { return UserState; } }

    }
}
