using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace Telviren.SDK.Data.FileFormat.Reporting.Multiplexing
{
    /// <summary>
    /// Stores per-sensor (index, time) pairs. Serialize rewrites each time to be relative to that
    /// sensor's first entry.
    /// </summary>
    public class RelativeTimeReport
    {
        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public string Version { get; set; }
        /// <summary>
        /// Gets or sets the base.
        /// </summary>
        /// <value>
        /// The base.
        /// </value>
        public string Base { get; set; }
        /// <summary>
        /// Gets or sets the time.
        /// </summary>
        /// <value>
        /// The time.
        /// </value>
        public Dictionary<string, List<System.Tuple<int, double>>> Time { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RelativeTimeReport" /> class.
        /// </summary>
        public RelativeTimeReport()
        {
            // Version and Base stay null unless the caller sets them.
            Time = new Dictionary<string, List<System.Tuple<int, double>>>();
        }

        /// <summary>
        /// Serializes the time object.
        /// </summary>
        /// <returns></returns>
        public string Serialize()
        {
            // This mutates Time in place, so calling Serialize twice leaves the values shifted
            // twice relative to the original input.
            foreach (var sensor in Time)
            {
                // First() throws on a sensor with an empty list. For example, times 100, 103 and
                // 110 become 0, 3 and 10.
                var b = sensor.Value.First().Item2;
                for (int i = 0; i < sensor.Value.Count(); i++)
                {
                    sensor.Value[i] = new System.Tuple<int, double>(sensor.Value[i].Item1, sensor.Value[i].Item2 - b);
                }
            }

            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Deserializes the TimeReport out of a file.
        /// </summary>
        /// <param name="f">The f.</param>
        /// <returns></returns>
        public static RelativeTimeReport Deserialize(FileInfo f)
        {
            // Returns null both when the file is missing and when it cannot be parsed; only a
            // blank line is written to the console.
            try
            {
                if (f.Exists)
                {
                    return JsonConvert.DeserializeObject<RelativeTimeReport>(File.ReadAllText(f.FullName));
                }
            }
            catch (System.Exception)
            {
                System.Console.WriteLine();
            }
            return null;
        }
    }
}
