/*
 * Writes the GPS reading reference stream of a raw signal as a comma-separated table, one row per
 * reading, into the given directory. Nothing is written unless the frame builder configuration
 * enables that stream. When it is enabled, gpsframe.csv is created or truncated and gets a header
 * row. The stream is then rewound and walked to its end.
 */
using Telviren.SDK.GIS;
using Telviren.SDK.GIS.GPS;
using Telviren.SDK.Interfaces.Signals;
using System.IO;

namespace Telviren.SDK.Data.FileFormat.Signals.Matlab
{
    public class GpsFramesWriter
    {

        #region Public Members

        /// <summary>
        /// Expects di to exist already, because the caller creates it. The method keeps no state,
        /// so calling it again rewrites the file.
        /// </summary>
        public static void Write(ITelvirenRawSignal signal, DirectoryInfo di)
        {
            if (signal.FrameBuilderConfiguration.UseGPSReadingReferenceStream)
            {
                using (var fs = File.Open(Path.Combine(di.FullName, "gpsframe.csv"), FileMode.Create, FileAccess.ReadWrite, FileShare.Write))
                {
                    using (var f = new StreamWriter(fs))
                    {
                        var ci = System.Globalization.CultureInfo.InvariantCulture;
                        f.WriteLine("coordinate, fix,  latitude, longitude, elevation, dop, hdop, vdop");
                        var referenceStream = signal.GpsReadingreference;
                        // Rewinds first so that the whole stream is written even if an earlier
                        // consumer left it advanced. Inc then moves to each reading in turn and
                        // returns false after the last one.
                        referenceStream.Reset();
                        while (referenceStream.Inc())
                        {
                            var current = referenceStream.Current();
                            var reading = current.GPSreading();
                            // A reading with invalid fix quality writes only five fields: its
                            // coordinate, then zero for fix, latitude, longitude and elevation.
                            if (reading.FixedGpsData.Quality == Quality.Invalid)
                            {
                                f.WriteLine("{0},{1},{2},{3},{4}",
                                    current.Coordinate(), 0,
                                    0, 0, 0);
                            }
                            else
                            {
                                // The values formatted with the invariant culture always use a
                                // point as decimal separator, so it cannot be confused with the
                                // comma delimiter. Elevation comes from the configuration's
                                // GetHeight, not from the reading directly.
                                f.WriteLine("{0},{1},{2},{3},{4},{5},{6},{7}",
                                current.Coordinate(), (int)reading.FixedGpsData.Quality,
                                reading.FixedGpsData.Position.Latitude.ToDouble().ToString(ci),
                                reading.FixedGpsData.Position.Longitude.ToDouble().ToString(ci),
                                signal.FrameBuilderConfiguration.GetHeight(reading).Value.ToString(ci),
                                reading.DopActiveSatellites.DilutionOfPrecision.ToString(ci),
                                reading.DopActiveSatellites.HorizontalDilutionOfPrecision.ToString(ci),
                                reading.DopActiveSatellites.VerticalDilutionOfPrecision.ToString(ci)
                                );
                            }
                        }
                    }

                }

            }
        }


        #endregion
    }
}
