/*
 * Fills latitude, longitude, altitude, heading, fix quality and satellite count of each dataset
 * frame from the GPS data in its signal frame, unless the configuration uses a GPS reading
 * reference stream. For each frame with entries, Add first parses a reading from GPS-typed devices
 * when the signal has NMEA streams, then from all geographic entries. A reading is accepted only
 * if Update finds a non-zero latitude and longitude. If neither fills the position,
 * TryFindCoordinates copies raw X, Y and Z values from the entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Data.FileFormat.Protobuf;
using Telviren.SDK.GIS.GPS;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Enumerations;
using Telviren.SDK.Interfaces.Signals;
using Telviren.SDK.ProtocolBuffers.Coordinates;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing.DataSet
{
    class DataSetAddPosition : IVisitorSignalProcessing
    {
        ISignalResolver _signalResolver;
        IFramesDataSet _dataset;
        ITelvirenRawSignal _signal;

        public void Process(ITelvirenRawSignal signal)
        {
            if(signal.FrameBuilderConfiguration.UseGPSReadingReferenceStream)
            {
                return;
            }
            _signal = signal;
            _signalResolver = signal.SignalResolver;
            _dataset = signal.Dataset;

            Add(signal.Frames.Select(x => x.Entries).Select(x => x.Cast<ProtobufIndexEntry>().ToList()).ToList());
        }

        void Add(List<List<ProtobufIndexEntry>> list)
        {
            // Dataset frames exist only for non-empty signal frames, so they are counted separately.
            var datasetIdx = -1;
            for (int i = 0; i != list.Count; i++)
            {
                var posWasFilled = false;
                var frame = list[i];

                if (frame.Any())
                {
                    datasetIdx++;
                    var g = GetGPSReadingForFrame(frame, _signal.NMEA.Any());
                    if (g != null)
                    {
                        posWasFilled = Update(datasetIdx, g);
                    }
                    if (!posWasFilled)
                    {
                        g = GetGPSReadingForFrame(frame, false);
                        if (g != null)
                        {
                            posWasFilled = Update(datasetIdx, g);
                        }
                    }
                }

                // Empty frames also reach this call with the last dataset index, or -1, but with
                // no entries it writes nothing.
                if (!posWasFilled)
                {
                    this.TryFindCoordinates(datasetIdx, frame);
                }
            }
        }

        void TryFindCoordinates(int frameIdx, List<ProtobufIndexEntry> frame)
        {
            bool haveY = false;
            bool haveX = false;
            bool haveZ = false;
            // Later entries overwrite earlier values, and the scan stops only once all three axes
            // have been seen. Example: entry one has Y and entry two has X and Y, so latitude ends
            // with entry two's Y and the scan goes on looking for Z.
            foreach (var item in frame.SelectMany(x => x.Geographic))
            {
                if (item.Value.YSpecified)
                {
                    _dataset.Frames[frameIdx].Latitude = item.Value.Y;
                    haveY = true;
                }
                if (item.Value.XSpecified)
                {
                    _dataset.Frames[frameIdx].Longitude = item.Value.X;
                    haveX = true;
                }
                if (item.Value.ZSpecified)
                {
                    _dataset.Frames[frameIdx].Altitude = item.Value.Z;
                    haveZ = true;
                }
                if(haveY && haveX && haveZ)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Writes nothing unless FindFilledPosition returns a position, and returns true exactly
        /// then. Quality is set only together with a height from the configuration's GetHeight.
        /// </summary>
        bool Update(int frameIndex, GPSReading gps)
        {
            var f = _dataset.Frames[frameIndex];
            var position = FindFilledPosition(gps.Summary.Position, gps.FixedGpsData.Position);
            if (position != null)
            {

                if (position.Latitude != null)
                {
                    f.Latitude = position.Latitude.ToDouble();
                }
                if (position.Longitude != null)
                {
                    f.Longitude = position.Longitude.ToDouble();
                }

                if (gps.Summary != null)
                {
                    f.Heading = gps.Summary.Heading;
                }

                var alt = _signal.FrameBuilderConfiguration.GetHeight(gps);
                if (alt.HasValue)
                {
                    f.Altitude = alt.Value;
                    f.Quality = (int)gps.FixedGpsData.Quality;
                }
                if (gps.DopActiveSatellites != null && gps.DopActiveSatellites.SatellitesUsed != null)
                {
                    // The count is cast to byte, so counts above 255 wrap.
                    f.NumberOfSatallites = (byte)gps.DopActiveSatellites.SatellitesUsed.Count;
                }
            }
            return position != null && position.Latitude != null && position.Longitude != null;
        }

        GPSReading GetGPSReadingForFrame(IEnumerable<ProtobufIndexEntry> frame, bool orignalNmeaStreamsOnly)
        {
            // Entries are ordered by grabber stamp so that the earliest sentence of each type is
            // the one kept. The GPS-type filter applies only when a resolver is present.
            IEnumerable<ProtobufIndexEntry> list = frame.Where(x => x.Geographic.Count > 0).OrderBy(x => x.GrabberStamp);
            if (_signalResolver != null)
            {
                if (orignalNmeaStreamsOnly)
                {
                    list = list.Where(x => _signalResolver.Resolve(x.Device).Equals(SignalType.GPS));
                }
            }

            Dictionary<string, string> map = new Dictionary<string, string>();
            foreach (var item in list)
            {
                foreach (KeyValuePair<Coordinate, Geographic> pair in item.Geographic)
                {
                    var s = pair.Value.NMEA;
                    // The key is the text before the first comma, the sentence identifier. For
                    // example, two sentences starting "$GPGGA," from stamps 5 and 7 keep the one
                    // from stamp 5.
                    var key = s.Split(',').First();
                    if (!map.ContainsKey(key))
                    {
                        map.Add(key, s);
                    }
                }
            }
            return GPSReading.Parse(map.Values);
        }

        /// <summary>
        /// Returns the first position, in argument order, with non-zero degrees for both latitude
        /// and longitude, so the summary position is preferred over the fixed data. A zero in
        /// either marks a position as unfilled, and null means none qualified.
        /// </summary>
        Position FindFilledPosition(params Position[] positions)
        {
            foreach (var pos in positions)
            {
                if (pos.Latitude.Degrees != 0m && pos.Longitude.Degrees != 0m)
                {
                    return pos;
                }
            }
            return null;
        }
    }
}
