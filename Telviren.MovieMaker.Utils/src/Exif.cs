/*
 * Reads and writes Exif metadata on System.Drawing images: the timestamp, GPS position and
 * altitude of an IFrame are encoded into property items, and stored tags are decoded back into
 * numbers, strings, coordinates and times. Values are packed in the Rational and Sexagesimal
 * layouts through ToBytes and ToStruct, in the machine's byte order, and ExifTypeSize turns a byte
 * length into a component count. When GDI+ refuses an item, SetPropertyItem queues it in a
 * per-image list. Save, rather than Image.Save, then carries that list and the image's own items
 * into the JPEG as a hand-built APP1 segment.
 */
using Telviren.SDK.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Text;

namespace Telviren.MovieMaker.Utils
{
    /// <summary>
    /// Eight bytes, a numerator and then a denominator: the layout of one Exif RATIONAL component,
    /// with both fields in machine byte order when marshaled.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct Rational
    {
        [FieldOffset(0)]
        public UInt32 Numerator;

        [FieldOffset(4)]
        public UInt32 Denominator;

        public override string ToString()
        {
            return String.Format("{0}/{1}", Numerator, Denominator);
        }

    }


    /// <summary>
    /// Three rationals at offsets 0, 8 and 16 (24 bytes), the three-component value used for GPS
    /// latitude, longitude and time stamp; for time, the fields hold hours, minutes and seconds.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct Sexagesimal
    {
        [FieldOffset(0)]
        public Rational Degrees;

        [FieldOffset(8)]
        public Rational Minutes;

        [FieldOffset(16)]
        public Rational Seconds;

        public override string ToString()
        {
            return String.Format("{0} {1} {2}", Degrees, Minutes, Seconds);
        }
    }

    public static class Exif
    {
        public const string EXIFID = "Exif";
        public const UInt16 APP1MARKER = 0xFFE1;
        public const int MARKERSIZE = 2;
        public static readonly byte[] GPSVERSION = new byte[] { 0x02, 0x02, 0x00, 0x00 };
        public static readonly byte[] GPSMETHOD = new byte[]
            {
                0x41,0x53,0x43,0x49,0x49,0x00,0x00,0x00,//ASCII + filler
                0x47,0x50,0x53                          //GPS
            };
        /// <summary>
        /// Bytes per component for each Exif type. Len divided by this is the count written into an
        /// IFD entry and the number of values GetValues decodes; for example, 24 bytes of Rational
        /// give 3.
        /// </summary>
        public static Dictionary<ExifType, int> ExifTypeSize = new Dictionary<ExifType, int>()
        {
            {ExifType.Ascii,     1},
            {ExifType.Byte,      1},
            {ExifType.SByte,     1},

            {ExifType.Short,     2},
            {ExifType.SShort,    2},

            {ExifType.Long,      4},
            {ExifType.SLong,     4},
            {ExifType.Float,     4},

            {ExifType.Double,    8},

            {ExifType.Rational,  Marshal.SizeOf(typeof (Rational))},
            {ExifType.SRational, Marshal.SizeOf(typeof (SRational))},
            {ExifType.Undefined, 1}
        };

        public const string MAPDATUM = "WGS-84";
        public const string DATETIMEFORMAT = "yyyy:MM:dd HH:mm:ss";
        public const string GPSDATEFORMAT = "yyyy:MM:dd";

        /// <summary>
        /// Copies size bytes starting at offset into a fresh array and pins it so the GC cannot
        /// move it while a T is read from it; throws if fewer than size bytes remain after offset.
        /// </summary>
        public static T ToStruct<T>(this byte[] data, int offset) where T : struct
        {
            int size = Marshal.SizeOf(typeof (T));
            GCHandle mem = GCHandle.Alloc(new ArraySegment<byte>(data, offset, size).ToArray(), GCHandleType.Pinned);
            T obj = (T)Marshal.PtrToStructure(mem.AddrOfPinnedObject(), typeof(T));
            mem.Free();
            return obj;
        }

