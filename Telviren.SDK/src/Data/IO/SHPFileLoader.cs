/*
 * Reads a shapefile with NetTopologySuite into a new layer named after the file. Each record's
 * geometry is added through a ProjectionInserter, and the record's dBase attributes are copied
 * onto the resulting feature. The shorter overloads default the source SRID to 4326 and leave the
 * axis order unchanged.
 */
using System;

using GeoAPI.Geometries;
using NetTopologySuite.IO;

using Telviren.SDK.Data.Entities;
using Telviren.SDK.Data.Entities.Inserters.Features;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.IO
{
    public class SHPFileLoader{
        public static ILayer ReadShape(string filename){
            return ReadShape(filename, 4326, false);
        }

        public static ILayer ReadShape(string filename, int sourceSrid){
            return ReadShape(filename, sourceSrid, false);
        }

        public static ILayer ReadShape(string filename, int sourceSrid, bool flipAxis){
            LayerFactory f = new LayerFactory();
            var layer = f.Layer(filename);

            using ( ShapefileDataReader shp = new ShapefileDataReader ( filename, GeometryFactory.Default ) ){
                var header = shp.ShapeHeader;
                var bounds = header.Bounds;
                
                // Reset positions the reader before the first record, so the loop below starts
                // there.
                shp.Reset();

                // With flipAxis the inserter gets axis order 1, 0, 2. Otherwise the transform is
                // null.
                var transform = flipAxis ? new  ProjectionInserter.AxisTransform(1,0,2) : null;

                // The inserter is built with 4326, while each Add passes sourceSrid along with the
                // geometry.
                ProjectionInserter inserter = new ProjectionInserter( layer.Features, 4326, transform );

                while ( shp.Read ( ) ){
                    IGeometry shape = shp.Geometry;

                    // add the specified feature with its corresponding SRID to the layer
                    IFeature feature = inserter.Add( shape.AsBinary ( ), sourceSrid );

                    var numberOfFields = shp.DbaseHeader.NumFields;
                    // get DBase field names 
                    String[] names = new String[numberOfFields];
                    // Field names are read again for every record. names[i] pairs with GetValue(i + 1),
                    // since ordinal 0 is the geometry.
                    for ( int i = 0; i < numberOfFields; i++ ){
                        names[i] = shp.DbaseHeader.Fields[i].Name;
                    }

                    for ( int i = 0; i < numberOfFields; i++ ){
                        // Each value is stored under the field name at the same position.
                        object value = shp.GetValue ( i + 1 );
                        feature.Attributes.Add ( names[i], value );
                    }
                }
            }
            return layer;
        }
    }
}
