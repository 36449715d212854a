/*
 * Parses PLY text with PlyParser and adds every vertex to a layer as a point feature. Parsing is
 * followed by steps that count the coordinate properties and pick a colour mode. Extension
 * elements then supply an SRID and an optional WGS84 axis order, which select a projection or base
 * inserter before the vertices are added. The Try* helpers catch their own exceptions, write them
 * to the console and return false, so the public TryInsert reports a failure as false instead of
 * throwing.
 */
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Data.Entities.Inserters.Features;
using Telviren.SDK.Interfaces;

using System;
using System.IO;
using System.Drawing;
using System.Linq;

using GeoAPI.Geometries;

namespace Telviren.SDK.Data.IO.Ply{
    /// <summary>
    /// Names of the properties and elements that the loader matches in the parsed header. Lookups
    /// are exact string comparisons, so case matters.
    /// </summary>
    public class Constants{
        public const string VERTEX = "vertex";
        public const string X = "x";
        public const string Y = "y";
        public const string Z = "z";

        public const string TELVIREN_EXT_SRID = "SRID";
        
        public const string TELVIREN_EXT_PROJECTION = "projection";

        public const string TELVIREN_EXT_WGS84 = "wgs84";
        public const string TELVIREN_EXT_LAT_IDX = "latitude_index";
        public const string TELVIREN_EXT_LON_IDX = "longitude_index";
        public const string TELVIREN_EXT_ALT_IDX = "altitude_index";

        public const string TELVIREN_EXT_COLOR_RED = "diffuse_red";
        public const string TELVIREN_EXT_COLOR_GREEN = "diffuse_green";
        public const string TELVIREN_EXT_COLOR_BLUE = "diffuse_blue";
    }

