/*
 * Holds two values, a decimal age and an integer station ID, behind plain get/set properties over
 * protected fields, with no checks on either.
 */
namespace Telviren.SDK.GIS.GPS
{
    public class DifferenceCorrection
    {
        #region presets

        protected decimal _age;
        protected int _stationID;

        #endregion

        #region public properties

        public decimal Age
        {
            get { return _age; }
            set { _age = value; }
        }

        public int StationID
        {
            get { return _stationID; }
            set { _stationID = value; }
        }

        #endregion
    }
}
