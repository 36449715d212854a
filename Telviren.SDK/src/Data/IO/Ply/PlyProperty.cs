/*
 * Describes one PLY property: its name, its type name, list details and its position in the
 * element's value array.
 */
using System;


namespace Telviren.SDK.Data.IO.Ply
{
	public class PlyProperty
	{
		public string Name { get; set; }

		public string TypeName { get; set; }

		public bool IsList { get; set; }

		public string ListCountTypeName { get; set; }

		public int Index { get; set; }
	}
}
