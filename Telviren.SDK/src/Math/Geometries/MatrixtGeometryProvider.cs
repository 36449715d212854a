/*
 * Builds GeneralMatrix point sets for simple planar shapes: the four corners of a rectangle, the
 * points of a circular arc, and the endpoint pairs of a square grid of lines. Each method reads x,
 * y and z of its input from row 0, columns 0 to 2.
 */
using Telviren.SDK.Data.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telviren.SDK.Math.Geometries
{
	public static class MatrixtGeometryProvider
	{
		/// <summary>
		/// Width and height are half-extents around the centre, and all corners share the centre's
		/// z. The corners run (-, -), (-, +), (+, +), (+, -).
		/// </summary>
		public static GeneralMatrix Tile(GeneralMatrix center, double width, double height)
		{
			double x = center.GetElement(0, 0);
			double y = center.GetElement(0, 1);
			double z = center.GetElement(0, 2);
			double[] dData = new double[12]
			{
				x - width, y - height, z,
				x - width, y + height, z,
				x + width, y + height, z,
				x + width, y - height, z
			};
			return new GeneralMatrix(dData, 3).Transpose();
		}

		/// <summary>
		/// Angles are in degrees, interpolated from alpha to omega over segments + 1 points. For
		/// example, alpha 0, omega 90 and segments 2 give 0, 45 and 90. Setting flag puts the
		/// centre first. Zero segments divides 0 by 0 and gives NaN angles.
		/// </summary>
		public static GeneralMatrix Arc(GeneralMatrix center, double radius, double alpha, double omega, int segments, bool flag)
		{
			double x = center.GetElement(0, 0);
			double y = center.GetElement(0, 1);
			double z = center.GetElement(0, 2);
			List<double> source = new List<double>();
			if (flag)
				source.AddRange(new double[3] { x, y, z });
			int pointCount = segments + 1;
			for (int index = 0; index != pointCount; ++index)
			{
				double angle = alpha - (alpha - omega) * index / (pointCount - 1);
				double px = x + radius * System.Math.Cos(angle * System.Math.PI / 180.0);
				double py = y + radius * System.Math.Sin(angle * System.Math.PI / 180.0);
				source.AddRange(new double[3] { px, py, z });
			}
			return new GeneralMatrix(source.ToArray<double>(), 3).Transpose();
		}

		/// <summary>
		/// Both lengths are padded up to multiples of side: l1 = 10 with side 3 becomes 12, giving
		/// 4 cells and 5 lines. The input point sets only the direction, from its normalised x-y
		/// part. Lines along that direction run from +l1/2 to -(length1 - l1/2), here +5 to -7, and
		/// step sideways by side. Cross lines run length2 along the turned direction. Rows come in
		/// pairs, each pair holding one line's two ends.
		/// </summary>
		public static GeneralMatrix Grid(GeneralMatrix point, double l1, double l2, double side)
		{
			GeneralMatrix rotation = GeneralMatrix.Rotation(0.0, 0.0, -System.Math.PI / 2);
			double padding1 = l1 % side == 0.0 ? 0.0 : side - l1 % side;
			double length1 = l1 + padding1;
			double padding2 = l2 % side == 0.0 ? 0.0 : side - l2 % side;
			double length2 = l2 + padding2;
			int cells1 = (int)(length1 / side);
			int cells2 = (int)(length2 / side);
			GeneralMatrix origin = (GeneralMatrix)point.Clone();
			GeneralMatrix start = (GeneralMatrix)origin.Clone();
			GeneralMatrix opposite = (GeneralMatrix)origin.Clone();
			start.SetElement(0, 2, 0.0);
			opposite.SetElement(0, 2, 0.0);
			opposite.SetElement(0, 0, opposite.GetElement(0, 0) * -1.0);
			opposite.SetElement(0, 1, opposite.GetElement(0, 1) * -1.0);
			GeneralMatrix direction = Transformations.Normalize(start);
			GeneralMatrix oppositeDirection = Transformations.Normalize(opposite);
			int lines1 = cells1 + 1;
			int lines2 = cells2 + 1;
			GeneralMatrix result = new GeneralMatrix((lines1 + lines2) * 2, 3);
			int row = 0;
			GeneralMatrix perpendicular = direction * rotation;
			double halfLength = l1 / 2.0;
			double extent = length1 - halfLength;
			GeneralMatrix farOffset = oppositeDirection.Multiply(extent);
			for (int line = 0; line != lines2; ++line)
			{
				GeneralMatrix step = perpendicular.Multiply(line * side);
				result.SetMatrix(row, row, 0, 2, direction.Multiply(halfLength) + step);
				++row;
				result.SetMatrix(row, row, 0, 2, farOffset + step);
				++row;
			}
			GeneralMatrix crossOffset = perpendicular.Multiply(length2);
			for (int line = 0; line != lines1; ++line)
			{
				GeneralMatrix step = direction.Multiply(halfLength - line * side);
				result.SetMatrix(row, row, 0, 2, step);
				++row;
				result.SetMatrix(row, row, 0, 2, step + crossOffset);
				++row;
			}
			return result;
		}
	}
}
