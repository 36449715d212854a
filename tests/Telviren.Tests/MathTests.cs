using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using OpenTK;
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Data.Entities.Inserters.Features;
using Telviren.SDK.Data.FileFormat.GPSInterpolation;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Data.Types.Trees.QuadTree;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Messages.Coordinates;
using Telviren.SDK.Math.Camera;
using Telviren.SDK.Math.Gis;
using Telviren.SDK.Math.Graph.PointReduction;
using Telviren.SDK.Math.Interpolation;
using Telviren.SDK.Math.LinearAlgebra.PolyFit;
using Telviren.SDK.Messages.Coordinates;
using Telviren.SDK.Utils.OpenGL;
using Xunit;

namespace Telviren.Tests
{
    public class MathTests
    {
        [Fact]
        public void DistanceAndAzimuthBetweenKnownPointsAndBackToTheLocation()
        {
            // One degree of a meridian on the 6371 km sphere, heading due north.
            Assert.Equal(111194.93, CalculationsDistance.Distance(52, 5, 53, 5), 2);
            Assert.Equal(0, CalculationsAzimuth.Azimuth(52, 5, 53, 5), 9);
            // Along the equator to the east, and back to the west (270, not -90).
            Assert.Equal(Math.PI / 2, CalculationsAzimuth.Azimuth(0, 0, 0, 1), 9);
            Assert.Equal(270, Calculations.GetAzimuth(new Vector2d(1, 0), new Vector2d(0, 0)), 9);

            // The orthonormalization window stores a corner as distance and bearing and places it
            // again from them: it must land where it was.
            var me = new Vector2d(4.8835, 52.3745);
            var corner = new Vector2d(4.8851, 52.3752);
            var back = Calculations.GetLocation(me, Calculations.GetAzimuth(me, corner), Calculations.GetDistance(me, corner));
            Assert.Equal(corner.X, back.X, 9);
            Assert.Equal(corner.Y, back.Y, 9);
        }

        [Fact]
        public void AnRdFeatureIsInsertedInEtrs89LongitudeLatitude()
        {
            var layer = new Layer("rd");
            var inserter = layer.ProjectionInserter(4326);

            var origin = inserter.Add("POINT (155000 463000 2)", 28992).Geometry.Coordinates.Single();
            var westertoren = inserter.Add("POINT (120700.723 487525.501)", 28992).Geometry.Coordinates.Single();

            // Amersfoort, the origin of RD; the height is kept.
            Assert.Equal(5.38720621, origin.X, 8);
            Assert.Equal(52.15517440, origin.Y, 8);
            Assert.Equal(2, origin.Z);
            // The Westertoren in Amsterdam (52.37453253 N, 4.88352559 E), to about a meter.
            Assert.Equal(4.88353, westertoren.X, 5);
            Assert.Equal(52.37453, westertoren.Y, 5);
            Assert.Equal(0, westertoren.Z);
        }

        [Fact]
        public void GeographicToEnuAndTheLocalModelBackAgain()
        {
            double e = 0, n = 0, u = 0;
            Transform.geographic2enu(52, 5, 10, 52, 5, 25, 6378137.0, 298.257222101, ref e, ref n, ref u);
            Assert.Equal(new[] { 0, 0, 15.0 }, new[] { e, n, u }.Select(x => Math.Round(x, 6)));

            // 0.001 degree east on the 52nd parallel: N cos(phi) times the angle; the earth curves
            // away below the tangent plane.
            Transform.geographic2enu(52, 5, 0, 52, 5.001, 0, 6378137.0, 298.257222101, ref e, ref n, ref u);
            Assert.InRange(e, 68.67, 68.69);
            Assert.True(u < 0 && u > -0.001);

            // OpenGL takes east as -X, up as Y and north as Z.
            var gl = OpenGLUtils.LonLatAltToGL(new Vector3d(5, 52.001, 0), new Vector3d(5, 52, 0));
            Assert.Equal(0, gl.X, 6);
            Assert.InRange(gl.Z, 111.25, 111.28);

            // xyz2geo: a local offset of 1 km north and 3 m up goes back to a position 1 km away.
            var model = new TransformModel(new GeneralMatrix(new[] { 52.0, 5, 40 }, 1));
            var geo = model.ReProject(new GeneralMatrix(new[] { 0, 1000.0, 3 }, 1));
            // 1000 m over the meridian radius of curvature (6375 km) is 0.008987 degrees.
            Assert.Equal(52.008987, geo.GetElement(0, 0), 6);
            Assert.Equal(5, geo.GetElement(0, 1), 9);
            Assert.InRange(geo.GetElement(0, 2), 43.0, 43.1);
            var local = model.Project(geo);
            Assert.Equal(new[] { 0, 1000.0, 3 }, local.A[0].Select(x => Math.Round(x, 6)));
        }

