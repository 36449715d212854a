/*
 * Turns a metadata file announced by a parent import method into a list of video metadata records,
 * using a column mapping and flags set through a settings dialog. Connect subscribes to the
 * parent's file event, and a new file name picks a reader by extension and raises MetadataFileSet.
 * ReadMetaDataTable then reads a table through that reader. Assigning MetadataTable converts each
 * row into a VideoMetadata and appends it to the list exposed by MetaData. MetadataRead is raised
 * after a file is announced, after a table is read and after rows are converted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Telviren.Import.Video.Data;
using Telviren.Interfaces;

namespace Telviren.Import.Video.Generic
{
    /// <summary>
    /// Exported under the IVideoImporter contract so a MEF composition container can discover it.
    /// </summary>
    [Export(typeof(IVideoImporter))]
    public class GenericVideoImporter : IVideoImporterWithSettings
    {
        #region Fields

        private GenericVideoImportSettingsForm _dialog;

        private Dictionary<string, string> _mappings;

        private string _metadatafile;

        private IMetadataReader _metadatareader;

        private DataTable _metadataTable;

        private IVideoImportMethod _parent;

        #endregion

        #region Constructors

        /// <summary>
        /// The settings form is created once and linked back to this importer.
        /// </summary>
        public GenericVideoImporter()
        {
            _dialog = new GenericVideoImportSettingsForm();
            _dialog.Connect(this);
        }

        #endregion

        #region Properties

        public Dictionary<string, string> Mappings
        {
            get { return _mappings; }
            // Keys name metadata fields and values name table columns. A mapping without a "Time"
            // key is refused with a message box, and the previous mapping stays in place.
            set
            {
                if (value.Keys.Contains("Time"))
                {
                    _mappings = value;
                }
                else
                {
                    MessageBox.Show("No time field specified, cannot continue", "Error", MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                }
            }
        }

        public IEnumerable<IVideoMetadata> MetaData
        {
            get { return _videoDataList; }
        }

        public string MetaDataFile
        {
            get { return _metadatafile; }
            // Only a changed name rebuilds the reader, so announcing the same file twice neither
            // replaces the reader nor raises MetadataFileSet.
            private set
            {
                if (_metadatafile != value)
                {
                    _metadatafile = value;
                    OnMetadataFileSet();
                }
            }
        }

        public IMetadataReader MetadataReader
        {
            get { return _metadatareader; }
        }

        public DataTable MetadataTable
        {
            get { return _metadataTable; }
            // Assigning null just stores it; any other table is converted at once, so Mappings and
            // the flags must be set beforehand.
            set
            {
                _metadataTable = value;
                if (_metadataTable != null)
                {
                    PopulateVideoMetadata();
                }
            }
        }

        public string MetadataType
        {
            get { return "csv"; }
        }

        public string Name
        {
            get { return "Configurable"; }
        }

        public string TimeString { get; set; }

        public string VideoType
        {
            get { return ".avi;*.flv;*.mp4;*.mkv;*.webm;*.wmv)|*.avi;*.flv;*.mp4;*.mkv;*.webm;*.mov;*.wmv"; }
        }

        internal string TimeFormat { get; set; }

        internal bool TimeIsUTC { get; set; }

        internal bool FixedPitch { get; set; }

        internal bool Degrees { get; set; }

        internal bool South { get; set; }

        internal bool West { get; set; }
        #endregion

        /// <summary>
        /// Connect must run before the parent announces a file, since the file name only arrives
        /// through this subscription.
        /// </summary>
        public void Connect(IVideoImportMethod parent)
        {
            _parent = parent;
            parent.MetadataFileSet += parent_MetadataFileSet;
        }

        public event EventHandler MetadataFileSet;

        public event EventHandler MetadataRead;

        public void ReadMetaData(string metaDataFile)
        {
            this.ReadMetaData();
        }

        /// <summary>
        /// Needs a file to have been announced first; until then no reader exists.
        /// </summary>
        public DataTable ReadMetaDataTable(bool hasHeader, string delimiter = ",")
        {
            DataTable dataTable = _metadatareader.ReadMetadada(hasHeader, delimiter);
            OnMetadataRead();
            return dataTable;
        }

        public bool ShowSettingsGUI()
        {
            if (_dialog.ShowDialog() == DialogResult.OK)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The reader gets the file name before listeners hear the event, so a handler may read
        /// straight away.
        /// </summary>
        private void OnMetadataFileSet()
        {
            string fileExtension = Path.GetExtension(MetaDataFile);
            _metadatareader = MetadataReaderFactory.Create(fileExtension);
            _metadatareader.MetadataFile = MetaDataFile;

            if (MetadataFileSet != null)
            {
                MetadataFileSet(this, EventArgs.Empty);
            }
        }

        private void OnMetadataRead()
        {
            if (MetadataRead != null)
            {
                MetadataRead(this, EventArgs.Empty);
            }
        }

        private void parent_MetadataFileSet(object sender, MetadataFileSetEventArgs e)
        {
            MetaDataFile = e.MetaDataFile;
            // Nothing is read until the settings map the columns; the parent hears at once what
            // there is, so that a wait for the metadata (as on the command line) ends.
            OnMetadataRead();
        }

        private void PopulateVideoMetadata()
        {
            var timeConverter = new TimeConverter();
            CultureInfo invariantCulture = CultureInfo.InvariantCulture;

            // A row is added only if every mapped field converts. Any exception, such as a missing
            // column, an unparsable number or unset Mappings, drops that row silently and moves on
            // to the next.
            foreach (DataRow row in _metadataTable.Rows)
            {
                var videoMetadata = new VideoMetadata();

                // With FixedPitch the pitch is fixed at -90, and a mapped Pitch column is ignored
                // below.
                if (FixedPitch)
                {
                    videoMetadata.Pitch = -90.0m;
                }

                try
                {
                    foreach (string key in Mappings.Keys)
                    {
                        if (key != "Time")
                        {
                            // Numbers are parsed with the invariant culture, so "12.5" reads as
                            // twelve and a half whatever the machine's locale.
                            decimal number = Convert.ToDecimal(row[Mappings[key]], invariantCulture);

                            switch (key)
                            {
                                case "Altitude":
                                    videoMetadata.Altitude = number;
                                    break;
                                case "Latitude":
                                    if (Degrees)
                                    {
                                        videoMetadata.Latitude = ToDecimals(number, South);
                                    }
                                    else
                                        videoMetadata.Latitude = number;
                                    break;
                                case "Longitude":
                                    if (Degrees)
                                    {
                                        videoMetadata.Longitude = ToDecimals(number, West);
                                    }
                                    else
                                        videoMetadata.Longitude = number;
                                    break;
                                case "Roll":
                                    videoMetadata.Roll = number;
                                    break;
                                case "Pitch":
                                    if (!FixedPitch)
                                    {
                                        videoMetadata.Pitch = number;
                                    }
                                    break;
                                case "Azimuth":
                                    videoMetadata.Azimuth = number;
                                    break;
                            }
                        }
                        else
                        {
                            videoMetadata.Stamp = timeConverter.Convert(row[Mappings[key]].ToString(), TimeFormat,
                                TimeIsUTC);
                        }
                    }
                    // Rows are appended, and the list is not cleared here, so a second table adds
                    // to the records of the first.
                    _videoDataList.Add(videoMetadata);
                }
                catch (Exception)
                {
                }
            }
            OnMetadataRead();
        }


        private void ReadMetaData()
        {

        }


        /// <summary>
        /// Convert degrees and decimal minutes to decimal degrees
        /// </summary>
        /// <param name="degrees">Degreess and decimals lat or long e.g. 6052.981 is lat 60 degrees 52.981 minutes</param>
        /// <param name="flip">shoul;d the value be negative, aka. S and W</param>
        /// <returns>Decimalvalue in decimal degrees</returns>
        private decimal ToDecimals(decimal degrees, bool flip)
        {
            // Example: 6052.981 gives 60 whole degrees, and 52.981 minutes / 60 = 0.88302, so the
            // result is 60.88302, or -60.88302 when flip is set.
            var tempDegree = Convert.ToDouble(degrees);
            // Sets the integer part of the input value
            var wholeDegrees = (uint)(((double)tempDegree) / 100);

            // Decimals is the value minus integer value times 100 divided by 60
            double decimalDegrees = wholeDegrees + (tempDegree - (wholeDegrees * 100)) / 60;

            if (flip)
                decimalDegrees *= -1;

            return Convert.ToDecimal(decimalDegrees);
        }

        /// <summary>
        /// MetaData hands out this same list, so callers see later additions.
        /// </summary>
        private List<IVideoMetadata> _videoDataList = new List<IVideoMetadata>();
    }
}
