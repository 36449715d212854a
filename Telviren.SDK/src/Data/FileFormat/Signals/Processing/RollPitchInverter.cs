/*
 * Negates Pitch and, separately, Roll of every dataset frame when the matching configuration flag
 * is set. NaN values are left as they are.
 */
using System.Linq;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing
{
    public class RollPitchInverter : IVisitorSignalProcessing
    {
        public void Process(ITelvirenRawSignal signal)
        {
            // The guard checks signal.Frames, while the values changed belong to signal.Dataset
            // frames.
            if (signal.Frames == null || signal.Frames.Count <= 0)
                return;

            if (signal.FrameBuilderConfiguration.InvertPitch)
                InvertPitch(signal.Dataset);

            if (signal.FrameBuilderConfiguration.InvertRoll)
                InvertRoll(signal.Dataset);
        }


        public void InvertPitch(IFramesDataSet set)
        {
            if (set.Frames.Count == 0)
                return;

            var frames = set.Frames;

            for (int i = 0; i != set.Frames.Count; i++)
            {
                // NaN stays NaN; a value like 2.5 becomes -2.5.
                if (!double.IsNaN(frames[i].Pitch))
                    frames[i].Pitch *= -1;
            }
        }

        public void InvertRoll(IFramesDataSet set)
        {
            if (set.Frames.Count == 0)
                return;

            var frames = set.Frames;

            for (int i = 0; i != set.Frames.Count; i++)
            {
                if (!double.IsNaN(frames[i].Roll))
                    frames[i].Roll *= -1;
            }
        }
    }
}
