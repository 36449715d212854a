/*
 * Holds one heading, roll and pitch record with its time and a true-heading flag as nullable
 * values that start null, and parses a comma-separated sentence into it by field position.
 */
using System;
using System.Globalization;
using System.Linq;

namespace Telviren.SDK.GIS.GPS
{
    public class PashrData
    {
        #region public properties

        public DateTime? UtcTime
        {
            get { return _utcTime; }
            set { _utcTime = value; }
        }

        public decimal? Heading
        {
            get { return _heading; }
            set { _heading = value; }
        }

        public char? TrueHeading
        {
            get { return _trueHeading; }
            set { _trueHeading = value; }
        }

        public decimal? Roll
        {
            get { return _roll; }
            set { _roll = value; }
        }

        public decimal? Pitch
        {
            get { return _pitch; }
            set { _pitch = value; }
        }

        #endregion

        #region protected variables

        protected DateTime? _utcTime;
        protected decimal? _heading;
        protected decimal? _roll;
        protected decimal? _pitch;
        protected char? _trueHeading;

        #endregion

        #region Public methods

        /// <summary>
        /// Requires a '*' in the input, since IndexOf returns -1 otherwise and Substring throws.
        /// Only a line of exactly 12 comma fields is read; any other count returns an object with
        /// every property null.
        /// </summary>
        public static PashrData Parse(string inputString)
        {
            var crescentVector = new PashrData();

            // remove CRC values
            var inputWithoutCRC = inputString.Substring(0, inputString.IndexOf('*'));
           
            var splitInput = inputWithoutCRC.Split(',');

            if (splitInput.Count() == 12)
            {
                // Each field is parsed inside its own try, so a bad value leaves only that
                // property null and the loop moves on. Fields 6 to 11 are passed over without
                // being read.
                for (var token = 0; token != splitInput.Count(); token++)
                {
                    try
                    {
                        switch (token)
                        {
                            case (0):
                                break;
                            case (1):
                                GIS.GPS.Parsers.UtcParser.TryParse(splitInput[token], ref crescentVector._utcTime);
                                break;
                            case (2):
                                // An empty heading field yields 0 rather than null.
                                crescentVector.Heading = !string.IsNullOrEmpty(splitInput[token])
                                    ? decimal.Parse(splitInput[token], CultureInfo.InvariantCulture)
                                    : 0;
                                break;
                            case (3):
                                // The true-heading flag is kept only when the field is exactly one
                                // character, e.g. "T"; empty or longer values leave it null.
                                if ((splitInput[token]).Count() == 1)
                                {
                                    crescentVector.TrueHeading = (splitInput[token]).ElementAt<char>(0);
                                }
                                break;
                            case (4):
                                // Unlike heading, an empty roll or pitch makes decimal.Parse
                                // throw, and the catch leaves that value null.
                                crescentVector.Roll = decimal.Parse(splitInput[token],
                                                                    CultureInfo.InvariantCulture);
                                break;
                            case (5):
                                crescentVector.Pitch = decimal.Parse(splitInput[token],
                                                                     CultureInfo.InvariantCulture);
                                break;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            return crescentVector;
        }
        #endregion
    }
}
