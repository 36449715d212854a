/*
 * Repairs gaps in hardware clock time series by inserting interpolated timestamps, and can also
 * write MATLAB scripts to compare the series before and after the repair. It reads a
 * HardwareClockContext from the signal's FrameBuilderConfiguration.Tag; HardwareClockSignal fills
 * the context's HardwareClocks, while the shown code only reads MissingCount and MissingIndices.
 * Reconstruct changes each clock's Time list in place. When the Matlab flag is set, the original
 * values are therefore dumped before the repair and the repaired values after it. The generated
 * scripts read those "orig_" and "rec_" dumps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock.Entities;
using Telviren.SDK.Interfaces.Signals;
using Telviren.SDK.ProtocolBuffers.Coordinates;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock
{
    public class HardwareClockReconstruct : IVisitorSignalProcessing
    {
        private ITelvirenRawSignal _signal;
        private HardwareClockContext _context;

        public void Process(ITelvirenRawSignal signal)
        {
            _signal = signal;

            // Without a HardwareClockContext in the Tag there is nothing to repair, so the method
            // returns and writes no files.
            if (signal.FrameBuilderConfiguration.Tag is HardwareClockContext)
            {
                _context = (HardwareClockContext) signal.FrameBuilderConfiguration.Tag;
            }
            else
            {
                return;
            }

            // The "orig_" dump has to come before Reconstruct, because Reconstruct inserts into
            // the same lists; dumped later, it would already hold the inserted points.
            if (_signal.FrameBuilderConfiguration.Matlab)
            {
                Utils.WriteToFile(_context.HardwareDir, _context.HardwareClocks.Select(x => x.Value), "orig_");
                WriteReconstructFiles(_context);
                Utils.WriteToFile(_context.HardwareDir, Reconstruction(_context), "full_rec.m", "", "");
            }

            Reconstruct();

            if (_signal.FrameBuilderConfiguration.Matlab)
            {
                Utils.WriteToFile(_context.HardwareDir, _context.HardwareClocks.Select(x => x.Value), "rec_");
            }
        }

        /// <summary>
        /// For each clock, inserts one or two evenly spaced timestamps before every index that
        /// MissingIndices lists, depending on the count MissingCount gives for that index.
        /// </summary>
        private void Reconstruct()
        {
            foreach (var item in _context.HardwareClocks)
            {
                // Any exception, such as a clock key with no missing-index entry or an index out
                // of range, abandons the rest of that clock; insertions already made stay in
                // place, and the next clock is still processed.
                try {

                    Dictionary<int, int> missingCount = _context.MissingCount[item.Key];
                    // Indices are handled from highest to lowest, so an insertion only shifts
                    // entries after it and every smaller index still points at its original
                    // neighbours.
                    List<int> keys = _context.MissingIndices[item.Key].ToList().OrderByDescending(k => k).ToList();

                    List<IHardwareTime> times = item.Value.Time;
                    foreach (int key in keys)
                    {
                        // Counts other than 1 or 2 leave the gap untouched.
                        switch (missingCount[key])
                        {
                            case 1:
                                {
                                    // Midpoint of the two neighbours: 100 and 300 give an inserted
                                    // 200 at position key.
                                    var time = (times[key - 1].Time + times[key].Time)/2;
                                    times.Insert(key, new HWTime()
                                    {
                                        Time = time
                                    });
                                    break;
                                }
                            case 2:
                                {
                                    // One third of the gap. For neighbours 100 and 401 it is
                                    // 100.33, truncated to 100 by the ulong casts below.
                                    var time = (double)((times[key].Time - times[key - 1].Time) /3d);
                                     // The two-thirds point (300 in the example) is inserted
                                     // first; inserting the one-third point (200) at the same
                                     // index pushes it right, leaving 100, 200, 300, 401.
                                     times.Insert(key, new HWTime()
                                    {
                                        Time = (2 * (ulong)(time)) + times[key - 1].Time
                                    });
                                     times.Insert(key,new HWTime()
                                    {
                                        Time = ((ulong)(time) + times[key - 1].Time)
                                    });
                                    break; 
                                }
                        }
                    }
                }
                catch (Exception) { 
                }
            }
        }

           

        private void WriteReconstructFiles(HardwareClockContext ctx)
        {
            foreach (var item in ctx.HardwareClocks)
            {

                var str = ReconstructFiles(item.Value);
                Utils.WriteToFile(ctx.HardwareDir, str, item.Key, "reconstruct_", ".m");
            }
        }

        /// <summary>
        /// Builds a per-clock MATLAB script. It plots the differences of the on-disk series in red,
        /// waits for a key or click, overlays the repaired differences, waits again, then shows the
        /// repaired differences alone.
        /// </summary>
        private string ReconstructFiles(IHardwareClock clock)
        {
            var sb = new StringBuilder();
            sb.AppendLine("x = csvread('rec_" + clock.Device + "');");
            sb.AppendLine("y = csvread('orig_" + clock.Device + "');");
            sb.AppendLine("plot(diff(y),'r');");
            sb.AppendLine("legend('On disk')");
            sb.AppendLine("hold on;");
            sb.AppendLine("waitforbuttonpress");
            sb.AppendLine("plot(diff(x));");
            sb.AppendLine("legend('On disk','Repaired')");
            sb.AppendLine("waitforbuttonpress");
            sb.AppendLine("hold off;");
            sb.AppendLine("plot(diff(x));");
            return sb.ToString();

        }

        /// <summary>
        /// Builds one MATLAB script that loads every clock's "rec_" file into a variable named by
        /// its key. The upper subplot shows each clock's differences and the lower one its raw
        /// values, both with the keys as legend. The script only runs if each key is a valid MATLAB
        /// variable name.
        /// </summary>
        private string Reconstruction(HardwareClockContext ctx)
        {
            var sb = new StringBuilder();
            var legend = "legend("+ string.Join(",", ctx.HardwareClocks.Select(x=>  "'"+x.Key+"'")) + ");";

            foreach (var item in ctx.HardwareClocks)
            {
                sb.AppendLine(item.Key + " = csvread('rec_" + item.Key + "');");
            }

            sb.AppendLine("subplot (2, 1, 1);");
            foreach (var item in ctx.HardwareClocks)
            {
                sb.AppendLine("hold on;");
                sb.AppendLine("plot(diff( " + item.Key + " ));");
            }

            sb.AppendLine(legend);
            sb.AppendLine("hold off;");
            sb.AppendLine("subplot (2, 1, 2);");
            sb.AppendLine("hold on;");

            foreach (var item in ctx.HardwareClocks)
            {
                sb.AppendLine("hold on;");
                sb.AppendLine("plot( " + item.Key + " );");
            }
            sb.AppendLine(legend);
            sb.AppendLine("hold off;");

            return sb.ToString();
        }
    }




}
