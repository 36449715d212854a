using CsvHelper;
using CsvHelper.Configuration;
using Telviren.Import.Video.Data;
using Telviren.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;

namespace Telviren.Import.Video.Typhoon
{
    [Export(typeof(IVideoImporter))]
    public class TyphoonImporter : IVideoImporter
    {
        private List<IVideoMetadata> _videoDataList;
        private string _metadata;
        private IVideoImportMethod _parent;

        public TyphoonImporter()
        {
            _videoDataList = new List<IVideoMetadata>();
        }
        
        /// <summary>
        /// Event triggered when Metadata file has been set
        /// </summary>
        public event EventHandler MetadataFileSet;

        /// <summary>
        /// Event triggered when Metadata file has been read
        /// </summary>
        public event EventHandler MetadataRead;

        /// <summary>
        /// Mapping values to represent Telviren defined data <see cref="IVideoMetadata"/>
        /// </summary>
        public Dictionary<string, string> Mappings
        {
            get;
            set;
        }

        /// <summary>
        /// Metadata values read from metadata file
        /// </summary>
        public IEnumerable<IVideoMetadata> MetaData
        {
            get
            {
                return _videoDataList;
            }
        }

        /// <summary>
        /// Metadata file to read metadata from
        /// </summary>
        public string MetaDataFile
        {
            get
            {
                return _metadata;
            }
        }

        /// <summary>
        /// Metadata file type
        /// </summary>
        public string MetadataType
        {
            get
            {
                return "csv";
            }
        }

        /// <summary>
        /// Display name of importer
        /// </summary>
        public string Name
        {
            get
            {
                return "Typhoon";
            }
        }

        /// <summary>
        /// Video file type
        /// </summary>
        public string VideoType
        {
            get
            {
                return "mp4";
            }
        }

        /// <summary>
        /// Called on import plugin when available
        /// </summary>
        public void Connect(IVideoImportMethod parent)
        {
            _parent = parent;

            // The handler is added on every call and never removed, so connecting twice reads the
            // file twice.
            parent.MetadataFileSet += parent_MetadataFileSet;
        }

        /// <summary>
        /// Helper method to call Metadata read event
        /// </summary>
        public void ReadMetaData(string metaDataFile)
        {
            // The argument is stored in _metadata, which the private overload reads.
            _metadata = metaDataFile;
            ReadMetaData();
            OnMetadataRead();
        }

        /// <summary>
        /// Helper method to trigger MetaDataRead event
        /// </summary>
        private void OnMetadataRead()
        {
            MetadataRead?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called when metadata files has been selected <see cref="IVideoImporter"/>
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments containing metafile path</param>
        void parent_MetadataFileSet(object sender, MetadataFileSetEventArgs e)
        {
            // The path must be stored before reading, because the parameterless ReadMetaData uses
            // this field.
            _metadata = e.MetaDataFile;

            ReadMetaData(_metadata);
        }

        /// <summary>
        /// Read metadata from file
        /// </summary>
        private void ReadMetaData()
        {
            //create csv configuration
            var config = new CsvConfiguration()
            {
                HasHeaderRecord = true,
                CultureInfo = CultureInfo.InvariantCulture,
            };

            //register class map
            config.RegisterClassMap<TyphoonMetadataMap>();

            // Each call clears the list first, so selecting another file replaces the earlier rows.
            _videoDataList.Clear();
            using (var csv = new CsvReader(new StreamReader(_metadata), config))
            {
                while (csv.Read())
                {
                    var videoData = csv.GetRecord<VideoMetadata>();
                    // Sets pitch to -90.0 on every row (900 scaled by one decimal place, sign
                    // negative), replacing any value read from column 13.
                    videoData.Pitch = new decimal(900, 0, 0, true, 1);
                    _videoDataList.Add(videoData);
                }
            }
        }
        #region IMetadataReader

        /// <summary>
        /// Metadata reader for video metadata
        /// </summary>
        public IMetadataReader MetadataReader
        {
            get
            {
                // This importer has no separate metadata reader; callers receive null.
                return null;
            }
        }
        #endregion
    }
}
