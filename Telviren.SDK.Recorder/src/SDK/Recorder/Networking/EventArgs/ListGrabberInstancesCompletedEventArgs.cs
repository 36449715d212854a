/*
 * Carries the grabber instances from a list request to event handlers. The base is built with no
 * error and not cancelled, and the interface members forward its Cancelled, Error and UserState.
 */
using System;
using System.ComponentModel;
using Telviren.SDK.Recorder.Interfaces;
using Telviren.SDK.Recorder.Interfaces.EventArgs;
using System.Collections.ObjectModel;

namespace Telviren.SDK.Recorder.Networking.EventArgs
{
    internal class ListGrabberInstancesCompletedEventArgs : AsyncCompletedEventArgs, IListGrabberInstancesCompletedEventArgs
    {
        public ReadOnlyCollection<GrabberInstance> GrabberInstances { get; private set; }

        /// <summary>
        /// Stores the collection reference as given. A null argument gives a null GrabberInstances.
        /// </summary>
        public ListGrabberInstancesCompletedEventArgs(ReadOnlyCollection<GrabberInstance> instances, object userState)
            : base(null, false, userState)
        {
            GrabberInstances = instances;
        }

        bool Interfaces.IAsyncCompletedEventArgs.Cancelled { get { return Cancelled; } }

        Exception Interfaces.IAsyncCompletedEventArgs.Error { get { return Error; } }

        object Interfaces.IAsyncCompletedEventArgs.UserState { get { return UserState; } }

    }
}
