/*
 * Holds the settings that steer frame building for one recording. The constructor fills them with
 * defaults, and a whitespace-separated text file in the recording's directory can then override
 * them. Process is the entry point: it stores the signal, parses that file if it exists, and
 * always attaches itself to the signal, so the signal gets the defaults even without a file. Each
 * file line is dispatched on its first word: simple keywords set flags here, while most pass the
 * whole token array, plus this object, to a Parse method on a processing or repairing class.
 * GetHeight then applies the chosen HeightType to GPS readings.
 */
using System;
using System.IO;

namespace Telviren.SDK.Data.FileFormat
{
    internal class FrameBuilderConfiguration : IFrameBuilderConfiguration, Interfaces.Signals.IVisitorSignalProcessing
    {
        /// <summary>
        /// Name of the build file that Process looks for directly inside the recording's directory.
        /// </summary>
        public const string BUILDFILE = "build.txt";

        /// <summary>
        /// Assigned only when the build file exists and is parsed; otherwise it stays null.
        /// </summary>
        private FileInfo _buildFile;

        /// <summary>
        /// Signal from the most recent Process call; it is stored before the build file is parsed.
        /// </summary>
        private Interfaces.Signals.ITelvirenRawSignal _signal;

        /// <summary>
        /// This and the other collections are created empty in the constructor, so parsers can add
        /// to them without null checks.
        /// </summary>
        public System.Collections.Generic.List<string> ForceRemux { get; set; }
        public System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> NmeaFilter { get; set; }
        public System.Collections.Generic.Dictionary<string, Interfaces.IPair<Interfaces.Signals.FrameType, System.Collections.Generic.List<string>>> ManualBuildingTypes { get; set; }
        public System.Collections.Generic.List<Interfaces.Signals.ISignalShift> SignalFrameShifts { get; set; }
        public Interfaces.Signals.BuildingType BuildingType { get; set; }
        public Interfaces.Signals.HeightType HeightType { get; set; }
        public Interfaces.Signals.RollPitchYawType RollPitchYawType { get; set; }
        public System.IO.FileInfo PoseSensor { get; set; }
        public System.IO.FileInfo MultiplexFile { get; set; }
        public bool InvertRoll { get; set; }
        public bool InvertPitch { get; set; }
        public bool RemoveAllProtobufWithoutOriginalGps { get; set; }
        public bool Verbose { get; set; }
        public bool Repair { get; set; }
        public bool OneImagePerFrame { get; set; }
        public bool Matlab { get; set; }
        public bool BaseHeadingOnPositionOnly { get; set; }
        public bool UseGPSReadingReferenceStream { get; set; }

        public Interfaces.Signals.FrameTime FrameTime { get; set; }
        public Interfaces.Signals.SmoothingAlgorithm Smoothing { get; set; }
        public int FrameStartIdx { get; set; }
        public int FrameStopIdx { get; set; }
        public string SelectedNmeaForFrame { get; set; }
        public string HardwareClockNmea { get; set; }
        public string TimestampFile { get; set; }
        /// <summary>
        /// Each entry is a two-element array added by ReadInvalidLocations, holding the numbers in
        /// the order they were written.
        /// </summary>
        public System.Collections.Generic.List<double[]> InvalidLatLon { get; set; }
        public string SelectedStreamForBaseSignal { get; set; }
        public string SelectedNmeaTalkerForBaseSignal { get; set; }
        public Interfaces.Signals.FrameType SelectedFrameTypeForBaseSignal { get; set; }
        public System.Collections.Generic.List<Interfaces.Signals.IHardwareClock> HardwareClocks { get; set; }
        /// <summary>
        /// Raw lines of the build file, including blank and '#' lines; it stays null when no build
        /// file was found.
        /// </summary>
        public System.Collections.Generic.List<string> ConfigurationContents { get; set; }
        public object Tag { get; set; }

        /// <summary>
        /// Defaults hold until the build file is parsed; Repair starts true, so the "repair"
        /// keyword only restates the default, and ELLIPSOID is also the fallback used by
        /// SetHeightType.
        /// </summary>
        public FrameBuilderConfiguration()
        {
            SignalFrameShifts = new System.Collections.Generic.List<Interfaces.Signals.ISignalShift>();
            ForceRemux = new System.Collections.Generic.List<string>();
            NmeaFilter = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>();
            ManualBuildingTypes = new System.Collections.Generic.Dictionary<string, Interfaces.IPair<Interfaces.Signals.FrameType, System.Collections.Generic.List<string>>>();

            BuildingType = Interfaces.Signals.BuildingType.UNKNOWN;
            RollPitchYawType = Interfaces.Signals.RollPitchYawType.DEFAULT;
            InvertPitch = false;
            InvertRoll = false;
            RemoveAllProtobufWithoutOriginalGps = false;
            BaseHeadingOnPositionOnly = false;
            Repair = true;
            OneImagePerFrame = false;
            Smoothing = Interfaces.Signals.SmoothingAlgorithm.AUTO;

            HeightType = Interfaces.Signals.HeightType.ELLIPSOID;

            FrameStartIdx = 0;
            FrameStopIdx = -1;

            WriteTimestamps = false;

            UseGPSReadingReferenceStream = false;

            InvalidLatLon = new System.Collections.Generic.List<double[]>();

            HardwareClocks = new System.Collections.Generic.List<Interfaces.Signals.IHardwareClock>();
        }


