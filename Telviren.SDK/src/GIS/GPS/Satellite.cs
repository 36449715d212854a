/*
 * Holds one satellite's values as plain settable properties backed by protected fields, which
 * subclasses can reach directly. Nothing checks ranges, and a new instance starts with zero values
 * and false.
 */
namespace Telviren.SDK.GIS.GPS
{
    /// <summary>
    /// One satellite of a GSV message: PRN number, elevation and azimuth in degrees, SNR in dB.
    /// </summary>
    public class Satellite
    {
        #region presets

        protected int _id;
        protected int _angleOfElvation;
        protected int _azimuth;
        protected int _signalStrength;
        protected bool _usedInPositionFix;

        #endregion

        #region public properties

        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public int AngleOfElvation
        {
            get { return _angleOfElvation; }
            set { _angleOfElvation = value; }
        }

        public int Azimuth
        {
            get { return _azimuth; }
            set { _azimuth = value; }
        }

        public int SignalStrength
        {
            get { return _signalStrength; }
            set { _signalStrength = value; }
        }

        /// <summary>
        /// Only a caller sets this flag; nothing in this class links it to the other values.
        /// </summary>
        public bool UsedInPositionFix
        {
            get { return _usedInPositionFix; }
            set { _usedInPositionFix = value; }
        }

        #endregion
    }
}