        /// <summary>
        /// Inverse of ToStruct: marshals s into unmanaged memory of the struct's size and copies
        /// those bytes out, so a Sexagesimal yields 24 bytes.
        /// </summary>
        public static byte[] ToBytes<T>(T s) where T : struct
        {
            int size = Marshal.SizeOf(typeof (T));
            byte[] buf = new byte[size];
            IntPtr mem = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(s, mem, true);
            Marshal.Copy(mem, buf, 0, size);
            Marshal.FreeHGlobal(mem);
            return buf;
        }

        public static void Persist<T>(this byte[] data, int offset, T s)  where T : struct
        {
            int size = Marshal.SizeOf(typeof (T));
            byte[] buf = ToBytes(s);
            Buffer.BlockCopy(buf, 0, data, offset, size);
        }

        /// <summary>
        /// PropertyItem has no public constructor, so for an absent tag a blank instance is created
        /// without running one and gets only the id; the caller fills in Type, Len and Value.
        /// </summary>
        public static PropertyItem GetNewOrExistingPropertyItem(Image image, ExifTag tag)
        {
            if (image.PropertyItems.Any(p => p.Id == (UInt16) tag))
            {
                return image.GetPropertyItem((UInt16)tag);
            }
            else
            {
                var p = (PropertyItem) FormatterServices.GetUninitializedObject(typeof (PropertyItem));
                p.Id = (UInt16)tag;
                return p;
            }
        }
        public static void SetPropertyItem(Image image, ExifTag tag, ExifType type, byte[] value)
        {
            PropertyItem p = GetNewOrExistingPropertyItem(image, tag);
            p.Type = (short) (UInt16) type;
            p.Value = value;
            p.Len = value.Length;
            try
            {
                image.SetPropertyItem(p);
            }
            catch (NotSupportedException)
            {
                // Any queued item with the same id is removed first, so each tag keeps one entry
                // and the last value set wins.
                var items = Unsaved.GetOrCreateValue(image);
                items.RemoveAll(x => x.Id == p.Id);
                items.Add(p);
            }
        }

        /// <summary>
        /// libgdiplus (Mono's GDI+) keeps no property items on a bitmap that it did not read from a
        /// file, and its JPEG encoder writes none: those items wait here for Save.
        /// </summary>
        private static readonly ConditionalWeakTable<Image, List<PropertyItem>> Unsaved = new ConditionalWeakTable<Image, List<PropertyItem>>();