        [Fact]
        public void RotationInverseAndTheSplineBasisFollowTheColumnPacking()
        {
            var r = GeneralMatrix.Rotation(0.3, -0.2, 1.1);
            var identity = r * r.Inverse();
            for (int i = 0; i != 3; i++)
                for (int j = 0; j != 3; j++)
                {
                    Assert.Equal(i == j ? 1 : 0, identity.GetElement(i, j), 12);
                    Assert.Equal(r.GetElement(j, i), r.Inverse().GetElement(i, j), 12);
                }

            // The grid turns its direction by a quarter about Z into the perpendicular.
            var turned = new GeneralMatrix(new double[] { 1, 0, 0 }, 1) * GeneralMatrix.Rotation(0, 0, -Math.PI / 2);
            Assert.Equal(new[] { 0, 1.0, 0 }, turned.A[0].Select(x => Math.Round(x, 12)));

            // Values are packed by columns: the spline runs from its second to its third control
            // point, halfway between them at t = 0.5 on a straight line.
            var p = new GeneralMatrix(new double[] { 0, 1, 2, 3, 0, 10, 20, 30 }, 4);
            Assert.Equal(new[] { 1, 10.0 }, CatmullRomSpline.Interpolate(0, p).A[0]);
            Assert.Equal(new[] { 2, 20.0 }, CatmullRomSpline.Interpolate(1, p).A[0]);
            Assert.Equal(new[] { 1.5, 15 }, CatmullRomSpline.Interpolate(0.5, p).A[0]);
            Assert.Throws<ArgumentException>(() => CatmullRomSpline.Interpolate(0.5, p.Transpose()));
        }

        [Fact]
        public void APolynomialFitGivesTheClockCorrection()
        {
            // Reference = 10 + 2 * device, as the hardware clock matching fits it.
            var device = new GeneralMatrix(new double[] { 1, 2, 3, 5, 8 }, 1);
            var reference = new GeneralMatrix(device.A[0].Select(x => 10 + 2 * x).ToArray(), 1);
            var linear = PolynominalRegression.Solve(device.Transpose(), reference.Transpose(), 1);
            Assert.Equal(10, linear.A[0][0], 9);
            Assert.Equal(2, linear.A[0][1], 9);

            // More points than coefficients: the least-squares line through (0,0), (1,1), (2,1), (3,2).
            var fit = PolynominalRegression.Solve(new GeneralMatrix(new double[] { 0, 1, 2, 3 }, 4), new GeneralMatrix(new double[] { 0, 1, 1, 2 }, 4), 1);
            Assert.Equal(0.1, fit.A[0][0], 9);
            Assert.Equal(0.6, fit.A[0][1], 9);
        }

        private class Spot : IQuadObject
        {
            public Spot(double x, double y)
            {
                Bounds = new Rect(x, y, 0.1, 0.1);
            }

            public Rect Bounds { get; private set; }

            public event EventHandler BoundsChanged;

