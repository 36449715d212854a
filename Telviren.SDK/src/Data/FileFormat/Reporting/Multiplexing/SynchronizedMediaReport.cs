using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Telviren.SDK.Data.FileFormat.Reporting.Multiplexing
{
    /// <summary>
    /// Stores synchronisation timestamps as JSON, mapping each file to named timestamp series of
    /// ulong values.
    /// </summary>
    public class SynchronizedMediaReport
    {
        /// <summary>
        /// Gets or sets the time format.
        /// Indizies for the format:
        /// hardware timestamp, form timestamp, systemtime, recording time, QueueTimestamp for every value in the timestamp in the SynchronizedMedia
        /// </summary>
        /// <value>
        /// The time format.
        /// </value>
        public List<string> TimeFormat { get; set; }
        /// <summary>
        /// Gets or sets the time source.
        /// specifies the Stream that is used as the time reference.
        /// </summary>
        /// <value>
        /// The time source.
        /// </value>
        public List<string> TimeSource { get; set; }
        /// <summary>
        /// Gets or sets the combinations.
        /// specifies the combinations of the different timestamps in the SynchronizedMedia. Has to have the same length as the time format list
        /// </summary>
        /// <value>
        /// The combinations.
        /// </value>
        public List<string> Combinations { get; set; }
        /// <summary>
        /// Gets or sets the times. Contains a dictionary which maps the files to their corresponding timestamps
        /// </summary>
        /// <value>
        /// The times.
        /// </value>
        public Dictionary<string, Dictionary<string, List<ulong>>> Times { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SynchronizedMediaReport" /> class.
        /// </summary>
        public SynchronizedMediaReport()
        {
            Version = "1.0";
            TimeSource = new List<string>();
            TimeFormat = new List<string>();
            Combinations = new List<string>();
            Times = new Dictionary<string, Dictionary<string, List<ulong>>>();
        }
        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public string Version { get; set; } 

        /// <summary>
        /// Serializes the time object.
        /// </summary>
        /// <returns></returns>
        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Deserializes the TimeReport out of a file.
        /// </summary>
        /// <param name="f">The f.</param>
        /// <returns></returns>
        public static SynchronizedMediaReport Deserialize(FileInfo f)
        {
            // Returns null both when the file is missing and when it cannot be parsed.
            try
            {
                if (f.Exists)
                {
                    return JsonConvert.DeserializeObject<SynchronizedMediaReport>(File.ReadAllText(f.FullName));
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
