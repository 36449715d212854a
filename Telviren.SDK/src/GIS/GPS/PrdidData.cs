using System;
using System.Linq;
using Telviren.SDK.Utils.String;
using System.Globalization;
using Telviren.SDK.GIS;

namespace Telviren.SDK.GIS.GPS
{
    /// <summary>
    /// Pitch, roll and heading from one PRDID message. Each stays null when its field is missing or
    /// not a number.
    /// </summary>
    public class PrdidData
    {
        protected Decimal? _heading;
        protected Decimal? _pitch;
        protected Decimal? _roll;

        public Decimal? Heading
        {
            get { return _heading; }
            set { _heading = value; }
        }

        public Decimal? Pitch
        {
            get { return _pitch; }
            set { _pitch = value; }
        }

        public Decimal? Roll
        {
            get { return _roll; }
            set { _roll = value; }
        }

        /// <summary>
        /// Parse a PRDID GPS message from a string.
        /// A full message, starting with the Command Preamble ($) and ending with the message checksum (*XX) should be passed in.
        /// </summary>
        /// <param name="inputString"></param>
        /// <returns></returns>
        public static PrdidData Parse(string inputString)
        {
            PrdidData result = new PrdidData();

            // Without '*' this throws ArgumentOutOfRangeException, which is not caught because the
            // try is inside the loop.
            string csvData = inputString.Substring(0, inputString.IndexOf('*'));
            string[] entries = csvData.Split(',');
            // Needs exactly four fields: id, pitch, roll, heading. Any other count returns an
            // object with all three null.
            if (entries.Count() == 4)
            {
                for (int i = 0; i != entries.Count(); i++)
                {
                    // The try is per field, so one bad or empty field leaves only that value null
                    // and the others are still parsed.
                    try
                    {
                        switch (i)
                        {
                            case 1:
                                result.Pitch = decimal.Parse(entries[i], CultureInfo.InvariantCulture);
                                break;
                            case 2:
                                result.Roll = decimal.Parse(entries[i], CultureInfo.InvariantCulture);
                                break;
                            case 3:
                                result.Heading = decimal.Parse(entries[i], CultureInfo.InvariantCulture);
                                break;

                        }
                    }
                    catch (Exception ex)
                    {
                        //Squalch any problems with the data and leave the value empty
                    }
                }
            }

            return result;
        }
    }
}