        public bool WriteTimestamps { get; set; }

        /// <summary>
        /// The configuration is assigned to the signal after parsing, so everything read from the
        /// file is already in place when the signal receives it.
        /// </summary>
        public void Process(Interfaces.Signals.ITelvirenRawSignal signal)
        {
            _signal = signal;
            var file = new FileInfo(System.IO.Path.Combine(signal.RecordingInfo.Path, BUILDFILE));
            if (file.Exists)
            {
                // The assignment inside the call records the file in _buildFile only when it
                // exists.
                Parse(_buildFile = file);
            }

            signal.FrameBuilderConfiguration = this;
        }
        
        /// <summary>
        /// All lines are read at once and kept in ConfigurationContents before parsing, so the raw
        /// text is available even for lines no keyword matches.
        /// </summary>
        private void Parse(FileInfo fileInfo)
        {
            var lines = System.IO.File.ReadAllLines(fileInfo.FullName);
            ConfigurationContents = System.Linq.Enumerable.ToList(lines);
            foreach (var line in lines)
            {
                // Leading whitespace yields an empty first token, e.g. "  heighttype  geoid"
                // splits to ["", "heighttype", "geoid"]; Parse(string[]) drops the empty entries
                // before looking at the keyword.
                var items = System.Text.RegularExpressions.Regex.Split(line, "\\s+");
                Parse(items);
            }
        }
        
        /// <summary>
        /// Returns null when the reading, its fixed data or its elevation is missing. GEOID returns
        /// the elevation unchanged. ELLIPSOID adds the geoidal separation, e.g. elevation 50.0 plus
        /// separation 47.3 gives 97.3. It also returns null when that separation is missing or
        /// HeightType has any other value.
        /// </summary>
        public double? GetHeight(GIS.GPS.GPSReading gps)
        {
            if (gps == null || gps.FixedGpsData == null || gps.FixedGpsData.Elevation == null) return null;
            switch (HeightType)
            {
                case Interfaces.Signals.HeightType.GEOID:
                    return (double)gps.FixedGpsData.Elevation.Value;
                case Interfaces.Signals.HeightType.ELLIPSOID:
                    if (gps.FixedGpsData.GeoidalSeparation != null)
                        return (double)(gps.FixedGpsData.Elevation.Value + gps.FixedGpsData.GeoidalSeparation.Difference);
                    break;
            }
            return null;
        }

        /// <summary>
        /// Handles one tokenized line. Keywords are matched after lower-casing, so "Verbose" and
        /// "VERBOSE" both work, and unknown keywords are ignored silently. Delegated parsers get
        /// the full array with the keyword still in items[0], which is how a shared parser such as
        /// TrimFrames or GenerateTimestampFile can receive either of its two keywords.
        /// </summary>
        private void Parse(string[] items)
        {
            items = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(
                items,
                delegate (string x)
                {
                    return !string.IsNullOrEmpty(x);
                }));
            // Only a '#' at the start of the first token makes a comment line; a '#' later in the
            // line is passed on as an ordinary token.
            if (items == null || System.Linq.Enumerable.Count(items) <= 0 || items[0].StartsWith("#"))
                return;
            if (items != null && System.Linq.Enumerable.Count(items) > 0)
            {
                switch (items[0].ToLower())
                {
                    case "frameshift":
                        SDK.Data.FileFormat.Signals.Repairing.RepairSignalFrameShift.Parse(this, items);
                        break;
                    case "nmeafilter":
                        SDK.Data.FileFormat.Signals.Processing.GeographicsCoordinateFilter.Parse(this, items);
                        break;
                    case "buildingtype":
                        SDK.Data.FileFormat.Signals.Processing.BuildingTypeGenerator.Parse(this, items);
                        break;
                    case "nogpsfilter":
                        SDK.Data.FileFormat.Signals.Processing.NoGpsFrameFilter.Parse(this, items);
                        break;
                    case "verbose":
                        Verbose = true;
                        break;
                    // Lines apply in file order, so a later "norepair" overrides an earlier
                    // "repair" and the reverse.
                    case "repair":
                        Repair = true;
                        break;
                    case "norepair":
                        Repair = false;
                        break;
                    case "headingsmoother":
                        SDK.Data.FileFormat.Signals.Processing.HeadingSmoother.Parse(this, items);
                        break;
                    case "framestart":
                        SDK.Data.FileFormat.Signals.Processing.TrimFrames.Parse(this, items);
                        break;
                    case "framestop":
                        SDK.Data.FileFormat.Signals.Processing.TrimFrames.Parse(this, items);
                        break;
                    case "oneimageperframe":
                        SDK.Data.FileFormat.Signals.Repairing.RepairOneImagePerFrame.Parse(this, items);
                        break;
                    case "forceremux":
                        SDK.Data.FileFormat.Signals.Processing.ForceRemuxSignal.Parse(this, items);
                        break;
                    case "nmeainframe":
                        SDK.Data.FileFormat.Signals.Processing.DataSet.DataSetAddNmea.Parse(this, items);
                        break;
                    case "invertroll":
                        InvertRoll = true;
                        break;
                    case "invertpitch":
                        InvertPitch = true;
                        break;
                    case "invalidlocations":
                        ReadInvalidLocations(items);
                        break;
                    case "matlab":
                        Matlab = true;
                        break;
                    case "gpsframes":
                        UseGPSReadingReferenceStream = true;
                        break;
                    case "heighttype":
                        // The line needs exactly two tokens; with any other count it is ignored
                        // and HeightType keeps its previous value.
                        if (System.Linq.Enumerable.Count(items) == 2)
                        {
                            SetHeightType(items[1]);
                        }
                        break;
                    case "rpy":
                        SDK.Data.FileFormat.Signals.Processing.DataSet.DataSetAddPose.Parse(this, items);
                        break;
                    case "dataset-gps-filter":
                        SDK.Data.FileFormat.Signals.Processing.DataSet.DataSetGpsFilter.Parse(this, items);
                        break;
                    case "dataset-signal-interpolation":
                        SDK.Data.FileFormat.Signals.Processing.SignalInterpolation.Parse(this, items);
                        break;
                    case "base-signal-stream":
                        SetBaseSignalStream(items);
                        break;
                    case "hardware-clock-nmea":
                        SDK.Data.FileFormat.Signals.Processing.HardwareClockSignal.Parse(this, items);
                        break;
                    case "multiplex-file":
                        SDK.Data.FileFormat.Signals.Processing.DoPerformMultiplexFromFile.Parse(this, items);
                        break;
                    case "generate-timestamp-file":
                    case "generate-coordinates-file":
                        SDK.Data.FileFormat.Signals.Processing.GenerateTimestampFile.Parse(this, items);
                        break;
                }
            }
        }