        /// <summary>
        /// Saves the image; when the encoder wrote a JPEG without an Exif segment, the image's
        /// property items are inserted after its start marker as an APP1 segment in machine byte
        /// order: DateTime in IFD0, tags from 0x9000 in the Exif IFD, GPS tags in the GPS IFD.
        /// </summary>
        public static void Save(Image image, string path, ImageCodecInfo codec, EncoderParameters parameters)
        {
            image.Save(path, codec, parameters);
            List<PropertyItem> unsaved;
            var items = image.PropertyItems.Concat(Unsaved.TryGetValue(image, out unsaved) ? unsaved : new List<PropertyItem>()).ToList();
            byte[] jpeg = System.IO.File.ReadAllBytes(path);
            bool hasExif = false;
            // Walks the marker segments after the two-byte start-of-image marker. Each segment's
            // big-endian length at at+2 counts its own two length bytes, so the next marker is at
            // at+2+length. The walk stops at start of scan (FFDA), at a byte that is not a marker,
            // or near the end of the file.
            for (int at = 2; at + 10 < jpeg.Length && jpeg[at] == 0xFF && jpeg[at + 1] != 0xDA; at += MARKERSIZE + (jpeg[at + 2] << 8 | jpeg[at + 3]))
            {
                hasExif |= (jpeg[at] << 8 | jpeg[at + 1]) == APP1MARKER && Encoding.ASCII.GetString(jpeg, at + 4, 4) == EXIFID;
            }
            // Only JPEG output is rewritten, and only when the encoder wrote no Exif segment and
            // there is at least one item.
            if (codec.MimeType != "image/jpeg" || hasExif || items.Count == 0)
            {
                return;
            }
            // Splits the items by id into IFD0 (0x100 to 0x8FFF), the Exif IFD (0x9000 and up) and
            // the GPS IFD (below 0x100); IFD0 is always written, the other two only when
            // non-empty.
            var ifds = new[] { items.Where(x => x.Id >= 0x100 && x.Id < 0x9000).ToList(), items.Where(x => x.Id >= 0x9000).ToList(), items.Where(x => x.Id < 0x100).ToList() };
            var tiff = new System.IO.MemoryStream();
            var w = new System.IO.BinaryWriter(tiff);
            // The TIFF header gives the byte-order mark for the machine's order, because property
            // values are already in that order. It then writes 42 and offset 8 for IFD0, which
            // follows the header directly.
            w.Write((UInt16) (BitConverter.IsLittleEndian ? Endianness.Intel : Endianness.Motorola));
            w.Write((UInt16) 42);
            w.Write((UInt32) 8);
            // IFD0 points to the Exif (0x8769) and GPS (0x8825) IFDs that have entries.
            int pointers = (ifds[1].Count > 0 ? 1 : 0) + (ifds[2].Count > 0 ? 1 : 0);
            // All offsets count from the start of the TIFF header.
            long next = 8;
            var pointerPositions = new Dictionary<int, long>();
            for (int i = 0; i < 3; i++)
            {
                if (i > 0 && ifds[i].Count == 0)
                {
                    continue;
                }
                if (i > 0)
                {
                    // Start of this sub-IFD, patched into IFD0's pointer entry after the loop.
                    pointerPositions[i] = next;
                }
                // Entries are written in ascending tag order, as TIFF requires.
                var entries = ifds[i].OrderBy(x => x.Id).ToList();
                int count = entries.Count + (i == 0 ? pointers : 0);
                // Values too big for an entry go after the count, the 12-byte entries and the
                // 4-byte next-IFD offset. IFD0 with one tag and both pointers has count 3, so its
                // values start at 8+2+36+4 = 50.
                long data = next + 2 + 12 * count + 4;
                var values = new System.IO.MemoryStream();
                tiff.Position = next;
                w.Write((UInt16) count);
                foreach (var item in entries)
                {
                    w.Write((UInt16) item.Id);
                    w.Write((UInt16) item.Type);
                    // Component count: an Ascii value of 20 bytes gives 20, and three rationals in
                    // 24 bytes give 3.
                    w.Write((UInt32) (item.Len / ExifTypeSize[(ExifType) (UInt16) item.Type]));
                    if (item.Len <= 4)
                    {
                        // Values of up to four bytes sit inside the entry itself, zero-padded to
                        // four bytes.
                        w.Write(item.Value.Concat(new byte[4 - item.Len]).ToArray());
                    }
                    else
                    {
                        w.Write((UInt32) (data + values.Length));
                        values.Write(item.Value, 0, item.Len);
                        // An odd-length value gets one padding byte so the next value starts at an
                        // even offset. Position moves to the new end so the next Write appends
                        // after the pad.
                        values.SetLength(values.Length + values.Length % 2);
                        values.Position = values.Length;
                    }
                }
                if (i == 0)
                {
                    foreach (int sub in new[] { 1, 2 }.Where(x => ifds[x].Count > 0))
                    {
                        w.Write((UInt16) (sub == 1 ? 0x8769 : 0x8825));
                        w.Write((UInt16) ExifType.Long);
                        w.Write((UInt32) 1);
                        // Records where this pointer's offset field lies; negative keys keep these
                        // apart from the sub-IFD starts stored under 1 and 2.
                        pointerPositions[-sub] = tiff.Position;
                        w.Write((UInt32) 0);
                    }
                }
                // A next-IFD offset of zero means the IFDs are not chained; IFD0 reaches the
                // others only through the pointer tags.
                w.Write((UInt32) 0);
                w.Write(values.ToArray());
                // The following IFD begins right after this IFD's values.
                next = tiff.Position;
            }
            foreach (int sub in new[] { 1, 2 }.Where(x => ifds[x].Count > 0))
            {
                tiff.Position = pointerPositions[-sub];
                w.Write((UInt32) pointerPositions[sub]);
            }
            byte[] body = tiff.ToArray();
            // The APP1 header is marker FFE1 plus a big-endian length. That length covers its own
            // two bytes, the six bytes Exif\0\0 and the TIFF body. Being a 16-bit field, it limits
            // the segment to 65535 bytes.
            var segment = new List<byte> { 0xFF, 0xE1, (byte) ((body.Length + 8) >> 8), (byte) (body.Length + 8) };
            segment.AddRange(Encoding.ASCII.GetBytes(EXIFID + "\0\0"));
            segment.AddRange(body);
            // The segment goes directly after the start-of-image marker, and the file is rewritten
            // in place.
            System.IO.File.WriteAllBytes(path, jpeg.Take(2).Concat(segment).Concat(jpeg.Skip(2)).ToArray());
        }

