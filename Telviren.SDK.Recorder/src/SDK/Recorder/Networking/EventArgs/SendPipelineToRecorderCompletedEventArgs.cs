/*
 * Signals that a send pipeline request finished. It adds no properties, so handlers read only
 * Cancelled, Error and UserState through the SDK interface.
 */
using System;
using System.ComponentModel;
using Telviren.SDK.Recorder.Interfaces.EventArgs;
using Telviren.Recorder.ControlMessages;
using Telviren.SDK.Recorder.Data;

namespace Telviren.SDK.Recorder.Networking.EventArgs
{
    internal class SendPipelineToRecorderCompletedEventArgs : AsyncCompletedEventArgs, ISendPipelineToRecorderCompletedEventArgs
    {
        /// <summary>
        /// Unlike the other completed arguments, the base constructor here receives the raw
        /// response together with the user state.
        /// </summary>
        public SendPipelineToRecorderCompletedEventArgs(ResponseBase response, object userState)
            : base(response,userState)
        {
        }

        bool Interfaces.IAsyncCompletedEventArgs.Cancelled { get { return Cancelled; } }

        Exception Interfaces.IAsyncCompletedEventArgs.Error { get { return Error; } }

        object Interfaces.IAsyncCompletedEventArgs.UserState { get { return UserState; } }

    }
}
