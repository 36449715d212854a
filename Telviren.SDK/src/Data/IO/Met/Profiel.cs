/*
 * Holds one profile: its ID and reference coordinate from a header line, and its measurements in
 * file order. From the measurements it builds coordinate sequences for line and ring geometries,
 * and it computes each measurement's horizontal distance to the reference coordinate. Metingen is
 * used as it stands, including entries whose Valid is false.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GC = GeoAPI.Geometries.Coordinate;
using I = Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.IO.Met
{
    public class Profiel
    {
        public enum ZType { Z1, Z2 };

        public Profiel()
        {
            Metingen=new List<Meting>();
        }

        /// <summary>
        /// Fields are trimmed before use. Field 0 is the ID, and fields 8 and 9 are X and Y. A
        /// header with fewer than ten fields throws, and nothing here catches it.
        /// </summary>
        public void ReadHeaderItems(string preinfo)
        {
            string[] XYZfield = preinfo.Split(',');
            var items = XYZfield.Select(x => x.Trim()).ToList();
            ID = items[0];
            Coordinate = new GC(
                double.Parse(items[8], CultureInfo.InvariantCulture),
                double.Parse(items[9], CultureInfo.InvariantCulture));
        }

        public List<Meting> Metingen { get; private set; }
        public string ID { get; set; }

        public GC Coordinate { get; set; }

        public double Distance(Meting m)
        {
            // This coordinate has no Z, so only X and Y take part in the distance.
            var profileCoordinate = new GC(m.X, m.Y);
            return this.Coordinate.Distance(profileCoordinate);
        }

        public List<GC> LineString(ZType type)
        {
            List<GC> lineString = new List<GC>();
            foreach (Meting met in Metingen)
            {
                switch (type)
                {
                    case ZType.Z1: { lineString.Add(new GC(met.X, met.Y, met.Z1)); } break;
                    case ZType.Z2: { lineString.Add(new GC(met.X, met.Y, met.Z2)); } break;
                }
            }
            return lineString;
        }

        /// <summary>
        /// With measurements A, B and C the result is A.Z1, B.Z1, C.Z1, C.Z2, B.Z2, A.Z2, A.Z1. An
        /// empty list makes First() throw.
        /// </summary>
        public List<GC> LinearRing()
        {
            List<GC> linearRing = new List<GC>();
            //add all Z1
            foreach (Meting met in Metingen)
            {
                linearRing.Add(new GC(met.X, met.Y, met.Z1));
            }
            for (int i = (Metingen.Count - 1); i >= 0; i--)
            {

                Meting met = Metingen[i];
                linearRing.Add(new GC(met.X, met.Y, met.Z2));
            }

            //close shape
            linearRing.Add(linearRing.First());
            return linearRing;
        }


    }
}
