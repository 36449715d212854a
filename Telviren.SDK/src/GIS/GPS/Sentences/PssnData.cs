/*
 * Reads a PSSN sentence of exactly 14 comma fields into a new PashrData and stores it on the
 * reading, replacing any earlier CrescentVector. Field positions come from the Token enum, and
 * only time, heading, roll, pitch and satellite count are used.
 */
using System;
using System.Globalization;
using System.Linq;
using Telviren.SDK.GIS.GPS.Parsers;

namespace Telviren.SDK.GIS.GPS.Sentences
{
    public class PssnData
    {
        /// <summary>
        /// Equals the number of Token members, so every field index in an accepted line casts to a
        /// named Token.
        /// </summary>
        private static int NUM_ENTRIES = 14;

        private enum Token
        {
            S1,
            S2,
            TIME,
            DATE,
            HEADING,
            ROLL,
            PITCH,
            HEADINGSTD,
            ROLLSTD,
            PITCHSTD,
            NUM_SAT,
            MODE_IND,
            MAG_VAR_QUANTITY,
            MAG_VAR_DIRECTION
        }

        public static void Update(GPSReading gpsReading, string input)
        {
            var pashrData = new PashrData();

            // Starts at local now; UtcTime is set only when the TIME field parses.
            var dataTime = new DateTime?(DateTime.Now);

            // The line must contain '*', since IndexOf gives -1 otherwise and Substring throws;
            // inside GPSReading, CheckSentence has already required one.
            var noCrc = input.Substring(0, input.IndexOf('*'));

            var tokens = noCrc.Split(',');
            if (tokens.Count() == NUM_ENTRIES)
            {
                for (var token = 0; token != tokens.Count(); token++)
                {
                    var tokenType = (Token)token;
                    switch (tokenType)
                    {
                        case Token.TIME:
                            if (UtcParser.TryParse(tokens[token], ref dataTime))
                            {
                                pashrData.UtcTime = dataTime;
                            }
                            break;
                        case Token.HEADING:
                            if (!string.IsNullOrEmpty(tokens[token]))
                            {
                                // There is no try/catch here, so a non-numeric heading, roll or
                                // pitch throws out of Update to the caller. Any parsed heading is
                                // flagged 'T'.
                                pashrData.Heading = decimal.Parse(tokens[token], CultureInfo.InvariantCulture);
                                pashrData.TrueHeading = 'T';
                            }
                            break;
                        case Token.ROLL:
                            if (!string.IsNullOrEmpty(tokens[token]))
                            {
                                pashrData.Roll = decimal.Parse(tokens[token], CultureInfo.InvariantCulture);
                            }
                            break;
                        case Token.PITCH:
                            if (!string.IsNullOrEmpty(tokens[token]))
                            {
                                pashrData.Pitch = decimal.Parse(tokens[token], CultureInfo.InvariantCulture);
                            }
                            break;
                        case Token.NUM_SAT:
                            // The satellite count is written only when the reading has no
                            // FixedGpsData at all; a GPSReading starts with an empty GgaData, so
                            // an existing object is left untouched.
                            if (gpsReading.FixedGpsData == null)
                            {
                                gpsReading.FixedGpsData = new GgaData();
                                int num = 0;
                                if (int.TryParse(tokens[token], out num))
                                {
                                    gpsReading.FixedGpsData.NumberOfSatelitesInUse = num;
                                }
                            }
                            break;
                    }
                }
            }
            // Runs even when the field count is wrong, in which case CrescentVector is replaced by
            // an empty PashrData.
            gpsReading.CrescentVector = pashrData;
        }
    }
}
