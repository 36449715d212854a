/*
 * Carries the grabber plugins from a list request to event handlers. The base is built with no
 * error and not cancelled. Its explicit interface members forward the base Cancelled, Error and
 * UserState.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System;
using Telviren.SDK.Recorder.Interfaces.EventArgs;
using Telviren.SDK.Recorder.Interfaces;

namespace Telviren.SDK.Recorder.Networking.EventArgs
{
    public class ListGrabberPluginsCompletedEventArgs : AsyncCompletedEventArgs, IListGrabberPluginsCompletedEventArgs
    {
        public IEnumerable<IGrabberPlugin> Result { get; private set; }

        public ListGrabberPluginsCompletedEventArgs(IEnumerable<IGrabberPlugin> result, object userState)
            : base(null, false, userState)
        {
            Result = result;
        }

        /// <summary>
        /// Convenience form that leaves UserState null.
        /// </summary>
        public ListGrabberPluginsCompletedEventArgs(IEnumerable<IGrabberPlugin> result)
            : this(result, null)
        {
        }

        bool Interfaces.IAsyncCompletedEventArgs.Cancelled { get { return Cancelled; } }

        Exception Interfaces.IAsyncCompletedEventArgs.Error { get { return Error; } }

        object Interfaces.IAsyncCompletedEventArgs.UserState { get { return UserState; } }

    }
}
