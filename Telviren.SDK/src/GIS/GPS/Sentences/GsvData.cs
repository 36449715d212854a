/*
 * Parses one part of a multi-part satellites-in-view sentence: header counts followed by
 * four-field groups of satellite ID, elevation, azimuth and signal strength. Parse throws on
 * non-numeric fields, while TryParse turns any exception into false and a null result.
 */
using System;
using System.Collections.Generic;

namespace Telviren.SDK.GIS.GPS.Sentences
{
    public class GsvData
    {
        #region public properties

        public int MessageCount
        {
            get { return _messageCount; }
            set { _messageCount = value; }
        }

        public int MessageNumber
        {
            get { return _messageNumber; }
            set { _messageNumber = value; }
        }

        public int SatellitesInView
        {
            get { return _satellitesInView; }
            set { _satellitesInView = value; }
        }

        public List<Satellite> Satellites
        {
            get { return _satellites; }
            set { _satellites = value; }
        }

        /// <summary>
        /// Set by Parse to record whether the field count was acceptable; being protected, it is
        /// not readable from outside the class hierarchy.
        /// </summary>
        protected bool Valid
        {
            get { return _valid; }
            set { _valid = value; }
        }

        #endregion

        #region presets

        protected int _messageCount;
        protected int _messageNumber;
        protected int _satellitesInView;

        #endregion

        #region protected variables

        protected List<Satellite> _satellites = new List<Satellite>();
        protected bool _valid;

        #endregion

        #region Public methods

        public static GsvData Parse(string inputString)
        {
            var gsvData = new GsvData();
            // trim off CRC so we don't accidentally create an extra empty satellite
            var inputWithoutCRC = inputString.Substring(0, inputString.IndexOf('*'));
            var gsvString = inputWithoutCRC.Split(',');

            gsvData._valid = false;

            // Fields 0 to 3 are the header, message count, message number and satellites in view;
            // the rest must split evenly into groups of four. Example: 20 fields give (20 - 4) / 4
            // = 4 satellites and pass; 18 fields give 3.5 and fail, and a line of only 4 fields
            // fails the length test.
            var satellites = (gsvString.Length - 4) / 4.0;
            var valid = (satellites == (uint)satellites) && (gsvString.Length > 7);

            if (valid)
            {
                gsvData.MessageCount = int.Parse(gsvString[1]);
                gsvData.MessageNumber = int.Parse(gsvString[2]);
                gsvData.SatellitesInView = int.Parse(gsvString[3]);

                for (int sat = 0; sat < satellites; sat++)
                {
                    var satellite = new Satellite();
                    int index = 4 + 4 * sat;

                    if (index < gsvString.Length)
                    {
                        // A group whose ID is empty or 0 is skipped, so Satellites can hold fewer
                        // entries than the group count.
                        satellite.ID = string.IsNullOrEmpty(gsvString[index]) ? 0 : int.Parse(gsvString[index]);
                        
                        if (satellite.ID > 0)
                        {
                            satellite.AngleOfElvation = string.IsNullOrEmpty(gsvString[index + 1]) ? 0 : int.Parse(gsvString[index + 1]);
                            satellite.Azimuth = string.IsNullOrEmpty(gsvString[index + 2]) ? 0 : int.Parse(gsvString[index + 2]);
                            satellite.SignalStrength = string.IsNullOrEmpty(gsvString[index + 3]) ? 0 : int.Parse(gsvString[index + 3]);

                            // UsedInPositionFix is inferred from a positive signal strength, not
                            // read from the sentence.
                            if (satellite.SignalStrength > 0)
                            {
                                satellite.UsedInPositionFix = true;
                            }
                            else
                            {
                                satellite.UsedInPositionFix = false;
                            }

                            gsvData.Satellites.Add(satellite);
                        }
                    }
                }
                gsvData._valid = true;
            }
            else
            {
                // An invalid line is written to the console, and the returned object keeps default
                // counts and an empty Satellites list.
                Console.WriteLine(inputString);
            }

            return gsvData;
        }

        public static bool TryParse(string inputString, out GsvData gsvData)
        {
            try
            {
                gsvData = GsvData.Parse(inputString);
                return true;
            }
            catch
            {
                gsvData = null;
                return false;
            }
        }

        #endregion
    }


}
