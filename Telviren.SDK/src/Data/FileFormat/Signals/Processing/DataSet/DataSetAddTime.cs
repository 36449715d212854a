/*
 * Sets the Stamp of each dataset frame either to the grabber stamp of its first entry or to a UTC
 * time taken from the NMEA sentence already stored on that dataset frame. It reads that NMEA, as
 * written by DataSetAddNmea, so it must run after that step. HasTime fills the hour, minute,
 * second and millisecond fields through HasHRS10 or GetDateTime. It then combines them with a
 * grabber stamp's date into _time, which Add reads straight away. These fields are shared between
 * calls and hold meaningful values only for the frame just checked.
 */
using Telviren.SDK.Data.FileFormat.Protobuf;
using Telviren.SDK.GIS.GPS.Parsers;
using Telviren.SDK.GIS.GPS.Sentences;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;
using Telviren.SDK.ProtocolBuffers.Coordinates;
using System;
using System.Linq;
using System.Collections.Generic;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing.DataSet
{
    internal class DataSetAddTime : IVisitorSignalProcessing
    {
        IFramesDataSet _dataset;
        ISignalResolver _signalResolver;
        DateTime _time = System.DateTime.MinValue;

        /// <summary>
        /// Sentence IDs accepted as carrying a time of day. They are matched exactly and
        /// case-sensitively against the text before the first comma.
        /// </summary>
        HashSet<string> _utcSentence = new HashSet<string>() 
        {  "$GNGGA","$GLGGA","$GPGGA","$PASHR","$GNRMC","$GLRMC","$GPRMC","$GNZDA","$GLZDA","$GPZDA","$HRS10" };
        
        int _hour;
        int _min;
        int _sec;
        int _msec;
        int _year;
        int _month;
        int _day;
        private IFrameBuilderConfiguration _config;

        /// <summary>
        /// Loads the timestamps from HRS10 or another time sentence.
        /// </summary>
        /// <param name="signal">Raw signal holding the frames and configuration.</param>
        public void Process(ITelvirenRawSignal signal)
        {
            _config = signal.FrameBuilderConfiguration;
            _dataset = signal.Dataset;
            _signalResolver = signal.SignalResolver;

            Add(signal.Frames.Select(x => x.Entries).Select(x => x.Cast<ProtobufIndexEntry>().ToList()).ToList());
        }

        void Add(List<List<ProtobufIndexEntry>> list)
        {
            // Counts only non-empty frames, matching the dataset built from them.
            int index = 0;
            for (int item = 0; item != list.Count; item++)
            {
                var frame = list[item];
                if (frame.Any())
                {
                    // GRABBERSTAMP mode always uses the recorded stamp. In the other mode, the
                    // stamp of the first entry in list order is the fallback when the frame's
                    // sentence yields no usable time.
                    if (_config.FrameTime == FrameTime.GRABBERSTAMP || !HasTime(_dataset.Frames[index].NMEA, frame) )
                    {
                        _dataset.Frames[index].Stamp = frame.First().GrabberStamp;
                    }
                    else
                    {
                        _dataset.Frames[index].Stamp = _time;
                    }
                    index++;
                }
            }
        }

        bool HasTime(string nmea, List<ProtobufIndexEntry> frame)
        {
            if (nmea == null)  { return false; }

            string[] items = nmea.Split(',');
            if (items.Length < 2)  { return false; }

            if (!HasUtc(items[0])) { return false; }

            // The whole sentence goes to HRS10.TryGet, and only if that fails does the second
            // field go to UtcParser. Either one fills the time-of-day fields.
            if (HasHRS10(nmea) || GetDateTime(items[1]))
            {
                foreach (var entry in frame)
                {
                    foreach (var coord in entry.Geographic)
                    {
                        // Only the time of day comes from the sentence; the date comes from the
                        // entry holding this exact sentence. For example, a parsed 12:35:19.500
                        // becomes 12:35:19.500 UTC on that entry's GrabberStamp day.
                        if (coord.Value.NMEA == nmea)
                        {
                            try
                            {
                                _day = entry.GrabberStamp.Day;
                                _month = entry.GrabberStamp.Month;
                                _year = entry.GrabberStamp.Year;
                                _time = new System.DateTime(_year, _month, _day, _hour, _min, _sec, _msec, DateTimeKind.Utc);
                            }
                            catch (Exception)
                            {
                                // An invalid combination of values makes the DateTime constructor
                                // throw. This is reported as no time, so the grabber stamp is used
                                // instead.
                                return false;
                            }
                            return true;
                        }
                    }
                }
                // No entry holds the sentence, so there is no date to combine the time with.
                return false;
            } 
            return false;
        }

        bool HasHRS10(string p)
        {
            TimeSpan t;
            if (HRS10.TryGet(p, out t))
            {
                _min = t.Minutes;
                _sec = t.Seconds;
                _hour = t.Hours;
                _msec = t.Milliseconds;
                return true;
            }
            return false;
        }

        bool GetDateTime(string p)
        {
            DateTime? dt = null;
            bool result = UtcParser.TryParse(p, ref dt);

            if (result)
            {
                var tm = dt.Value;
                _hour = tm.Hour;
                _min = tm.Minute;
                _sec = tm.Second;
                _msec = tm.Millisecond;
            }

            return result;
        }

        bool HasUtc(string s)
        {
            return _utcSentence.Contains(s);
        }

        /// <summary>
        /// Parse configuration string.
        /// </summary>
        /// <param name="config">Frame builder configuration.</param>
        /// <param name="items">Key value to process.</param>
        public static void Parse(IFrameBuilderConfiguration config, string[] items)
        {
            // Both the key and the enum name are matched case-insensitively. An unknown name makes
            // Enum.Parse throw, which leaves FrameTime unchanged.
            if (items[0].ToLower().Equals("frametime") && items.Count() == 2)
            {
                try
                {
                    FrameTime ft = (FrameTime)Enum.Parse(typeof(FrameTime), items[1], true);
                    config.FrameTime = ft;
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
