/*
 * Stores a byte count and parses user text such as "123", "1.5 MB" or "2tb" into it. The parsing
 * uses a regex whose suffix alternatives come from the Suffixes table, and ToString writes plain
 * bytes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Telviren.Recorder.PipelineBuilder.Data
{
    [TypeConverter(typeof(FilesizeTypeConverter))]
    public class FileSize
    {
        private ulong _bytes;

        public FileSize(ulong bytes)
        {
            this._bytes = bytes;
        }

        /// <summary>
        /// Must stay declared above Pattern, because static fields initialize in textual order and
        /// Pattern reads these keys.
        /// </summary>
        private static readonly Dictionary<string, ulong> Suffixes = new Dictionary<string, ulong>
            {
                {"kb",   1024},
                {"mb",   1024 * 1024},
                {"gb",   1024 * 1024 * 1024},
                {"tb",   1024UL * 1024 * 1024 * 1024}
            };

        /// <summary>
        /// The match is not anchored, so the first number in the text is used and the rest is
        /// ignored; "about 12 mb" gives 12 MB, and text with no digit fails.
        /// </summary>
        private static readonly Regex Pattern = new Regex(@"([0-9]+(?:\.[0-9]+)?)\s*(" + string.Join("|", Suffixes.Keys.ToArray()) + @")?",
                                                          RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public static FileSize FromString(string str)
        {
            // Empty or null text means no size at all, not zero bytes.
            if (string.IsNullOrEmpty(str))
                return null;

            var m = Pattern.Match(str);
            if (m.Success)
            {
                var multiplier = 1uL;
                if (m.Groups.Count == 3 && !string.IsNullOrEmpty(m.Groups[2].Value))
                    multiplier = Suffixes[m.Groups[2].Value.ToLowerInvariant()];

                // "123kb" gives 123 * 1024 = 125952 bytes; a fraction is truncated to whole bytes,
                // and a result beyond ulong makes the conversion throw.
                return new FileSize((ulong)(decimal.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture) * multiplier));
            }
            throw new NotSupportedException(string.Format("Cannot convert from '{0}'", str));
        }

        public ulong Bytes
        {
            get
            {
                return _bytes;
            }
            set
            {
                _bytes = value;
            }
        }

        public override string ToString()
        {
            return _bytes.ToString();
        }
    }
}
