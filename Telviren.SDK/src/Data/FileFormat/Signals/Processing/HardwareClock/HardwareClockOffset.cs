/*
 * When the signal's frame builder configuration carries a HardwareClockContext, Process stores it
 * and computes per-series offset differences with FindOffsetByCumSum, seeded with the device of
 * the context's leading clock. Process sets the _signal and _context fields that DetermineOffset
 * then reads, so the two run in that order. In the code here, the differences are used only to
 * build a MATLAB plot script in BuildErrors, and only when the configuration's Matlab flag is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Telviren.SDK.Interfaces.Signals;
using Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock.FindOffset;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock
{
    public class HardwareClockOffset : IVisitorSignalProcessing
    {
        private ITelvirenRawSignal _signal;
        private HardwareClockContext _context;

        public void Process(ITelvirenRawSignal signal)
        {
            _signal = signal;

            // Any other Tag, including null, returns before DetermineOffset, so nothing is
            // computed for this signal.
            if (signal.FrameBuilderConfiguration.Tag is HardwareClockContext)
            {
                _context = (HardwareClockContext)signal.FrameBuilderConfiguration.Tag;
            }
            else
            {
                return;
            }
            DetermineOffset();
        }

        private void DetermineOffset()
        {

            if (_context.HardwareClocks == null)
            {
                return;
            }

            // The first clock flagged Leading supplies the Device that is handed to
            // FindOffsetByCumSum together with the context.
            IHardwareClock visitClock = _context.HardwareClocks.Where(x => x.Value.Leading).FirstOrDefault().Value;
            FindOffsetByCumSum offsetFinder = new FindOffsetByCumSum(_context, visitClock.Device);
            Dictionary<string, List<double>> diffs = offsetFinder.DetermineOffset();


            if (_signal.FrameBuilderConfiguration.Matlab)
            {
                Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock.Utils.WriteToFile(_context.HardwareDir, BuildErrors(diffs), "cumsumerr.m", "", "");
            }
        }

        private string BuildErrors(Dictionary<string, List<double>> err)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("hold on;");

            foreach (KeyValuePair<string, List<double>> kvp in err)
            {

                List<double> values = kvp.Value;
                // Centres the x axis on zero: with 5 values the range is -2..2, and with 4 values
                // -(3)/2 truncates to -1, giving -1..2.
                List<int> index = Enumerable.Range(-(values.Count - 1) / 2, values.Count).ToList();
                string indexString = "[" + string.Join(" ", index) + "]";

                // Each key becomes a MATLAB variable name and a legend label, and the legend lists
                // the keys in the same dictionary order the plots were drawn in.
                sb.Append(kvp.Key + " = ");
                sb.AppendLine("[" + string.Join(" ", (kvp.Value)) + "];");
                sb.AppendLine("plot(" + indexString + "," + kvp.Key + ");");
            }

            string style = "legend(" + string.Join(",", err.Select(x => "'" + x.Key + "'")) + ");";
            sb.AppendLine(style);
            sb.AppendLine("hold off;");

            return sb.ToString();
        }
    }

}
