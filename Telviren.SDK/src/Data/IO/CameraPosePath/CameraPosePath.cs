/*
 * Keeps one point feature per frame index in a layer, each carrying roll, pitch, yaw, fov and
 * keyframe attributes, and fills the frames between key frames by linear interpolation of those
 * values. Frames can be seeded blank by count, seeded from a FrameList whose positions are then
 * reused for later additions, or read back from a KML file's placemarks and ExtendedData. Adding
 * at an index replaces whatever feature already holds it. Interpolate first discards every non-key
 * frame, makes sure the first and last frames exist as key frames, then regenerates each gap
 * between neighbouring key frames. Attribute values must stay stored as float, int and bool,
 * because readers unbox them with direct casts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GeoAPI.Geometries;
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Math.Interpolation;
using SharpKml.Dom;
using SharpKml.Engine;
using IGeometry = GeoAPI.Geometries.IGeometry;
using Point = SharpKml.Dom.Point;

namespace Telviren.SDK.Data.IO.CameraPosePath
{
    public class CameraPosePath
    {
        #region Fields

        private readonly IGeometryFactory _geomFactory;

        /// <summary>
        /// Number of frames in the path; CheckStartEnd uses _count - 1 as the last frame index.
        /// </summary>
        private int _count;

        private KmlFile _file;

        private FrameList _frameList;

        private Kml _kml;

        private ILayer _layer;

        private static float DEFAULT_FOV = 90f;

        public static string FILENAME_KML = "CameraPosePath.kml";

        private object _lock = new object();

        #endregion

        #region Constructors

        public CameraPosePath()
        {
            _geomFactory = GeometryFactory.ForSrid(4326);
            _layer = new Layer("Camera Pose Path");
        }

        public CameraPosePath(int size) : this()
        {
            ReBuild(size);
        }

        public CameraPosePath(FrameList frames) : this()
        {
            ReBuild(frames);
        }

        public CameraPosePath(FileInfo file) : this()
        {
            OpenDocument(file);
            // _count is taken from whatever features were loaded, even when OpenDocument returned
            // false part-way through.
            _count = _layer.Features.Count;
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

        public static T GetAtt<T>(IFeature f, string att)
        {
            // This is a direct unboxing cast, so T must match the stored type exactly: roll is
            // stored as float, so GetAtt<double>(f, "roll") throws InvalidCastException.
            return (T) f.Attributes[att].Value;
        }

        /// <summary>
        /// Adds a CPP feature
        /// </summary>
        public void Add(int index, float roll, float pitch, float yaw, float fov, bool keyframe)
        {
            // Position comes from the frame list only when one was supplied by ReBuild(FrameList)
            // and the index falls inside it; otherwise the point sits at 0,0,0.
            if (_frameList != null && index >= 0 && index < _frameList.Count)
            {
                Add(index, roll, pitch, yaw, fov,
                    _frameList[index].Latitude,
                    _frameList[index].Longitude,
                    _frameList[index].Altitude, keyframe);
            }
            else
            {
                Add(index, roll, pitch, yaw, fov, 0, 0, 0, keyframe);
            }
        }

        public void Add(int index, float roll, float pitch, float yaw, float fov,
            double lat, double lon, double alt, bool keyframe)
        {
            AddInternal(index, roll, pitch, yaw, fov, lat, lon, alt, keyframe);
        }

        public void Add(IFeature feature,
            int index, float roll, float pitch, float yaw, float fov,
            double lat, double lon, double alt, bool keyframe)
        {

            //compensate for half angle
            roll = (roll > 180f ? roll - 360f : roll);
            // Same wrap as roll: a single 360 is subtracted from values above 180, so 270 becomes
            // -90 and 540 becomes 180, while values at or below 180, negatives included, are kept.
            pitch = (pitch > 180f ? pitch - 360f : pitch);
            yaw = (yaw > 180f ? yaw - 360f : yaw);

            // Clearing first means the feature ends up with exactly these six attributes, whatever
            // it held before.
            feature.Attributes.Clear();

            lock (_lock)
            {
                feature.Attributes.Add("index", index);
                feature.Attributes.Add("roll", roll);
                feature.Attributes.Add("pitch", pitch);
                feature.Attributes.Add("yaw", yaw);
                feature.Attributes.Add("fov", fov);
                feature.Attributes.Add("keyframe", keyframe);
            }
        }

        public void Clear()
        {
            lock (_lock)
            {
                _layer.Features.Clear();
            }
        }


        public IGeometry Geometry(Placemark placemark)
        {
            var geom = placemark.Geometry as Point;
            var coord = geom.Coordinate;
            return _geomFactory.CreatePoint(new Coordinate(coord.Longitude, coord.Latitude, coord.Altitude.Value));
        }

        /// <summary>
        /// Gets the feature at specified index by iterating over features and using "index" attribute
        /// </summary>
        public IFeature Get(int index)
        {
            try
            {
                // Index yields -1 for a feature lacking a readable int index, so such features
                // never match a non-negative index; with several matches, only the first in layer
                // order is returned.
                return _layer.Features
                    .Where(x => Index(x) == index)
                    .FirstOrDefault();
            }
            catch (Exception)
            {
                return null;
            }
        }

        private int Index(IFeature x)
        {
            try
            {
                return (int) x.Attributes["index"].Value;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            return -1;
        }

        private List<int> Indices()
        {
            var indices = new List<int>();

            lock (_lock)
            {
                foreach (var feature in _layer.Features)
                {
                    indices.Add(Index(feature));
                }
            }

            // Sorted ascending so that Interpolate pairs neighbouring key frames; duplicate
            // indices are kept.
            return indices
                .OrderBy(x => x)
                .ToList();
        }

        public void Interpolate()
        {
            // Order matters: non-key frames go first so only key frames remain as anchors.
            // CheckStartEnd then pins frames 0 and _count - 1 as key frames so the gaps cover the
            // whole path, which also guarantees at least one index and keeps the loop bound below
            // from going negative.
            ClearNonKeyFrames();
            CheckStartEnd();

            var indices = Indices();

            // Each consecutive pair of sorted key frames is interpolated; key frames 0, 4 and 9
            // give the pairs (0,4) and (4,9).
            for (var i = 0; i != indices.Count-1; i++)
            {
                var lhs = Get(indices[i]);
                var rhs = Get(indices[i+1]);

                Interpolate(lhs, rhs);
            }
        }

        public bool IsKeyFrame(int index)
        {
            var feature = Get(index);
            return IsKeyFrame(feature);
        }

        public bool IsKeyFrame(IFeature x)
        {
            try
            {
                // A missing or non-bool keyframe attribute is logged and treated as false, so
                // ClearNonKeyFrames removes such features.
                return (bool) x.Attributes["keyframe"].Value;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            return false;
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

                var document = _kml.Feature as Document;

                foreach(var feature in document.Features)
                {
                    // Every top-level feature is treated as a Placemark with a Point that holds an
                    // altitude; anything else throws inside Geometry and the method returns false,
                    // keeping the features loaded so far.
                    var placemark = (feature as Placemark);

                    IGeometry geom = Geometry(placemark);
                    var layerFeat = _layer.Features.Add((Telviren.SDK.Interfaces.Geometries.IGeometry)geom);

                    foreach (var data in feature.ExtendedData.Data)
                    {
                        // Values are parsed to the exact types that Add stores (float angles and
                        // fov, int index, bool keyframe) so that GetAtt and Index can unbox them;
                        // unrecognised names are ignored.
                        switch (data.Name)
                        {
                            case "roll":
                            case "pitch":
                            case "yaw":
                            case "fov":
                                layerFeat.Attributes.Add(data.Name, float.Parse(data.Value, CultureInfo.InvariantCulture));
                                break;

                            case "index":
                                layerFeat.Attributes.Add(data.Name, int.Parse(data.Value, CultureInfo.InvariantCulture));
                                break;

                            case "keyframe":
                                layerFeat.Attributes.Add(data.Name, bool.Parse(data.Value));
                                break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        ///     Erase and rebuild
        /// </summary>
        /// <param name="size"></param>
        public void ReBuild(int size)
        {
            Clear();

            // All frames start as non-key frames with zero angles at 0,0,0, so a later Interpolate
            // clears them all and rebuilds from the start and end key frames it creates;
            // _frameList is left as it was.
            for (var i = 0; i != size; i++)
                Add(i, 0, 0, 0, DEFAULT_FOV, 0, 0, 0, false);

            _count = size;
        }

        /// <summary>
        ///     Erase and rebuild
        /// </summary>
        /// <param name="frames">
        ///     Framelist
        /// </param>
        public void ReBuild(FrameList frames)
        {
            Clear();
            // Stored so that later Add calls by index, interpolated frames included, take their
            // position from the matching frame.
            _frameList = frames;

            var i = 0;
            // Indices are assigned in enumeration order starting from 0.
            foreach (IFrame item in frames.Cast<IFrame>())
            {
                Add(i, 0, 0, 0, DEFAULT_FOV,
                    item.Latitude,
                    item.Longitude,
                    item.Altitude,
                    false);

                i++;
            }

            _count = frames.Count;
        }

        public void Remove(int frameIndex)
        {
            lock (_lock)
            {
                // Only the first feature carrying that index is removed; an unknown index does
                // nothing.
                var feature = Get(frameIndex);

                if (feature != null)
                    _layer.Features.Remove(feature);
            }
        }

        public void Remove(IFeature feature)
        {
            lock (_lock)
            {
                if (feature != null)
                    _layer.Features.Remove(feature);
            }
        }

        private void Add(int index, GeneralMatrix I)
        {
            // Rows 0 to 3 follow the layout built by Matrix; the result is a non-key frame, so the
            // next Interpolate discards and regenerates it.
            Add(index, (float) I.GetElement(0, 0), //roll
                (float) I.GetElement(1, 0), //pitch
                (float) I.GetElement(2, 0), //yaw
                (float) I.GetElement(3, 0), //fov
                false);
        }

        private void AddInternal(int index, float roll, float pitch, float yaw, float fov, 
            double lat, double lon, double alt, bool keyframe)
        {
            // Removing any existing feature at this index first keeps each index held by a single
            // feature, so re-adding a frame replaces it.
            var feature = Get(index);

            if (feature != null)
            {
                _layer.Features.Remove(feature);
            }

            // Point coordinates take X = longitude, Y = latitude and Z = altitude, matching how
            // Geometry reads them back from KML.
            var geom = (Telviren.SDK.Interfaces.Geometries.IGeometry)_geomFactory.CreatePoint(new Coordinate(lon, lat, alt));
            feature = _layer.Features.Add(geom);

            Add(feature, index, roll, pitch, yaw, fov, lat, lon, alt, keyframe);
        }


        private void CheckStartEnd()
        {
            var start = Get(0);
            // A missing start is added as a key frame with zero angles and the default field of
            // view, positioned from the frame list if one is set.
            if (start == null)
                Add(0, 0, 0, 0, DEFAULT_FOV, true);

            var end = Get(_count - 1);

            if (end == null)
                Add(_count - 1, 0, 0, 0, DEFAULT_FOV, true);
        }

        private void ClearNonKeyFrames()
        {
            lock (_lock)
            {
                var featuresToRemove = _layer.Features.Where(x => !IsKeyFrame(x)).ToList();

                foreach (var feature in featuresToRemove)
                {
                    _layer.Features.Remove(feature);
                }
            }
        }

        private float GetAtt(IFeature f, string att)
        {
            return (float) f.Attributes[att].Value;
        }

        /// <summary>
        ///     Interpolates between lhs and rhs (NOT inclusive) using the left most index values from CPP
        /// </summary>
        private void Interpolate(IFeature lhs, IFeature rhs)
        {
            //Find the range we want to interpolate over
            var idxLeft = Index(lhs);
            var idxRight = Index(rhs);

            // count includes both ends: key frames at 4 and 7 give 4, leaving count - 2 = 2 frames
            // to fill.
            var count = (idxRight - idxLeft) + 1;

            //Range must be bigger than 2, i.e. there is an index to interpolate (2 meaning no index in between)
            if (count > 2)
            {
                var L = Matrix(lhs);
                var R = Matrix(rhs);

                // Interpolation runs from L toward the unwrapped R, so angles cross the ±180 seam
                // the short way instead of sweeping nearly a full turn.
                var P = ShortestPath(L, R);

                // The indexer is incremented before use, so values run from idxLeft+1 through
                // idxRight-1.
                var indexer = Index(lhs);

                // Produces one step strictly between 0 and 1 per frame in between, e.g. 1/3 and 2/3
                // for key frames at 4 and 7, each paired with the next frame index.
                foreach (double th in Linear.Interpolate(count - 2, 0, 1))
                {
                    //Increment indexer in terms of global frame index
                    indexer++;

                    //Only interpolate indices between the range specified
                    if (indexer != idxLeft && indexer != idxRight)
                    {
                        //Interpolate 
                        var I = Linear.Interpolate(L, P, th);

                        //Add new interpolated attributes and index, lat, lon...
                        Add(indexer, I);
                    }
                }
            }
        }

        /// <summary>
        ///     Populate matrix from CPP features
        /// </summary>
        private GeneralMatrix Matrix(IFeature f)
        {
            // A 4x1 column in the row order roll, pitch, yaw, fov; the private GetAtt cast
            // requires these attributes to be stored as float.
            var R = new GeneralMatrix(4, 1);
            R.SetElement(0, 0, GetAtt(f, "roll"));
            R.SetElement(1, 0, GetAtt(f, "pitch"));
            R.SetElement(2, 0, GetAtt(f, "yaw"));
            R.SetElement(3, 0, GetAtt(f, "fov"));
            return R;
        }

        /// <summary>
        ///     Evaluate the shortest path from L to R under mod 360
        /// </summary>
        private GeneralMatrix ShortestPath(GeneralMatrix L, GeneralMatrix R)
        {
            // Rows where L and R differ by more than 180 get R shifted by a full turn toward L.
            // For example, L = 170 and R = -170 give a diff of 340; since L > 0, R becomes 190, so
            // the path runs from 170 to 190 through 180 rather than back through 0. The fov row
            // gets the same treatment.
            var diff = L - R;
            var r = new GeneralMatrix(R.A);

            for (var i = 0; i != r.RowDimension; i++)
            {
                for (var j = 0; j != r.ColumnDimension; j++)
                {
                    if (System.Math.Abs(diff.GetElement(i, j)) > 180)
                    {
                        if (L.GetElement(i, j) > 0)
                        {
                            r.SetElement(i, j, R.GetElement(i, j) + 360);
                        }
                        else
                        {
                            r.SetElement(i, j, R.GetElement(i, j) - 360);
                        }
                    }
                }
            }
            return r;
        }
        #endregion
    }
}
