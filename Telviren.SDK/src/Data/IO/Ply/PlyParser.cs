/*
 * Parse goes through the header one line at a time. Each element line starts a new element type,
 * and each property line is added to the most recent one. Once end_header is reached, the header
 * is checked and the body is read: exactly Count rows for each element, in header order. Each row
 * is split on spaces and tabs and passed to ReadValues. ReadValues takes the properties in Index
 * order and uses ReadValue to turn each PLY type name into a .NET value, using the invariant
 * culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Telviren.SDK.Data.IO.Ply
{
    /// <summary>
    /// Reads an ASCII PLY: the header's element and property lines, then the rows of each element
    /// in header order. Values are typed by their declared property type (uchar as byte, int as
    /// int, float as float, double as double …); list properties are read as arrays.
    /// </summary>
    public class PlyParser
    {
        public PlyFile Parse(TextReader reader)
        {
            var file = new PlyFile();
            // The rows in the body follow the order in which elements are declared, so this list
            // records that order for the read loop.
            var order = new List<PlyElementType>();
            if (reader.ReadLine()?.Trim() != "ply")
                throw new FormatException("Not a PLY file: the first line must be 'ply'.");

            // This is the element that the next property lines belong to; a property line before
            // any element line is rejected.
            PlyElementType current = null;
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                var parts = Split(line);
                // Blank lines, comments and obj_info lines carry nothing the parser keeps.
                if (parts.Length == 0 || parts[0] == "comment" || parts[0] == "obj_info") continue;
                if (parts[0] == "end_header") break;
                switch (parts[0])
                {
                    case "format":
                        file.Format = ParseFormat(parts);
                        break;
                    case "element":
                        current = new PlyElementType { Name = parts[1], Count = int.Parse(parts[2], CultureInfo.InvariantCulture) };
                        file.AddElementType(current);
                        order.Add(current);
                        break;
                    case "property":
                        if (current == null) throw new FormatException("Property before any element: " + line);
                        current.AddProperty(parts[1] == "list"
                            ? new PlyProperty { IsList = true, ListCountTypeName = parts[2], TypeName = parts[3], Name = parts[4] }
                            : new PlyProperty { TypeName = parts[1], Name = parts[2] });
                        break;
                    default:
                        throw new FormatException("Unknown header line: " + line);
                }
            }
            // The loop only ends with line still non-null through the end_header break, so a null
            // here means the input ran out inside the header.
            if (line == null) throw new FormatException("The header has no end_header line.");
            // The format is checked only now because the format line may appear anywhere in the
            // header.
            if (file.Format != PlyFormat.Ascii) throw new NotSupportedException("Only ASCII PLY files are read.");

            foreach (var type in order)
            {
                var rows = new PlyElement[type.Count];
                // Sorting by Index puts the values in the same order as the columns of each row.
                var properties = type.Properties.Values.OrderBy(p => p.Index).ToList();
                for (var i = 0; i < type.Count; i++)
                {
                    // Each row is exactly one line, so a missing line means the file is shorter
                    // than the element counts declare.
                    var fields = Split(reader.ReadLine() ?? throw new FormatException("The file ends before all " + type.Name + " rows."));
                    rows[i] = new PlyElement(type, ReadValues(properties, fields));
                }
                file.Elements.Add(type, rows);
            }
            return file;
        }

        private static string[] Split(string line)
        {
            return line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private static PlyFormat ParseFormat(string[] parts)
        {
            switch (parts[1])
            {
                case "ascii": return PlyFormat.Ascii;
                case "binary_little_endian": return PlyFormat.BinaryLittleEndian;
                case "binary_big_endian": return PlyFormat.BinaryBigEndian;
                default: throw new FormatException("Unknown PLY format " + parts[1]);
            }
        }

        private static object[] ReadValues(List<PlyProperty> properties, string[] fields)
        {
            var values = new object[properties.Count];
            // at points to the next unread field. A scalar uses one field; a list uses its count
            // field plus count items. For "list uchar int" with fields "3 0 1 2", the count 3 is
            // read as a byte, then 0, 1 and 2 are read as ints, and at ends at 4.
            var at = 0;
            for (var p = 0; p < properties.Count; p++)
            {
                var property = properties[p];
                if (property.IsList)
                {
                    // The count can have any integer type, so its boxed value is converted to int.
                    var count = Convert.ToInt32(ReadValue(property.ListCountTypeName, fields[at++]));
                    var list = new object[count];
                    for (var k = 0; k < count; k++) list[k] = ReadValue(property.TypeName, fields[at++]);
                    values[p] = list;
                }
                else
                {
                    // Fields beyond the declared properties are ignored, because the loop stops at
                    // the last property.
                    if (at >= fields.Length) throw new FormatException("A row has fewer values than its element declares.");
                    values[p] = ReadValue(property.TypeName, fields[at++]);
                }
            }
            return values;
        }

        private static object ReadValue(string type, string text)
        {
            // The invariant culture lets "1.5" parse the same way whatever the system's decimal
            // separator is.
            var c = CultureInfo.InvariantCulture;
            switch (type)
            {
                case "char": case "int8": return sbyte.Parse(text, c);
                case "uchar": case "uint8": return byte.Parse(text, c);
                case "short": case "int16": return short.Parse(text, c);
                case "ushort": case "uint16": return ushort.Parse(text, c);
                case "int": case "int32": return int.Parse(text, c);
                case "uint": case "uint32": return uint.Parse(text, c);
                case "float": case "float32": return float.Parse(text, c);
                case "double": case "float64": return double.Parse(text, c);
                default: throw new FormatException("Unknown PLY type " + type);
            }
        }
    }
}
