/*
 * Imports a video file plus a separate metadata stream as a recording. An importer plugin is
 * chosen either in a settings dialog or by name from a command-line config. When that importer
 * raises MetadataRead, the metadata list and the start entry are filled in and a waiting
 * command-line call is released. Run then converts the video into a recording through
 * MediaConverter, keeping only frames spaced by Interval, saves a camera setup, writes one NMEA
 * message per metadata entry and raises ImportCompleted. Run relies on the selected importer, the
 * metadata list and a non-null start entry all being set beforehand.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Threading;
using Telviren.Interfaces;
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Data.FileFormat;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Interfaces.Messages.Coordinates;
using Telviren.SDK.Math.Camera;
using Telviren.SDK.Messages;
using Telviren.SDK.Messages.Coordinates;
using Microsoft.WindowsAPICodePack.Shell;
using Microsoft.WindowsAPICodePack.Shell.PropertySystem;

namespace Telviren.Import.Video
{
    public class VideoImportMethod : IImportMethod, IVideoImportMethod, ILoadRecordingsAfterImport, ICommandLineImportMethod, ICommandLineLogging, IDisposable
    {
        /// <summary>
        /// Owns the loaded importer plugins and is disposed together with this object in
        /// Dispose(bool).
        /// </summary>
        readonly VideoPluginManager _pluginManager;

        IEnumerable<IVideoImporter> _videoImporters;
        /// <summary>
        /// The importer whose metadata is read; set by the dialog's selection event or by
        /// ConfigureCommandLine.
        /// </summary>
        IVideoImporter _importer;

        /// <summary>
        /// Filled at the end of a successful Run with the parent directory and recording name, and
        /// returned by Result().
        /// </summary>
        readonly Dictionary<string, string> _result = new Dictionary<string, string>();

        string _metadataFile;

        /// <summary>
        /// Seconds of video time that must pass between kept frames; defaults to 0.1 and is
        /// compared in CurrentMessageCallback.
        /// </summary>
        decimal _interval = 0.1m;
        List<IVideoMetadata> _metaDataList;
        Recording _recording;

        readonly Dictionary<string, string> _logging  = new Dictionary<string, string>();

        public event EventHandler<MetadataFileSetEventArgs> MetadataFileSet;
        public event EventHandler MetadataRefreshed;
        public event EventHandler<ImportCompletedEventArgs> ImportCompleted;

        /// <summary>
        /// Metadata entry whose Stamp is used as the recording start time; ReadMetaData takes the
        /// first list entry only when this is still null.
        /// </summary>
        IVideoMetadata _start;
        string _videoFile;
        bool _equirect;

        IImportMethodContext _context;
        /// <summary>
        /// _framecount is an estimate of the total number of frames and is used only for progress
        /// reporting; _tick counts the frames seen by the callback.
        /// </summary>
        long _framecount, _tick;
        /// <summary>
        /// _last_message_time is the video time, in seconds, of the last frame that was kept.
        /// </summary>
        double _fps, _last_message_time;

        bool _commandline = false;

        /// <summary>
        /// Set by importer_MetadataRead and never reset, so once set, later waits on it return at
        /// once.
        /// </summary>
        ManualResetEvent MetadataCompleted = new ManualResetEvent(false);


        public VideoImportMethod()
        {
            _pluginManager = new VideoPluginManager();
            // The importer list is taken once, at construction, and is shared by the dialog and
            // the command-line path.
            _videoImporters = _pluginManager.ImportPlugins;
        }

        public IEnumerable<IVideoImporter> VideoImportMethods
        {
            get { return _videoImporters; }
        }

        public decimal Interval
        {
            get { return _interval; }
            set { _interval = value; }
        }

        public bool EquiRect
        {
            get { return _equirect; }
            set { _equirect = value; }
        }

        public string VideoFile
        {
            get { return _videoFile; }
            set { _videoFile = value; }
        }

        public string MetaDataFile
        {
            get { return _metadataFile; }
            set
            {
                // Only a changed path raises MetadataFileSet, so assigning the same path again
                // does not fire the event.
                if (_metadataFile != value)
                {
                    _metadataFile = value;
                    OnMetdataFileSet();
                }
            }
        }

        private void importer_MetadataRead(object sender, EventArgs e)
        {
            // The argument is not read; the list always comes from the selected importer's
            // MetaData.
            ReadMetaData("");
            OnMetadataRefreshed();
            // Signalled after the list and start are filled, so a thread waiting in
            // ConfigureCommandLine sees both ready.
            MetadataCompleted.Set();
        }

        private void OnMetadataRefreshed()
        {
            if (MetadataRefreshed != null)
            {
                MetadataRefreshed(this, EventArgs.Empty);
            }
        }
        public List<IVideoMetadata> MetaDataList
        {
            get { return _metaDataList; }
        }
        public string Name
        {
            get { return "Video with Metadata"; }
        }
        public string info()
        {
            return "requires: VideoType VideoFile MetadataFile Interval Equirect";
        }

        /// <summary>
        /// Each of the five keys is read with the dictionary indexer, so a missing key throws
        /// instead of returning false; every other failure returns false and leaves a message in
        /// Logging.
        /// </summary>
        public bool ConfigureCommandLine(Dictionary<string, string> config)
        {
            _commandline = true;

            HashSet<String> needed = new HashSet<string>();
            needed.Add("VideoType");
            needed.Add("VideoFile");
            needed.Add("MetadataFile");
            needed.Add("Interval");
            needed.Add("Equirect");

            // The type name must match an importer's Name exactly. If none matches, _importer
            // stays unset and no MetadataRead handler is attached, so the method fails before
            // the wait below, which nothing would release.
            foreach (var imp in _videoImporters)
            {
                if (imp.Name.Equals(config["VideoType"]))
                {
                    _importer = imp;
                    _importer.Connect(this);
                    _importer.MetadataRead += importer_MetadataRead;
                }
            }

            if (_importer == null)
            {
                _logging[ICommandLineImportMethodConstants.ERROR_MSG] = "Invalid video type!";
                return false;
            }

            decimal dec = 0;
            // An unparsable Interval or Equirect leaves the current value unchanged (0.1 and false
            // on a fresh instance); the decimal is parsed in the current culture.
            if (Decimal.TryParse(config["Interval"], out dec))
            {
                this.Interval = dec;
            }

            bool val = false;
            if (Boolean.TryParse(config["Equirect"], out val))
            {
                this.EquiRect = val;
            }

            if (!File.Exists(config["VideoFile"]))
            {
                _logging[ICommandLineImportMethodConstants.ERROR_MSG] = "Invalid video file!";
                return false;
            }
            if (!File.Exists(config["MetadataFile"]))
            {
                _logging[ICommandLineImportMethodConstants.ERROR_MSG] = "Invalid metadata file!";
                return false;
            }

            VideoFile = config["VideoFile"];
            // Assigning the metadata path raises MetadataFileSet only if the path differs; the
            // wait below ends only when the importer raises MetadataRead.
            MetaDataFile = config["MetadataFile"];

            // Blocks the calling thread with no timeout.
            MetadataCompleted.WaitOne();
            // A missing start is logged as an error, and the method reports failure so that Run
            // is not started without one.
            if (this.Start == null)
            {
                _logging[ICommandLineImportMethodConstants.ERROR_MSG] = "Could not parse metadata!";
                return false;
            }
            return true;
        }

        public Dictionary<string, string> Result()
        {
            return _result;
        }

        public Dictionary<string, string> Logging
        {
            get { return _logging; }
        }




        public IVideoMetadata Start
        {
            get { return _start; }
            set { _start = value; }
        }

        void OnMetdataFileSet()
        {
            if (MetadataFileSet != null)
                MetadataFileSet.Invoke(this, new MetadataFileSetEventArgs
                {
                    MetaDataFile = _metadataFile
                });
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #region InitialGUI handling
        /// <summary>
        /// Show the gui to select importer, select lat/lon files etc.
        /// </summary>
        /// <returns>true if the user selected a valid combination OK</returns>
        public bool ShowInitialGUI()
        {
            VideoImportSettingsDialog dialog = new VideoImportSettingsDialog();
            dialog.OnImportMethodSelected += dialog_OnImportMethodSelected;
            dialog.OnSetingsButtonClicked += dialog_OnSetingsButtonClicked;
            dialog.Connect(this);

            var result = dialog.ShowDialog();

            // Only an OK result counts as a valid selection; any other way of closing the dialog
            // returns false.
            if (result == System.Windows.Forms.DialogResult.OK)
                return true;
            else
                return false;
        }
        #endregion

        #region Auxiliary methods

        #region IDispose
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _pluginManager.Dispose();
            }
        }
        #endregion

        #region Reading the Metadata
        public bool ReadMetaData(string metaDataFile)
        {
            // The importer's metadata is copied into a new list, so Run can remove entries without
            // touching the importer's data.
            _metaDataList = _importer.MetaData.ToList<IVideoMetadata>();

            if (_metaDataList.Count > 0)
            {
                if (Start == null) //the start may have been set already.
                {
                    _start = this._metaDataList.First<IVideoMetadata>();
                }

                return true;
            }
            // An empty list returns false and leaves Start as it was.
            return false;

        }
        #endregion

        #region Action
        public void Run(IImportMethodContext context)
        {
            if (_commandline)
            {
                // The key is the current time as text, so two entries logged within the same
                // second overwrite each other.
                _logging[DateTime.Now.ToString()] = "Started importing " + VideoFile;
            }

            _context = context;

            // Throws if no start entry was set; the same stamp seeds both the recording writer and
            // the converter.
            DateTime _startTime = _start.Stamp;

            if (string.IsNullOrEmpty(_start.NMEA))
            {
                //remove the start frame from the metadata as this is incomplete
                _metaDataList.RemoveAt(0);
            }

            var factory = new MessageFactory();

            // The new recording is created next to the video file.
            string _recordingPath = new FileInfo(this.VideoFile).DirectoryName;
            string _recName = null;
            string _recParentDir = null;
            string _fullPath = null;

            try
            {
                // A .dat or .idx path is treated as an existing recording: nothing is converted,
                // and its directory is opened directly.
                if (!this.VideoFile.EndsWith(".dat") && !this.VideoFile.EndsWith(".idx"))
                {
                    #region Extract properties from video
                    ///
                    /// Get video properties from file: frame rate and time span
                    ///
                    string fr;
                    string dur;
                    using (var shell = ShellObject.FromParsingName(this.VideoFile))
                    {
                        IShellProperty prop = shell.Properties.System.Video.FrameRate;
                        fr = prop.FormatForDisplay(PropertyDescriptionFormatOptions.None);
                        prop = shell.Properties.System.Media.Duration;
                        dur = prop.FormatForDisplay(PropertyDescriptionFormatOptions.None);
                    }
                    // Only digits and separators are kept from the shell's display text, so a
                    // string like "25.00 frames/second" becomes "25.00"; a comma, as a
                    // comma-decimal locale writes "25,00", is read as the decimal point.
                    _fps = Double.Parse(new String(fr.Where(c => c.Equals('.') || c.Equals(',') || Char.IsDigit(c)).ToArray()).Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                    // The duration text must be exactly hh:mm:ss; any other form throws and is
                    // reported by the catch below.
                    var span = TimeSpan.ParseExact(dur, @"hh\:mm\:ss", System.Globalization.CultureInfo.InvariantCulture);
                    double durationSeconds = span.TotalSeconds;
                    // Both factors are rounded to whole numbers first: 25 fps over 00:02:00 gives
                    // 25 × 120 = 3000, and 29.97 fps rounds to 30.
                    _framecount = Convert.ToUInt32(_fps) * Convert.ToUInt32(durationSeconds);
                    #endregion

                    // Camera label for index 1, used only for the non-equirectangular setup.
                    Dictionary<int, string> labels = new Dictionary<int, string>
                    {
                        { 1, "cam1" }
                    };

                    using (var writer = new RecordingWriter(_recordingPath, _startTime))
                    {
                        // The writer supplies the recording's name and parent directory, which are
                        // later used to reopen the recording and to save the camera setup.
                        _recName = writer.RecordingName;
                        _recParentDir = writer.ParentDirectory;
                        using (var converter = new MediaConverter(this.VideoFile, _startTime, factory, writer, 1)) //keep it on 1 because we cant go back in time
                        {
                            // Appends the frame-thinning callback to the converter's existing
                            // delegate chain, so every converted message passes through it.
                            converter.MessageCallback = converter.MessageCallback + CurrentMessageCallback;
                            converter.Convert();
                        }
                    }

                    _recording = new Recording(Path.Combine(_recordingPath, _recName));
                    _fullPath = Path.Combine(_recParentDir, _recName);

                    CameraServerConfiguration configuration;
                    if (_equirect)
                    {
                        configuration = CameraServerConfigurationFactory.CreateEquirectangularCameraServerConfiguration();
                    }
                    else
                    {
                        configuration = CameraServerConfigurationFactory.CreateCameraServerConfiguration(labels);
                    }
                    // The camera setup is written as setup.hsf inside the recording folder under
                    // the writer's parent directory.
                    CameraServerConfiguration.Save(configuration, _fullPath, "setup.hsf"); 
                }
                else
                {
                    _recording = new Recording(_recordingPath);
                    // For an existing recording, the name is that of the folder holding the file,
                    // and the parent is that folder's own parent.
                    _recName = new FileInfo(_recordingPath).Name;
                    _recParentDir = new FileInfo(_recordingPath).Directory.FullName;
                }
            }
            catch (Exception ex)
            {
                // If the failure happens before the writer exists, _recName is still null and the
                // message begins with ": Conversion Error".
                string error = String.Format("{0}: Conversion Error: {1}", _recName, ex.Message);
                if (_commandline)
                {
                    _logging.Add(ICommandLineImportMethodConstants.EXCEPTION, error);
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show(error);
                }
                // Nothing was made to write the coordinates onto or to open.
                return;
            }

            ///
            /// Open the file to write geographic coordinates onto timestamp
            /// 
            WriteGeographicCoordinates(_recParentDir, _recName);

            // the command line's --import-open opens the recording named here
            _result[ICommandLineImportMethodConstants.PARENT_DIRECTORY] = _recParentDir;
            _result[ICommandLineImportMethodConstants.RECORDING_NAME] = _recName;
            // Subscribers receive the single recording directory built from the same parent and
            // name.
            this.OnImportCompleted(new List<DirectoryInfo> { new DirectoryInfo(Path.Combine(_recParentDir, _recName)) });
        }


        /// <summary>
        /// Returns the message to keep the frame, or null to drop it; it also reports progress as a
        /// side effect.
        /// </summary>
        public IMessage CurrentMessageCallback(IMessage message)
        {
            //progress percentage
            _context.ReportProgress(Math.Min((int)((_tick++ / ((double)_framecount)) * 100), 100));

            // interval
            double timePerFrame = 1 / _fps; // e.g. 25 frames per second
            // A frame passes only when at least Interval seconds of video time have gone by since
            // the last frame that passed; e.g. at 25 fps (0.04 s per frame) and Interval 0.1,
            // roughly every third frame is kept. Returning null drops the frame. The margin keeps
            // an interval equal to the frame time (0.1 s at 10 fps) from losing frames to rounding.
            if ((_tick * timePerFrame) - _last_message_time < (double)this.Interval - 1e-9)
            {
                return null;
            }
            else
            {
                // Stored using the incremented tick, matching the value used in the comparison
                // above.
                _last_message_time = (_tick * timePerFrame);
            }

            return message;
        }

        #endregion

        #region Event Handling
        void dialog_OnImportMethodSelected(object sender, ImportMethodSelectedEventArgs e)
        {
            // The importer picked in the dialog replaces any earlier one and is connected before
            // its MetadataRead is subscribed.
            _importer = e.Importer;

            _importer.Connect(this);
            _importer.MetadataRead += importer_MetadataRead;
        }

        void dialog_OnSetingsButtonClicked(object sender, EventArgs e)
        {
            // Only importers that implement IVideoImporterWithSettings have a settings window; for
            // any other importer the button does nothing.
            var importerWithSettings = _importer as IVideoImporterWithSettings;

            if (importerWithSettings != null)
            {
                importerWithSettings.ShowSettingsGUI();
            }
        }
        #endregion

        /// <summary>
        /// Reopens the recording by parent directory and name, and writes one NMEA message for each
        /// remaining metadata entry, in list order, each holding a UTC time coordinate followed by
        /// a position.
        /// </summary>
        private void WriteGeographicCoordinates(string path, string name)
        {
            using (var writer = new RecordingWriter(path, name))
            {
                var factory = new MessageFactory();

                foreach (IVideoMetadata importVideoMetadata in _metaDataList)
                {
                    var message = factory.GetMessage("NMEA");

                    if (string.IsNullOrEmpty(importVideoMetadata.NMEA))
                    {
                        ICoordinate geo = new GeoGraphicCoordinateSimple(true, importVideoMetadata.Stamp,
                            Convert.ToDouble(importVideoMetadata.Latitude),
                            Convert.ToDouble(importVideoMetadata.Longitude),
                            Convert.ToDouble(importVideoMetadata.Altitude),
                            Convert.ToDouble(importVideoMetadata.Roll),
                            Convert.ToDouble(importVideoMetadata.Pitch),
                            Convert.ToDouble(importVideoMetadata.Azimuth)
                            );
                        ICoordinate time = factory.GetUTCTimeCoordinate(importVideoMetadata.Stamp);
                        message.Coordinates.Add(time);
                        message.Coordinates.Add(geo);
                    }
                    else
                    {
                        ICoordinate time = factory.GetUTCTimeCoordinate(importVideoMetadata.Stamp);
                        // When a sentence is present, the position is parsed from it, and the
                        // separate numeric fields are not used.
                        var nmea = new GeographicCoordinate(importVideoMetadata.NMEA, false);
                        message.Coordinates.Add(time);
                        message.Coordinates.Add(nmea);
                    }

                    writer.Write("NMEA", message);
                }
            }
        }

        private void OnImportCompleted(List<DirectoryInfo> recordings)
        {
            ImportCompletedEventArgs args = new ImportCompletedEventArgs(recordings);
            // Raised only when there is at least one subscriber.
            if (ImportCompleted != null)
            {
                ImportCompleted(this, args);
            }
        }

        #endregion

    }

    /// <summary>
    /// Exported through MEF as an import plugin; each enumeration yields a new VideoImportMethod
    /// with its own plugin manager.
    /// </summary>
    [Export(typeof(IImportPlugin))]
    class VideoImportPlugin : IImportPlugin
    {
        public IEnumerable<IImportMethod> GetImportMethods()
        {
            yield return new VideoImportMethod();
        }
    }
}
