/*
 * Static helpers for hardware clocks: differencing, conversion to doubles, copying, shifting and
 * writing to files. The clock versions build new HWClock objects that carry over Device and
 * Leading, and the shown code leaves the input clock's entries unchanged.
 */
namespace Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock {
    using System.IO;
    using System.Collections.Generic;
    using System.Linq;
    using Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock.Entities;
    using Telviren.SDK.Interfaces.Signals;

    internal static class Utils {
        public static IHardwareClock Derivative(IHardwareClock clock) {
            var result = new HWClock();
            var time = clock.Time;
            
            // n entries give n - 1 differences, each a later time minus the one before it, and the
            // result entries carry no Tag.
            for (int i = 1; i != time.Count(); i++)
                result.Time.Add(new HWTime { Time = time[i].Time - time[i - 1].Time });

            result.Device = clock.Device;
            result.Leading = clock.Leading;
            return result;
        }

        public static List<double> ToDoubleList(IHardwareClock clock) {
            var time = clock.Time;
            return time.Select(x => (double)x.Time).ToList();
        }

        public static List<double> Derivative(List<ulong> input) {
            var result = new List<double>();

            // Casting the earlier value to double makes the subtraction run in double, so a
            // falling pair such as 5 then 3 gives -2 instead of wrapping as unsigned.
            for (int i = 1; i != input.Count(); ++i)
                result.Add(input[i] - (double)input[i - 1]);

            return result;
        }

        public static List<double> Derivative(List<double> input) {
            var result = new List<double>();

            for (int i = 1; i != input.Count(); ++i)
                result.Add(input[i] - input[i - 1]);

            return result;
        }

        public static void WriteToFile(DirectoryInfo dir, IHardwareClock clock, string prefix) {
            if (!dir.Exists) dir.Create();

            // The file name is the prefix plus Device with no extension, and any existing file is
            // overwritten with one time per line.
            string file = Path.Combine(dir.FullName, prefix + clock.Device);
            File.WriteAllLines(file, clock.Time.Select(z => z.Time.ToString()));
        }

        public static void WriteToFile(DirectoryInfo dir, IEnumerable<IHardwareClock> clocks, string prefix) {
            foreach (var clock in clocks)
                WriteToFile(dir, clock, prefix);
        }

        internal static void WriteToFile(DirectoryInfo dir, string content, string name, string prefix, string postfix) {
            if (!dir.Exists) dir.Create();

            string file = Path.Combine(dir.FullName, prefix + name + postfix);
            File.WriteAllText(file, content);
        }

        internal static IHardwareClock Clone(IHardwareClock clock) {
            var result = new HWClock();

            result.Device = clock.Device;
            result.Leading = clock.Leading;

            foreach (var t in clock.Time)
                result.Time.Add(new HWTime { Tag = t.Tag, Time = t.Time});

            return result;
        }

        internal static IHardwareClock Shift(IHardwareClock clock, int offset) {
            var result = new HWClock();
            result.Device = clock.Device;
            result.Leading = clock.Leading;

            // Keeps the source indices from offset onward that fall between 0 and Count - 2. With
            // five entries, offset 2 keeps indices 2 and 3, and offset -1 keeps 0 to 3. At least
            // one index must be kept, because the first kept time is read to rebase all the
            // others.
            for (int i = offset; i != offset + clock.Time.Count(); ++i)
                if (i >= 0 && i < clock.Time.Count() - 1) { // dont need the last
                    var t = clock.Time[i];
                    result.Time.Add(new HWTime { Tag = t.Tag, Time = t.Time });
                }

            // make it start at zero to avoid any "plot issues"
            var first = result.Time[0].Time;

            foreach (var t in result.Time.OfType<HWTime>())
                t.Time = t.Time - first;

            return result;
        }
    }

}
