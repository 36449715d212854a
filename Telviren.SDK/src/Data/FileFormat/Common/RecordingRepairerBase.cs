using System;
using System.Linq;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.FileFormat.Common
{
    /// <summary>
    /// What every repairer shares: the recording, cancelling, the events, and repairing all streams
    /// one after another.
    /// </summary>
    internal abstract class RecordingRepairerBase : IRecordingRepairer
    {
        public event EventHandler<RecordingRepairerFixingProblemsEventArgs> FixingProblems;

        public event EventHandler<RecordingRepairerProgress> StepProgress;

        public IRecordingInfo Recording { get; private set; }

        /// <summary>
        /// Set by Cancel; the repair steps stop when they see it.
        /// </summary>
        protected bool Cancelled { get; private set; }

        protected RecordingRepairerBase(IRecordingInfo recording)
        {
            Recording = recording;
        }

        public abstract void Repair(string stream);

        /// <summary>
        /// Repairs the recording's streams in turn, until one is cancelled.
        /// </summary>
        public virtual void Repair()
        {
            foreach (var stream in RecordingStreamsFactory.GetRecordingStreams(Recording).Select(x => x.Name).ToList())
            {
                if (Cancelled)
                    break;
                Repair(stream);
            }
        }

        public void Cancel()
        {
            Cancelled = true;
        }

        protected void OnFixingProblems(object sender, RecordingRepairerFixingProblemsEventArgs args)
        {
            var handler = FixingProblems;
            if (handler != null) handler(sender, args);
        }

        protected void OnStepProgress(object sender, RecordingRepairerProgress progress)
        {
            var handler = StepProgress;
            if (handler != null) handler(sender, progress);
        }
    }
}
