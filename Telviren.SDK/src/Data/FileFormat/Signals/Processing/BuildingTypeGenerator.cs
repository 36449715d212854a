namespace Telviren.SDK.Data.FileFormat.Signals.Processing
{
    using System;
    using System.Linq;
    using Telviren.SDK.Interfaces;
    using Telviren.SDK.Interfaces.Signals;

    /// <summary>
    /// Sets the building type for the signal
    /// </summary>
    internal class BuildingTypeGenerator : IVisitorSignalProcessing
    {
        /// <summary>
        /// Process the specified signal.
        /// </summary>
        public void Process(ITelvirenRawSignal signal)
        {
            // UNKNOWN is replaced so later steps always see a concrete building type; GENERIC is the
            // default.
            if (signal.FrameBuilderConfiguration.BuildingType == BuildingType.UNKNOWN)
            {
                signal.FrameBuilderConfiguration.BuildingType = BuildingType.GENERIC;
            }
        }

        /// <summary>
        /// This function looks at the current line to see if 
        /// it's about the building type
        /// </summary>
        /// <remarks>
        /// This function initially can figure out whether a line or a series of 
        /// lines is part of the header, and can trigger other parsing requests
        /// to parse the individual components
        /// </remarks>
        /// <param name="config">A refrence to the object that needs parsing</param>
        /// <param name="items">A suit of items which are supposed to belong to the line, which has been split fully</param>
        internal static void Parse(IFrameBuilderConfiguration config, string[] items)
        {
            // Null input is ignored silently, so one bad line never stops the configuration parse.
            if (items == null || config == null)
            {
                return;
            }

            // The keyword match is case-sensitive, but the enum values after it are parsed
            // case-insensitively.
            if (items.Count() < 2 || !"buildingtype".Equals(items[0]))
            {
                return;
            }

            // With two items, for example "buildingtype generic", the second item sets the global
            // type; an unknown name is swallowed and leaves the type unchanged.
            if (items.Count() == 2)
            {
                try
                {
                    BuildingType bType = (BuildingType)Enum.Parse(typeof(BuildingType), items[1], true);
                    config.BuildingType = bType;
                }
                catch (Exception)
                {
                    /* don't care */
                    return;
                }
            }

            // build complete building scenario
            if (items.Count() >= 3)
            {
                try
                {
                    // With three or more items, for example "buildingtype cam1 nmea a b", signal
                    // cam1 maps to frame type NMEA with the extra items ["a", "b"].
                    string signalName = items[1];
                    FrameType frameType = (FrameType)Enum.Parse(typeof(FrameType), items[2], true);

                    // The first entry for a signal name wins; later duplicates are dropped instead
                    // of throwing from Add.
                    if (!config.ManualBuildingTypes.ContainsKey(signalName))
                    {
                        config.ManualBuildingTypes.Add(
                            signalName,
                           new Pair<FrameType, System.Collections.Generic.List<string>>(
                                        frameType,
                                        items.Skip(3).ToList()));
                    }
                }
                catch (Exception)
                {
                    /* don't care */
                }
            }
        }

        /// <summary>
        /// Small local type to hold info
        /// </summary>
        private class Pair<T1, T2> : IPair<T1, T2>
        {
            /// <summary>
            /// first unim
            /// </summary>
            public T1 first;

            /// <summary>
            /// second unim
            /// </summary>
            public T2 second;

            /// <summary>
            /// Gets or sets the first.
            /// </summary>
            public T1 First
            {
                get { return this.first; }
                set { this.first = value; }
            }

            /// <summary>
            /// Gets or sets the second.
            /// </summary>
            public T2 Second
            {
                get { return this.second; }
                set { this.second = value; }
            }

            public Pair()
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="Pair&lt;T1, T2&gt;"/> class.
            /// </summary>
            public Pair(T1 f, T2 s)
            {
                this.first = f;
                this.second = s;
            }
        }
    }
}
