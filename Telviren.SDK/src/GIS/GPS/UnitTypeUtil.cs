/*
 * Maps the unit letter "M", in either case, to Meters and back. Null, empty or any other text maps
 * to UnknownType, and every unit other than Meters formats as an empty string.
 */
using System;

namespace Telviren.SDK.GIS.GPS
{
    public static class UnitTypeUtil
    {
        public static UnitType Parse(string inputString)
        {
            if (string.IsNullOrEmpty(inputString)) return UnitType.UnknownType;
            switch (inputString.ToUpper())
            {
                case "M":
                    return UnitType.Meters;
                default:
                    return UnitType.UnknownType;
            }
        }

        public static string ToString(UnitType unitType)
        {
            switch (unitType)
            {
                case UnitType.Meters:
                    return "M";
                default:
                    return "";
            }
        }
        
    }
}
