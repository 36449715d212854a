/*
 * Builds an ASCII PLY structure from a layer. The element types are declared first: "projection"
 * holds one int SRID, "wgs84" holds three uchar axis indices, and "vertex" holds x, y, z and
 * optional colour. The Load methods then find these types by name and attach element rows. This
 * order is required, because those lookups fail for a type that was not declared. For a layer with
 * no features, only the projection and wgs84 types are declared and no rows are added.
 */
using Telviren.SDK.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telviren.SDK.Data.IO.Ply
{
    public static class PlyCreator
    {

        public static PlyFile From(ILayer layer)
        {
            PlyFile f = new PlyFile();
            f.Format = PlyFormat.Ascii;

            AddProjection(f);
            AddWGSAxis(f);
            AddVertex(f, layer);

            // This runs after the types are declared, because the Load methods look them up by
            // name.
            LoadElementTypes(f, layer);

            return f;
        }



        private static void LoadElementTypes(PlyFile file, ILayer layer)
        {

            // The SRID is taken from the first feature alone, and later features are assumed to
            // share it.
            IFeature feat = layer.Features.FirstOrDefault();
            if (feat == null) {
                return;
            }
            LoadProjection(file, feat);
            LoadWGSAxis(file, feat);
            LoadFeatures(file, layer);
        }

        private static void LoadWGSAxis(PlyFile file, IFeature feat)
        {
            // Latitude_index gets 1, longitude_index 0 and altitude_index 2. This names vertex
            // property y as latitude, x as longitude and z as altitude.
            var et = file.ElementTypes["wgs84"];
            var list = new List<PlyElement>() {new PlyElement(
                                                   et,
                                                   new object[]{ 1,0,2})
                                                   
            };
            file.Elements.Add(et, list.ToArray());

        }

        private static void LoadProjection(PlyFile file, IFeature feat)
        {
            var epsg = feat.Geometry.SRID;
            var et = file.ElementTypes["projection"];
            var list = new List<PlyElement>() {new PlyElement(
                                                   et,
                                                   new object[]{epsg})
            };
            file.Elements.Add(et, list.ToArray());


        }

        private static void LoadFeatures(PlyFile file, ILayer layer)
        {
            var list = new List<PlyElement>();
            
            var vertex = file.ElementTypes["vertex"];

            foreach (IFeature f in layer.Features)
            {
                // Only point features become vertices. All other geometry types are skipped.
                if (f.Geometry is SDK.Interfaces.Geometries.IPoint)
                {

                    //preload [XYZ]
                    var property = new List<object>() { 
                        f.Geometry.Coordinates.ToList()[0].X, 
                        f.Geometry.Coordinates.ToList()[0].Y, 
                        f.Geometry.Coordinates.ToList()[0].Z };
                    //add vertexproperties
                    foreach (IAttribute att in f.Attributes.Where(x => x.Name.Equals("COLOR")))
                    {

                        // The COLOR value must be a System.Drawing.Color, or the cast throws. Each
                        // COLOR attribute appends three bytes to the row.
                        property.Add(((System.Drawing.Color)att.Value).R);
                        property.Add(((System.Drawing.Color)att.Value).G);
                        property.Add(((System.Drawing.Color)att.Value).B);
                    }

                    list.Add(new PlyElement(vertex, property.ToArray()));
                }

            }

            file.Elements.Add(vertex, list.ToArray());
            // The header count is set here from the rows actually built, replacing the 0 set in
            // AddVertex.
            vertex.Count = list.Count;
        }

        public static void AddProjection(PlyFile file)
        {
            var element = new PlyElementType();
            element.Count = 1;
            element.Name = "projection";
            element.AddProperty(Property("SRID", "int"));
            file.AddElementType(element);

        }

        public static void AddWGSAxis(PlyFile file)
        {
            var element = new PlyElementType();
            element.Count = 1;
            element.Name = "wgs84";
            element.AddProperty(Property("latitude_index", "uchar"));
            element.AddProperty(Property("longitude_index", "uchar"));
            element.AddProperty(Property("altitude_index", "uchar"));
            file.AddElementType(element);
        }

        public static void AddVertex(PlyFile file, ILayer layer)
        {
            IFeature f = layer.Features.FirstOrDefault();
            // For an empty layer no vertex type is declared. LoadElementTypes also returns early,
            // so nothing later looks for it.
            if (f == null) { return; }
          
            var element = new PlyElementType();
            element.Count = 0;
            element.Name = "vertex";
            element.AddProperty(Property("x", "float"));
            element.AddProperty(Property("y", "float"));
            element.AddProperty(Property("z", "float"));

            // Whether colour columns are declared depends on the first feature alone.
            if (f.Attributes.Any(x => x.Name.Equals("COLOR"))){
                element.AddProperty(Property("diffuse_red", "uchar"));
                element.AddProperty(Property("diffuse_green", "uchar"));
                element.AddProperty(Property("diffuse_blue", "uchar"));
            }
            

            file.AddElementType(element);
        }


        /// <summary>
        /// Builds a single-value (not list) PLY property with the given name and type.
        /// </summary>
        public static PlyProperty Property(string name, string typename)
        {
  
            return new PlyProperty() { IsList = false, TypeName = typename, Name = name };
        }
    }
}
