/*
 * Reads GPS track points for a video and exposes them as a list of timestamped metadata entries.
 * Once Connect attaches it to a parent import method, each metadata file the parent reports starts
 * a fresh read, after which MetadataRead is raised. Every timestamp is anchored to the video's
 * encoding date, read from its shell properties. For .mp4 and .360 inputs, GPS5 records come from
 * a native GPMF parser, trying the video first and then the metadata file; any other file is read
 * line by line as comma-separated NMEA text.
 */
using Telviren.Interfaces;
using Microsoft.WindowsAPICodePack.Shell;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using VideoMetadata = Telviren.Import.Video.Data.VideoMetadata;

namespace Telviren.Import.Video.GoPro
{
    /// <summary>
    /// Exported through MEF as an IVideoImporter, so a composition container can discover it.
    /// </summary>
    [Export(typeof(IVideoImporter))]
    public class GoProImporter : IVideoImporter
    {
        /// <summary>
        /// Replaced rather than cleared on every read, so a list handed out earlier through
        /// MetaData keeps the old points.
        /// </summary>
        List<IVideoMetadata> _videoDataList;
        string _metadata;
        IVideoImportMethod _parent;

        public event EventHandler MetadataFileSet;
        public event EventHandler MetadataRead;

        public Dictionary<string, string> Mappings { get; set; }
        public IEnumerable<IVideoMetadata> MetaData { get { return _videoDataList; } }
        public string MetaDataFile { get { throw new NotImplementedException(); } }
        public string Name { get { return "GoPro"; } }
        public string VideoType { get { return "mp4"; } }
        public string MetadataType { get { return "*.*"; } }

        public GoProImporter()
        {
            _videoDataList = new List<IVideoMetadata>();
        }

        /// <summary>
        /// Must run before any read, because ReadMetaData dereferences _parent to find the video
        /// file.
        /// </summary>
        public void Connect(IVideoImportMethod parent)
        {
            this._parent = parent;
            parent.MetadataFileSet += parent_MetadataFileSet;
        }
        public void ReadMetaData(string metaDataFile)
        {
            _metadata = metaDataFile;
            _videoDataList = new List<IVideoMetadata>();
            ReadMetaData();
            // Raised even when nothing was read, for example when the video has no encoding date
            // and the read returns early.
            OnMetadataRead();
        }
        private void OnMetadataRead()
        {
            if (MetadataRead != null)
                MetadataRead(this, EventArgs.Empty);
        }
        private void parent_MetadataFileSet(object sender, MetadataFileSetEventArgs e)
        {
            _metadata = e.MetaDataFile;
            ReadMetaData(_metadata);
        }
        private void ReadMetaData()
        {
            DateTime creationDate;
            using (var setFile = ShellObject.FromParsingName(_parent.VideoFile))
            {
                var videoTime = setFile.Properties.System.Media.DateEncoded;
                // Without an encoding date the stamps have no day to stand on, so nothing is
                // read and the import reports that the metadata could not be parsed.
                if (videoTime.ValueAsObject == null)
                    return;
                creationDate = (DateTime)videoTime.ValueAsObject;
            }
            if (_metadata.ToLower().EndsWith(".mp4") || _metadata.ToLower().EndsWith(".360"))
            {
                // Each returned line is semicolon-separated: seconds after the encoding date, then
                // latitude, longitude and altitude, all parsed with the invariant culture. An
                // offset of 1.5 on a 10:00:00 encoding date gives a stamp of 10:00:01.5.
                foreach (var line in GpmfParse(_parent.VideoFile, "GPS5"))
                {
                    var values = line.Split(';');
                    var data = new VideoMetadata();
                    {
                        data.Stamp = creationDate.AddSeconds(Convert.ToDouble(values[0], CultureInfo.InvariantCulture));
                        data.Latitude = Convert.ToDecimal(values[1], CultureInfo.InvariantCulture);
                        data.Longitude = Convert.ToDecimal(values[2], CultureInfo.InvariantCulture);
                        data.Altitude = Convert.ToDecimal(values[3], CultureInfo.InvariantCulture);
                    }
                    _videoDataList.Add(data);
                }
                // The chosen metadata file is parsed the same way only when the video itself
                // yields no GPS5 records.
                if (!_videoDataList.Any())
                {
                    foreach (var line in GpmfParse(_metadata, "GPS5"))
                    {
                        var values = line.Split(';');
                        var data = new VideoMetadata();
                        {
                            data.Stamp = creationDate.AddSeconds(Convert.ToDouble(values[0], CultureInfo.InvariantCulture));
                            data.Latitude = Convert.ToDecimal(values[1], CultureInfo.InvariantCulture);
                            data.Longitude = Convert.ToDecimal(values[2], CultureInfo.InvariantCulture);
                            data.Altitude = Convert.ToDecimal(values[3], CultureInfo.InvariantCulture);
                        }
                        _videoDataList.Add(data);
                    }
                }
            }
            else
            {
                // The first entry holds only the encoding date in UTC and comes before any point
                // from the log.
                var videoEl = new VideoMetadata();
                {
                    videoEl.Stamp = creationDate.ToUniversalTime();
                    _videoDataList.Add(videoEl);
                }
                using (var file = new StreamReader(_metadata))
                {
                    string line;
                    while ((line = file.ReadLine()) != null)
                    {
                        var data = new VideoMetadata();
                        // Starts non-null because it is passed by reference to the parser below,
                        // which here only decides whether the line is kept.
                        var time = new DateTime?(default(DateTime));
                        var parts = line.Split(',');
                        // Lines with fewer than three comma fields, or whose second field is not a
                        // UTC time, are skipped.
                        if (parts.Length > 2
                        &&  Telviren.SDK.GIS.GPS.Parsers.UtcParser.TryParse(parts[1], ref time))
                        {
                            // The pattern grows one f per fraction digit, so 123519.25 yields
                            // hhmmss\.ff and a time of 12:35:19.25.
                            var timeFormat = "hhmmss";
                            var itemParts = parts[1].Split('.');
                            if (itemParts.Length > 1)
                            {
                                timeFormat += @"\.";
                                foreach (var letter in itemParts[1])
                                    timeFormat += "f";
                            }
                            var timePart = TimeSpan.ParseExact(parts[1], timeFormat, CultureInfo.InvariantCulture);
                            // Only the time of day comes from the log, in UTC as NMEA gives it; the
                            // date is taken from the encoding date in UTC, so a log that crosses
                            // midnight gets its later entries stamped on the wrong day.
                            data.Stamp = creationDate.ToUniversalTime().Date.Add(timePart);
                            data.NMEA = line;
                            _videoDataList.Add(data);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The native parser's SAFEARRAY of strings is marshalled into a managed string array.
        /// </summary>
        [DllImport("GpmfParser.dll")]
        [return: MarshalAs(UnmanagedType.SafeArray)]
        static extern string[] GpmfParse(string filename, string field);

        /// <summary>
        /// Always null; parsing is done inside this class instead.
        /// </summary>
        public IMetadataReader MetadataReader
        {
            get { return null; }
        }
    }
}
