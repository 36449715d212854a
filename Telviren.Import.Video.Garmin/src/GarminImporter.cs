using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dynastream.Fit;
using Telviren.Interfaces;
using Microsoft.WindowsAPICodePack.Shell;
using Microsoft.WindowsAPICodePack.Shell.PropertySystem;
using Telviren.Import.Video.Data;
using DateTime = System.DateTime;

namespace Telviren.Import.Video.Garmin
{
    [Export(typeof(IVideoImporter))]
    public class GarminImporter : IVideoImporter
    {
        /// <summary>
        /// These fields are static because OnMesg is static, so every instance shares the parsed
        /// samples and the time base.
        /// </summary>
        private static FileStream fitSource;
        private static List<IVideoMetadata> _videoDataList;
        private static double Timestamp = 0;
        private static double SystemTimestamp = 0;
        private static double LocalTimestamp = 0;
        private static double TimestampMs = 0;
        private static double SystemTimestampMs = 0;
        /// <summary>
        /// FIT timestamps count seconds from this UTC epoch, 1989-12-31 00:00:00.
        /// </summary>
        private static DateTime GroundDate = new DateTime(1989, 12, 31, 0, 0, 0, DateTimeKind.Utc);
        private static bool initialized = false;
        private string _metadata;
        private IVideoImportMethod _parent;


        /// <summary>
        /// Replaces the shared static list, so a new instance drops samples gathered by an earlier
        /// one.
        /// </summary>
        public GarminImporter()
        { _videoDataList = new List<IVideoMetadata>(); }

        public event EventHandler MetadataFileSet;

        public event EventHandler MetadataRead;

        public Dictionary<string, string> Mappings { get; set; }

        public IEnumerable<IVideoMetadata> MetaData { get { return _videoDataList; } }

        public string MetaDataFile { get { return _metadata; } }

        public string MetadataType { get { return ".fit"; } }

        public string Name => "Garmin";

        public string VideoType { get { return "mp4"; ; } }

        public void Connect(IVideoImportMethod parent)
        {
            _parent = parent;
            // Reading is driven by the parent: each new metadata file set on it triggers a full
            // read.
            parent.MetadataFileSet += parent_MetadataFileSet;
        }

        public void ReadMetaData(string metaDataFile)
        {
            _metadata = metaDataFile;
            // A fresh list per read keeps samples from an earlier file from piling up with the new
            // ones.
            _videoDataList = new List<IVideoMetadata>();
            ReadMetaData();
            OnMetadataRead();
        }

        private void OnMetadataRead()
        {
            if ((MetadataRead != null))
            {
                MetadataRead(this, EventArgs.Empty);
            }
        }

        private void parent_MetadataFileSet(object sender, MetadataFileSetEventArgs e)
        {
            _metadata = e.MetaDataFile;
            ReadMetaData(_metadata);
        }

        private void ReadMetaData()
        {
            fitSource = new System.IO.FileStream(_metadata, System.IO.FileMode.Open, System.IO.FileAccess.Read);

            // Create a decoder that will read the data from our file
            Decode decode = new Decode();

            // The easiest way to process the data in a FIT file is to use the
            // MesgBroadcaster class.  This class will process all messages contained
            // in the FIT file, and broadcast them through a series of events that
            // it offers.
            MesgBroadcaster mesgBroadcaster = new MesgBroadcaster();

            // Connect the Decode and MesgBroadcaster objects together so that as Decode
            // reads each message it will be broadcast to anyone who is listening
            decode.MesgEvent += mesgBroadcaster.OnMesg;

            // Connect the data consumer - method below - to the message production
            // pipeline so we can process messages as they are decoded
            mesgBroadcaster.MesgEvent += OnMesg;

            // Before attempting to read the file, ensure that it is a FIT File
            bool status = decode.IsFIT(fitSource);

            // Check the integrity of the file
            status &= decode.CheckIntegrity(fitSource);
            // Decoding only runs normally when both the FIT header check and the integrity check
            // pass.
            if (status == true)
            {
                // Process the file.  As the file is processed, the various components that were connected to
                // the decode object will be notified of the data contained in the file.
                decode.Read(fitSource);
            }
            else
            {
                // The file isn't a valid FIT file.
                try
                {
                    // When the header is fine but the data size is off, a normal read is still
                    // tried; otherwise the header is ignored.
                    if (decode.InvalidDataSize)
                    {
                        //Even if the data isn't the right size try to decode. Most applications will do this.
                        decode.Read(fitSource);
                    }
                    else
                    {
                        decode.Read(fitSource, DecodeMode.InvalidHeader);
                    }
                }
                catch (FitException ex)
                {
                    MessageBox.Show("decoder caught FitException: " + ex.Message);
                }
            }

            // The FIT file is closed before the video file is queried for its duration.
            fitSource.Close();
            String time;

            using (ShellObject shell = ShellObject.FromParsingName(_parent.VideoFile))
            {
                IShellProperty prop = shell.Properties.System.Media.Duration;
                time = prop.FormatForDisplay(PropertyDescriptionFormatOptions.None);

            }

            // Get videolength and extract starttime from videofile timestamp
            TimeSpan duration = TimeSpan.ParseExact(time, @"hh\:mm\:ss", CultureInfo.InvariantCulture);
            // The video start is the file's last write time minus its length, which assumes the
            // file was last written when recording ended. The duration is whole seconds only, and
            // ParseExact throws if the text is not hh:mm:ss.
            DateTime stamp = new FileInfo(_parent.VideoFile).LastWriteTime - duration;

            // Get the data sample matching the start time to the second
            _parent.Start = _videoDataList.Select(x => x).Where(x => x.Stamp.AddTicks(-x.Stamp.Ticks % TimeSpan.TicksPerSecond) == stamp.AddTicks(-stamp.Ticks % TimeSpan.TicksPerSecond)).FirstOrDefault();


            if (_parent.Start == null)
            {

                // Use first sample found, it will be wrong but it will have to do since starttime cannot be found. Can happen in situations with partial missing gps-logs. 
                MessageBox.Show("Warning: Start time of video not found in .fit file, possibly wrong .fit file or partially missing gps. Video will be matched with the first gps found.");
                if (_videoDataList.Count == 0)
                {
                    return;
                }
                var videoMetadata = new VideoMetadata();
                videoMetadata.Stamp = stamp;
                videoMetadata.Latitude = _videoDataList.FirstOrDefault().Latitude;
                videoMetadata.Longitude = _videoDataList.FirstOrDefault().Longitude;
                videoMetadata.Altitude = _videoDataList.FirstOrDefault().Altitude;

                _videoDataList.Insert(0, videoMetadata);
                _parent.Start = _videoDataList.FirstOrDefault();
            }
        }