        /// <summary>
        /// A value that is not a defined Endianness falls back to Motorola.
        /// </summary>
        public static Endianness GetEndiannessFromValue(UInt16 value)
        {
            Endianness result = Endianness.Motorola;
            if (Enum.IsDefined(typeof (Endianness), value))
            {
                result = (Endianness) value;
            }
            return result;
        }
        //Extends big/little endianness to other types:
        public static UInt16 Swap(UInt16 x)
        {
            // Exchanges the two bytes, so 0x1234 becomes 0x3412; the UInt32 overload reverses all
            // four bytes, and the Single and Double overloads reverse their byte representation.
            return (UInt16) (((x & 0x00FF) << 8) | ((x >> 8) & 0x00FF));
        }
        public static Int16 Swap(Int16 x)
        {
            return (Int16) Swap((UInt16) x);
        }
        public static UInt32 Swap(UInt32 x)
        {
            return ((x & 0x000000FF) << 24) +
                   ((x & 0x0000FF00) << 8) +
                   ((x & 0x00FF0000) >> 8) +
                   ((x & 0xFF000000) >> 24);
        }
        public static Int32 Swap(Int32 x)
        {
            return (Int32) Swap((UInt32) x);
        }

        public static Single Swap(Single x)
        {
            return BitConverter.ToSingle(BitConverter.GetBytes(x).Reverse().ToArray(), 0);
        }
        public static Double Swap(Double x)
        {
            return BitConverter.ToDouble(BitConverter.GetBytes(x).Reverse().ToArray(), 0);
        }

        public static Endianness FlipEndian(Endianness end)
        {
            return (end == Endianness.Intel) ? Endianness.Motorola : Endianness.Intel;
        }

        //Converts between the given endianness and machine endianness
        public static UInt16 ToEndian(UInt16 value, Endianness end)
        {
            UInt16 result = value;
            // Swaps only when the machine order differs from end, so Intel is treated as
            // little-endian and any other value as big-endian; the overloads below follow the same
            // rule.
            if ((BitConverter.IsLittleEndian && (end != Endianness.Intel)) || (!BitConverter.IsLittleEndian && (end == Endianness.Intel)))
            {
                result = Swap(value);
            }
            return result;
        }
        public static UInt32 ToEndian(UInt32 value, Endianness end)
        {
            UInt32 result = value;
            if ((BitConverter.IsLittleEndian && (end != Endianness.Intel)) || (!BitConverter.IsLittleEndian && (end == Endianness.Intel)))
            {
                result = Swap(value);
            }
            return result;
        }
        public static Int32 ToEndian(Int32 value, Endianness end)
        {
            Int32 result = value;
            if ((BitConverter.IsLittleEndian && (end != Endianness.Intel)) || (!BitConverter.IsLittleEndian && (end == Endianness.Intel)))
            {
                result = Swap(value);
            }
            return result;
        }
        public static Single ToEndian(Single value, Endianness end)
        {
            Single result = value;
            if ((BitConverter.IsLittleEndian && (end != Endianness.Intel)) || (!BitConverter.IsLittleEndian && (end == Endianness.Intel)))
            {
                result = Swap(value);
            }
            return result;
        }
        public static Double ToEndian(Double value, Endianness end)
        {
            Double result = value;
            if ((BitConverter.IsLittleEndian && (end != Endianness.Intel)) || (!BitConverter.IsLittleEndian && (end == Endianness.Intel)))
            {
                result = Swap(value);
            }
            return result;
        }

