/*
 * Finds pauses in one Clock by sliding a seven-entry window over its Times and testing the six
 * differences between neighbouring delta values for a spike at the centre. next resumes from where
 * the last call stopped, so init must run first, and running it again restarts the scan. equal
 * also relies on init, since it sets the half width that equal uses.
 */
namespace Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock {
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using Telviren.SDK.Interfaces.Signals;

    public class PauseFilter : IClockFilter {
        private Clock _c;
        private List<Times> _t;
        private int _idx, _len, _halfW, _w = 7;

        public void init(IHardwareClock c) {
            _c = (Clock)c;
            _t = _c.Times.OfType<Times>().ToList();
            _halfW = _w / 2;
            _len = _t.Count - _halfW;
            _idx = _halfW;
        }

        public int next() {
            // The index advances before each test, so the first centre checked is 4 and the last
            // is Count - 4, which keeps the whole window inside the list.
            while ((_idx = _idx + 1) < _len) {
                if (isPause(_t.Skip(_idx - _halfW).Take(_w)))
                    return _idx;
            }

            return -1;
        }

        private bool isPause(IEnumerable<Times> ts) {
            return isPause(Deltas(ts));
        }

        private List<double> Deltas(IEnumerable<Times> ts) {
            var times = ts.ToList();
            var deltas = new List<double>();

            for (int i = 0; i < times.Count - 1; i++) {
                double lhs = times[i].delta;
                double rhs = times[i + 1].delta;
                deltas.Add(lhs - rhs);
            }

            return deltas;
        }

        public bool isPause(List<double> delta) {
            // With deltas [-1,-2,-9,8,1,0], the maximum is at 3 and the minimum at 2, the first
            // three are not positive, and 8 and 1 are not negative, so this is a pause. IndexOf
            // takes the first occurrence, so a tie at an earlier position fails.
            if (delta.IndexOf(delta.Max()) != _halfW) return false;
            if (delta.IndexOf(delta.Min()) != (_halfW - 1)) return false;
            for (var i = 0; i < _halfW; i++) if (delta[i] > 0) return false;
            for (var i = _halfW; i < delta.Count - 1; i++) if (delta[i] < 0) return false;

            return true;
        }

        public bool equal(IHardwareClock lc, int li, IHardwareClock rc, int ri) {
            return equal(lc, li, rc, ri, 1.0);
        }

        public bool equal(IHardwareClock lc, int li, IHardwareClock rc, int ri, double epsilon) {
            var lhs = (Times)lc.Time[li];
            var rhs = (Times)rc.Time[ri];

            var delta_abs = lhs.final < rhs.final ? rhs.final - lhs.final : lhs.final - rhs.final;
            if (delta_abs > 20000000) return false; // optimization so we dont process the data (usually error if delta is that high)

            if (li < _halfW || ri < _halfW) return false;

            var ld = Deltas(lc.Time.Skip(li - _halfW).Take(_w).OfType<Times>());
            var rd = Deltas(rc.Time.Skip(ri - _halfW).Take(_w).OfType<Times>());

            if (ld.Count != rd.Count) return false;

            double delta = 0;
            int i;

            for (i = 0; i != rd.Count; i++) {
                delta = delta + Math.Pow(rd[i] - ld[i], 2);
            }

            // The squared difference is scaled by the sum of both windows and the window width. If
            // those sums add to zero, the ratio is infinite, or NaN when the windows match.
            var result = delta / Math.Abs(ld.Sum() + rd.Sum()) / _w;
            // A NaN result fails this comparison, so identical windows whose sums are zero count
            // as equal.
            if (result > epsilon) return false;

            return true;
        }
    }
}
