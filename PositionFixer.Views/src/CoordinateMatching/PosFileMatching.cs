/*
 * Moves a recording's frames onto positions read from a pos file, matched by time. Match has
 * ReadPosFile read the file and sorts the samples; ReadPosFile picks a reader by file extension
 * and turns every sample time into UTC through ToUtc. Match then binary-searches each frame's
 * shifted UTC time among the sample times and blends the two samples around it. A read error or an
 * empty file ends Match with a log line and false. Otherwise it returns true, whatever the count,
 * after adding one to countUpdated for each frame it moved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using PositionFixer;
using Telviren.SDK.Data.FileFormat;

namespace Tools.CoordinateMatching
{
    /// <summary>
    /// Gives each frame the pos file's position at the frame's time: the frame's stamp, read in the
    /// frames time zone, plus the offset is looked up among the pos file's times, read in the pos
    /// time zone (both compared in UTC), interpolating linearly between the two samples around it.
    /// Frames outside the pos file's time span keep their position.
    /// A pos file is text (.pos, .txt, .csv: "time lat lon [alt]" per line, split by blanks, commas
    /// or semicolons, the time possibly as date and time fields; other lines are skipped), JSON (an
    /// array of objects with time, latitude, longitude and altitude) or XML (a frames.xml).
    /// </summary>
    [Export(typeof(IPositionFixingAlgorithm))]
    public class PosFileMatching : IPositionFixingAlgorithm
    {
        /// <summary>
        /// A run of blanks, commas or semicolons counts as one separator, so a decimal comma cannot
        /// be used: it would split a number into two fields.
        /// </summary>
        private static readonly Regex Separators = new Regex(@"[\s,;]+");

        public string Name
        {
            get { return "Pos file, by time"; }
        }

        public bool SupportsTimeZones
        {
            get { return true; }
        }

        public bool IsReadyForProcessing(PositionFixingContext ctx)
        {
            return Directory.Exists(ctx.RecordingPath);
        }

        public bool Match(PositionFixingContext ctx, ref int countUpdated)
        {
            List<PosSample> samples;
            try
            {
                // Sorting lets the binary search below work whatever order the file uses; reading
                // and sorting share one try, so a bad file ends in a log line.
                samples = ReadPosFile(ctx.PosFile, ctx.PosTimeZone).OrderBy(x => x.Time).ToList();
            }
            catch (Exception e)
            {
                ctx.Log("Could not read " + ctx.PosFile + ": " + e.Message);
                return false;
            }

            if (samples.Count == 0)
            {
                ctx.Log("No positions in " + ctx.PosFile);
                return false;
            }

            var times = samples.Select(x => x.Time).ToList();
            foreach (var row in ctx.FramesSet.Location)
            {
                // The stamp is forced to Unspecified so that the frames time zone alone decides
                // its meaning; the offset is added after conversion, in UTC.
                var time = ToUtc(DateTime.SpecifyKind(row.Stamp, DateTimeKind.Unspecified), ctx.FramesTimeZone) + ctx.Offset;
                var index = times.BinarySearch(time);
                // A negative result is the complement of the first later sample's index, so ~index
                // - 1 and ~index are the samples around the time, clamped into the list; an exact
                // hit uses one sample twice. Example: samples at 0 s and 10 s and a frame at 4 s
                // give ~1, so before is sample 0 and after is sample 1.
                var before = samples[index >= 0 ? index : Math.Max(~index - 1, 0)];
                var after = samples[index >= 0 ? index : Math.Min(~index, samples.Count - 1)];
                // Only frames before the first or after the last sample land here: clamping then
                // gives the same end sample twice, and the time lies outside it.
                if (time < before.Time || time > after.Time)
                {
                    continue;
                }

                var span = (after.Time - before.Time).Ticks;
                // f is the fraction of the way from before to after, and 0 for a single sample; in
                // the example 4 s of 10 s gives 0.4, so latitudes 50 and 51 give 50.4.
                var f = span == 0 ? 0 : (double)(time - before.Time).Ticks / span;
                row.Lattitude = before.Latitude + f * (after.Latitude - before.Latitude);
                row.Longtitude = before.Longitude + f * (after.Longitude - before.Longitude);
                // Altitude changes only when both samples carry one; otherwise the frame keeps its
                // own.
                if (before.Altitude.HasValue && after.Altitude.HasValue)
                {
                    row.Altitude = before.Altitude.Value + f * (after.Altitude.Value - before.Altitude.Value);
                }
                countUpdated++;
            }

            ctx.Log(string.Format("{0}: {1} of {2} frames updated", ctx.RecordingPath, countUpdated, ctx.FramesSet.Location.Count));
            return true;
        }

        private static DateTime ToUtc(DateTime time, TimeZoneInfo zone)
        {
            // Unspecified times are read in the given zone, or as UTC when it is null; Utc or
            // Local times, as a trailing Z or offset parsed with RoundtripKind gives, keep their
            // own meaning.
            return time.Kind == DateTimeKind.Unspecified
                ? TimeZoneInfo.ConvertTimeToUtc(time, zone ?? TimeZoneInfo.Utc)
                : time.ToUniversalTime();
        }

        private static IEnumerable<PosSample> ReadPosFile(string path, TimeZoneInfo zone)
        {
            var extension = Path.GetExtension(path).ToLowerInvariant();
            if (extension == ".xml")
            {
                var set = new FramesDataSet();
                set.ReadXml(path);
                return set.Location.Select(x => new PosSample(
                    ToUtc(DateTime.SpecifyKind(x.Stamp, DateTimeKind.Unspecified), zone), x.Lattitude, x.Longtitude, x.Altitude)).ToList();
            }

            if (extension == ".json")
            {
                // Names match in any case and only object elements are used; a missing time,
                // latitude or longitude throws, which Match logs, while a missing altitude gives
                // null.
                return JArray.Parse(File.ReadAllText(path)).OfType<JObject>().Select(x => new PosSample(
                    ToUtc(Value(x, "time").ToObject<DateTime>(), zone),
                    Value(x, "latitude").ToObject<double>(),
                    Value(x, "longitude").ToObject<double>(),
                    Value(x, "altitude")?.ToObject<double?>())).ToList();
            }

            var samples = new List<PosSample>();
            foreach (var line in File.ReadLines(path))
            {
                var fields = Separators.Split(line.Trim());
                DateTime time;
                var first = 1;
                // With more than three fields the first two are tried together as date and time,
                // and numbers then start at the third field; otherwise the first field alone must
                // be a time, or the line, such as a header or a blank line, is skipped.
                if (fields.Length > 3 && ParseTime(fields[0] + " " + fields[1], out time))
                {
                    first = 2;
                }
                else if (!ParseTime(fields[0], out time))
                {
                    continue;
                }

                var numbers = new List<double>();
                double number;
                for (int i = first; i < fields.Length && double.TryParse(fields[i], NumberStyles.Float, CultureInfo.InvariantCulture, out number); i++)
                {
                    numbers.Add(number);
                }

                // Numbers are read in a row up to the first non-number; fewer than two means no
                // position, a third is the altitude and any more are ignored.
                if (numbers.Count >= 2)
                {
                    samples.Add(new PosSample(ToUtc(time, zone), numbers[0], numbers[1], numbers.Count > 2 ? numbers[2] : null));
                }
            }
            return samples;
        }

        private static bool ParseTime(string text, out DateTime time)
        {
            return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out time);
        }

        private static JToken Value(JObject o, string name)
        {
            return o.GetValue(name, StringComparison.OrdinalIgnoreCase);
        }

        private class PosSample
        {
            public PosSample(DateTime time, double latitude, double longitude, double? altitude)
            {
                Time = time;
                Latitude = latitude;
                Longitude = longitude;
                Altitude = altitude;
            }

            public DateTime Time { get; private set; }
            public double Latitude { get; private set; }
            public double Longitude { get; private set; }
            public double? Altitude { get; private set; }
        }
    }
}
