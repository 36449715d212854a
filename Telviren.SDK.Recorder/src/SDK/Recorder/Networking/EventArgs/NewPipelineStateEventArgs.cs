/*
 * Carries a pipeline and recording state pair. Unlike the completed arguments, it has no base
 * class and no user state, error or cancel flag.
 */
using Telviren.SDK.Recorder.Interfaces.EventArgs;
using Telviren.SDK.Recorder.Interfaces.Enumerations;

namespace Telviren.SDK.Recorder.Networking.EventArgs
{
    internal class NewPipelineStateEventArgs : INewPipelineStateEventArgs
    {
        public PipelineState State { get; private set; }
        public RecordingState RecordingState { get; private set; }


        internal NewPipelineStateEventArgs(PipelineState state, RecordingState recordingState)
        {
            State = state;
            RecordingState = recordingState;
        }
    }
}
