using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Telviren.SDK.GIS.GPS.Sentences;

namespace Telviren.SDK.GIS.GPS
{
    /// <summary>
    ///     Groups GPS NMEA strings into frames based on their UTC time stamp
    ///     and provides an API to step through the frames.
    /// </summary>
    public class GPSReadingReferenceStream
    {
        private object _lock = new object();

        private readonly List<NmeaFrame> _frames = new List<NmeaFrame>();

        /// <summary>
        /// Only these sentences carry a UTC time stamp in field 1 and can open a new frame.
        /// </summary>
        private List<GPSReading.TalkerID> UTC_TALKERS = new List<GPSReading.TalkerID>()
        {
            GPSReading.TalkerID.GPGGA,
            GPSReading.TalkerID.GPRMC,
            GPSReading.TalkerID.PASHR
        };

        private int _current;

        /// <summary>
        /// A sentence received before the first time-stamped sentence has no frame to join and is
        /// dropped.
        /// </summary>
        public void Insert(IComparable comp, string nmea)
        {
            lock (_lock)
            {
                var tokens = nmea.Split(',');

                var talker = TalkerId(tokens);
                if (UTC_TALKERS.Contains(talker) && tokens.Count() > 1)
                {
                    var utc = Utc(tokens[1]);
                    if (utc.HasValue)
                        Compare(utc.Value);
                }

                //Adding new sentence to latest frame
                if (_frames.Any())
                    _frames.Last().Sentences.AddLast(new NmeaEntry(comp, nmea));
            }
        }

        private void Compare(double utc)
        {
            // A new frame starts when the time stamp changes, also when it wraps at midnight; equal
            // stamps append to the current frame.
            if (!_frames.Any() || (_frames.Last().Utc != utc))
                _frames.Add(new NmeaFrame(utc));
        }


        public GPSReading Query(IComparable coordinate)
        {
            return null;
        }

        /// <summary>
        ///     Increments the index and returns true if the frame is still in range of the list
        /// </summary>
        public bool Inc()
        {
            lock (_lock)
                return ++_current < _frames.Count;
        }

        public NmeaFrame Current()
        {
            lock (_lock)
                if (_current < _frames.Count)
                    return _frames[_current];

            return null;
        }

        /// <summary>
        ///     Increments the index while the index is still less than the list count and the queried
        ///     coordinate is greater than the actual frame
        ///     If the coordinate is fitting a frame the frame will be returned otherwise null is going to be returned
        /// </summary>
        public NmeaFrame FindNext(IComparable coordinate)
        {
            int comparison = 1;
            // Advances while the coordinate is greater than the frame's smallest coordinate;
            // returns the frame only on an exact match, otherwise null. After Reset, _current is
            // -1 and indexing throws.
            while (_current < _frames.Count && (comparison = coordinate.CompareTo(_frames[_current].Coordinate())) > 0)
            {
                ++_current;
            }
            if (comparison == 0)
                return _frames[_current];
            return null;
        }

        /// <summary>
        ///     Sets the stream index to the beginning of the stream for further queries
        /// </summary>
        public void Reset()
        {
            // Set to -1 so the first Inc lands on frame 0.
            lock (_lock)
                _current = -1;
        }

        public void FinalizeStream()
        {
            lock (_lock)
            {
                FinalizeGPSV();
            }
        }

