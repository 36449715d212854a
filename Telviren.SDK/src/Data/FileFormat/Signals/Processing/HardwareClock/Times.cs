/*
 * Holds one hardware clock sample with its hardware and grabber readings and its index entry. cnt
 * starts equal to the hardware value and is what Time returns. delta and final stay zero until
 * assigned, and final is what ProcessedTime returns.
 */
namespace Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock {
    using Telviren.SDK.Interfaces;
    using Telviren.SDK.Interfaces.Signals;
    internal class Times : IHardwareTime {
        public ulong hw, gb, cnt, delta, final;

        public Times(ulong hardware, ulong grabber, IIndexFileEntry entry) {
            hw = hardware;
            gb = grabber;
            cnt = hardware;
            Tag = entry;
        }

        public ulong Time {
            get {
                return cnt;
            }
        }

        public ulong ProcessedTime {
            get {
                return final;
            }
        }

        public IIndexFileEntry Tag { get; private set; }
    }
}
