// Stand-in for ExifLib's ExifReader: reads a JPEG's EXIF and GPS tags with MetadataExtractor and
// gives each as the type asked for (double, double[] or DateTime).
using System;
using System.Collections.Generic;
using System.Linq;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;

namespace ExifLib
{
    /// <summary>
    /// The tags read: EXIF numbers, GPS tags offset by 0x10000 since their numbers repeat the
    /// main IFD's.
    /// </summary>
    public enum ExifTags
    {
        DateTime = 0x0132,
        GPSLatitude = 0x10002,
        GPSLongitude = 0x10004,
        GPSAltitude = 0x10006,
        GPSTimeStamp = 0x10007
    }

    public class ExifReader : IDisposable
    {
        private readonly IReadOnlyList<Directory> _directories;

        /// <summary>
        /// Reads the file's metadata; a file that is no readable image throws.
        /// </summary>
        public ExifReader(string fileName)
        {
            _directories = ImageMetadataReader.ReadMetadata(fileName);
        }

        /// <summary>
        /// False, with the default value, when the file lacks the tag or it is not of type T.
        /// </summary>
        public bool GetTagValue<T>(ExifTags tag, out T result)
        {
            result = default(T);
            int id = (int)tag & 0xFFFF;
            var directory = ((int)tag & 0x10000) != 0
                ? _directories.OfType<GpsDirectory>().FirstOrDefault(x => x.ContainsTag(id))
                : _directories.OfType<ExifDirectoryBase>().FirstOrDefault(x => x.ContainsTag(id));
            if (directory == null)
                return false;

            object value = directory.GetObject(id);
            if (typeof(T) == typeof(DateTime))
            {
                DateTime time;
                if (!directory.TryGetDateTime(id, out time))
                    return false;
                result = (T)(object)time;
            }
            else if (typeof(T) == typeof(double) && value is Rational)
                result = (T)(object)((Rational)value).ToDouble();
            else if (typeof(T) == typeof(double[]) && value is Rational[])
                result = (T)(object)((Rational[])value).Select(x => x.ToDouble()).ToArray();
            else
                return false;
            return true;
        }

        public void Dispose()
        {
        }
    }
}