        /// <summary>
        /// Expects "base-signal-stream &lt;stream&gt; &lt;frametype&gt; [talker]", with the frame
        /// type matched case-insensitively. For example, "base-signal-stream cam0 nmea GP" sets the
        /// type to NMEA, the stream to cam0 and the talker to GP. The talker is read only for NMEA
        /// lines with exactly four tokens; otherwise it keeps any earlier value.
        /// </summary>
        public void SetBaseSignalStream(string[] items)
        {
            try
            {
                var type = (Interfaces.Signals.FrameType)Enum.Parse(typeof(Interfaces.Signals.FrameType), items[2], true);
                SelectedFrameTypeForBaseSignal = type;
                SelectedStreamForBaseSignal = System.Linq.Enumerable.Count(items) >= 2 ? items[1] : "__NO_STREAM__DEFINED";
                if (type == Interfaces.Signals.FrameType.NMEA && System.Linq.Enumerable.Count(items) == 4)
                {
                    SelectedNmeaTalkerForBaseSignal = items[3];
                }
            }
            catch (Exception)
            {
                // Reached when items[2] is missing or is not a FrameType name; only the stream
                // name is reset, and the frame type and talker keep their earlier values.
                SelectedStreamForBaseSignal = "__NO_STREAM__DEFINED";
            }
        }

        /// <summary>
        /// Parses the name case-insensitively; an unrecognized name falls back to ELLIPSOID rather
        /// than keeping the previous setting.
        /// </summary>
        public void SetHeightType(string name)
        {
            try
            {
                var type = (Interfaces.Signals.HeightType)Enum.Parse(typeof(Interfaces.Signals.HeightType), name, true);
                HeightType = type;
            }
            catch (Exception)
            {
                HeightType = Interfaces.Signals.HeightType.ELLIPSOID;
            }
        }


        /// <summary>
        /// Parses every token after the keyword as an invariant-culture double, so '.' is always
        /// the decimal separator. Each token that fails to parse is reported on the console. For
        /// example, "invalidlocations 52.1 4.3 51.9 4.5" appends [52.1, 4.3] and [51.9, 4.5];
        /// several such lines accumulate.
        /// </summary>
        public void ReadInvalidLocations(string[] items)
        {
            var locations = new System.Collections.Generic.List<double>();
            var error = false;
            foreach (var location in System.Linq.Enumerable.Skip(items, 1))
            {
                try
                {
                    locations.Add(Convert.ToDouble(location, System.Globalization.CultureInfo.InvariantCulture));
                }
                catch (FormatException)
                {
                    error = true;
                    Console.WriteLine("Unable to convert '{0}' to a Double.", location);
                }
                catch (OverflowException)
                {
                    error = true;
                    Console.WriteLine("'{0}' is outside the range of a Double.", location);
                }
            }

            // The whole line is discarded if any token failed or the count is odd, e.g. three
            // numbers add nothing; a line with no numbers adds nothing either.
            if (!error && locations.Count % 2 == 0)
            {
                for (var i = 0; i != locations.Count; i += 2)
                {
                    InvalidLatLon.Add(new double[] { locations[i], locations[i + 1] });
                }
            }
        }
    }
}
