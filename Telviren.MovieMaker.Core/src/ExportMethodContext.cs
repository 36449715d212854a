namespace Telviren.MovieMaker.Core
{
    using Telviren.Interfaces;
    using Telviren.SDK.Data.Entities;
    using Telviren.SDK.Data.FileFormat.FramesImageDirectory;
    using Telviren.SDK.Decoding.Interfaces;
    using Telviren.SDK.Interfaces;
    using Telviren.SDK.Window;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;

    /// <summary>
    ///     The export method context, contains all export information, provides for a clean method call.
    /// </summary>
    public class ExportMethodContext : IExportMethodContext, ICommandLineLogging
    {
        /// <summary>
        /// Source of CancellationPending; it is only read here, so cancelling happens on the worker
        /// that was passed in and this context never clears it.
        /// </summary>
        private readonly BackgroundWorker _backgroundWorker;

        /// <summary>
        ///     The logging.
        /// </summary>
        private readonly Dictionary<string, string> _logging = new Dictionary<string, string>();

        /// <summary>
        ///     Initializes a new instance of the <see cref="ExportMethodContext" /> class.
        /// </summary>
        /// <param name="method">
        ///     The method.
        /// </param>
        /// <param name="exportEquiRectangular">
        ///     The export equi rectangular.
        /// </param>
        /// <param name="exportWithInterval">
        ///     The export with interval.
        /// </param>
        /// <param name="quality">
        ///     The quality.
        /// </param>
        /// <param name="fileName">
        ///     The file name.
        /// </param>
        /// <param name="writeMetadata">
        ///     The write metadata.
        /// </param>
        /// <param name="interval">
        ///     The interval.
        /// </param>
        /// <param name="cameraConfig">
        ///     The camera server configuration.
        /// </param>
        /// <param name="imageSize">
        ///     The image size.
        /// </param>
        /// <param name="fps">
        ///     The fps.
        /// </param>
        /// <param name="parameters">
        ///     The parameters.
        /// </param>
        public ExportMethodContext(
            IExportMethod method,
            bool exportEquiRectangular,
            CameraOffScreenWindow offscreen,
            IExportWorker worker,
            List<IStreamInfo> streams,
            List<Recording> recordings,
            string conversionMethod,
            bool exportWithInterval,
            string quality,
            string fileName,
            bool writeMetadata,
            int interval,
            ICameraServerConfiguration cameraConfig,
            Size imageSize,
            int fps,
            bool multiblend,
            IDictionary<string, object> parameters,
            BackgroundWorker backgroundWorker,
            int brightenvalue,
            bool flatexport,
            bool motionCompensatedOutput,
            bool fromCommandLine = false,
            ILadybugDecodingOptions ladybugDecodingOptions = null)
        {
                Method = method;
                ExportEquiRectangular = exportEquiRectangular;
                MotionCompensatedOutput = motionCompensatedOutput;
                LadybugDecodingOptions = ladybugDecodingOptions;
                Streams = streams;
                ConversionMethod = conversionMethod;
                ExportWithInterval = exportWithInterval;
                Quality = quality;
                FileName = fileName;
                WriteMetadata = writeMetadata;
                Recordings = recordings;
                Interval = interval;
                CameraServerConfiguration = cameraConfig;
                ImageSize = imageSize;
                FPS = fps;
                ExportWorker = worker;
                // Copies the caller's dictionary, so keys added or removed later on either side do
                // not reach the other. The values themselves are shared. A null argument throws
                // here.
                Parameters = new Dictionary<string, object>(parameters);
                Multiblend = multiblend;
                BrightenValue = brightenvalue;
                // The flatexport argument is stored as BuildFolderStructure without inversion, so
                // true here means whatever the caller passed as flatexport.
                BuildFolderStructure = flatexport;
                // Created for every context even though the property is obsolete, so older callers
                // still find a non-null creator.
                Creator = new FramesDataSetCreator();
                CameraOffScreenWindow = offscreen;
                // Kept only for CancellationPending; a null worker is not rejected here but makes
                // that property throw when read.
                _backgroundWorker = backgroundWorker;
                FromCommandLine = fromCommandLine;
         }

        /// <summary>
        ///     Gets the brighten value.
        /// </summary>
        public int BrightenValue { get; set; }

        /// <summary>
        ///     Gets a value indicating whether build folder structure.
        /// </summary>
        public bool BuildFolderStructure { get; }

        /// <summary>
        /// Fixed at construction; the window instance is shared with the caller, not created by
        /// this context.
        /// </summary>
        public CameraOffScreenWindow CameraOffScreenWindow { get; }

        /// <summary>
        ///     Gets or sets the camera server configuration.
        /// </summary>
        public ICameraServerConfiguration CameraServerConfiguration { get; set; }

        /// <summary>
        ///     Gets a value indicating whether cancellation pending.
        /// </summary>
        public bool CancellationPending { get => _backgroundWorker.CancellationPending; }

        /// <summary>
        /// Passed through unchanged; no format or allowed values are checked here.
        /// </summary>
        public string ConversionMethod { get; }

        /// <summary>
        /// Kept for older callers; new code reads the matching settings from Parameters instead.
        /// </summary>
        [Obsolete("Use Parameters")]
        public FramesDataSetCreator Creator { get; }

        /// <summary>
        ///     Gets or sets a value indicating whether export equi rectangular.
        /// </summary>
        public bool ExportEquiRectangular { get; set; }

        /// <summary>
        /// Never set by the constructor, so it stays false unless a caller assigns it afterwards.
        /// </summary>
        public bool ExportUtm { get; set; }

        /// <summary>
        ///     Gets a value indicating whether export with interval.
        /// </summary>
        public bool ExportWithInterval { get; }

        /// <summary>
        ///     Gets the export worker.
        /// </summary>
        public IExportWorker ExportWorker { get; }

        /// <summary>
        ///     Gets or sets the file name.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        ///     Gets or sets the fps.
        /// </summary>
        public int FPS { get; set; }

        /// <summary>
        ///     Gets or sets the image size.
        /// </summary>
        public Size ImageSize { get; set; }

        /// <summary>
        ///     Gets the interval.
        /// </summary>
        public int Interval { get; set; }

        /// <summary>
        ///     Gets the logging.
        /// </summary>
        public Dictionary<string, string> Logging => _logging;

        /// <summary>
        ///     Gets the method.
        /// </summary>
        public IExportMethod Method { get; }

        /// <summary>
        ///     Gets or sets a value indicating whether motion compensated output.
        /// </summary>
        public bool MotionCompensatedOutput { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether multiblend.
        /// </summary>
        public bool Multiblend { get; set; }

        /// <summary>
        ///     Gets or sets the parameters.
        /// </summary>
        public IDictionary<string, object> Parameters { get; set; }

        /// <summary>
        ///     Gets the quality.
        /// </summary>
        public string Quality { get; }

        /// <summary>
        ///     Gets the recordings.
        /// </summary>
        public List<Recording> Recordings { get; }

        /// <summary>
        /// The same list instance the caller passed in, so changes made by either side are visible
        /// to both.
        /// </summary>
        public List<IStreamInfo> Streams { get; }
        /// <summary>
        ///     Gets or sets a value indicating whether write metadata.
        /// </summary>
        public bool WriteMetadata { get; set; }

        /// <summary>
        /// Optional; null when the caller leaves the constructor default.
        /// </summary>
        public ILadybugDecodingOptions LadybugDecodingOptions { get; set; }

        /// <summary>
        ///     The log.
        /// </summary>
        /// <param name="key">
        ///     The key.
        /// </param>
        /// <param name="value">
        ///     The value.
        /// </param>
        public void Log(string key, string value)
        {
            // Every entry is echoed to the console as well, so command-line runs show the log
            // live. The dictionary keeps one value per key, so a repeated key overwrites the
            // earlier value.
            Console.WriteLine(key + " : " + value);
            _logging[key] = value;
        }

        public void Log(DateTime dt, string value)
        {
            // The key is a time of day with no date, at a tenth of a millisecond. Example:
            // 14:03:07.1234. Two entries that format to the same key keep only the later value,
            // and entries from different days can collide.
            string key = dt.ToString("HH:mm:ss.ffff");
            Console.WriteLine(key + " : " + value);
            _logging[key] = value;
        }

        /// <summary>
        ///     The report progress.
        /// </summary>
        /// <param name="progress">
        ///     The progress.
        /// </param>
        public void ReportProgress(int progress)
        {
            // Raised on the calling thread, not through the BackgroundWorker, so handlers that
            // touch UI must marshal the call themselves. With no subscribers nothing happens. No
            // user state is passed.
            this.ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(progress, null));
        }
        /// <summary>
        /// Defaults to false when the constructor argument is omitted.
        /// </summary>
        public bool FromCommandLine { get; set; }
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
    }
}
