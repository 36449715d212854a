/*
 * Holds a named list of hardware times as an IHardwareClock; Device exposes the name and Time
 * exposes the very list given to the constructor.
 */
using System.Collections.Generic;
using Telviren.SDK.Interfaces.Signals;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock
{
    internal class Clock : IHardwareClock
    {
        public string Name;
        public bool isCyclic;
        public ulong CycleMicro;

        public object Tag { get; set; }

        public Clock(string name, List<IHardwareTime> myTimes)
        {
            // Replaces the field initializer's empty list with the caller's list, so changes made
            // through Time are seen through the caller's reference too.
            this.Times = myTimes;
            Name  = name;
        }

        public bool Leading { get; set; }

        public List<IHardwareTime> Times = new List<IHardwareTime>();

        public string Device
        {
            get { return Name; }
        }

        public List<IHardwareTime> Time
        {
            get { return this.Times; }
        }
    }
}
