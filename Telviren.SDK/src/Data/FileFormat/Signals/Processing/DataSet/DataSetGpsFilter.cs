/*
 * Applies optional corrections to a signal's dataset frames: Catmull-Rom interpolation, removal of
 * positions closer than a minimum distance, conversion of local XYZ offsets to geographic
 * coordinates, per-frame position overrides, fixed altitude and timestamps taken from NMEA
 * sentences. Which steps run is held in static fields that Parse fills from "dataset-gps-filter"
 * configuration lines, so every instance and every signal sees the same settings until
 * ResetStaticContext clears them. Parse must therefore run before Process. Process applies the
 * steps in a fixed order, so later steps overwrite the results of earlier ones on the same frames.
 */
using Telviren.SDK.Data.FileFormat.GPSInterpolation;
using Telviren.SDK.Data.FileFormat.GPSInterpolation.FramesDatasetViews;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;
using Telviren.SDK.Math.Gis;
using Telviren.SDK.GIS.GPS;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing.DataSet
{
    public class DataSetGpsFilter : IVisitorSignalProcessing
    {
        /// <summary>
        /// Static, so one Parse call affects every later Process call in the process, not just one
        /// signal.
        /// </summary>
        private static bool S_PRE_INTERPOLATE = false;

        private static bool S_HAS_MIN_DISTANCE = false;
        private static double S_MIN_DISTANCE;

        /// <summary>
        /// Maps a frame index to a position; filled by frame-location commands.
        /// </summary>
        private static Dictionary<int, Pos> S_FRAMES_POS_RELATION = new Dictionary<int, Pos>();

        /// <summary>
        /// Frame indices that get the fixed altitude; an empty list means every frame gets it.
        /// </summary>
        private static List<int> S_FRAMES_POS_HEIGHT = new List<int>();

        private static bool S_HAS_XYZ2GEO = false;
        private static double S_XYZ2GEO_SCALE;
        /// <summary>
        /// Used by both xyz2geo-reference and fixed-heigth, which share this one object.
        /// </summary>
        private static Pos S_REFERENCE_POS;

        private static bool S_FIXED_HEIGTH = false;
        private static bool S_GPS_TO_STAMP = false;

        public void Process(ITelvirenRawSignal signal)
        {
            IFramesDataSet dataset = signal.Dataset;

            if (S_PRE_INTERPOLATE)
            {
                FramesDataSetCatmullRomInterpolater.Interpolate(
                    new PositionView(dataset, signal.FrameBuilderConfiguration.InvalidLatLon));

                signal.LogWriter.WriteLine("dataset-gps-filter [interpolate]");
            }

            if (S_HAS_MIN_DISTANCE)
            {
                signal.LogWriter.WriteLine("dataset-gps-filter [min-distance, " + S_MIN_DISTANCE + "(meters)]");

                //eliminates close frames within the MIN_DISTANCE
                int n = 0;
                double anterior_latitude = dataset.Frames.First().Latitude;
                double anterior_longitude = dataset.Frames.First().Longitude;
                // Each frame is compared with the last kept frame, not with its direct neighbour.
                // Example with a 5 m minimum and frames at 0, 3 and 6 m along a line: the 3 m
                // frame is zeroed, and the 6 m frame is 6 m from the anchor, so it is kept and
                // becomes the new anchor.
                foreach (IFrame frame in dataset.Frames.Skip(1))
                {
                    double latitude = frame.Latitude;
                    double longitude = frame.Longitude;

                    double distance = CalculationsDistance.Distance(anterior_latitude, anterior_longitude, latitude, longitude);

                    if (distance < S_MIN_DISTANCE)
                    {
                        n++;
                        frame.Latitude = 0;
                        frame.Longitude = 0;
                    }
                    else
                    {
                        anterior_latitude = latitude;
                        anterior_longitude = longitude;
                    }

                }

                signal.LogWriter.WriteLine("dataset-gps-filter [min-distance violated, " + n + "]");
            }

            if (S_HAS_XYZ2GEO)
            {

                signal.LogWriter.WriteLine("dataset-gps-filter [xyz2geo-reference " + S_XYZ2GEO_SCALE + " " + S_REFERENCE_POS.lat + " " + S_REFERENCE_POS.lon + " " + S_REFERENCE_POS.alt + "]");

                foreach (IFrame frame in dataset.Frames)
                {

                    // Frame longitude, latitude and altitude are read as local x, y and z offsets,
                    // each multiplied by the scale. For example, with a scale of 0.001, a
                    // longitude of 1500 gives x = 1.5.
                    GeneralMatrix gXYZincrement = new GeneralMatrix(1, 3);
                    gXYZincrement.SetElement(0, 0, frame.Longitude * S_XYZ2GEO_SCALE);
                    gXYZincrement.SetElement(0, 1, frame.Latitude * S_XYZ2GEO_SCALE);
                    gXYZincrement.SetElement(0, 2, frame.Altitude * S_XYZ2GEO_SCALE);

                    GeneralMatrix gREFPoint = new GeneralMatrix(1, 3);
                    gREFPoint.SetElement(0, 0, S_REFERENCE_POS.lat);
                    gREFPoint.SetElement(0, 1, S_REFERENCE_POS.lon);
                    gREFPoint.SetElement(0, 2, S_REFERENCE_POS.alt);

                    TransformModel transform = new TransformModel(gREFPoint);
                    gXYZincrement = transform.ReProject(gXYZincrement);

                    // The reprojected elements 0, 1 and 2 are written back as latitude, longitude
                    // and altitude, in that order.
                    frame.Latitude = gXYZincrement.GetElement(0, 0);
                    frame.Longitude = gXYZincrement.GetElement(0, 1);
                    frame.Altitude = gXYZincrement.GetElement(0, 2);

                }

            }

            foreach (KeyValuePair<int, Pos> kv in S_FRAMES_POS_RELATION)
            {
                // Indices outside the dataset are skipped.
                if (kv.Key >= 0 && kv.Key < dataset.Frames.Count)
                {
                    dataset.Frames[kv.Key].Latitude = kv.Value.lat;
                    dataset.Frames[kv.Key].Altitude = kv.Value.alt;
                    dataset.Frames[kv.Key].Longitude = kv.Value.lon;
                }

                // Runs once for each configured entry, after that entry's override has been
                // applied.
                HeadingCalculator.Calculate(dataset, true);
            }

            if(S_FIXED_HEIGTH)
            {
                signal.LogWriter.WriteLine("dataset-gps-filter [fixed-heigth " + S_REFERENCE_POS.alt+ "(meters)]");

                // Example: "fixed-heigth 0 103 4.23" sets 4.23 m on frames 0 to 103; "fixed-heigth
                // 4" sets 4 m on all frames.
                if(S_FRAMES_POS_HEIGHT.Count > 0)
                {
                    foreach(int frame in S_FRAMES_POS_HEIGHT)
                    {
                        if(frame >=0 && frame < dataset.Frames.Count)
                        {
                            dataset.Frames[frame].Altitude = S_REFERENCE_POS.alt;
                        }
                    }
                }
                else
                {
                    foreach (IFrame frame in dataset.Frames)
                    {
                        frame.Altitude = S_REFERENCE_POS.alt;
                    }
                }
            }

            if(S_GPS_TO_STAMP)
            {
                signal.LogWriter.WriteLine("dataset-gps-filter [gps-to-stamp]");
                // The three sources are checked in order, and each one that is present overwrites
                // the stamp, so FixedGpsData's time wins whenever it is not DateTime.MinValue.
                foreach(IFrame frame in dataset.Frames)
                {
                    if(!String.IsNullOrEmpty(frame.NMEA))
                    {
                        GPSReading gpsr = GPSReading.Parse(frame.NMEA);
                        if (gpsr.CrescentVector.UtcTime.HasValue)
                            frame.Stamp = gpsr.CrescentVector.UtcTime.Value;
                        if (gpsr.Summary.UtcDateTime != DateTime.MinValue)
                            frame.Stamp = gpsr.Summary.UtcDateTime;
                        if (gpsr.FixedGpsData.UtcTime != DateTime.MinValue)
                            frame.Stamp = gpsr.FixedGpsData.UtcTime;
                    }
                }
            }
        }

        /// <summary>
        /// Parsed with the invariant culture; valid becomes false if any of the three values fails
        /// to parse, and the fields parsed before that failure keep their values.
        /// </summary>
        class Pos
        {
            public double lat;
            public double lon;
            public double alt;

            public bool valid;

            public Pos(string slat, string slon, string salt)
            {
                valid = true;
                try {
                    lat = Double.Parse(slat, CultureInfo.InvariantCulture);
                    lon = Double.Parse(slon, CultureInfo.InvariantCulture);
                    alt = Double.Parse(salt, CultureInfo.InvariantCulture);
                }
                catch (Exception ) { valid = false; }
            }
        }

        /// <summary>
        /// items is one configuration line already split into tokens. The keyword is matched
        /// without regard to case, but sub-commands are matched exactly.
        /// </summary>
        public static void Parse(IFrameBuilderConfiguration frameBuilderConfiguration, string[] items)
        {
            if (items[0].ToLower().Equals("dataset-gps-filter") && items.Count() >= 2)
            {
                if (items[1].Equals("pre-interpolate"))
                {
                    S_PRE_INTERPOLATE = true;
                }

                if (items[1].Equals("min-distance") && items.Count() > 2)
                {
                    // Parses with the invariant culture, like Pos, so the decimal separator is
                    // a dot on every machine.
                    S_HAS_MIN_DISTANCE = double.TryParse(items[2], NumberStyles.Float, CultureInfo.InvariantCulture, out S_MIN_DISTANCE);
                }

                if (items[1].Equals("frame-location") && items.Count() == 6)
                {
                    int frame = 0;
                    if (int.TryParse(items[2], out frame))
                    {
                        Pos p = new Pos(items[3], items[4], items[5]);
                        if (p.valid)
                        {
                            // Dictionary.Add throws ArgumentException if a second frame-location
                            // line names the same frame index.
                            S_FRAMES_POS_RELATION.Add(frame, p);
                        }
                    }
                }

                if (items[1].Equals("xyz2geo-reference") && items.Count() == 6)
                {
                    S_REFERENCE_POS = new Pos(items[3], items[4], items[5]);
                    // The filter is enabled only when both the scale and the reference position
                    // parse.
                    S_HAS_XYZ2GEO = double.TryParse(items[2], out S_XYZ2GEO_SCALE) && S_REFERENCE_POS.valid;
                }

                if (items[1].Equals("fixed-heigth"))
                {
                    //$signal fixed-heigth 4
                    if (items.Count() == 3)
                    {
                        Pos rp = new Pos("0.0", "0.0", items[2]);
                        if (rp.valid)
                        {
                            S_FIXED_HEIGTH = true;
                            // If an xyz2geo reference already exists, only its altitude is
                            // replaced, which also changes the reference altitude used by the
                            // xyz2geo step.
                            if (S_REFERENCE_POS != null) S_REFERENCE_POS.alt = rp.alt; else S_REFERENCE_POS = rp;
                        }
                    }
                    //$signal fixed-heigth 0 103 4.23
                    if (items.Count() == 5)
                    {
                        Pos rp = new Pos("0.0", "0.0", items[4]);
                        if (rp.valid)
                        {
                            S_FIXED_HEIGTH = true;
                            if (S_REFERENCE_POS != null) S_REFERENCE_POS.alt = rp.alt; else S_REFERENCE_POS = rp;
                            int from;
                            int to = 0;
                            if ( int.TryParse(items[2], out from) && int.TryParse(items[3], out to) )
                            {
                                // The range is inclusive. If from is greater than to, nothing is
                                // added, and Process then applies the height to all frames.
                                for(int i=from; i <= to; i++)
                                {
                                    S_FRAMES_POS_HEIGHT.Add(i);
                                }
                            }
                        }
                    }
                }

                if(items[1].Equals("gps-to-stamp"))
                {
                    S_GPS_TO_STAMP = true;
                }

            }
        }

        /// <summary>
        /// S_REFERENCE_POS and the parsed numeric values are not cleared here; only the flags and
        /// the lists are.
        /// </summary>
        public static void ResetStaticContext()
        {
            S_FRAMES_POS_RELATION.Clear();
            S_PRE_INTERPOLATE = false;
            S_HAS_MIN_DISTANCE = false;
            S_HAS_XYZ2GEO = false;
            S_FRAMES_POS_HEIGHT.Clear();
            S_FIXED_HEIGTH = false;
            S_GPS_TO_STAMP = false;
        }

    }
}
