/*
 * Holds a parsed PLY document: its format, its element types keyed by name, and each type's
 * instances keyed by the type object. Element lookups need the same PlyElementType instance that
 * is stored in ElementTypes.
 */
using System.Collections.Generic;


namespace Telviren.SDK.Data.IO.Ply
{
	public class PlyFile
	{
		public PlyFile()
		{
			ElementTypes = new Dictionary<string, PlyElementType>();
			Elements = new Dictionary<PlyElementType, PlyElement[]>();
		}

		public PlyFormat Format { get; set; }

		public IDictionary<string, PlyElementType> ElementTypes 
		{
			get; 
			private set;
		}

		public IDictionary<PlyElementType, PlyElement[]> Elements 
		{ 
			get; 
			private set; 
		}

		public void AddElementType(PlyElementType elementType)
		{
			ElementTypes.Add(elementType.Name, elementType);
		}
	}
}
