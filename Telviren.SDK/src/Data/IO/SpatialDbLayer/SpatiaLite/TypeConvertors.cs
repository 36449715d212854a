/*
 * Converts values read from SQLite into the .NET types a schema declares.
 * TypeConverterGenerator.Create picks a converter from the pair of .NET type and SQL type name,
 * and that converter's Convert is then applied to one value at a time.
 */
using System;
using GeoAPI.Geometries;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO;
using Telviren.SDK.Interfaces.Geometries;

namespace Telviren.SDK.Data.IO.SpatialDbLayer.SpatiaLite
{
    public class Functor<T1, T2> : ITypeConverter
    {
        private Func<T1, T2> _func;
        public Functor(Func<T1, T2> func)
        {
            _func = func;
        }

        /// <summary>
        /// The cast unboxes, so the input must already be exactly T1; a boxed long passed where T1
        /// is double throws InvalidCastException.
        /// </summary>
        public object Convert(object o)
        {
            return _func.Invoke((T1)o);
        }
    }

    public class GeometryConverter : ITypeConverter
    {
        #region ITypeConverter Members

        public object Convert(object input)
        {
            // Expects WKB bytes, such as the AsBinary columns from Select, and stamps SRID 28992
            // on every result whatever the stored value.
            var geom = _reader.Read((byte[])input);
            geom.SRID = 28992;

            return geom;
        }

        private WKBReader _reader = new WKBReader();

        #endregion
    }

    public static class TypeConverterGenerator
    {
        /// <summary>
        /// Both checks are exact: the type must match, and the SQL name is compared
        /// case-sensitively, so text or Real fall through to the pass-through converter.
        /// </summary>
        public static ITypeConverter Create(System.Type extrnl, string intrnl)
        {
            if (extrnl == typeof(bool) && intrnl.Equals("TEXT"))
            {
                return new Functor<string, bool>((s => ParseBool(s)));
            }

            else if (extrnl == typeof(decimal) && intrnl.Equals("REAL"))
            {
                return new Functor<double, decimal>((d => (decimal)d));
            }

            else if (extrnl == typeof(Guid) && intrnl.Equals("TEXT"))
            {
                return new Functor<string, Guid>((s => ParseGuid(s)));
            }

            else if (extrnl == typeof(GeoAPI.Geometries.IGeometry) && intrnl.Equals("GEOMETRY"))
            {
                return new GeometryConverter();
            }

            return new NoneConverter();
        }

        /// <summary>
        /// E.g. True and false parse normally, 1 gives true, and 0, yes or null give false.
        /// </summary>
        private static bool ParseBool(string s)
        {
            bool result;

            if (bool.TryParse(s, out result))
            {
                return result;
            }

            return s == "1";
        }

        private static Guid ParseGuid(string s)
        {
            var result = new Guid();

            if (Guid.TryParse(s, out result))
            {
                return result;
            }

            return Guid.Empty;
        }
    }
}
