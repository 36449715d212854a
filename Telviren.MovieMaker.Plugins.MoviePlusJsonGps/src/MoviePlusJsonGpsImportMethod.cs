/*
 * Imports a video together with a JSON track file and turns them into a recording. ShowInitialGUI
 * gathers the paths and camera height from a dialog, and Run depends on those fields being set
 * first. Run parses the JSON and picks a position track and an orientation track. It pairs each
 * position sample with an orientation sample, collects the results in gpsSignals keyed by time,
 * and writes them as "nmea" messages. It then converts the video from the chosen start time and
 * writes a setup file into the recording folder. The two converters let "points" and "dimensions"
 * entries hold either one value or an array.
 */
using Telviren.Import;
using Telviren.Interfaces;
using Telviren.SDK.Data.FileFormat;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Interfaces.Messages.Coordinates;
using Telviren.SDK.Math.Camera;
using Telviren.SDK.Messages;
using Telviren.SDK.Messages.Coordinates;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Telviren.MovieMaker.Plugins.MoviePlusJsonGps
{
    public class MoviePlusJsonGpsImportMethod : IImportMethod
    {
        /// <summary>
        /// Reads a sample as a numeric array or a single float token. An array that fails to
        /// deserialize yields an empty list, and an integer token matches neither branch, so it
        /// also gives an empty list.
        /// </summary>
        public class PointsConverter : JsonConverter
        {
            /// <summary>
            /// Only reading is needed, so writing produces nothing.
            /// </summary>
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { }
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var result = new JsonGps.Points();
                if (reader.TokenType == JsonToken.StartArray)
                {
                    try
                    {
                        result.AddRange(serializer.Deserialize<double[]>(reader));
                    }
                    catch { }
                }
                else if (reader.TokenType == JsonToken.Float)
                {
                    result.Add(serializer.Deserialize<double>(reader));
                }
                return result;
            }

            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(JsonGps.Points);
            }
        }
        /// <summary>
        /// Same pattern as PointsConverter, but for string names: it accepts an array or a single
        /// string token.
        /// </summary>
        public class DimensionsConverter : JsonConverter
        {
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { }
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var result = new JsonGps.Dimensions();
                if (reader.TokenType == JsonToken.StartArray)
                {
                    try
                    {
                        result.AddRange(serializer.Deserialize<string[]>(reader));
                    }
                    catch { }
                }
                else if (reader.TokenType == JsonToken.String)
                {
                    result.Add(serializer.Deserialize<string>(reader));
                }
                return result;
            }

            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(JsonGps.Dimensions);
            }
        }
        /// <summary>
        /// Root JSON shape: a list of tracks, each with start time, dimension names, sample offsets
        /// and sample values.
        /// </summary>
        public class JsonGps
        {
            [JsonConverter(typeof(PointsConverter))]
            public class Points : List<double> { }
            [JsonConverter(typeof(DimensionsConverter))]
            public class Dimensions : List<string> { }
            public class Tracks
            {
                /// <summary>
                /// Non-null defaults matter because Run starts from placeholder Tracks; with empty
                /// dimensions and null times, its loops simply do nothing.
                /// </summary>
                public Tracks()
                {
                    dimensions = new Dimensions();
                    dimension = new Dimensions();
                    points = new List<Points>();
                }

                [JsonProperty("startTime")]
                public DateTime startTime { get; set; }
                [JsonProperty("dimensions")]
                public Dimensions dimensions { get; set; }
                /// <summary>
                /// Parsed but not read by Run, which only looks at "dimensions".
                /// </summary>
                [JsonProperty("dimension")]
                public Dimensions dimension { get; set; }
                /// <summary>
                /// Left null when absent; Run checks this for both the orientation and the
                /// position track.
                /// </summary>
                [JsonProperty("times")]
                public List<double> times { get; set; }
                /// <summary>
                /// One entry per sample, parallel to times; values are indexed by the positions of
                /// the names in dimensions.
                /// </summary>
                [JsonProperty("points")]
                public IList<Points> points { get; set; }
            }

            public IList<Tracks> tracks { get; set; }
        }


        public string Name
        {
            get
            {
                return "Movie + Json Gps";
            }
        }

        /// <summary>
        /// These fields are filled by ShowInitialGUI and read by Run.
        /// </summary>
        private string _baseVideoFile;
        private string _positionFile;
        private string _outputDirectory;
        private decimal _cameraHeight;
        private string _setupFile;
        /// <summary>
        /// Becomes the video start time passed to MediaConverter.
        /// </summary>
        private DateTime startTime = DateTime.MinValue;
        private static readonly MessageFactory _messageFactory = new MessageFactory();
        /// <summary>
        /// Keyed by absolute sample time. Dictionary.Add throws on a repeated key, so two position
        /// samples with the same time abort Run. The field is not cleared between runs.
        /// </summary>
        private Dictionary<DateTime, GeoGraphicCoordinateSimple> gpsSignals = new Dictionary<DateTime, GeoGraphicCoordinateSimple>();

        #region IImportMethod

        /// <summary>
        /// Returns true only if the dialog was confirmed and the output directory exists
        /// afterwards. A creation failure is swallowed and shows up as the false result.
        /// </summary>
        public bool ShowInitialGUI()
        {
            var dialog = new MoviePlusJsonGpsSettingsDialog();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                _baseVideoFile = dialog.VideoFile;
                _positionFile = dialog.PositionFile;
                _outputDirectory = dialog.OutputDirectory;
                _setupFile = dialog.SetupFile;
                _cameraHeight = dialog.CameraHeight;
                try
                {
                    Directory.CreateDirectory(_outputDirectory);
                }
                catch (Exception)
                {
                }
                return Directory.Exists(_outputDirectory);
            }
            return false;
        }

        public void Run(IImportMethodContext context)
        {
            JsonGps json;
            using (TextReader file = File.OpenText(_positionFile))
            {
                json = JsonConvert.DeserializeObject<JsonGps>(file.ReadToEnd());
            }

            // Falls back to the first track's start, or to the current UTC time if there are no
            // tracks; this is overridden below when a position track has a start time.
            startTime = json.tracks.Count > 0 ? json.tracks[0].startTime : DateTime.UtcNow;

            var posTrack = new JsonGps.Tracks();
            var rptTrack = new JsonGps.Tracks();

            // If several tracks match, the last one wins. A track listing both latitude and yaw
            // becomes the position track only, because of the else.
            for (int ii = 0; ii < json.tracks.Count; ii++)
            {
                if (json.tracks[ii].dimensions.Contains("LATITUDE") || json.tracks[ii].dimensions.Contains("Latitude") || json.tracks[ii].dimensions.Contains("latitude"))
                {
                    posTrack = json.tracks[ii];
                }
                else if (json.tracks[ii].dimensions.Contains("YAW") || json.tracks[ii].dimensions.Contains("Yaw") || json.tracks[ii].dimensions.Contains("yaw"))
                {
                    rptTrack = json.tracks[ii];
                }
            }

            // A start time of DateTime.MinValue means "not set" (for example, the placeholder
            // track), so the earlier fallback is kept.
            startTime = posTrack.startTime > DateTime.MinValue ? posTrack.startTime : startTime;

            // -1 marks a dimension as absent; the name matching below is case-insensitive, and the
            // last matching column wins.
            int dLat = -1, dLon = -1, dAlt = -1, dRoll = -1, dPitch = -1, dYaw = -1;

            for (int i = 0; i < posTrack.dimensions.Count; i++)
            {
                if (posTrack.dimensions[i].Equals("LATITUDE", StringComparison.InvariantCultureIgnoreCase))
                    dLat = i;
                if (posTrack.dimensions[i].Equals("LONGITUDE", StringComparison.InvariantCultureIgnoreCase))
                    dLon = i;
                if (posTrack.dimensions[i].Equals("ELEVATION", StringComparison.InvariantCultureIgnoreCase))
                    dAlt = i;
            }

            for (int i = 0; i < rptTrack.dimensions.Count; i++)
            {
                if (rptTrack.dimensions[i].Equals("ROLL", StringComparison.InvariantCultureIgnoreCase))
                    dRoll = i;
                if (rptTrack.dimensions[i].Equals("PITCH", StringComparison.InvariantCultureIgnoreCase))
                    dPitch = i;
                if (rptTrack.dimensions[i].Equals("YAW", StringComparison.InvariantCultureIgnoreCase))
                    dYaw = i;
            }

            int rptInd = 0;
            double yaw = 0, roll = 0, pitch = 0;
            // With no orientation times, nextRptTime is MaxValue, the catch-up loop never runs and
            // rptInd stays 0.
            DateTime lastRptTime, nextRptTime = rptTrack.times != null && rptTrack.times.Count != 0 ? rptTrack.startTime.AddSeconds(rptTrack.times[0]) : DateTime.MaxValue;
            lastRptTime = nextRptTime;

            // A missing times list means no position samples are produced.
            for (int i = 0; posTrack.times != null && i < posTrack.times.Count; i++)
            {
                var time = posTrack.startTime.AddSeconds(posTrack.times[i]);

                // Advances rptInd to the first orientation sample not earlier than this position
                // time. For example, with orientation offsets 0, 1 and 2 and a position at 1.5,
                // rptInd steps 0→1→2 and stops at the sample at 2. Past the last sample it stays
                // on the last one.
                while (nextRptTime < time)
                {
                    // The bound comes from points while the index goes into times, so the two
                    // lists are treated as equal in length.
                    if (rptInd < rptTrack.points.Count - 1)
                    {
                        lastRptTime = nextRptTime;
                        nextRptTime = rptTrack.startTime.AddSeconds(rptTrack.times[++rptInd]);
                    }
                    else
                    {
                        nextRptTime = DateTime.MaxValue;
                    }
                }

                // Orientation is taken only if all three angles were found; otherwise roll, pitch
                // and yaw stay 0.
                if (dRoll >= 0 && dPitch >= 0 && dYaw >= 0)
                {
                    roll = rptTrack.points[rptInd][dRoll];
                    pitch = rptTrack.points[rptInd][dPitch];
                    yaw = rptTrack.points[rptInd][dYaw];
                }

                // Without latitude and longitude columns, an empty coordinate is still stored for
                // this time.
                GeoGraphicCoordinateSimple coordinate = new GeoGraphicCoordinateSimple(false);
                if (dLat >= 0 && dLon >= 0)
                {
                    double lat = posTrack.points[i][dLat];
                    double lon = posTrack.points[i][dLon];
                    double alt = 0;
                    if (dAlt >= 0)
                        alt = posTrack.points[i][dAlt];
                    coordinate = new GeoGraphicCoordinateSimple(false, lat, lon, alt, roll, pitch, yaw);
                    coordinate.SystemCoordinate = false;
                }

                gpsSignals.Add(time, coordinate);
            }

            context.ReportProgress(25);

            using (var recordingWriter = new RecordingWriter(_outputDirectory))
            {
                context.ReportProgress(50);

                // GPS messages are written before the video is converted, all through the same
                // RecordingWriter.
                ProcessGpsEntries(recordingWriter, gpsSignals);

                using (var mediaConverter = new MediaConverter(_baseVideoFile, startTime, _messageFactory, recordingWriter, 0, false))
                    mediaConverter.Convert();

                WriteCameraServerConfiguration(recordingWriter);
            }

            context.ReportProgress(100);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Writes one "nmea" message per entry, carrying the coordinate followed by a UTC time
        /// coordinate built from the key.
        /// </summary>
        private void ProcessGpsEntries(RecordingWriter recordingWriter, Dictionary<DateTime, GeoGraphicCoordinateSimple> signals)
        {
            foreach (DateTime dateTime in signals.Keys)
            {
                var message = _messageFactory.GetMessage("nmea");
                var t = _messageFactory.GetUTCTimeCoordinate(dateTime);
                message.Coordinates.Add(signals[dateTime]);
                message.Coordinates.Add(t);
                recordingWriter.Write("nmea", message);
            }
        }

        /// <summary>
        /// Copies the user's setup file if it exists. Otherwise it saves a generated
        /// equirectangular configuration with the chosen camera height. Both paths write
        /// "setup.hsf" in the recording folder, and any exception (for example File.Copy finding an
        /// existing target) is shown in a message box instead of being rethrown.
        /// </summary>
        private void WriteCameraServerConfiguration(RecordingWriter recordingWriter)
        {
            try
            {
                if (!string.IsNullOrEmpty(_setupFile) && File.Exists(_setupFile))
                {
                    File.Copy(_setupFile, Path.Combine(recordingWriter.ParentDirectory, recordingWriter.RecordingName, "setup.hsf"));
                }
                else
                {
                    var cameraServerConfiguration = CameraServerConfigurationFactory.CreateEquirectangularCameraServerConfiguration();
                    cameraServerConfiguration.CameraHeight = _cameraHeight;
                    CameraServerConfiguration.Save(cameraServerConfiguration, Path.Combine(recordingWriter.ParentDirectory, recordingWriter.RecordingName), "setup.hsf");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }
        #endregion
    }
}
