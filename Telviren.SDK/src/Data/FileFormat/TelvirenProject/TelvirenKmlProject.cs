/*
 * Loads a KML file into a fresh layer of line-string features in SRID 4326. OpenDocument reads the
 * file and treats each child of the root Document as a nested Document. Each child of those goes
 * through AddFeature, which converts the placemark's LineString into a geometry and copies its
 * ExtendedData entries as attributes. When present, the first style's line colour is also stored
 * as four channel attributes. Any exception during loading makes OpenDocument return false, and
 * features added before it stay in the layer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GeoAPI.Geometries;
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Interfaces;
using SharpKml.Base;
using SharpKml.Dom;
using SharpKml.Engine;
using Feature = SharpKml.Dom.Feature;
using Geometry = SharpKml.Dom.Geometry;
using IGeometry = Telviren.SDK.Interfaces.Geometries.IGeometry;
using Placemark = SharpKml.Dom.Placemark;
using Point = SharpKml.Dom.Point;

namespace Telviren.SDK.Data.FileFormat.TelvirenProject
{
    public class TelvirenKmlProject
    {
        #region Fields

        private readonly IGeometryFactory _geomFactory;

        private KmlFile _file;

        private Kml _kml;

        private ILayer _layer;

        #endregion

        #region Constructors

        public TelvirenKmlProject()
        {
            _geomFactory = GeometryFactory.ForSrid(4326);
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Gets the layer.
        /// </summary>
        /// <value>
        ///     The layer.
        /// </value>
        public ILayer Layer
        {
            get { return _layer; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Each link in the chain (first style, its LineStyle, its colour) must exist; if any is
        /// missing, the resulting exception is swallowed and the feature simply gets no COLOR_
        /// attributes, so loading carries on.
        /// </summary>
        public void AddColor(Placemark p, IFeature feature)
        {
            try
            {
                Color32 col = (p.Styles.FirstOrDefault() as Style).Line.Color.Value;
                feature.Attributes.Add("COLOR_A", col.Alpha);
                feature.Attributes.Add("COLOR_R", col.Red);
                feature.Attributes.Add("COLOR_G", col.Green);
                feature.Attributes.Add("COLOR_B", col.Blue);
            }
            catch (Exception)
            {
            }
        }

        public void AddRecording(Document rec)
        {
            foreach (var feat in rec.Features)
                AddFeature(feat);
        }

        public GeoAPI.Geometries.IGeometry Geometry(Placemark placemark)
        {
            var geom = placemark.Geometry as LineString;
            var coords = LineString(geom);
            return _geomFactory.CreateLineString(coords.ToArray());
        }

        /// <summary>
        /// Coordinates are built with X = longitude and Y = latitude; a vertex without altitude
        /// yields a 2D coordinate, so one line may mix 2D and 3D points.
        /// </summary>
        public List<Coordinate> LineString(LineString ls)
        {
            var coords = new List<Coordinate>();

            foreach (Vector item in ls.Coordinates)
            {
                if (item.Altitude != null)
                {
                    coords.Add(new Coordinate(item.Longitude, item.Latitude, item.Altitude.Value));
                }
                else
                {
                    coords.Add(new Coordinate(item.Longitude, item.Latitude));
                }
            }
            return coords;
        }

        public bool OpenDocument(FileInfo f)
        {
            try
            {
                using (var stream = new FileStream(f.FullName, FileMode.Open, FileAccess.Read))
                {
                    _file = KmlFile.Load(stream);
                }

                _kml = _file.Root as Kml;

                // A new layer replaces any earlier one on every call, so features from a
                // previously opened file are not kept.
                _layer = new Layer("Telviren Recording Project");

                var document = _kml.Feature as Document;
                foreach (var feature in document.Features)
                {
                    // Each top-level child is expected to be a Document; any other kind becomes
                    // null, and the ensuing exception makes the method return false.
                    AddRecording(feature as Document);
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        private void AddFeature(Feature feat)
        {
            var placemark = feat as Placemark;
            var geom = (IGeometry)Geometry(placemark);
            var layerFeat = _layer.Features.Add(geom);

            foreach (var data in feat.ExtendedData.Data)
            {
                layerFeat.Attributes.Add(data.Name, data.Value);
            }

            AddColor(placemark, layerFeat);
        }
        #endregion
    }
}
