/*
 * Tests GPSReading on one fixed NMEA burst whose sentences share the time stamp 12:35:19, and on
 * corrupted, empty and short variants of it. Other tests cover HRS sentences written by the SDK's
 * own coordinates, the reference stream's grouping of sentences into frames, and time extraction.
 */
using System;
using System.Linq;
using Telviren.SDK.GIS.GPS;
using Telviren.SDK.Messages.Coordinates;
using Xunit;

namespace Telviren.Tests
{
    public class NmeaTests
    {
        const string Gga = "$GPGGA,123519,2254.400,S,04310.200,W,1,08,0.9,21.4,M,-5.6,M,,*69";
        /// <summary>
        /// 230394 is the date field: 23 March 1994. That date is the one the summary time takes.
        /// </summary>
        const string Rmc = "$GPRMC,123519,A,2254.400,S,04310.200,W,022.4,084.4,230394,021.7,W*60";
        const string Gsa = "$GPGSA,A,3,04,05,,09,12,,,24,,,,,2.5,1.3,2.1*39";
        const string Vtg = "$GPVTG,084.4,T,106.1,M,022.4,N,041.5,K*44";
        const string Gsv1 = "$GPGSV,2,1,07,04,40,083,46,05,17,308,41,09,07,344,39,12,22,228,45*74";
        /// <summary>
        /// The second half of the GSV pair: seven satellites in view across both, and 27 and 31
        /// have an empty signal field.
        /// </summary>
        const string Gsv2 = "$GPGSV,2,2,07,24,63,112,44,27,09,190,,31,05,030,*4F";

        [Fact]
        public void ParsesAReceiverBurstIntoOneReading()
        {
            // Here Parse takes one CRLF-separated text block. The later tests pass an array of
            // sentences instead.
            var reading = GPSReading.Parse(string.Join("\r\n", Vtg, Gsv1, Gsv2, Rmc, Gga, Gsa) + "\r\n");

            // position: south and west give negative decimal degrees
            Assert.Equal(-22.906667, reading.FixedGpsData.Position.Latitude.ToDouble(), 6);
            // 04310.200,W gives -(43 + 10.2 / 60) = -43.17.
            Assert.Equal(-43.17, reading.FixedGpsData.Position.Longitude.ToDouble(), 6);
            Assert.Equal(-22.906667, reading.Summary.Position.Latitude.ToDouble(), 6);
            Assert.Equal(21.4m, reading.FixedGpsData.Elevation.Value);
            // The -5.6,M field of GGA.
            Assert.Equal(-5.6m, reading.FixedGpsData.GeoidalSeparation.Difference);
            // time: RMC carries the date, GGA only the time of day
            Assert.Equal(new DateTime(1994, 3, 23, 12, 35, 19, DateTimeKind.Utc), reading.Summary.UtcDateTime);
            Assert.Equal(new TimeSpan(12, 35, 19), reading.FixedGpsData.UtcTime.TimeOfDay);
            // fix
            Assert.Equal(Quality.Fix, reading.FixedGpsData.Quality);
            Assert.Equal(FixMode.Automatic, reading.DopActiveSatellites.Mode);
            // GSA's precision fields are 2.5, 1.3 and 2.1; the horizontal value is the middle one.
            Assert.Equal(1.3m, reading.DopActiveSatellites.HorizontalDilutionOfPrecision);
            // satellites: in use, used in the fix, and in view over two GSV messages
            Assert.Equal(8, reading.FixedGpsData.NumberOfSatelitesInUse);
            Assert.Equal(new[] { 4, 5, 9, 12, 24 }, reading.DopActiveSatellites.SatellitesUsed);
            var inView = reading.SatellitesInView.SelectMany(x => x.Satellites).ToList();
            Assert.Equal(new[] { 4, 5, 9, 12, 24, 27, 31 }, inView.Select(x => x.ID));
            // 27 is in view but not in GSA's list, so it is marked as not used.
            Assert.False(inView.Single(x => x.ID == 27).UsedInPositionFix);
            // speed and course come from RMC; VTG is recognised but not applied
            Assert.Equal(22.4, reading.Summary.Speed);
            Assert.Equal(84.4, reading.Summary.Heading);
            // VTG is missing from the recognised sentence list; the rest are sorted so the check
            // does not depend on input order.
            Assert.Equal(new[] { GPSReading.TalkerID.GPGGA, GPSReading.TalkerID.GPGSA, GPSReading.TalkerID.GPRMC, GPSReading.TalkerID.GPGSV },
                reading.Sentences.OrderBy(x => x).ToArray());
        }

        [Fact]
        public void TheReferenceStreamStartsAFrameAtEachNewTimeStampAlsoPastMidnight()
        {
            var stream = new GPSReadingReferenceStream();
            // The first two inserts share 23:59:59 and the third moves to 00:00:00. That new stamp
            // is smaller than the last one, yet it still opens a new frame.
            stream.Insert(1, Gga.Replace("123519", "235959"));
            stream.Insert(2, Rmc.Replace("123519", "235959"));
            stream.Insert(3, Gga.Replace("123519", "000000"));
            // Reset positions the stream before the first frame; each Inc then advances one frame
            // and returns false past the last.
            stream.Reset();
            var sentences = new System.Collections.Generic.List<int>();
            while (stream.Inc())
                sentences.Add(stream.Current().Sentences.Count);
            // Two sentences in the pre-midnight frame and one in the next.
            Assert.Equal(new[] { 2, 1 }, sentences);
        }