        public static Byte[] ToAscii(String str)
        {
            // Exif ASCII values end with a NUL, so one is appended; Encoding.ASCII turns any
            // non-ASCII character into '?'.
            return Encoding.ASCII.GetBytes(String.Concat(str, '\0'));
        }

        /// <summary>
        /// Drops the sign, which the N/S or E/W reference carries, and truncates whole degrees and
        /// minutes. Seconds are kept in ten-thousandths. Example: -33.75 gives 33/1, 45/1 and
        /// 0/10000.
        /// </summary>
        public static Sexagesimal GetSexagesimal(Double value)
        {
            Double remaining = Math.Abs(value);
            var d = (UInt32) remaining;
            remaining = (remaining - d)*60;
            var m = (UInt32) remaining;
            remaining = (remaining - m)*60;
            
            var s = (UInt32)(remaining * 10000);

            return new Sexagesimal
            {
                Degrees = new Rational {Numerator = d, Denominator = 1},
                Minutes = new Rational {Numerator = m, Denominator = 1},
                Seconds = new Rational {Numerator = s, Denominator = 10000}
            };
        }

        /// <summary>
        /// Days are dropped, and seconds carry milliseconds in thousandths: 14:05:07.250 becomes
        /// 14/1, 5/1 and 7250/1000.
        /// </summary>
        public static Sexagesimal TimeToSexagesimal(TimeSpan t)
        {
            return new Sexagesimal
            {
                Degrees = new Rational { Numerator = (uint)t.Hours, Denominator = 1 },
                Minutes = new Rational { Numerator = (uint)t.Minutes, Denominator = 1 },
                Seconds = new Rational { Numerator = (uint)(t.Seconds * 1000 + t.Milliseconds), Denominator = 1000 }
            };
        }

        public static Boolean HasProperty(Image image, ExifTag tag)
        {
            return image.PropertyItems.Any(p => p.Id == (UInt16) tag);
        }

        /// <summary>
        /// Decodes Len/size components, each at offset i*size, in machine byte order, and returns
        /// them boxed in a List&lt;Object&gt;. An Ascii value yields one char per byte, trailing
        /// NUL included. A type missing from ExifTypeSize throws.
        /// </summary>
        public static Object GetValues(PropertyItem item)
        {
            var result = new List<Object>();
            var type = (ExifType)(ushort)item.Type;
            int size = ExifTypeSize[type];
            int count = item.Len / size;
            for (int i = 0; i < count; i++)
            {
                switch (type)
                {
                    case ExifType.Ascii:
                        result.Add((char)item.Value[i * size]);
                        break;
                    case ExifType.Byte:
                    case ExifType.Undefined:
                        result.Add(item.Value[i * size]);
                        break;
                    case ExifType.SByte:
                        result.Add((sbyte)item.Value[i * size]);
                        break;
                    case ExifType.Short:
                        result.Add(BitConverter.ToUInt16(item.Value, i * size));
                        break;
                    case ExifType.SShort:
                        result.Add(BitConverter.ToInt16(item.Value, i * size));
                        break;
                    case ExifType.Long:
                        result.Add(BitConverter.ToUInt32(item.Value, i * size));
                        break;
                    case ExifType.SLong:
                        result.Add(BitConverter.ToInt32(item.Value, i * size));
                        break;
                    case ExifType.Float:
                        result.Add(BitConverter.ToSingle(item.Value, i * size));
                        break;
                    case ExifType.Double:
                        result.Add(BitConverter.ToDouble(item.Value, i * size));
                        break;
                    case ExifType.Rational:
                        result.Add(item.Value.ToStruct<Rational>(i * size));
                        break;
                    case ExifType.SRational:
                        result.Add(item.Value.ToStruct<SRational>(i * size));
                        break;
                }
            }
            return result;
        }

