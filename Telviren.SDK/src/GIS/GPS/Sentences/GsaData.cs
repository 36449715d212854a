using System;
using System.Collections.Generic;
using System.Globalization;

namespace Telviren.SDK.GIS.GPS.Sentences
{
    /// <summary>
    /// One GSA message: fix mode, the satellites used in the fix and the dilutions of precision.
    /// </summary>
    public class GsaData
    {
        #region public properties

        public FixMode Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        /// <summary>
        /// PRN numbers of the satellites used; null until a GSA message is read.
        /// </summary>
        public List<int> SatellitesUsed
        {
            get { return _satellitesUsed; }
            set { _satellitesUsed = value; }
        }

        /// <summary>
        /// Position (3D) dilution of precision.
        /// </summary>
        public decimal DilutionOfPrecision
        {
            get { return _dilutionOfPrecision; }
            set { _dilutionOfPrecision = value; }
        }

        public decimal HorizontalDilutionOfPrecision
        {
            get { return _horizontalDilutionOfPrecision; }
            set { _horizontalDilutionOfPrecision = value; }
        }

        public decimal VerticalDilutionOfPrecision
        {
            get { return _verticalDilutionOfPrecision; }
            set { _verticalDilutionOfPrecision = value; }
        }

        #endregion

        #region protected variables

        protected FixMode _mode = FixMode.Unknown;
        protected List<int> _satellitesUsed;
        protected decimal _dilutionOfPrecision;
        protected decimal _horizontalDilutionOfPrecision;
        protected decimal _verticalDilutionOfPrecision;

        #endregion

        #region Public methods

        /// <summary>
        /// Fields: 1 mode (M/A), 2 fix type (not kept), 3-14 the PRNs of up to twelve satellites,
        /// empty slots skipped, 15 PDOP, 16 HDOP, 17 VDOP. A message with fewer than 18 fields
        /// comes back empty. A '*' is required, and a non-numeric field throws out of Parse.
        /// </summary>
        public static GsaData Parse(string inputString)
        {
            var gsaData = new GsaData();
            // trim off CRC so the VDOP field ends before '*'
            var inputWithoutCRC = inputString.Substring(0, inputString.IndexOf('*'));
            var gsaString = inputWithoutCRC.Split(',');

            if (gsaString.Length < 18)
            {
                return gsaData;
            }

            gsaData.Mode = FixModeUtil.Parse(gsaString[1]);

            gsaData.SatellitesUsed = new List<int>();
            for (int i = 3; i <= 14; i++)
            {
                if (!string.IsNullOrEmpty(gsaString[i]))
                {
                    gsaData.SatellitesUsed.Add(int.Parse(gsaString[i], CultureInfo.InvariantCulture));
                }
            }

            if (!string.IsNullOrEmpty(gsaString[15]))
                gsaData.DilutionOfPrecision = decimal.Parse(gsaString[15], CultureInfo.InvariantCulture);
            if (!string.IsNullOrEmpty(gsaString[16]))
                gsaData.HorizontalDilutionOfPrecision = decimal.Parse(gsaString[16], CultureInfo.InvariantCulture);
            if (!string.IsNullOrEmpty(gsaString[17]))
                gsaData.VerticalDilutionOfPrecision = decimal.Parse(gsaString[17], CultureInfo.InvariantCulture);

            return gsaData;
        }

        #endregion
    }
}
