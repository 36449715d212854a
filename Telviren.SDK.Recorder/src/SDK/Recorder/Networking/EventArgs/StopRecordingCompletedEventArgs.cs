/*
 * Signals that a stop recording request finished. It carries only the user state, with no error
 * and not cancelled, exposed through the SDK interface.
 */
using System;
using System.ComponentModel;
using Telviren.Recorder.ControlMessages;
using Telviren.SDK.Recorder.Interfaces.EventArgs;

namespace Telviren.SDK.Recorder.Networking.EventArgs
{
    internal class StopRecordingCompletedEventArgs : AsyncCompletedEventArgs, IStopRecordingCompletedEventArgs
    {
        /// <summary>
        /// Has no payload, so handlers match it to the request by user state alone.
        /// </summary>
        public StopRecordingCompletedEventArgs(object userState)
            : base(null, false, userState)
        {
        }

        bool Interfaces.IAsyncCompletedEventArgs.Cancelled { get { return Cancelled; } }

        Exception Interfaces.IAsyncCompletedEventArgs.Error { get { return Error; } }

        object Interfaces.IAsyncCompletedEventArgs.UserState { get { return UserState; } }

    }
}