        public static Object GetValues(Image image, ExifTag tag)
        {
            var result = new List<Object>();
            if (image.PropertyItems.Any(p => p.Id == (UInt16) tag))
            {
                var item = image.GetPropertyItem((UInt16) tag);
                // The cast holds because the item overload returns a List<Object>; an absent tag
                // leaves the list empty.
                result = (List<Object>) GetValues(item);
            }
            return result;
        }


        public static Byte[] GetBytes(Image image, ExifTag tag)
        {
            var result = new Byte[0];
            if (image.PropertyItems.Any(p => p.Id == (UInt16) tag))
            {
                var item = image.GetPropertyItem((UInt16) tag);
                result = item.Value;
            }
            return result;
        }

        /// <summary>
        /// The NUL terminator stays in the returned string, for example N followed by \0, which is
        /// why GetCoordinate tests with StartsWith; an absent tag gives an empty string.
        /// </summary>
        public static String GetString(Image image, ExifTag tag)
        {
            var result = String.Empty;
            if (image.PropertyItems.Any(p => p.Id == (UInt16) tag))
            {
                var item = image.GetPropertyItem((UInt16) tag);
                result = Encoding.ASCII.GetString(item.Value);
            }
            return result;
        }


        public static List<Rational> GetRationals(Image image, ExifTag tag)
        {
            var result = new List<Rational>();
            if (image.PropertyItems.Any(p => p.Id == (UInt16) tag))
            {
                var item = image.GetPropertyItem((UInt16) tag);

                // Each element is added as a Rational, which holds for tags stored as Rational;
                // any other element type fails at run time.
                dynamic values = GetValues(image, tag);

                foreach (var value in values)
                {
                    result.Add(value);
                }
            }
            return result;
        }

        public static Sexagesimal? GetSexagesimal(Image image, ExifTag tag)
        {
            Sexagesimal? result = null;

            if (image.PropertyItems.Any(p => p.Id == (UInt16) tag))
            {
                var item = image.GetPropertyItem((UInt16) tag);
                // Reads the first 24 bytes as three rationals; a shorter value throws.
                result = item.Value.ToStruct<Sexagesimal>(0);
            }

            return result;
        }


        public static DateTime? GetDateTimeFromString(String datetime, String format)
        {
            DateTime dt;
            // Parses only the first format.Length characters, so a trailing NUL or extra text is
            // ignored. A non-empty string shorter than the format makes Substring throw. Parsing
            // is culture-invariant, and the result is taken as local time.
            if(!String.IsNullOrEmpty(datetime) && DateTime.TryParseExact(datetime.Substring(0, format.Length), format, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeLocal, out dt))
            {
                return dt;
            }
            return null;
        }

        public static TimeSpan GetTimeFromSexagesimal(Sexagesimal s)
        {
            var sec = (int)GetDouble(s.Seconds);
            // The Degrees field holds hours, and fractional seconds become milliseconds, so
            // 7250/1000 gives 7 s and 250 ms.
            return new TimeSpan(0, (int)GetDouble(s.Degrees), (int)GetDouble(s.Minutes), sec, (int)((GetDouble(s.Seconds) - sec)*1000));
        }

        public static Double GetDouble(Rational r)
        {
            // Uses double division, so a zero denominator gives infinity or NaN rather than an
            // exception.
            return (Double) r.Numerator/r.Denominator;
        }

        public static Double GetDouble(Sexagesimal s)
        {
            // Example: 33/1, 45/1 and 0/1 give 33 + 45/60 = 33.75.
            return GetDouble(s.Degrees) + GetDouble(s.Minutes)/60 + GetDouble(s.Seconds)/3600;
        }


