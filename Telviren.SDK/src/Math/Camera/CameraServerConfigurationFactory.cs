/*
 * Builds camera server configurations whose camera windows each carry a textured vertex mesh, and
 * can rebuild those meshes later from each window's stored properties. The per-camera path spreads
 * windows around the yaw circle and turns a camera whose dictionary value contains "ladybug" into
 * six windows. Each of those windows is meshed through Generate: DeformGrid distorts a uniform
 * grid in [-1, 1] and gives it texture coordinates, MapTo3D places it as a flat patch in 3D, and
 * GenerateQuads cuts it into quads. The equirectangular path builds one 360 by 180 degree window
 * and uses MapToSphere instead, which wraps the grid onto a sphere.
 */
using Telviren.SDK.Data.Types;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Telviren.SDK.Math.Camera
{
	public class CameraServerConfigurationFactory
	{
		/// <summary>
		/// Shared window defaults: 32 by 32 grid points per mesh, and angles and fields of view in
		/// degrees, since the mesh code converts them with π/180.
		/// </summary>
		private const double Config_Radius = 20;
		private const double Config_Distance = 20;
		private const int Config_HorizontalMeshSegments = 32;
		private const int Config_VerticalMeshSegments = 32;
		private const double Config_Yaw = 0;
		private const double Config_Pitch = 0;
		private const double Config_Roll = 0;
		private const double Config_HorizontalFov = 60;
		private const double Config_VerticalFov = 45;

		/// <summary>
		/// K1 and K2 are the radial distortion terms passed to DeformGrid, where zero leaves the
		/// grid undistorted. tX, tY and tZ are added to each vertex after MapTo3D's transform.
		/// </summary>
		private const double Config_K1 = 0;
		private const double Config_K2 = 0;
		private const bool Config_HorizontalFlip = false;
		private const bool Config_VerticalFlip = false;
		private const double Config_tX = 0;
		private const double Config_tY = 0;
		private const double Config_tZ = 0;

		/// <summary>
		/// Shorthand for the named overload, with the name "Default" and Ladybug splitting turned
		/// on.
		/// </summary>
		public static CameraServerConfiguration CreateCameraServerConfiguration(
			IDictionary<int, string> cameras)
		{
			return CreateCameraServerConfiguration("Default", cameras);
		}

		/// <summary>
		/// Builds a single server with one window covering the whole sphere. It uses 64 by 64 grid
		/// points, so 63 × 63 quads or 15876 vertices. With the 360 and 180 degree fields passed
		/// in, MapToSphere turns grid x in [-1, 1] into longitude -180..180 and grid y into
		/// latitude -90..90.
		/// </summary>
		public static CameraServerConfiguration CreateEquirectangularCameraServerConfiguration()
		{
			var input = new CameraServerConfiguration();
			input.Description = "Telviren Camera Server Configuration";
			input.CameraHeight = Convert.ToDecimal(2.7);
			input.GlobalPitch = Convert.ToDecimal(0);
			input.GlobalRoll = Convert.ToDecimal(0);
			input.GlobalYaw = Convert.ToDecimal(0);

			var cameraServer = new CameraServer();
			cameraServer.Address = "";
			cameraServer.Recoder = "stream";
			cameraServer.Type = "";
			var configuration = new CameraWindowConfiguration();
			double yaw = 0;

			var cameraWindow = CameraWindow.CreateSpherical(Config_Radius, Config_Distance, 64, 64, yaw, Config_Pitch, Config_Roll, 360, 180, Config_K1, Config_K2, Config_HorizontalFlip, Config_VerticalFlip);
			// Reads the geometry back from the window's own properties instead of the literals
			// above.
			cameraWindow.Mesh = GenerateEquiRectangular(cameraWindow.SphereRadius, cameraWindow.SphereDistance, cameraWindow.HorizontalMeshSegments, cameraWindow.VerticalMeshSegments, cameraWindow.MeshYaw, cameraWindow.MeshPitch, cameraWindow.MeshRoll, cameraWindow.HorizontalFov, cameraWindow.VerticalFov, cameraWindow.DeformParamater_K1, cameraWindow.DeformParamater_K2, cameraWindow.HorizontalFlip, cameraWindow.VerticalFlip);

			cameraWindow.ID = "stream";
			cameraWindow.StreamIndex = 1;
			cameraWindow.URL = "";
			cameraWindow.MaskValue = 2;
			configuration.CameraWindows.Add(cameraWindow);

			cameraServer.CameraWindowConfiguration = configuration;
			input.AddCameraServer(cameraServer);
			return input;
		}

		public static CameraServerConfiguration CreateCameraServerConfiguration(
			string name,
			IDictionary<int, string> cameras)
		{
			return CreateCameraServerConfiguration(name, cameras, true);
		}

		/// <summary>
		/// Creates one camera server per dictionary entry, with the key as stream index and the
		/// value as recorder name and window ID. Yaw accumulates across all servers in dictionary
		/// enumeration order, so each successive window sits one yawStep further round.
		/// </summary>
		public static CameraServerConfiguration CreateCameraServerConfiguration(
			string name,
			IDictionary<int, string> cameras,
			bool enableLadybugHandling)
		{
			// This is a case-insensitive substring match. When handling is enabled, each matching
			// camera counts as six windows.
			int numLadybug = cameras.Values.Count(x => x.ToLower().Contains("ladybug"));
			int numLadybugMultiplier = enableLadybugHandling ? 6 : 1;
			// The divisor is the total window count, the division is integer, and the result is
			// capped at the 60-degree field of view. Example: four cameras, one of them Ladybug,
			// give 3 + 6 = 9 windows and 360 / 9 = 40 degrees. Two plain cameras give 180, which
			// is capped to 60. Seven windows give 51, not 51.43. An empty dictionary makes the
			// divisor zero and throws DivideByZeroException.
			double yawStep = System.Math.Min(Config_HorizontalFov, 360 / (cameras.Count() - numLadybug + numLadybug * numLadybugMultiplier));
			var input = new CameraServerConfiguration();
			input.Description = "Telviren Camera Server Configuration (name)";
			input.CameraHeight = Convert.ToDecimal(2.7);
			input.GlobalPitch = Convert.ToDecimal(0);
			input.GlobalRoll = Convert.ToDecimal(0);
			input.GlobalYaw = Convert.ToDecimal(0);

			double yaw = 0;
			foreach (KeyValuePair<int, string> kv in cameras)
			{
				var cameraServer = new CameraServer();
				cameraServer.Address = "";
				cameraServer.Recoder = kv.Value;
				cameraServer.Type = "Ladybug";
				var configuration = new CameraWindowConfiguration();

				// This is checked again per entry because the flag reaches CreateCameraWindow even
				// when handling is disabled, and there it still sets the 90-degree mesh roll.
				var isLadybug = kv.Value.ToUpperInvariant().Contains("LADYBUG");
				if (enableLadybugHandling && isLadybug)
				{
					// A Ladybug entry takes the six stream indices key to key + 5. Another key
					// inside that range produces a repeated stream index.
					for (var index = kv.Key; index < kv.Key + 6; index++)
					{
						var window = CreateCameraWindow(yaw, kv.Value, index, isLadybug);
						configuration.CameraWindows.Add(window);
						yaw += yawStep;
					}
				}
				else
				{
					var window = CreateCameraWindow(yaw, kv.Value, kv.Key, isLadybug);
					configuration.CameraWindows.Add(window);
					yaw += yawStep;
				}
			

				cameraServer.CameraWindowConfiguration = configuration;
				input.AddCameraServer(cameraServer);
			}
			return input;
		}

		/// <summary>
		/// Rebuilds each window's mesh in place through the planar Generate pipeline, whichever
		/// path created the window. It uses the stored MeshRoll as is, so the 90-degree Ladybug
		/// roll from CreateCameraWindow comes back only if MeshRoll holds it.
		/// </summary>
		public static void RegenerateCameraServerConfiguration(CameraServerConfiguration input)
		{
			input.CameraServers.ForEach(w =>
			{
				w.CameraWindowConfiguration.CameraWindows.ForEach(c =>
				{
					RegenerateCameraWindow(c);
				});
			});
		}

		/// <summary>
		/// Creates one window at the given yaw. Ladybug windows are meshed with a 90-degree roll
		/// about the view axis, but this method does not change the window's MeshRoll property.
		/// </summary>
		private static CameraWindow CreateCameraWindow(double yaw, string id, int streamIndex, bool isLadyBug)
		{
			var cameraWindow = CameraWindow.CreateSpherical(Config_Radius, Config_Distance, Config_HorizontalMeshSegments, Config_VerticalMeshSegments,
				yaw, Config_Pitch, Config_Roll, Config_HorizontalFov, Config_VerticalFov, Config_K1, Config_K2, Config_HorizontalFlip, Config_VerticalFlip);
			var roll = isLadyBug ? 90 : cameraWindow.MeshRoll;
			cameraWindow.Mesh = Generate(cameraWindow.SphereRadius, cameraWindow.SphereDistance, cameraWindow.HorizontalMeshSegments, cameraWindow.VerticalMeshSegments, cameraWindow.MeshYaw, cameraWindow.MeshPitch, roll, cameraWindow.HorizontalFov, cameraWindow.VerticalFov, cameraWindow.DeformParamater_K1, cameraWindow.DeformParamater_K2, cameraWindow.HorizontalFlip, cameraWindow.VerticalFlip);

			cameraWindow.ID = id;
			cameraWindow.StreamIndex = streamIndex;
			cameraWindow.URL = "";
			return cameraWindow;
		}

		private static void RegenerateCameraWindow(CameraWindow cameraWindow)
		{
			cameraWindow.Mesh = Generate(cameraWindow.SphereRadius, cameraWindow.SphereDistance, cameraWindow.HorizontalMeshSegments, cameraWindow.VerticalMeshSegments, cameraWindow.MeshYaw, cameraWindow.MeshPitch, cameraWindow.MeshRoll, cameraWindow.HorizontalFov, cameraWindow.VerticalFov, cameraWindow.DeformParamater_K1, cameraWindow.DeformParamater_K2, cameraWindow.HorizontalFlip, cameraWindow.VerticalFlip);
		}

		/// <summary>
		/// Shorthand that supplies the zero translation constants.
		/// </summary>
		private static List<Vertex> Generate(
			double sphereRadius, double sphereDistance,
			int horizontal_segments, int vertical_segments,
			double yaw, double pitch, double roll, double horizontal_fov, double vertical_fov,
			double k1, double k2,
			bool horizontalFlip, bool verticalFlip)
		{
			return Generate(sphereRadius, sphereDistance, horizontal_segments, vertical_segments, yaw, pitch, roll, horizontal_fov, vertical_fov, k1, k2, horizontalFlip, verticalFlip, Config_tX, Config_tY, Config_tZ);
		}

		private static List<Vertex> GenerateEquiRectangular(
			double sphereRadius, double sphereDistance,
			int horizontal_segments, int vertical_segments,
			double yaw, double pitch, double roll, double horizontal_fov, double vertical_fov,
			double k1, double k2,
			bool horizontalFlip, bool verticalFlip)
		{
			return GenerateEquiRectangular(sphereRadius, sphereDistance, horizontal_segments, vertical_segments, yaw, pitch, roll, horizontal_fov, vertical_fov, k1, k2, horizontalFlip, verticalFlip, Config_tX, Config_tY, Config_tZ);
		}

		private static List<Vertex> Generate(
			double sphereRadius, double sphereDistance,
			int horizontal_segments, int vertical_segments,
			double yaw, double pitch, double roll, double horizontal_fov, double vertical_fov,
			double k1, double k2,
			bool horizontalFlip, bool verticalFlip,
			double tx, double ty, double tz)
		{
			var grid = CreateUniformGrid(horizontal_segments, vertical_segments);
			var deformed = DeformGrid(grid, k1, k2, horizontalFlip, verticalFlip);
			var mapped = MapTo3D(deformed, sphereRadius, yaw, pitch, roll, horizontal_fov, vertical_fov, tx, ty, tz);
			return GenerateQuads(mapped, horizontal_segments, vertical_segments);
		}

		private static List<Vertex> GenerateEquiRectangular(
			double sphereRadius, double sphereDistance,
			int horizontal_segments, int vertical_segments,
			double yaw, double pitch, double roll, double horizontal_fov, double vertical_fov,
			double k1, double k2,
			bool horizontalFlip, bool verticalFlip,
			double tx, double ty, double tz)
		{
			var grid = CreateFullUniformGrid(horizontal_segments, vertical_segments);
			var deformed = DeformGrid(grid, k1, k2, horizontalFlip, verticalFlip);
			var mapped = MapToSphere(deformed, sphereRadius, yaw, pitch, roll, horizontal_fov, vertical_fov);
			return GenerateQuads(mapped, horizontal_segments, vertical_segments);
		}

		/// <summary>
		/// Places the grid as a flat rectangle facing the origin. OpenTK's Vector4d.Transform
		/// treats the point as a row vector, so the matrices act in multiplication order: scale,
		/// move out to z = radius, roll about Z, yaw about Y, then pitch. Example: a 60-degree
		/// field and radius 20 give tan 30° × 20 ≈ 11.55, so grid x = 1 lands at x ≈ 11.55, z = 20
		/// before rotation. The patch therefore exactly spans the field of view seen from the
		/// origin.
		/// </summary>
		private static List<Vertex> MapTo3D(List<Vertex> grid, double sphereRadius, double yaw, double pitch, double roll,
			double horizontal_fov, double vertical_fov, double tx, double ty, double tz)
		{
			var map = new List<Vertex>();
			var fhfov = 3.14159265358979323846 * horizontal_fov / 180;
			var fvfov = 3.14159265358979323846 * vertical_fov / 180;
			var htan = System.Math.Tan(fhfov / 2);
			var vtan = System.Math.Tan(fvfov / 2);

			//create rotation matrix
			var fr = (3.14159265358979323846 * roll) / 180;
			var fy = (3.14159265358979323846 * yaw) / 180;
			var fp = (3.14159265358979323846 * pitch) / 180;
			// This axis is X after the yaw rotation about Y, so pitch tilts the window about its
			// own horizontal axis rather than the world X axis.
			var axisAngle = new Vector3d(System.Math.Cos(fy), 0, -System.Math.Sin(fy));
			var transform = Matrix4d.Scale(htan * sphereRadius, vtan * sphereRadius, 1);
			transform *= Matrix4d.CreateTranslation(0, 0, sphereRadius);
			transform *= Matrix4d.CreateRotationZ(fr);
			transform *= Matrix4d.CreateRotationY(fy);
			transform *= Matrix4d.CreateFromAxisAngle(axisAngle, fp);
			// Each point is taken with w = 1 so the translation row applies. S and T pass through
			// unchanged, and tx, ty, tz are added after all rotation.
			foreach (var point in grid)
			{
				//Convert vertex to 4D form
				var transformPoint = new Vector4d(point.X, point.Y, point.Z, 1);
				//Multiple point with transformation matrix
				var transformedPoint = Vector4d.Transform(transformPoint, transform);
				//Covert back to vertex and save it
				var transformedVertex = new Vertex((float)(transformedPoint.X + tx), (float)(transformedPoint.Y + ty), (float)(transformedPoint.Z + tz), point.S, point.T);
				map.Add(transformedVertex);
			}
			return map;
		}

		/// <summary>
		/// Grid x times half the horizontal field gives longitude, with 0 at +Z, and grid y times
		/// half the vertical field gives latitude toward +Y. Example: x = 0.5 with a 360-degree
		/// field gives 90° at latitude 0, which is the point (radius, 0, 0).
		/// </summary>
		private static List<Vertex> MapToSphere(List<Vertex> grid, double sphereRadius, double yaw, double pitch, double roll,
			double horizontal_fov, double vertical_fov)
		{
			var map = new List<Vertex>();

			var hFov = horizontal_fov / 2;
			var vFov = vertical_fov / 2;

			foreach (var v in grid)
			{
				var x = hFov * v.X;
				var y = vFov * v.Y;
				var phi = x * 3.14159265358979323846 / 180;
				var theta = y * 3.14159265358979323846 / 180;
				var point = new Vertex();
				point.X = (float)(sphereRadius * System.Math.Sin(phi) * System.Math.Cos(theta));
				point.Y = (float)(sphereRadius * System.Math.Sin(theta));
				point.Z = (float)(sphereRadius * System.Math.Cos(phi) * System.Math.Cos(theta));
				point.S = v.S;
				point.T = v.T;
				map.Add(point);
			}

			// Roll, yaw and pitch are then applied in that order, about the same axes as in
			// MapTo3D. Each uses w = 0, so only the rotation acts.
			var fr = (3.14159265358979323846 * roll) / 180;
			var rollRot = Matrix4d.CreateRotationZ(fr);
			for (int index = 0; index < map.Count; index++)
			{
				var point = map[index];
				var pointForm = new Vector4d(point.X, point.Y, point.Z, 0);
				var transformedPoint = Vector4d.Transform(pointForm, rollRot);
				point.X = (float)transformedPoint.X;
				point.Y = (float)transformedPoint.Y;
				point.Z = (float)transformedPoint.Z;
				map[index] = point;
			}
			var fy = (3.14159265358979323846 * yaw) / 180;
			var yawRot = Matrix4d.CreateRotationY(fy);
			for (int index = 0; index < map.Count; index++)
			{
				var point = map[index];
				var pointForm = new Vector4d(point.X, point.Y, point.Z, 0);
				var transformedPoint = Vector4d.Transform(pointForm, yawRot);
				point.X = (float)transformedPoint.X;
				point.Y = (float)transformedPoint.Y;
				point.Z = (float)transformedPoint.Z;
				map[index] = point;
			}

			var fp = (3.14159265358979323846 * pitch) / 180;
			var axisAngle = new Vector3d(System.Math.Cos(fy), 0, -System.Math.Sin(fy));
			var pitchRot = Matrix4d.CreateFromAxisAngle(axisAngle, fp);
			for (int index = 0; index < map.Count; index++)
			{
				var point = map[index];
				var pointForm = new Vector4d(point.X, point.Y, point.Z, 0);
				var transformedPoint = Vector4d.Transform(pointForm, pitchRot);
				point.X = (float)transformedPoint.X;
				point.Y = (float)transformedPoint.Y;
				point.Z = (float)transformedPoint.Z;
				map[index] = point;
			}
			return map;
		}

		/// <summary>
		/// Scales each point by 1 + k1 r² + k2 r⁴, where r is its distance from the grid centre.
		/// For example, k1 = 0.1 and k2 = 0 move the corner (1, 1), where r² = 2, to (1.2, 1.2).
		/// Texture coordinates come from the undistorted point: S = 1 - (x + 1) / 2 unless
		/// horizontalFlip is set, so x = -1 gives S = 1. T follows y in the same way.
		/// </summary>
		private static List<Vertex> DeformGrid(List<PointF> grid, double k1, double k2, bool horizontalFlip, bool verticalFlip)
		{
			var defromed = new List<Vertex>();			

			foreach (var v in grid)
			{
				double r = System.Math.Sqrt(v.X * v.X + v.Y * v.Y);
				double factor = 1 + k1 * r * r + k2 * r * r * r * r;
				var point = new Vertex();
				point.X = (float)(v.X * factor);
				point.Y = (float)(v.Y * factor);
				point.Z = 0;
				if (horizontalFlip)
				{
					point.S = (float)((v.X + 1d) / 2d);
				}
				else
				{
					point.S = (float)(1d - (v.X + 1d) / 2d);
				}
				if (verticalFlip)
				{
					point.T = (float)((v.Y + 1d) / 2d);
				}
				else
				{
					point.T = (float)(1d - (v.Y + 1d) / 2d);
				}

				defromed.Add(point);
			}
			return defromed;
		}

		/// <summary>
		/// Variant whose factor is 1 + a r⁴ + b r³ + c r² + d r. Texture coordinates are set as in
		/// the first overload.
		/// </summary>
		private static List<Vertex> DeformGrid(List<PointF> grid, double a, double b, double c, double d, bool horizontalFlip, bool verticalFlip)
		{
			var defromed = new List<Vertex>();
			foreach (var v in grid)
			{
				double r2 = (v.X * v.X + v.Y * v.Y);
				double r = System.Math.Sqrt(r2);
				double factor = 1 + a * r2 * r2 + b * r2 * r + c * r2 + d * r;
				var point = new Vertex();
				point.X = (float)(v.X * factor);
				point.Y = (float)(v.Y * factor);
				point.Z = 0;
				if (horizontalFlip)
				{
					point.S = (float)((v.X + 1d) / 2d);
				}
				else
				{
					point.S = (float)(1d - (v.X + 1d) / 2d);
				}
				if (verticalFlip)
				{
					point.T = (float)((v.Y + 1d) / 2d);
				}
				else
				{
					point.T = (float)(1d - (v.Y + 1d) / 2d);
				}

				defromed.Add(point);
			}
			return defromed;
		}


		/// <summary>
		/// Variant with separate factors for x and y, each 1 + k1 r² + k2 r⁴ + k3 r⁶ using that
		/// axis's terms. Texture coordinates are set as in the first overload.
		/// </summary>
		private static List<Vertex> DeformGrid(List<PointF> grid, double cx, double cy, double k1x, double k1y, double k2x, double k2y, double k3x, double k3y, double p1,
			double p2, bool horizontalFlip, bool verticalFlip)
		{
			var defromed = new List<Vertex>();
			foreach (var v in grid)
			{
				double r2 = (v.X * v.X + v.Y * v.Y);
				double factorx = 1 + k1x * r2 + k2x * r2 * r2 + k3x * r2 * r2 * r2;
				double factury = 1 + k1y * r2 + k2y * r2 * r2 + k3y * r2 * r2 * r2;
				var point = new Vertex();
				point.X = (float)(v.X * factorx);
				point.Y = (float)(v.Y * factury);
				point.Z = 0;
				if (horizontalFlip)
				{
					point.S = (float)((v.X + 1d) / 2d);
				}
				else
				{
					point.S = (float)(1d - (v.X + 1d) / 2d);
				}
				if (verticalFlip)
				{
					point.T = (float)((v.Y + 1d) / 2d);
				}
				else
				{
					point.T = (float)(1d - (v.Y + 1d) / 2d);
				}

				defromed.Add(point);
			}
			return defromed;
		}


		/// <summary>
		/// Builds a row-major grid starting at (-1, -1) and evenly spaced to 1 on each axis. The
		/// counts are points, not gaps: 32 gives 31 gaps of 2/31 ≈ 0.0645. A count of 1 divides by
		/// zero in float and gives non-finite coordinates, so each count needs to be at least 2.
		/// </summary>
		private static List<PointF> CreateUniformGrid(int horizontal_segments, int vertical_segments)
		{
			var grid = new List<PointF>();
			var xStep = 2f / (horizontal_segments - 1f);
			var yStep = 2f / (vertical_segments - 1f);
			for (int row = 0; row < vertical_segments; row++)
			{
				for (int col = 0; col < horizontal_segments; col++)
				{
					grid.Add(new PointF(-1 + xStep * col, -1 + yStep * row));
				}
			}
			return grid;
		}

		/// <summary>
		/// Builds the same grid as CreateUniformGrid; here the int count minus one is converted to
		/// float for the division.
		/// </summary>
		private static List<PointF> CreateFullUniformGrid(int horizontal_segments, int vertical_segments)
		{
			var grid = new List<PointF>();
			float xStep = 2.0f / (horizontal_segments - 1);
			float yStep = 2.0f / (vertical_segments - 1);
			for (int row = 0; row < vertical_segments; row++)
			{
				for (int col = 0; col < horizontal_segments; col++)
				{
					grid.Add(new PointF(-1 + xStep * col, -1 + yStep * row));
				}
			}
			return grid;
		}

		/// <summary>
		/// Emits four unshared vertices per cell, in the order (row, col), (row, col + 1), (row +
		/// 1, col + 1), (row + 1, col). A 32 by 32 grid gives 31 × 31 cells, or 3844 vertices.
		/// </summary>
		private static List<Vertex> GenerateQuads(List<Vertex> grid, int horizontal_segments, int vertical_segments)
		{
			var quads = new List<Vertex>();
			for (int row = 0; row < vertical_segments - 1; row++)
			{
				for (int col = 0; col < horizontal_segments - 1; col++)
				{
					var v1 = GetRowColumnVertex(grid, row, col, horizontal_segments);
					var v2 = GetRowColumnVertex(grid, row, col + 1, horizontal_segments);
					var v3 = GetRowColumnVertex(grid, row + 1, col + 1, horizontal_segments);
					var v4 = GetRowColumnVertex(grid, row + 1, col, horizontal_segments);
					quads.Add(v1);
					quads.Add(v2);
					quads.Add(v3);
					quads.Add(v4);
				}
			}
			return quads;
		}

		/// <summary>
		/// The index r × cols + c matches the row-major order of the grid builders.
		/// </summary>
		private static Vertex GetRowColumnVertex(List<Vertex> points, int r, int c, int cols)
		{
			return points[r * cols + c];
		}
	}

}
