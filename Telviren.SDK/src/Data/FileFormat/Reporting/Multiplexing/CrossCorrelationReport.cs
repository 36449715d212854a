using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Telviren.SDK.Data.FileFormat.Reporting.Multiplexing
{
    
    /// <summary>
    /// Stores a cross-correlation result as JSON: the name of the base stream, the per-stream error
    /// series, and the best shift for each stream.
    /// </summary>
    public class CrossCorrelationReport
    {
        

        /// <summary>
        /// Initializes a new instance of the <see cref="CrossCorrelationReport" /> class.
        /// </summary>
        public CrossCorrelationReport()
        {
            Error = new Dictionary<string, List<double>>();
            Shift = new Dictionary<string, int>();
            ShiftSeries = new List<int>();
            // Version starts at "1.0"; a deserialized file sets it from the JSON.
            Version = "1.0";
        }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public string Version { get; set; }
        /// <summary>
        /// Gets or sets the base file an the cross correlation reference. Aka. what have the other streams been compared to to calculate their error
        /// </summary>
        /// <value>
        /// The base.
        /// </value>
        public string Base { get; set; }
        /// <summary>
        /// Gets or sets the error. Contains at each index a list with alle the error starting in this index of all other files
        /// </summary>
        /// <value>
        /// The error.
        /// </value>
        public Dictionary<string, List<double>> Error { get; set; }
        /// <summary>
        /// Gets or sets the shift. Contains at which index the distance was the smallest comparing it with the reference file.
        /// </summary>
        /// <value>
        /// The shift.
        /// </value>
        public Dictionary<string, int> Shift { get; set; }
        /// <summary>
        /// Gets or sets the shift series. Contains how the shift changes on every index.
        /// </summary>
        /// <value>
        /// The shift series.
        /// </value>
        public List<int> ShiftSeries { get; set; }
        /// <summary>
        /// Gets or sets the meta data. Additional data that could be needed
        /// </summary>
        /// <value>
        /// The meta data.
        /// </value>
        public string MetaData { get; set; }
        /// <summary>
        /// Gets or sets the mean squared error lin begin end.
        /// </summary>
        /// <value>
        /// The mean squared error lin begin end.
        /// </value>
        public double MeanSquaredError_LinBeginEnd { get; set; }
        /// <summary>
        /// Serializes the time object.
        /// </summary>
        /// <returns></returns>
        public string Serialize()
        {
            // Serializes every public property, including MetaData, even when it is null.
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Deserializes the TimeReport out of a file.
        /// </summary>
        /// <param name="f">The f.</param>
        /// <returns></returns>
        public static CrossCorrelationReport Deserialize(FileInfo f)
        {
            // Returns null both when the file is missing and when it cannot be read or parsed; the
            // exception is only written to the console.
            try
            {
                if (f.Exists)
                {
                    return JsonConvert.DeserializeObject<CrossCorrelationReport>(File.ReadAllText(f.FullName));
                }
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e);
                
            }
            return null;
        }
    }
}
