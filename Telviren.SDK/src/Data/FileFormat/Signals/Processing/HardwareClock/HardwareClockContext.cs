/*
 * Shared state for the hardware clock steps, keyed by clock name. HardwareClocks is the input;
 * HardwareClockFindMissing fills MissingIndices and MissingCount, and FindOffsetByCumSum fills
 * DiscreteShift. HardwareClockFindMissing reaches this context through the frame builder
 * configuration's Tag.
 */
using System.Collections.Generic;
using System.IO;
using Telviren.SDK.Interfaces.Signals;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock
{
    public class HardwareClockContext
    {
        /// <summary>
        /// For each clock, the indices judged to have missing samples.
        /// </summary>
        public Dictionary<string, List<int>> MissingIndices
        {
            get;
            set;
        }

        /// <summary>
        /// For each clock, a map from an index to the number of samples the triangle check finds
        /// missing there (1 or 2).
        /// </summary>
        public Dictionary<string, Dictionary<int, int>> MissingCount
        {
            get;
            set;
        }

        public Dictionary<string, int> DiscreteShift
        {
            get;
            set;
        }

        public Dictionary<string, IHardwareClock> HardwareClocks
        {
            get;
            set;
        }

        /// <summary>
        /// Not set by the constructor, so it stays null until assigned.
        /// </summary>
        public DirectoryInfo HardwareDir
        {
            get;
            set;
        }

        public HardwareClockContext()
        {
            MissingIndices = new Dictionary<string, List<int>>();
            DiscreteShift = new Dictionary<string, int>();
            HardwareClocks = new Dictionary<string, IHardwareClock>();
            MissingCount = new Dictionary<string, Dictionary<int, int>>();
        }
    }
}