        [Fact]
        public void ExtractsTheTimeOfAFixInSecondsOfTheDay()
        {
            // 12:35:19 is 45319 seconds after midnight.
            Assert.Equal(45319.0, Telviren.SDK.GIS.ExtractTimeCoordinate.Extract(Gga));
        }

        [Fact]
        public void ReadsTheClockOfAnHrs10SentenceFromItsHourMinuteAndSecondFields()
        {
            TimeSpan clock;
            // TryGet reports success through its return value and hands the time of day out
            // through clock.
            Assert.True(Telviren.SDK.GIS.GPS.Sentences.HRS10.TryGet("$HRS10,201,123519.500,1,2048,12,35,19,0,500*00", out clock));
            Assert.Equal(new TimeSpan(0, 12, 35, 19, 500), clock);
        }

        [Fact]
        public void ReadsTheHrsSentencesThatTheSdkWritesBack()
        {
            // The same position, once without and once with a UTC time. Each is read back from the
            // NMEA text the coordinate produces.
            foreach (var coordinate in new[] {
                new GeoGraphicCoordinateSimple(false, 52.1, 5.2, 10.5, 1.5, 2.5, 3.5),
                new GeoGraphicCoordinateSimple(false, new DateTime(2020, 3, 23, 12, 35, 19, DateTimeKind.Utc), 52.1, 5.2, 10.5, 1.5, 2.5, 3.5) })
            {
                var reading = GPSReading.Parse(coordinate.NMEA);
                Assert.Equal(52.1, reading.FixedGpsData.Position.Latitude.ToDouble(), 6);
                Assert.Equal(5.2, reading.FixedGpsData.Position.Longitude.ToDouble(), 6);
                Assert.Equal(10.5m, reading.FixedGpsData.Elevation.Value);
                // The constructor's 1.5, 2.5 and 3.5 come back as roll, pitch and heading, which
                // is why the expected array, listed heading first, is reversed.
                Assert.Equal(new decimal?[] { 3.5m, 2.5m, 1.5m }, new[] { reading.CrescentVector.Heading, reading.CrescentVector.Pitch, reading.CrescentVector.Roll });
            }
        }

        [Fact]
        public void DropsASentenceWhoseChecksumDoesNotMatch()
        {
            // Only the checksum changes, by one, so the sentence body is still well formed.
            var badGga = Gga.Replace("*69", "*68");

            Assert.True(GPSReading.CheckSentence(Gga));
            Assert.False(GPSReading.CheckSentence(badGga));

            // The bad GGA is dropped outright. The fixed data keeps its defaults, invalid quality
            // and no elevation, and only RMC is listed.
            var reading = GPSReading.Parse(new[] { badGga, Rmc });
            Assert.Equal(Quality.Invalid, reading.FixedGpsData.Quality);
            Assert.Null(reading.FixedGpsData.Elevation);
            Assert.Equal(new[] { GPSReading.TalkerID.GPRMC }, reading.Sentences.ToArray());
        }

        [Fact]
        public void ReadsSentencesWithEmptyFieldsAsNoFix()
        {
            // Quality 0 and every position field empty, with a checksum that still matches.
            const string noFixGga = "$GPGGA,123520,,,,,0,00,,,M,,M,,*61";
            const string voidRmc = "$GPRMC,123520,V,,,,,,,230394,,,N*5B";
            Assert.True(GPSReading.CheckSentence(noFixGga));

            var reading = GPSReading.Parse(new[] { noFixGga, voidRmc });

            Assert.Equal(Quality.Invalid, reading.FixedGpsData.Quality);
            // An empty position reads as zero degrees, not null, while elevation and separation
            // stay null.
            Assert.Equal(0m, reading.FixedGpsData.Position.Latitude.Degrees);
            Assert.Null(reading.FixedGpsData.Elevation);
            Assert.Null(reading.FixedGpsData.GeoidalSeparation);
            Assert.Null(reading.DopActiveSatellites.SatellitesUsed);
            // RMC still supplies the date even with status V. DateTime equality compares ticks
            // only, so the unset Kind does not matter.
            Assert.Equal(new DateTime(1994, 3, 23, 12, 35, 20), reading.Summary.UtcDateTime);
            // The empty speed field gives 0.0.
            Assert.Equal(0.0, reading.Summary.Speed);
        }

        [Fact]
        public void KeepsTheEarlierSummaryWhenAnRmcDoesNotParse()
        {
            // too few fields: RmcData.TryParse fails, and the checksum is right
            const string shortRmc = "$GPRMC,123521,A,2254.400,S*44";
            Assert.True(GPSReading.CheckSentence(shortRmc));

            // The valid RMC comes first; the short one after it must leave the summary's 22.4 in
            // place.
            var reading = GPSReading.Parse(new[] { Rmc, shortRmc });

            Assert.Equal(22.4, reading.Summary.Speed);
        }
    }
}
