/*
 * Checks two NMEA helpers: the XOR checksum is appended after a star only to sentences that start
 * with '$', and a UTC hhmmss.s field is read into a time of day, with the ref output left as it
 * was when parsing fails.
 */
using Telviren.SDK.GIS.GPS.Parsers;
using Telviren.SDK.Utils.String;
using Xunit;

namespace Telviren.Tests
{
    public class NmeaChecksumTests
    {
        [Fact]
        public void AppendsTheXorOfTheSentenceBetweenDollarAndStar()
        {
            Assert.Equal("$GPGLL,5300.97914,N,00259.98174,E,125926,A*28",
                Checksum.TryAppend("$GPGLL,5300.97914,N,00259.98174,E,125926,A"));
        }

        [Fact]
        public void LeavesASentenceWithoutDollarAsItIs()
        {
            Assert.Equal("GPGLL,1", Checksum.TryAppend("GPGLL,1"));
        }

        [Fact]
        public void ParsesUtcTimeOfDayAndKeepsTheOutputOnFailure()
        {
            System.DateTime? time = null;
            Assert.True(UtcParser.TryParse("123519.5", ref time));
            Assert.Equal(new System.TimeSpan(0, 12, 35, 19, 500), time.Value.TimeOfDay);
            // The 12:35:19.5 result from the first parse must survive the failed parse of "x", so
            // hour 12 is still read afterwards.
            Assert.False(UtcParser.TryParse("x", ref time));
            Assert.Equal(12, time.Value.Hour);
        }
    }
}
