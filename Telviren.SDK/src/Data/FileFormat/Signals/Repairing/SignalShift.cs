/*
 * Plain settable holder for an ISignalShift: an integer shift, start, stop and name.
 */
using Telviren.SDK.Interfaces.Signals;

namespace Telviren.SDK.Data.FileFormat.Signals.Repairing
{
    public class SignalShift : ISignalShift
    {
        public int Shift { get; set; }

        public int Start { get; set; }

        public int Stop { get; set; }

        public string Name { get; set; }
    }
}
