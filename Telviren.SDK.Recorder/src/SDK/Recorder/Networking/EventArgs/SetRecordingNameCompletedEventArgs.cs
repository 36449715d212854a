/*
 * Reports the recording name the response returned after a set recording name request. The base is
 * built with no error and not cancelled. Its explicit interface members forward the base
 * Cancelled, Error and UserState.
 */
using System;
using Telviren.SDK.Recorder.Interfaces.EventArgs;
using Telviren.Recorder.ControlMessages;
using Telviren.SDK.Recorder.Data;

namespace Telviren.SDK.Recorder.Networking.EventArgs
{
    internal class SetRecordingNameCompletedEventArgs : AsyncCompletedEventArgs, ISetRecordingNameCompletedEventArgs
    {
        public string NewRecordingName { get; private set; }

        public SetRecordingNameCompletedEventArgs(object userState, ResponseBase response)
            : base(null, false, userState)
        {
            // A null response or inner response leaves NewRecordingName null.
            if (response != null && response.SetRecordingNameResponse != null)
            {
                NewRecordingName = response.SetRecordingNameResponse.RecordingName;
            }
        }

        bool Interfaces.IAsyncCompletedEventArgs.Cancelled { get { return Cancelled; } }

        Exception Interfaces.IAsyncCompletedEventArgs.Error { get { return Error; } }

        object Interfaces.IAsyncCompletedEventArgs.UserState { get { return UserState; } }

    }
}
