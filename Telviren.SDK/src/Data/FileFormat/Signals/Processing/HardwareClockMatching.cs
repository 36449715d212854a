/*
 * Aligns each hardware clock of a signal to a reference clock named by the configuration's
 * HardwareClockNmea setting. Process first splits every clock into series with HWFilter and a
 * PauseFilter, and DumpMatlab and FindMatches both read those series. FindMatches pairs each
 * reference series with every equal series of the other clocks, and SynchronizeClocks then fits,
 * per device, the reference counts against the other clock's counts and hands the fit to
 * AdjustClock.Linear. The series and matches live in fields that are rebuilt or cleared at the
 * start of each Process call.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Telviren.SDK.Data.FileFormat.Protobuf;
using Telviren.SDK.Interfaces.Signals;
using Telviren.SDK.Math.LinearAlgebra.PolyFit;
using Telviren.SDK.Data.Types;


namespace Telviren.SDK.Data.FileFormat.Signals.Processing
{
    public class HardwareClockMatching : IVisitorSignalProcessing
    {
        
        /// <summary>
        /// Maps each clock name to the series HWFilter produced for it; rebuilt from empty on each
        /// Process call.
        /// </summary>
        private Dictionary<string, List<Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock.TimeSeries>> _filterSignal;
        private ITelvirenRawSignal _signal;
        /// <summary>
        /// Name of the reference clock; null, or a name not among the signal's clocks, leaves
        /// _matches empty.
        /// </summary>
        private string _hardwareClockNmea;

        public void Process(ITelvirenRawSignal signal)
        {
            _signal = signal;

            _filterSignal = new Dictionary< string, List<Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock.TimeSeries>>();
            _matches.Clear();
            _hardwareClockNmea = signal.FrameBuilderConfiguration.HardwareClockNmea;

            // Series are stored under the clock's own key in signal.HardwareClocks, which
            // DumpMatlab uses to look the clock up again.
            foreach (KeyValuePair<string, IHardwareClock> pair in signal.HardwareClocks)
            {
                List<Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock.TimeSeries> fs = Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock.HWFilter.Filter(new Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock.PauseFilter(), pair.Value);
                _filterSignal.Add(pair.Key, fs);
            }
            // DumpMatlab runs whatever the Matlab flag says, and before SynchronizeClocks, so the
            // final values it plots are those present before synchronization.
            DumpMatlab();
            FindMatches();
            SynchronizeClocks();
            return;
        }

              
         private void SynchronizeClocks()
         {
             // Grouping by the device of the matched non-reference series gives one fit per
             // device; with no matches the loop does nothing.
             IEnumerable<List<Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock.TimeSeriesMatch>> matchesByDevice = _matches.GroupBy(x => x.Rhs.Clock.Device).Select(g => g.ToList());

             foreach (var x in matchesByDevice)
             {
                 SynchronizeClocks(x);

             }
         }
         
              
         private void SynchronizeClocks(List<Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock.TimeSeriesMatch> matches)
         {
             // Lhs is always a reference series and Rhs the other clock's, because FindMatches
             // builds matches that way; the group's first match supplies both time lists.
             var lhs  = matches[0].Lhs.Clock.Time.OfType<Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock.Times>().ToList();
             var rhs  = matches[0].Rhs.Clock.Time.OfType<Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock.Times>().ToList();

             // One point per match: matches at reference index 3 with other index 2, then 10 with
             // 9, give V = [lhs[3].cnt, lhs[10].cnt] and Vt = [rhs[2].cnt, rhs[9].cnt].
             double [] V = matches.Select(x => (double)lhs[x.Lhs.Index].cnt).ToArray();
             double [] Vt = matches.Select(x => (double)rhs[x.Rhs.Index].cnt).ToArray();

             Telviren.SDK.Data.Types.GeneralMatrix Y = new  GeneralMatrix(V, 1);
             Telviren.SDK.Data.Types.GeneralMatrix X = new GeneralMatrix(Vt, 1);
             
             // The reference counts Y are regressed on the other clock's counts X with order
             // argument 1, and row 0's two coefficients go to AdjustClock.Linear with the clock
             // being adjusted.
             var linear = PolynominalRegression.Solve(X.Transpose(), Y.Transpose(), 1);
          
             Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock.AdjustClock.Linear(linear.A[0][1], linear.A[0][0], matches[0].Rhs.Clock);
         }
         
         private void NoAdjustment(List<Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock.Clock> clocks)
         {
             foreach (var c in clocks)
             {
                 foreach (Telviren.SDK.Interfaces.Signals.IHardwareTime t in c.Times)
                 {
                     // Every entry of c.Times must be a Times or the cast throws
                     // InvalidCastException; final becomes the raw cnt unchanged.
                     Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock.Times tt = (Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock.Times)t;
                     tt.final = tt.cnt;
                 }
             }
         }
         
         
        /// <summary>
        /// Cleared by each call to Process, so only this signal's matches are grouped and fitted.
        /// </summary>
        private List<Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock.TimeSeriesMatch> _matches = new List<Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock.TimeSeriesMatch>();
         
         
        // return all combinations of TS inside the two TS classification.
        public void FindMatches()
        {
        
            // Without a configured reference clock among the signal's clocks no matches are made
            // and SynchronizeClocks has nothing to fit.
            if (_hardwareClockNmea != null && _filterSignal.ContainsKey(_hardwareClockNmea))
            { 
                var Tacho = _filterSignal.Where(x => x.Key.Equals(_hardwareClockNmea)).FirstOrDefault();
                foreach (var p in _filterSignal)
                {
                    if (p.Key == Tacho.Key)
                        continue;

                    // Every reference series is compared with every series of each other clock, so
                    // one series can join several matches; only Process clears _matches, so a
                    // second direct call adds each pair again.
                    foreach (var x in Tacho.Value)
                    {
                        foreach (var y in p.Value)
                        {
                            if (x.equal(y))
                            {
                                _matches.Add(new Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock.TimeSeriesMatch() { Lhs = x, Rhs = y });
                            }
                        }
                    }
                }
            }
        }
        

        // Dump a matlab file which allows to examine the matching that
        // we are computing.
        private void DumpMatlab()
        {
            // The folder is the recording path joined with a backslash, and it is created if
            // missing even when no script is written.
            DirectoryInfo hwDirectory = new DirectoryInfo(_signal.RecordingInfo.Path + @"\hardwareclocks");
            if (!hwDirectory.Exists)
            {
                hwDirectory.Create();
            }


            List<FileInfo> hardwareClockFiles = hwDirectory.GetFiles("*.csv").ToList();
            foreach (FileInfo f in hardwareClockFiles)
            {
                // Only CSV files whose name without extension equals a clock key exactly
                // (case-sensitive), such as gps.csv for key gps, get a script.
                string key = _filterSignal.Keys.Where(x => x == Path.GetFileNameWithoutExtension(f.Name)).FirstOrDefault();

                {

                    if (key != null)
                    {
                        StringBuilder strbldCmd_readHardwareClock = new StringBuilder();
                        StringBuilder strbldCmd = new StringBuilder();

                        strbldCmd_readHardwareClock.AppendLine("data = readHardwareClocks('" + f.Name + "');");

                        strbldCmd_readHardwareClock.AppendLine("plot(data(:,4),'.');");
                        strbldCmd_readHardwareClock.AppendLine("hold on;");

                        // Index + 1 because MATLAB arrays start at 1; c.Time is read at the
                        // zero-based index.
                        IEnumerable<int> index = _filterSignal[key].Select(x => x.Index + 1);
                        var c = _signal.HardwareClocks[key];

                        List<UInt64> value = new List<ulong>();
                        foreach(var i in index)
                        {
                            // Here i - 1 undoes the MATLAB offset, so each value is the final of
                            // the time at the series' Index.
                            value.Add(((Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock.Times)c.Time[i - 1]).final);
                        }

                        strbldCmd_readHardwareClock.AppendLine("time = [" + string.Join(" ", index) + "];");
                        strbldCmd_readHardwareClock.AppendLine("value = [" + string.Join(" ", value) + "];");
                        strbldCmd_readHardwareClock.AppendLine("plot(time,value,'s');");
                        strbldCmd_readHardwareClock.AppendLine("legend('" + key + "');");
                        strbldCmd_readHardwareClock.AppendLine("hold off;");

                        // Writes <key>_pause.m next to the CSV files, replacing any existing file
                        // because append is false.
                        using (StreamWriter sw = new StreamWriter(hwDirectory.FullName + @"\" + key + @"_pause.m", false))
                        {
                            sw.Write(strbldCmd_readHardwareClock.ToString());
                        }
                    }
                }
            }
        }
    }
}