        ///////////////////////////////////////////////////////////////////////
        // This method is called whenever the MesgBroadcaster object broadcasts a
        // message. Timestamp correlation messages set the time base; GPS metadata
        // messages are turned into video metadata samples.
        private static void OnMesg(object sender, MesgEventArgs e)
        {
            if (e.mesg.Name.Equals("TimestampCorrelation"))
            {
                foreach (Field field in e.mesg.Fields)
                {
                    switch (field.GetName())
                    {
                        case "Timestamp":
                            Timestamp = double.Parse(field.GetValue(0).ToString()); break;
                        case "SystemTimestamp":
                            SystemTimestamp = double.Parse(field.GetValue(0).ToString()); break;
                        case "LocalTimestamp":
                            LocalTimestamp = double.Parse(field.GetValue(0).ToString()); break;
                        case "TimestampMs":
                            TimestampMs = double.Parse(field.GetValue(0).ToString()); break;
                        case "SystemTimestampMs":
                            SystemTimestampMs = double.Parse(field.GetValue(0).ToString()); break;
                    }
                }
                // Any later correlation message overwrites the time base for the samples that
                // follow it.
                initialized = true;
            }
            else
            {

                DateTime vStamp;
                // Messages that arrive before the first TimestampCorrelation are skipped, because
                // no time base exists yet.
                if (initialized)
                {
                    // The base is the correlation's local time minus its system time, so a
                    // sample's system-time offset can be added to it. For example, with
                    // SystemTimestamp 500 and SystemTimestampMs 250, a sample with Timestamp 510
                    // and TimestampMs 300 gets a stamp 10.05 s after the correlation's local time.
                    DateTime systemDate = GroundDate.AddSeconds(LocalTimestamp);
                    vStamp = systemDate.Subtract((TimeSpan.FromSeconds(SystemTimestamp)).Add(TimeSpan.FromMilliseconds(SystemTimestampMs)));


                    double lat = 0;
                    double lon = 0;
                    double alt = 0;
                    double ts = 0;
                    double timestampMs = 0;
                    if (e.mesg.Name.Equals("GpsMetadata"))
                    {
                        foreach (Field field in e.mesg.Fields)
                        {
                            switch (field.GetName())
                            {
                                case "UtcTimestamp":
                                    double.Parse(field.GetValue(0).ToString()); break;
                                case "Timestamp":
                                    ts = double.Parse(field.GetValue(0).ToString()); break;
                                case "PositionLat":
                                    // FIT positions are in semicircles, where 2^31 equals 180
                                    // degrees. For example, 1073741824 becomes 90.0.
                                    lat = double.Parse(field.GetValue(0).ToString()) * (180 / Math.Pow(2, 31)); break;
                                case "PositionLong":
                                    lon = double.Parse(field.GetValue(0).ToString()) * (180 / Math.Pow(2, 31)); break;
                                case "EnhancedAltitude":
                                    alt = double.Parse(field.GetValue(0).ToString()); break;
                                case "TimestampMs":
                                    timestampMs = double.Parse(field.GetValue(0).ToString()); break;

                            }
                        }

                        var videoMetadata = new VideoMetadata();
                        // The sample time is the base plus the message's seconds and milliseconds.
                        videoMetadata.Stamp = vStamp.AddSeconds(ts).AddMilliseconds(timestampMs);
                        videoMetadata.Latitude = Convert.ToDecimal(lat);
                        videoMetadata.Longitude = Convert.ToDecimal(lon);
                        videoMetadata.Altitude = Convert.ToDecimal(alt);
                        _videoDataList.Add(videoMetadata);
                    }
                }
            }
        }

        public Telviren.Interfaces.IMetadataReader MetadataReader
        {
            // This importer supplies no metadata reader.
            get { return null; }
        }
    }
}
