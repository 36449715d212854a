using System;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Checks the streams of a recording and rewrites what is broken.
    /// </summary>
    public interface IRecordingRepairer
    {
        /// <summary>
        /// Raised with the defects found before they are fixed; a handler can cancel the fix.
        /// </summary>
        event EventHandler<RecordingRepairerFixingProblemsEventArgs> FixingProblems;

        /// <summary>
        /// Raised as a step of the repair goes on.
        /// </summary>
        event EventHandler<RecordingRepairerProgress> StepProgress;

        IRecordingInfo Recording { get; }

        /// <summary>
        /// Repairs every stream of the recording.
        /// </summary>
        void Repair();

        /// <summary>
        /// Repairs the named stream.
        /// </summary>
        void Repair(string stream);

        /// <summary>
        /// Stops a repair that is going on.
        /// </summary>
        void Cancel();
    }
}