        public static Double? GetCoordinate(Image image, ExifTag valueTag, ExifTag refTag)
        {
            Double? result = null;
            Sexagesimal? value = GetSexagesimal(image, valueTag);
            String coordinateRef = GetString(image, refTag);

            if (value.HasValue && !String.IsNullOrEmpty(coordinateRef))
            {
                result = GetDouble(value.Value);
                // South and west references make the value negative, restoring the sign that
                // GetSexagesimal dropped.
                if (coordinateRef.StartsWith("S") || coordinateRef.StartsWith("W"))
                {
                    result *= -1;
                }
            }

            return result;
        }

        public static Double? GetAltitude(Image image, ExifTag valueTag, ExifTag refTag)
        {
            Double? result = null;
            List<Rational> altVal = GetRationals(image, valueTag);
            Byte[] altRef = GetBytes(image, refTag);

            // Needs exactly one rational and a one-byte reference; a nonzero reference byte means
            // below sea level and negates the result.
            if (altVal.Count == 1 && altRef.Length == 1)
            {
                result = GetDouble(altVal.First());
                if (BitConverter.ToBoolean(altRef, 0))
                {
                    result *= -1;
                }
            }

            return result;
        }


        public static void SetDateTime(Image img, IFrame frame)
        {
            var dateTime = frame.Stamp;
            // Milliseconds as three digits, stored as SubSecTime because DATETIMEFORMAT holds
            // whole seconds only.
            string ms = dateTime.ToString("fff");
            SetPropertyItem(img, ExifTag.DateTime, ExifType.Ascii, ToAscii(dateTime.ToString(DATETIMEFORMAT)));
            SetPropertyItem(img, ExifTag.SubSecTime, ExifType.Ascii, ToAscii(ms));
        }

        public static void SetGps(Image img, IFrame frame)
        {
            DateTime dt = frame.Stamp;
            Double latitude = frame.Latitude;
            Double longitude = frame.Longitude;
            Double altitude = frame.Altitude;

            string gpsDate = dt.ToString(GPSDATEFORMAT);
            // The GPS time stamp keeps only the time of day of Stamp.
            var gpsTime = new TimeSpan(0, dt.Hour, dt.Minute, dt.Second, dt.Millisecond);

            // Zero counts as north, east and above sea level.
            String latRef = Math.Sign(latitude) >= 0 ? "N" : "S";
            String lonRef = Math.Sign(longitude) >= 0 ? "E" : "W";
            Boolean altRef = Math.Sign(altitude) < 0;

            SetPropertyItem(img, ExifTag.GpsVersionId, ExifType.Byte, GPSVERSION);
            SetPropertyItem(img, ExifTag.GpsProcessingMethod, ExifType.Undefined, GPSMETHOD);
            SetPropertyItem(img, ExifTag.GpsMapDatum, ExifType.Ascii, ToAscii(MAPDATUM));

            SetPropertyItem(img, ExifTag.GpsDateStamp, ExifType.Ascii, ToAscii(gpsDate));
            SetPropertyItem(img, ExifTag.GpsTimeStamp, ExifType.Rational, ToBytes(TimeToSexagesimal(gpsTime)));

            SetPropertyItem(img, ExifTag.GpsLatitude, ExifType.Rational, ToBytes(GetSexagesimal(latitude)));
            SetPropertyItem(img, ExifTag.GpsLatitudeRef, ExifType.Ascii, ToAscii(latRef));

            SetPropertyItem(img, ExifTag.GpsLongitude, ExifType.Rational, ToBytes(GetSexagesimal(longitude)));
            SetPropertyItem(img, ExifTag.GpsLongitudeRef, ExifType.Ascii, ToAscii(lonRef));

            // Altitude is stored as its absolute value in thousandths. Its sign goes in
            // GpsAltitudeRef as one byte, 1 for negative, which GetAltitude reads back.
            SetPropertyItem(img, ExifTag.GpsAltitude, ExifType.Rational, ToBytes(new Rational { Numerator = (UInt32)(Math.Abs(altitude) * 1000), Denominator = 1000 }));
            SetPropertyItem(img, ExifTag.GpsAltitudeRef, ExifType.Byte, BitConverter.GetBytes(altRef));
        }
    }
}
