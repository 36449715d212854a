/*
 * Turns a byte sequence into uppercase hexadecimal text, two digits per byte with no separators.
 * For example, {0x0A, 0xFF} becomes "0AFF", and an empty sequence gives an empty string.
 */
namespace System.Data.Entity.Utilities
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;

    internal static class ByteExtensions
    {
        public static string ToHexString(this IEnumerable<byte> bytes)
        {
            var builder = new StringBuilder();
            foreach (var b in bytes)
            {
                builder.Append(b.ToString("X2", CultureInfo.InvariantCulture));
            }
            return builder.ToString();
        }
    }
}