        /// <summary>
        ///     GPSV tend to be lost in the spamy UDP packets.
        ///     Scorll through the frames, find missing entries and put them in order, if they are available in other frames.
        /// </summary>
        private void FinalizeGPSV()
        {
            // A GSV group must start with message 1 and continue in consecutive numbers; leading
            // messages belong to the previous frame, and breaks in the sequence go to the next.
            for (int i = 0; i != _frames.Count; i++)
            {
                var entriesInWrongFrame = new List<NmeaEntry>();
                var entriesInPreviousFrame = new Queue<NmeaEntry>();

                Gpgsv startMsg = null;
                Gpgsv lastMsg = null;

                foreach (var entry in _frames[i].Sentences)
                {
                    var s = entry.Sentence;
                    if (s.StartsWith("$GPGSV"))
                    {
                        var gpgsv = new Gpgsv(s);
                        if (gpgsv.Valid)
                        {
                            if (lastMsg == null)
                            {
                                if (gpgsv.MsgNr == 1)
                                    lastMsg = gpgsv;
                                else
                                    entriesInPreviousFrame.Enqueue(entry);

                                startMsg = lastMsg;
                            }
                            else
                            {
                                if ((startMsg.MsgNr + 1) == gpgsv.MsgNr)
                                    startMsg = gpgsv;
                                else
                                    entriesInWrongFrame.Add(entry);
                            }
                        }
                    }
                }
                {
                    //adding to previous frame
                    if (i - 1 > 0)
                    {
                        while (entriesInPreviousFrame.Count > 0)
                        {
                            var entry = entriesInPreviousFrame.Dequeue();
                            _frames[i].Sentences.Remove(entry);
                            _frames[i - 1].Sentences.AddLast(entry);
                        }
                    }

                    //adding to next frame
                    entriesInWrongFrame.Reverse();
                    if (i + 1 < _frames.Count)
                        foreach (var entry in entriesInWrongFrame)
                        {
                            _frames[i].Sentences.Remove(entry);
                            _frames[i + 1].Sentences.AddFirst(entry);
                        }
                }

            }
        }

        private class Gpgsv
        {
            public Gpgsv(string nmea)
            {
                Valid = true;
                try
                {
                    var token = nmea.Split(',');
                    MsgCnt = int.Parse(token[1]);
                    MsgNr = int.Parse(token[2]);
                }
                catch (Exception)
                {
                    Valid = false;
                }
            }

            /// <summary>
            ///     Show if the sentence is valid
            /// </summary>
            public bool Valid
            {
                get;
                private set;
            }

            /// <summary>
            ///     Provides the amount of messages that a single gpx consists of
            /// </summary>
            public int MsgCnt { get; private set; }

            public int MsgNr { get; private set; }
        }

        public class NmeaEntry
        {
            public IComparable Coordinate { get; private set; }
            public string Sentence { get; private set; }

            public NmeaEntry(IComparable t, string nmea)
            {
                Sentence = nmea;
                Coordinate = t;
            }
        }

        /// <summary>
        ///     A nmea frame contains everything that is sent to the PC in a span of time.
        /// </summary>
        public class NmeaFrame
        {
            private GPSReading _reading;

            public double Utc { get; private set; }

            /// <summary>
            ///     List of nmea sentences (as string) that are all tagged with the same timestamp
            /// </summary>
            public LinkedList<NmeaEntry> Sentences { get; private set; }

            public Dictionary<IComparable, int> Coordinates { get; private set; }

            public NmeaFrame(double utc)
            {
                Utc = utc;
                Sentences = new LinkedList<NmeaEntry>();
            }

            /// <summary>
            ///     Returns the smallest coordinate referenced by the sentences of this frame
            /// </summary>
            public IComparable Coordinate()
            {
                // The coordinate count table is built once and cached, so sentences added
                // afterwards are not reflected.
                if (Coordinates == null)
                {
                    Coordinates = new Dictionary<IComparable, int>();
                    foreach (var entry in Sentences)
                    {
                        if (!Coordinates.ContainsKey(entry.Coordinate))
                            Coordinates.Add(entry.Coordinate, 1);
                        else
                            Coordinates[entry.Coordinate]++;
                    }
                }



                // Throws if the frame has no sentences.
                return Coordinates.Keys.OrderBy(x => x).First();
            }

            public GPSReading GPSreading()
            {
                if (_reading == null)
                    _reading = GPSReading.Parse(Sentences.Select(x => x.Sentence));

                return _reading;
            }
        }
        private double? Utc(string token)
        {
            try
            {
                return double.Parse(token, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                ;
            }

            return null;
        }

        private GPSReading.TalkerID TalkerId(string[] nmeaTokens)
        {
            var id = GPSReading.TalkerID.UNKOWN;
            try
            {
                // Strips the leading '$', so "$GPGGA" is parsed as GPGGA, case-insensitively.
                var talker = nmeaTokens[0].Substring(1, nmeaTokens[0].Length - 1);
                if (Enum.TryParse(talker, true, out id))
                {
                    return id;
                }
            }
            catch (Exception)
            {
                return GPSReading.TalkerID.UNKOWN;
            }

            return GPSReading.TalkerID.UNKOWN;
        }
    }
}
