/*
 * Reads a PTCF sentence into a nullable heading, a true-heading flag character, a roll and a
 * pitch, and leaves null any field that is missing or unreadable. Parse cuts the text at '*' and
 * splits it on commas. Only when exactly seven fields result does it read them: field 1 as
 * heading, field 2 as the flag, field 3 as roll and field 4 as pitch. Fields 0, 5 and 6 are
 * skipped.
 */
using System;
using System.Linq;
using Telviren.SDK.Utils.String;
using System.Globalization;
using Telviren.SDK.GIS;

namespace Telviren.SDK.GIS.GPS
{
    public class PtcfData
    {
        protected Decimal? _heading;
        protected Decimal? _pitch;
        protected Decimal? _roll;
        /// <summary>
        /// Set from field 2 only when that field is exactly one character long, so an empty or
        /// longer field leaves it null.
        /// </summary>
        protected char? _trueHeading;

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

        public char? TrueHeading
        {
            get { return _trueHeading; }
            set { _trueHeading = value; }
        }

        /// <summary>
        /// Parse a PTCF GPS message from a string.
        /// A full message, starting with the Command Preamble ($) and ending with the message checksum (*XX) should be passed in.
        /// </summary>
        /// <param name="inputString"></param>
        /// <returns></returns>
        public static PtcfData Parse(string inputString)
        {
            PtcfData result = new PtcfData();

            // Text without '*' makes IndexOf return -1 and Substring throw. This happens outside
            // the try, so the exception leaves Parse.
            string csvData = inputString.Substring(0, inputString.IndexOf('*'));
            string[] entries = csvData.Split(',');
            if (entries.Count() == 7)
            {
                for (int i = 0; i != entries.Count(); i++)
                {
                    // Each field has its own try, so a bad roll such as "abc" leaves only Roll
                    // null while heading and pitch still parse. For example
                    // "$PTCF,270.5,T,1.2,-0.4,a,b*hh" gives Heading 270.5, TrueHeading 'T', Roll
                    // 1.2 and Pitch -0.4.
                    try
                    {
                        switch (i)
                        {
                            case 1:
                                result.Heading = decimal.Parse(entries[i], CultureInfo.InvariantCulture);
                                break;
                            case 2:
                                if (entries[i].Count() == 1)
                                {
                                    result.TrueHeading = entries[i].ElementAt(0);
                                }
                                break;
                            case 3:
                                result.Roll = decimal.Parse(entries[i], CultureInfo.InvariantCulture);
                                break;
                            case 4:
                                result.Pitch = decimal.Parse(entries[i], CultureInfo.InvariantCulture);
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
