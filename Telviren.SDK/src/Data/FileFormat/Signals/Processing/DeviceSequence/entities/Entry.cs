/*
 * Holds one sample value with a masked flag, an integer key and a free-form Tag object; the
 * two-argument constructor sets the key to 0.
 */
namespace Telviren.SDK.Data.FileFormat.Signals.Processing.DeviceSequence.entities
{
    public class Entry
    {
        public object Tag { get; set; }
        public bool masked;
        public double value;
        public int key;

        public Entry(double v, bool m, int k)
        {
            value = v;
            masked = m;
            key = k;
        }

        public Entry(double v, bool m) : this(v, m, 0)
        {

        }
    }
}
