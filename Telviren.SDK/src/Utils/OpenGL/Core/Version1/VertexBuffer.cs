/*
 * Records vertices between glBegin and glEnd into a list of primitives, then compiles them into
 * one OpenGL display list that Render replays. RestartPrimitive opens a new primitive with the
 * same topology, and each primitive becomes its own GL.Begin/GL.End pair. AddVertex captures the
 * current normal, colour and texture coordinates with each position. Render draws nothing until
 * glEnd has built a list.
 */
using System.Collections.Generic;
using System.Drawing;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace Telviren.SDK.Utils.OpenGL.Core.Version1
{
	internal class VertexBuffer : VertexBufferBase
	{
		public VertexBuffer()
		{
			_points = new List<IList<Point>>();
			_current = new List<Point>();
		}

		public override void Render()
		{
			if (_displayListId != 0)
			{
				GL.CallList(_displayListId);
			}
		}

		public override void glBegin(BeginMode mode)
		{
			// Dispose is used here as a reset that drops recorded points and the old list;
			// clearing _disposed afterwards lets the Dispose(bool) guard run again on the next
			// reset or final disposal.
			Dispose();
			_disposed = false;
			Topology = mode;
			// The just-cleared _current list is re-added as the first primitive.
			_points.Add(_current);
		}

		public override void glEnd()
		{
			if (_displayListId != 0)
			{
				GL.DeleteLists(_displayListId, 1);
			}
			// Each glEnd recompiles from every recorded primitive, replacing any earlier list.
			_displayListId = GL.GenLists(1);

			GL.NewList(_displayListId, ListMode.Compile);
			foreach (IList<Point> points in _points)
			{
				GL.Begin(Topology);
				foreach (Point p in points)
				{
					// Attributes are emitted per vertex only when the base flags say the buffer
					// carries them; the position is always sent.
					if (HasColors)
					{
						GL.Color4(p.r, p.g, p.b, p.a);
					}
					if (HasNormals)
					{
						GL.Normal3(p.nx, p.ny, p.nz);
					}
					if (HasTexCoords)
					{
						GL.TexCoord2(p.s, p.t);
					}
					GL.Vertex3(p.x, p.y, p.z);
				}
				GL.End();
			}
			GL.EndList();
		}

		public override void RestartPrimitive()
		{
			_current = new List<Point>();
			_points.Add(_current);
		}

		public override void AddVertex(Vector3 vec)
		{
			_current.Add(new Point(vec, CurrentNormal, CurrentColor, CurrentTexCoords));
		}

		protected override void Dispose(bool disposing)
		{
			if (_disposed)
			{
				return;
			}

			if (disposing)
			{
				_current.Clear();
				_points.Clear();
				if (_displayListId != 0)
				{
					GL.DeleteLists(_displayListId, 1);
					_displayListId = 0;
				}
			}
			_disposed = true;
		}

		private IList<IList<Point>> _points;
		private IList<Point> _current;
		private int _displayListId;
		private bool _disposed;
	}
}
