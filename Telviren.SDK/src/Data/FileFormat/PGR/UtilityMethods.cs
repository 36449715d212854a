/*
 * Post-processes PGR frames and converts Ladybug image clocks to DateTime.
 * LinearInterpolatePositions spreads runs of repeated GPS positions evenly between successive
 * distinct fixes. AddHeadingToFramesDataSet then sets each frame's Azimuth and Heading from the
 * bearing between consecutive positions.
 */
using System;
using Telviren.SDK.Decoding.Ladybug;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Math.Gis;

namespace Telviren.SDK.Data.FileFormat.PGR
{
    internal class UtilityMethods
    {
        /// <summary>
        /// Given a frames data set, it will add the azimuth.
        /// </summary>
        /// <param name="framesDataSet"></param>
        internal static void AddHeadingToFramesDataSet(FramesDataSet framesDataSet)
        {
            // Pairs where either frame has a zero latitude or longitude are skipped, leaving that
            // frame's heading unchanged. With two or more frames, the first frame takes the second
            // frame's heading and the last takes the heading of the one before it.
            for (int i = 1; i < framesDataSet.Frames.Count; ++i)
            {
                if (framesDataSet.Frames[i].Latitude != 0 && framesDataSet.Frames[i].Longitude != 0 && framesDataSet.Frames[i - 1].Latitude != 0 && framesDataSet.Frames[i - 1].Longitude != 0)
                {
                    var heading = GetAzimuthInDegrees(framesDataSet.Frames[i - 1].Latitude, framesDataSet.Frames[i - 1].Longitude, framesDataSet.Frames[i].Latitude, framesDataSet.Frames[i].Longitude);
                    framesDataSet.Frames[i].Azimuth = framesDataSet.Frames[i].Heading = heading;
                }
                if (framesDataSet.Frames.Count >= 2)
                {
                    framesDataSet.Frames[0].Azimuth = framesDataSet.Frames[0].Heading = framesDataSet.Frames[1].Heading;
                    framesDataSet.Frames[framesDataSet.Frames.Count - 1].Azimuth = framesDataSet.Frames[framesDataSet.Frames.Count - 1].Heading = framesDataSet.Frames[framesDataSet.Frames.Count - 2].Heading;
                }
            }
        }

        public static double GetAzimuthInDegrees(double lat1, double lon1, double lat2, double lon2)
        {
            var azimuth = CalculationsAzimuth.Azimuth(lat1, lon1, lat2, lon2);
            return Calculations.ToDegrees(azimuth);
        }

        /// <summary>
        /// Records the index of each frame whose position differs from the frame before it, with
        /// frame 0 always counted. The frames between each pair of recorded indices are then placed
        /// on the straight line joining the two positions. For indices 2 and 6, frames 3, 4 and 5
        /// get alpha 1/4, 2/4 and 3/4. Frames after the last recorded index keep their values.
        /// </summary>
        internal static void LinearInterpolatePositions(FramesDataSet framesDataSet)
        {
            var indices = new System.Collections.Generic.List<int>();
            for (int i = 0; i < framesDataSet.Frames.Count; ++i)
            {
                if (i - 1 < 0 || !SamePosition(framesDataSet.Frames[i], framesDataSet.Frames[i - 1]))
                {
                    indices.Add(i);
                }
            }

            for (int i = 0; i < indices.Count - 1; ++i)
            {
                var lon1 = framesDataSet.Frames[indices[i]].Longitude;
                var lat1 = framesDataSet.Frames[indices[i]].Latitude;
                var lon2 = framesDataSet.Frames[indices[i + 1]].Longitude;
                var lat2 = framesDataSet.Frames[indices[i + 1]].Latitude;
                var numInterpolations = indices[i + 1] - indices[i] - 1;
                for (int k = indices[i] + 1; k < indices[i + 1]; ++k)
                {
                    double alpha = (k - indices[i]) / (double)(numInterpolations + 1);

                    var lon = lon1 + (lon2 - lon1) * alpha;
                    var lat = lat1 + (lat2 - lat1) * alpha;

                    framesDataSet.Frames[k].Latitude = lat;
                    framesDataSet.Frames[k].Longitude = lon;
                }
            }
        }

        private static bool SamePosition(IFrame first, IFrame second)
        {
            return first.Latitude == second.Latitude && first.Longitude == second.Longitude;
        }

        private static readonly DateTime _epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Uses the image info clock: seconds, plus microseconds divided by 1000 as milliseconds,
        /// since the Unix epoch. If building that value throws, it falls back to the image's
        /// timeStamp fields in the same way.
        /// </summary>
        internal static DateTime DateTimeFromLadybugImage(LadybugImage image)
        {
            var returnValue = DateTime.MinValue;
            try
            {
                returnValue = _epoch + System.TimeSpan.FromSeconds(image.imageInfo.ulTimeSeconds) + System.TimeSpan.FromMilliseconds(image.imageInfo.ulTimeMicroSeconds / 1000);
            }
            catch (Exception)
            {
                returnValue = _epoch + System.TimeSpan.FromSeconds(image.timeStamp.ulSeconds) + System.TimeSpan.FromMilliseconds(image.timeStamp.ulMicroSeconds / 1000);
            }
            return returnValue.ToUniversalTime();
        }
    }
}
