/*
 * Writes a PlyFile as ASCII PLY. It writes the fixed opening lines, each element type's header
 * block and end_header, and then every element as one line of values.
 */
using System.IO;


namespace Telviren.SDK.Data.IO.Ply
{
	public static class PlyWriter
	{
		public static void Write(PlyFile pfile, FileInfo ofile)
		{
			PlyWriter.Write(pfile, ofile.FullName);
		}

		public static void Write(PlyFile pfile, string filename)
		{
			using(var writer = new StreamWriter(filename))
			{
				PlyWriter.Write(pfile, writer);
			}
		}

		public static void Write(PlyFile pfile, StreamWriter writer)
		{
			writer.WriteLine("ply");
			writer.WriteLine("format ascii 1.0");

			foreach (var elementType in pfile.ElementTypes)
			{
				// Write(object) uses PlyElementType.ToString, which already ends each line with a
				// newline.
				writer.Write(elementType.Value);
			}

			writer.WriteLine("end_header");


			// The body walks ElementTypes in the same order as the header, so each block of values
			// follows its declaration. A type with no entry in Elements throws here.
			foreach (var element in pfile.ElementTypes)
			{
				// find all elements that belong to this type
				var targetElements = pfile.Elements[element.Value];

				// add all those elements
				foreach (var targetElement in targetElements)
				{
					writer.WriteLine(targetElement);
				}
			}
		}
	}
}