    public static class PlyLoader{
        /// <summary>
        /// Tries to insert the given PLY.
        /// </summary>
        /// <returns><c>true</c> if the ply model was inserted successfully into the database, <c>false</c> otherwise.</returns>
        /// <param name="layer">The destination layer.</param>
        /// <param name="file">The ply file.</param>
        /// <param name="requestSRID">The spatial reference system of the ply file.</param>
        public static bool TryInsert(ILayer layer, FileInfo file, int requestSRID){
            try{
                // A failure opening or reading the file, such as a missing file, returns false.
                // The reader is closed once the inner call returns.
                using( TextReader stream = new StreamReader( file.FullName) ){
                    return PlyLoader.TryInsert( layer, stream, requestSRID );
                }
            }catch( Exception ){
                return false;
            }
        }

        
        public static bool TryInsert(ILayer layer, TextReader stream, int requestSRID){
            try{
                PlyParser parser = new PlyParser();
                PlyFile ply = parser.Parse( stream ); 

                // If dimension detection fails, dimensions stays 0 and colour detection is
                // skipped. Every vertex then becomes (0, 0, 0) and gets no colour.
                int dimensions = 0;
                var mode = ColorMode.NONE;
                if( PlyLoader.TryGetDimensions( ply, ref dimensions )){
                    PlyLoader.TryGetColorCoding( ply, dimensions, ref mode );
                }

                IFeatureInserter inserter = null;
                // SRID starts as the caller's value and changes only when a projection element
                // carries an SRID property.
                int SRID = requestSRID;
                // TryGetSRID also returns true when there is no projection element, leaving SRID
                // at requestSRID. So the base inserter is used only when a projection element has no SRID
                // property or reading it fails.
                if( PlyLoader.TryGetSRID( ply, ref SRID ) ){
                    ProjectionInserter.AxisTransform transform = null;
                    // TryGetWGSAxis also returns true when there is no wgs84 element, leaving
                    // transform null, so this branch then passes null. The one-argument overload
                    // is reached only when reading the wgs84 element throws.
                    if( PlyLoader.TryGetWGSAxis( ply, ref transform ) ){
                        inserter = layer.ProjectionInserter( SRID, transform );
                    }else{
                        inserter = layer.ProjectionInserter( SRID ); 
                    }
                } else{
                    inserter = layer.BaseInserter();
                }

                // A failure while adding vertices is logged by the inner call and returned as false.
                if( !PlyLoader.TryInsert( ply, inserter, dimensions, SRID, mode ) ){
                    return false;
                }
            }catch( Exception exp ){
                Console.WriteLine( exp );
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds one point feature per vertex instance. A file without a vertex element adds
        /// nothing and still returns true. Any exception, such as a failed colour cast, stops the
        /// loop and returns false, and the features already added stay with the inserter.
        /// </summary>
        static bool TryInsert( PlyFile ply, IFeatureInserter inserter, int dimensions, int SRID , ColorMode mode){
            try {
                var factory = GeometryFactory.Default;
                var layerFactory = new LayerFactory();
                PlyElementType vertex;
                if( ply.ElementTypes.TryGetValue( Constants.VERTEX, out vertex ) ){
                    foreach ( var element in ply.Elements[vertex]) {
                        var point = factory.CreatePoint( CreateCoordinate( element, dimensions ) );
                        point.SRID = SRID;
                        // The SRID is set on the point and passed again to Feature, which receives
                        // the point as WKT text.
                        var feature = layerFactory.Feature( point.AsText(), SRID);
                        // QUALITY is not excluded here, so a QUALITY file gets a COLOR attribute
                        // of SkyBlue from GetColor's default branch.
                        if (mode != ColorMode.NONE){
                            feature.Attributes.Add( "COLOR", GetColor( element, mode ) );
                        }
                        inserter.Add( feature );
                    }
                }
            } catch (Exception exp) {
                Console.WriteLine( exp );
                return false;
            }
            return true;
        }

        /// <summary>
        /// RGB reads the three diffuse values, and each must be stored as a byte because unboxing
        /// to byte fails for any other type. For example, 255, 128, 0 gives the opaque colour with
        /// those channels. Every other mode returns SkyBlue.
        /// </summary>
        static object GetColor(PlyElement element, ColorMode mode){
            switch ( mode ) {
            case ColorMode.RGB:
                return Color.FromArgb( (byte)element.GetValue( Constants.TELVIREN_EXT_COLOR_RED ),
                                       (byte)element.GetValue( Constants.TELVIREN_EXT_COLOR_GREEN ),
                                       (byte)element.GetValue( Constants.TELVIREN_EXT_COLOR_BLUE ) );
            default:
                return Color.SkyBlue;
            }
        }

        /// <summary>
        /// Fills only as many axes as dimensions allows, in x, y, z order. For dimensions 2 it
        /// reads x and y, and z stays 0.0.
        /// </summary>
        static Coordinate CreateCoordinate(PlyElement vertex, int dimensions){
            double x = 0.0;
            double y = 0.0;
            double z = 0.0;


            if( dimensions > 0 ) x = GetValue( vertex, Constants.X );
            if( dimensions > 1 ) y = GetValue( vertex, Constants.Y );
            if( dimensions > 2 ) z = GetValue( vertex, Constants.Z );

            return new Coordinate( x, y, z );
        }

        /// <summary>
        /// Converts a stored value to double. A boxed double is returned as it is and a float is
        /// widened. A value of any other type, such as an int or a byte, reads as 0.0.
        /// </summary>
        public static double GetValue( PlyElement vertex, string id ){
            var val = vertex.GetValue( id );

            if( val.GetType().IsAssignableFrom( typeof( double ) ) ){
                return (double)val;
            } else if( val.GetType().IsAssignableFrom( typeof( float ) ) ){
                return (float)val;
            }

            return 0.0;
        }

        /// <summary>
        /// Tries to get the dimension flags of the ply file by matching for 'x,'y' and 'z' attributes. 
        /// </summary>
        /// <returns><c>true</c> if the dimensions were found successfully, <c>false</c> otherwise.</returns>
        /// <param name="ply">The ply file.</param>
        /// <param name="dim">Retrieved dimension.</param>
        public static bool TryGetDimensions( PlyFile ply , ref int dim ){
            // If the vertex type has no instances, first is null, the property access throws, and
            // the method returns false with dim unchanged. Without a vertex element it returns
            // true and dim is unchanged.
            try{
                PlyElementType vertex;
                if( ply.ElementTypes.TryGetValue( Constants.VERTEX, out vertex ) ){
                    // assuming that the dimensions are the same within all vertices. 
                    // take the first one and count the properties.
                    var first = ply.Elements[vertex].FirstOrDefault();
                    // The count only says how many of x, y and z are present, not which ones. For
                    // example, x, y, z gives 3 and x, y gives 2.
                    dim = first.ElementType.Properties
                               .Where( x => new string[]{ "x", "y", "z" }.Contains( x.Key ) )
                               .Count();
                }
            }catch( Exception exp ){
                Console.WriteLine( exp );
                return false;
            }
            return true;
        }

        public enum ColorMode{
            RGB,
            QUALITY,
            NONE
        };

        /// <summary>
        /// RGB is chosen only when all three diffuse_* names exist on the vertex type. Without a
        /// vertex element the method returns true and mode keeps the caller's value.
        /// </summary>
        public static bool TryGetColorCoding( PlyFile ply, int dim, ref ColorMode mode ){
            try{
                PlyElementType vertex;
                if( ply.ElementTypes.TryGetValue( Constants.VERTEX, out vertex ) ){
                    var vertexProperties = vertex.Properties.Select( x => x.Key );
                    if (vertexProperties.Contains( Constants.TELVIREN_EXT_COLOR_RED)
                        && vertexProperties.Contains( Constants.TELVIREN_EXT_COLOR_GREEN )
                        && vertexProperties.Contains( Constants.TELVIREN_EXT_COLOR_BLUE )){
                        mode = ColorMode.RGB;
                        return true;
                    }

                    var first = ply.Elements[vertex].FirstOrDefault();
                    // The total includes the coordinate properties. For example, x, y, z plus one
                    // more property gives 4, which equals 3 + 1 and selects QUALITY.
                    int properties = first.ElementType.Properties.Count;
                    // Otherwise the mode is guessed from the property count. Three beyond the
                    // coordinates without the diffuse_* names cannot be read as RGB, so it gives
                    // NONE, and one means QUALITY.
                    if( properties == dim + 3 ){
                        mode = ColorMode.NONE;

                    }else if( properties == dim + 1 ){
                        mode = ColorMode.QUALITY;
                    }else{
                        mode = ColorMode.NONE;
                    }
                }
                
            }catch( Exception exp ){
                Console.WriteLine( exp );
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the axis positions from the first wgs84 instance, and each must be stored as a
        /// byte. AxisTransform receives them in longitude, latitude, altitude order. Without a
        /// wgs84 element transform is left as it was and true is returned.
        /// </summary>
        public static bool TryGetWGSAxis( PlyFile ply, ref ProjectionInserter.AxisTransform transform ){
            try{
                PlyElementType wgs;
                if( ply.ElementTypes.TryGetValue( Constants.TELVIREN_EXT_WGS84, out wgs ) ){
                    var first = ply.Elements[wgs].FirstOrDefault();
                    var lat   = (byte)first.GetValue( Constants.TELVIREN_EXT_LAT_IDX );
                    var lon   = (byte)first.GetValue( Constants.TELVIREN_EXT_LON_IDX );
                    var alt   = (byte)first.GetValue( Constants.TELVIREN_EXT_ALT_IDX );

                    transform = new ProjectionInserter.AxisTransform( lon, lat, alt );
                }
            }catch( Exception exp ){
                Console.WriteLine( exp );
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false only when a projection element lacks an SRID property or reading it
        /// throws. The value must be stored as an int, since unboxing fails for any other type. A
        /// projection element with no instances makes first null, so the read throws. Without a
        /// projection element srid keeps its incoming value.
        /// </summary>
        public static bool TryGetSRID( PlyFile ply, ref int srid ){
            try {
                PlyElementType proj;
                if( ply.ElementTypes.TryGetValue( Constants.TELVIREN_EXT_PROJECTION, out proj ) ) {
                    var first = ply.Elements[proj].FirstOrDefault();
                    var count  = proj.Properties.Where( x => x.Key == Constants.TELVIREN_EXT_SRID ).Count();
                    if (count >= 1) {
                        srid = (int)first.GetValue( Constants.TELVIREN_EXT_SRID );
                        return true;
                    } else {
                        return false;
                    }
                }
            } catch (Exception exp) {
                Console.WriteLine( exp );
                return false;
            }
            return true;
        }
    }
}
