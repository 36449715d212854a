/*
 * Turns a parsed Met file into features on a layer. TryInsert parses the file with Met, then for
 * the chosen MetType builds geometries from each Profiel's measurements and adds them to the
 * layer's projection inserter. Each feature is created from the geometry's WKT text and the SRID.
 * Schemas lists the attribute columns that each output kind carries, and these match the
 * attributes TryInsert adds.
 */
using GeoAPI.Geometries;
using Telviren.SDK.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using Telviren.SDK.Data.Entities.Inserters.Features;
using Telviren.SDK.Data.Entities;

namespace Telviren.SDK.Data.IO.Met
{
    public class MetLoader
    {

        public enum MetType 
        { 
            PROFIEL_PROFILE_LINEAR_RING, 
            POINTS,
            PROFIEL_Z1_LINESTRING,
            PROFIEL_Z2_LINESTRING
        }

        /// <summary>
        /// Keys are output kinds, each mapped to ordered column names and types. "Profile" has only
        /// Geometry because the linear-ring case adds no attributes. "Points" adds the ordering,
        /// z_type, z and distance columns filled in the POINTS case.
        /// </summary>
        public static Dictionary<string, List<KeyValuePair<string, Type>>> Schemas()
        {
            Dictionary<string, List<KeyValuePair<string, Type>>> d = new Dictionary<string, List<KeyValuePair<string, Type>>>();
            d.Add("Profile", new List<KeyValuePair<string, Type>> { new KeyValuePair<string, Type>("Geometry", typeof(IGeometry)) });

            d.Add("Z1", new List<KeyValuePair<string, Type>> { 
                new KeyValuePair<string, Type>("Geometry", typeof(IGeometry)),
                new KeyValuePair<string, Type>("profiel_id", typeof(string))
            
            });

            d.Add("Z2", new List<KeyValuePair<string, Type>> { 
                new KeyValuePair<string, Type>("Geometry", typeof(IGeometry)),
                new KeyValuePair<string, Type>("profiel_id", typeof(string))
            
            });

            d.Add("Points", new List<KeyValuePair<string, Type>> { 
                new KeyValuePair<string, Type>("Geometry", typeof(IGeometry)),
                new KeyValuePair<string, Type>("profiel_id", typeof(string)),
                new KeyValuePair<string, Type>("ordering", typeof(int)),
                new KeyValuePair<string, Type>("z_type", typeof(string)),
                new KeyValuePair<string, Type>("z", typeof(double)),
                new KeyValuePair<string, Type>("distance", typeof(double))
            });
            return d;
        }


        /// <summary>
        /// Any exception, from parsing the file or from building geometries or features, makes the
        /// call return false instead of propagating. A true result only means no exception
        /// occurred.
        /// </summary>
        public static bool TryInsert(ILayer layer, FileInfo file, int SRID, MetType type)
        {

            try
            {
                Met met = new Met(file);
                var inserter = layer.ProjectionInserter(SRID);
                var factory = GeometryFactory.Default;
                var lf = new LayerFactory();
                //foreach profile
                switch (type)
                {

                    case MetType.PROFIEL_Z1_LINESTRING:
                    case MetType.PROFIEL_Z2_LINESTRING: 
                        {
                            foreach (var profile in met.ProfielList)
                            {
                                // Z1_LINESTRING takes each measurement's Z1 as the vertex height,
                                // and Z2_LINESTRING takes Z2.
                                Profiel.ZType ZType = type == MetType.PROFIEL_Z1_LINESTRING ? Profiel.ZType.Z1 : Profiel.ZType.Z2;
                                // The points follow the order of Metingen. If line creation throws
                                // for a profile with too few measurements, the whole call returns
                                // false.
                                var ls = factory.CreateLineString(profile.LineString(ZType).ToArray());
                                ls.SRID = SRID;
                                var f = lf.Feature(ls.AsText(), SRID);
                                f.Attributes.Add("profiel_id", profile.ID);
                                inserter.Add(f);

                            }
                            break;
                        }
                    case MetType.PROFIEL_PROFILE_LINEAR_RING:
                        {
                            foreach (var profile in met.ProfielList)
                            {

                                // The ring runs along the Z1 heights forward, comes back along the
                                // Z2 heights and is closed. With n measurements it has 2n+1
                                // coordinates.
                                var lr = factory.CreateLinearRing(profile.LinearRing().ToArray());
                                lr.SRID = SRID;
                                var f = lf.Feature(lr.AsText(), SRID);
                                inserter.Add(f);

                            }
                            break;
                        }
                    case MetType.POINTS:
                        {
                            //foreach profie
                            foreach (var profile in met.ProfielList)
                            {
                                //foreach van die profiel
                                int ordering = 1;
                                // Ordering restarts at 1 for each profile and advances once per
                                // measurement, not once per Z value. For three measurements the
                                // six points get ordering 1,1,2,2,3,3.
                                foreach (var meting in profile.Metingen)
                                {
                                    //for z1, z2
                                    foreach (KeyValuePair<string, double> z in new List<KeyValuePair<string, double>>() { new KeyValuePair<string, double>("Z1", meting.Z1), new KeyValuePair<string, double>("Z2", meting.Z2) })
                                    {
                                        var p = factory.CreatePoint(new Coordinate(meting.X, meting.Y, z.Value));
                                        p.SRID = SRID;
                                        var f = lf.Feature(p.AsText(), SRID);
                                        f.Attributes.Add("profiel_id", profile.ID);
                                        f.Attributes.Add("ordering", ordering);
                                        f.Attributes.Add("z_type", z.Key);
                                        f.Attributes.Add("z", z.Value);
                                        // The distance is measured from the profile's header
                                        // coordinate to the measurement's X,Y, so it is the same
                                        // for the Z1 and Z2 points of one measurement.
                                        f.Attributes.Add("distance", profile.Distance(meting));
                                        inserter.Add(f);
                                    }
                                    ordering++;
                                }
                            }

                            break;
                        }

                }

            }
            catch (Exception)
            {
                return false;
            }


            return true;
        }
    }
}
