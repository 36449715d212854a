/*
 * Pass-through converter whose Convert returns its input unchanged; TypeConverterGenerator.Create
 * returns it when no pairing matches.
 */
using System;
using Telviren.SDK.Interfaces.Geometries;

namespace Telviren.SDK.Data.IO.SpatialDbLayer.SpatiaLite
{
    public class NoneConverter : ITypeConverter
    {
        #region ITypeConverter Members

        public object Convert(object input)
        {
            return input;
        }

        #endregion
    }
}
