// Stand-in for the FIT SDK's messages and fields: a message's fields in file order, named, scaled
// and offset by the FIT profile for the timestamp correlation and GPS metadata messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Dynastream.Fit
{
    /// <summary>
    /// Carries no developer fields, unlike the FIT SDK's Mesg, which also lists them under
    /// DeveloperFields.
    /// </summary>
    public class Mesg
    {
        // Profile entries: field number, name, scale, offset.
        private static readonly Dictionary<ushort, Tuple<string, object[][]>> Profile = new Dictionary<ushort, Tuple<string, object[][]>>
        {
            { 0, Tuple.Create("FileId", new object[0][]) },
            { 160, Tuple.Create("GpsMetadata", new[]
                {
                    new object[] { 253, "Timestamp", 1.0, 0.0 }, new object[] { 0, "TimestampMs", 1.0, 0.0 },
                    new object[] { 1, "PositionLat", 1.0, 0.0 }, new object[] { 2, "PositionLong", 1.0, 0.0 },
                    new object[] { 3, "EnhancedAltitude", 5.0, 500.0 }, new object[] { 4, "EnhancedSpeed", 1000.0, 0.0 },
                    new object[] { 5, "Heading", 100.0, 0.0 }, new object[] { 6, "UtcTimestamp", 1.0, 0.0 },
                    new object[] { 7, "Velocity", 100.0, 0.0 }
                }) },
            { 162, Tuple.Create("TimestampCorrelation", new[]
                {
                    new object[] { 253, "Timestamp", 1.0, 0.0 }, new object[] { 0, "FractionalTimestamp", 32768.0, 0.0 },
                    new object[] { 1, "SystemTimestamp", 1.0, 0.0 }, new object[] { 2, "FractionalSystemTimestamp", 32768.0, 0.0 },
                    new object[] { 3, "LocalTimestamp", 1.0, 0.0 }, new object[] { 4, "TimestampMs", 1.0, 0.0 },
                    new object[] { 5, "SystemTimestampMs", 1.0, 0.0 }
                }) }
        };

        private readonly List<Field> _fields = new List<Field>();

        public Mesg(ushort number)
        {
            Num = number;
            Tuple<string, object[][]> profile;
            Name = Profile.TryGetValue(number, out profile) ? profile.Item1 : "unknown";
        }

        public string Name { get; private set; }

        public ushort Num { get; private set; }

        public IEnumerable<Field> Fields => _fields;

        internal void Add(byte number, object value)
        {
            Tuple<string, object[][]> profile;
            var entry = Profile.TryGetValue(Num, out profile) ? profile.Item2.FirstOrDefault(x => (int)x[0] == number) : null;
            _fields.RemoveAll(x => x.Num == number);
            _fields.Add(entry == null
                ? new Field(number, "unknown", 1, 0, value)
                : new Field(number, (string)entry[1], (double)entry[2], (double)entry[3], value));
        }
    }

    public class Field
    {
        private readonly double _scale;
        private readonly double _offset;
        private readonly object _value;

        internal Field(byte number, string name, double scale, double offset, object value)
        {
            Num = number;
            Name = name;
            _scale = scale;
            _offset = offset;
            _value = value;
        }

        public byte Num { get; private set; }

        public string Name { get; private set; }

        public string GetName()
        {
            return Name;
        }

        /// <summary>
        /// The index-th value (a field may hold an array); scaled fields give a double.
        /// </summary>
        public object GetValue(int index)
        {
            var array = _value as Array;
            object value = array != null ? (index < array.Length ? array.GetValue(index) : null) : (index == 0 ? _value : null);
            if (value == null || value is string || (_scale == 1 && _offset == 0))
                return value;
            return Convert.ToDouble(value) / _scale - _offset;
        }

        /// <summary>
        /// The value(s) of a field of the given FIT base type, in the definition's byte order.
        /// </summary>
        internal static object Decode(byte[] data, byte baseType, bool bigEndian)
        {
            int type = baseType & 0x1F;
            if (type == 7)
                return Encoding.UTF8.GetString(data).TrimEnd('\0');
            int size = new[] { 1, 1, 1, 2, 2, 4, 4, 1, 4, 8, 1, 2, 4, 1, 8, 8, 8 }[Math.Min(type, 16)];
            int count = data.Length / size;
            var values = new object[count];
            for (int i = 0; i < count; i++)
            {
                var bytes = data.Skip(i * size).Take(size).ToArray();
                if (bigEndian == BitConverter.IsLittleEndian)
                    Array.Reverse(bytes);
                switch (type)
                {
                    case 1: values[i] = (sbyte)bytes[0]; break;
                    case 3: values[i] = BitConverter.ToInt16(bytes, 0); break;
                    case 4: case 11: values[i] = BitConverter.ToUInt16(bytes, 0); break;
                    case 5: values[i] = BitConverter.ToInt32(bytes, 0); break;
                    case 6: case 12: values[i] = BitConverter.ToUInt32(bytes, 0); break;
                    case 8: values[i] = BitConverter.ToSingle(bytes, 0); break;
                    case 9: values[i] = BitConverter.ToDouble(bytes, 0); break;
                    case 14: values[i] = BitConverter.ToInt64(bytes, 0); break;
                    case 15: case 16: values[i] = BitConverter.ToUInt64(bytes, 0); break;
                    default: values[i] = bytes[0]; break;
                }
            }
            return count == 1 ? values[0] : values;
        }
    }
}
