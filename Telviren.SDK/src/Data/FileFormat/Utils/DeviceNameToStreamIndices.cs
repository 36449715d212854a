/*
 * Derives stream indices from device names by reading the number at the end of the name, and
 * appends them to an encoded image's index list.
 */
using Telviren.SDK.Decoding.Interfaces;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Telviren.SDK.Data.FileFormat.Utils
{
    public static class DeviceNameToStreamIndices
    {
        public static bool TryParse(string device, out int index)
        {
            var regex = new Regex("(\\d+)$");
            Match match = regex.Match(device);
            index = 0;
            // "Camera12" gives 12 and true, while "Camera" or a trailing number too large for int
            // gives false with index 0.
            return match.Success && int.TryParse(match.Groups[1].Value, out index);
        }

        public static List<int> StreamIndices(string device)
        {
            List<int> indices = new List<int>();
            int index = 0;
            if (TryParse(device, out index))
            {
                indices.Add(index);
            }
            return indices;
        }

        public static void AddIndices(IEncodedImage encoded, string device)
        {
            encoded.StreamIndices.AddRange(StreamIndices(device));
        }
    }
}
