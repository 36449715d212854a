/*
 * Carries the pipeline state and recording state returned by a state query. The base is built with
 * no error and not cancelled. Its explicit interface members forward the base Cancelled, Error and
 * UserState.
 */
using System;
using System.ComponentModel;
using Telviren.SDK.Recorder.Interfaces.EventArgs;
using Telviren.SDK.Recorder.Interfaces.Enumerations;

namespace Telviren.SDK.Recorder.Networking.EventArgs
{
    internal class GetPipelineStateCompletedEventArgs : AsyncCompletedEventArgs, IGetPipelineStateCompletedEventArgs
    {
        public PipelineState State { get; private set; }
        public RecordingState RecordingState { get; private set; }

        /// <summary>
        /// Both states are stored exactly as given. Only code in this assembly can construct these
        /// arguments.
        /// </summary>
        internal GetPipelineStateCompletedEventArgs(PipelineState state, RecordingState recordingState, object userState)
            : base(null, false, userState)
        {
            State = state;
            RecordingState = recordingState;
        }

        bool Interfaces.IAsyncCompletedEventArgs.Cancelled { get { return Cancelled; } }

        Exception Interfaces.IAsyncCompletedEventArgs.Error { get { return Error; } }

        object Interfaces.IAsyncCompletedEventArgs.UserState { get { return UserState; } }
    }
}
