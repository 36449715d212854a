/*
 * Writes hardware clock diagnostics for a recording, but only when its frame builder configuration
 * carries a HardwareClockContext and both Verbose and Matlab are on. Process stores the signal and
 * the context in fields that the two dump methods then read. Output goes to a hardwareclocks
 * folder under the recording path: an appended MATLAB plotting script and one CSV per clock.
 */
namespace Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock {
    using System.IO;
    using System.Text;
    using System.Linq;
    using Telviren.SDK.Interfaces;
    using Telviren.SDK.Interfaces.Signals;

    public class HardwareClockMatlab : IVisitorSignalProcessing {
        private ITelvirenRawSignal _signal;
        private HardwareClockContext _ctx;

        public void Process(ITelvirenRawSignal signal) {
            _signal = signal;

            // Any other tag, including null, ends processing with nothing written.
            if (signal.FrameBuilderConfiguration.Tag is HardwareClockContext) {
                _ctx = (HardwareClockContext)signal.FrameBuilderConfiguration.Tag;
            } else {
                return;
            }

            if (signal.FrameBuilderConfiguration.Verbose && signal.FrameBuilderConfiguration.Matlab) {
                var di = new DirectoryInfo(_signal.RecordingInfo.Path + "\\hardwareclocks");

                if (!di.Exists)
                    di.Create();

                // The script lists the CSV files already in the folder before DumpClocks writes
                // this run's files, so it is built from the folder's earlier contents.
                DumpMatlab(di);
                DumpClocks(di);
            }
        }

        private void DumpClocks(DirectoryInfo di) {
            var cs = _ctx.HardwareClocks.Values.OfType<Clock>().ToList();

            // FileMode.Create overwrites a clock's CSV on every run. Each row is hw, gb, delta,
            // cnt, final for one Times entry, and entries of other types are skipped.
            foreach (var c in cs)
                using (var fs = new FileStream(di.FullName + "\\" + c.Name + ".csv", FileMode.Create, FileAccess.Write))
                    using (var w = new StreamWriter(fs))
                        foreach (var time in c.Times.OfType<Times>())
                            w.WriteLine("{0},{1},{2},{3},{4}", time.hw, time.gb, time.delta, time.cnt, time.final);
        }

        private void DumpMatlab(DirectoryInfo di) {
            const int OFFSET = 3000000;
            var content = new StringBuilder();
            var legend = new StringBuilder();
            var files = di.GetFiles("*.csv").ToList();

            legend.Append("legend(");

            for (int i = 0; i != files.Count; i++) {
                content.AppendLine("data = readHardwareClocks('" + files[i].Name + "');");
                // Each file's fourth column is raised by 3000000 times its position, so the third
                // file (i = 2) plots 6000000 above the first.
                content.AppendLine("plot(data(:,4) + " + OFFSET * i + " ,'.');");
                legend.Append("'" + files[i].Name + "'");

                if (i != files.Count - 1) {
                    content.AppendLine("hold on;");
                    legend.Append(",");
                }
            }

            legend.Append(")");

            content.AppendLine("hold off;");
            content.AppendLine(legend.ToString());

            using (var sw = new StreamWriter(di.FullName + "\\runplots.m", true)) // append content
                sw.Write(content.ToString());
        }
    }
}