            public void MoveTo(double x, double y)
            {
                Bounds = new Rect(x, y, 0.1, 0.1);
                BoundsChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        [Fact]
        public void TheQuadTreeGrowsAroundItsObjectsAndSplitsDownToTheLeafSize()
        {
            var tree = new QuadTree<Spot>(new Size(1, 1), 1);
            var spots = new[] { new Spot(0, 0), new Spot(0.6, 0.2), new Spot(3.5, 0.5), new Spot(-1.5, 2.5) };
            foreach (var s in spots)
                tree.Insert(s);

            Assert.Equal(new Rect(-4, 0, 8, 8), tree.Root.Bounds);
            var leaves = tree.GetAllNodes().Where(x => !x.HasChildNodes()).ToList();
            // Each object is in exactly one leaf, the one holding its corner; two spots in the
            // same unit cell share it, as a leaf cannot be smaller.
            Assert.Equal(spots.Length, leaves.Sum(l => tree.GetChildObjects(l).Count()));
            var shared = leaves.Single(l => tree.GetChildObjects(l).Count() == 2);
            Assert.Equal(new Rect(0, 0, 1, 1), shared.Bounds);
            Assert.Equal(spots.Take(2), tree.GetChildObjects(shared));
            Assert.All(leaves, l => Assert.True(tree.GetChildObjects(l).Count() <= 1 || l.Bounds.Width == 1));
            Assert.Equal(spots.Length, tree.GetChildObjects(tree.Root).Count());

            spots[1].MoveTo(3.2, 0.9);
            Assert.Equal(new[] { spots[0] }, tree.GetChildObjects(shared));
            var moved = tree.GetAllNodes().First(l => !l.HasChildNodes() && tree.GetChildObjects(l).Contains(spots[1]));
            Assert.Equal(new Rect(3, 0, 1, 1), moved.Bounds);
        }

        private class Heights : IFramesDatasetMatrixView
        {
            public readonly double[] Values;

            public Heights(params double[] values)
            {
                Values = values;
            }

            public int Count => Values.Length;

            public GeneralMatrix View(int index) => new GeneralMatrix(new[] { Values[index] }, 1);

            public void Update(int index, GeneralMatrix matrix)
            {
                for (int i = 0; i != matrix.RowDimension; i++)
                    Values[index + i] = matrix.GetElement(i, 0);
            }

            public bool Valid(int index) => !double.IsNaN(Values[index]);
        }

        [Fact]
        public void LinearInterpolationFillsGapsOnStraightLinesAndTheEndsFlat()
        {
            var view = new Heights(double.NaN, 2, double.NaN, double.NaN, double.NaN, 6, 7, double.NaN);
            LinearInterpolater.Interpolate(view);
            Assert.Equal(new double[] { 2, 2, 3, 4, 5, 6, 7, 7 }, view.Values);

            var empty = new Heights(double.NaN, double.NaN);
            LinearInterpolater.Interpolate(empty);
            Assert.All(empty.Values, v => Assert.True(double.IsNaN(v)));
        }

        [Fact]
        public void PointReductionOfALongPathKeepsItsLastPoint()
        {
            // 600 points on a meridian: three partitions of at most 250, each kept by its ends.
            var path = Enumerable.Range(0, 600)
                .Select(i => (IGeographicCoordinate)new GeographicCoordinate(false) { Latitude = 52 + i * 1e-4, Longitude = 5 })
                .ToList();

            var reduced = RamerDouglasPeuker.Reduce(path).ToList();

            Assert.Same(path.Last(), reduced.Last());
        }

        [Fact]
        public void ACameraWindowsIntrinsicMatrixKeepsItsRowsInTheHsf()
        {
            var config = CameraServerConfigurationFactory.CreateCameraServerConfiguration(new Dictionary<int, string> { { 1, "a" } });
            var window = config.CameraServers[0].CameraWindowConfiguration.CameraWindows[0];
            window.IntrinsicMatrix = new GeneralMatrix(new double[] { 800, 0, 0, 0, 800, 0, 320, 240, 1 }, 3);

            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            CameraServerConfiguration.Save(config, dir, "setup.hsf");
            var file = Directory.GetFiles(dir).Single();
            var text = File.ReadAllText(file);
            var back = CameraServerConfiguration.CreateFromFile(file).CameraServers[0].CameraWindowConfiguration.CameraWindows[0];
            Directory.Delete(dir, true);

            Assert.Contains("<Array>", text);
            Assert.DoesNotContain("<A>", text);
            Assert.Equal(new[] { 800, 0, 320.0 }, back.IntrinsicMatrix.A[0]);
            Assert.Equal(new[] { 0, 0, 1.0 }, back.IntrinsicMatrix.A[2]);
        }
    }
}
