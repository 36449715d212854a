/*
 * Turns the frames of a raw signal into a frames dataset, acting as a signal-processing visitor.
 * Process flattens each frame into a list of index entries, stores the signal and its resolver,
 * and passes the lists to Interpolate. For each non-empty frame, the distinct NMEA sentences are
 * collected in grabber-stamp order and parsed into one GPS reading. Only frames that yield a
 * reading get rows: image entries for VIDEO devices and one frame record carrying position,
 * heading, altitude, satellites and attitude. Device types are cached per instance in
 * _resolvedDevices and shared across frames and calls.
 */
using Telviren.SDK.GIS.GPS;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;
using Telviren.SDK.ProtocolBuffers.Coordinates;
using static Telviren.SDK.ProtocolBuffers.Coordinates.Time;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telviren.SDK.Data.FileFormat.Protobuf.FrameBuilding
{
    internal class ProtobufFramesInterpolator : IVisitorSignalProcessing
    {
        private readonly IFrameFactory _frameFactory;
        private readonly IRecordingInfo _recordingInfo;
        private readonly ProtobufRecordingObjectReader _objectReader;
        /// <summary>
        /// When this is null, the GPS-only filter is skipped and device types come from a
        /// SignalLabeler built on the object reader.
        /// </summary>
        private ISignalResolver _singalResolver;

        /// <summary>
        /// Process assigns this field. AddFrameDatasetRows reads its configuration whenever a
        /// filled position is found, so Interpolate needs a prior Process.
        /// </summary>
        private ITelvirenRawSignal _telvirenRawSignal;

        /// <summary>
        /// Each device name is resolved once and then reused for the life of the instance,
        /// including later Process calls.
        /// </summary>
        private Dictionary<String, SignalType> _resolvedDevices = new Dictionary<string, SignalType>();

        public ProtobufFramesInterpolator(IFrameFactory FrameFactory, IRecordingInfo RecordingInfo, ProtobufRecordingObjectReader reader)
        {
            _frameFactory = FrameFactory;
            _recordingInfo = RecordingInfo;
            _objectReader = reader;
        }

        #region IVisitorSignalProcessing

        /// <summary>
        /// The resolver is stored before Interpolate because GPS selection and device typing read
        /// it. _telvirenRawSignal is also assigned before Interpolate, because AddFrameDatasetRows
        /// reads its FrameBuilderConfiguration.
        /// </summary>
        public void Process(ITelvirenRawSignal signal)
        {
            // Each frame's entries are cast to ProtobufIndexEntry, and Cast throws if an entry is
            // of another type.
            var list = signal.Frames.Select(x => x.Entries).Select(x => x.Cast<ProtobufIndexEntry>().ToList()).ToList();
            _singalResolver = signal.SignalResolver;
            _telvirenRawSignal = signal;
            signal.Dataset = Interpolate(list);
        }

        /// <summary>
        /// Process replaces this value with the resolver of the signal it receives.
        /// </summary>
        public ISignalResolver SignalResolver
        {
            get => _singalResolver;
            set => _singalResolver = value;
        }

        #endregion IVisitorSignalProcessing

        internal IFramesDataSet Interpolate(List<List<ProtobufIndexEntry>> frames)
        {
            // Each call starts from a new, empty dataset, and frames are added in input order.
            IFramesDataSet dataSet = new FramesDataSet();

            return FillDataSet(frames, dataSet);
        }

        private IFramesDataSet FillDataSet(IEnumerable<List<ProtobufIndexEntry>> frames, IFramesDataSet dataSet)
        {
            foreach (List<ProtobufIndexEntry> frame in frames)
            {
                if (frame.Count > 0)
                {
                    string nmea = null;

                    var gps = GetGPSReadingForFrame(frame, out nmea);

                    // Empty frames and frames for which no reading is returned add nothing to the
                    // dataset.
                    if (gps != null)
                    {
                        AddFrameDatasetRows(gps, nmea, dataSet, frame);
                    }
                }
            }

            return dataSet;
        }

        private GPSReading GetGPSReadingForFrame(IEnumerable<ProtobufIndexEntry> frame, out string frameNmea)
        {
            return GetGPSReadingForFrame(frame, out frameNmea, true);
        }

        private GPSReading GetGPSReadingForFrame(IEnumerable<ProtobufIndexEntry> frame, out string frameNmea, bool orignalNmeaStreamsOnly)
        {
            Dictionary<String, String> nmeas = new Dictionary<string, string>();

            // Entries are sorted by grabber stamp, so the earliest sentence of each kind is the
            // one that is kept.
            var geo = frame.Where(x => x.Geographic.Count > 0).OrderBy(x => x.GrabberStamp);

            if (_singalResolver != null)
            {
                if (orignalNmeaStreamsOnly)
                {
                    // With a resolver, only entries whose device resolves to GPS are read.
                    geo = geo.Where(x => _singalResolver.Resolve(x.Device).Equals(SignalType.GPS)).OrderBy(x => x.GrabberStamp);
                }
            }

            foreach (var item in geo)
            {
                foreach (var geographicPair in item.Geographic)
                {
                    String value = geographicPair.Value.NMEA;
                    // The key is the text before the first comma, the sentence header; for
                    // example, "$GPGGA,..." gives "$GPGGA". Later sentences with the same header
                    // are ignored.
                    String id = value.Split(',').First();
                    if (!nmeas.ContainsKey(id))
                    {
                        nmeas.Add(id, value);
                    }
                }
            }

            // This is null when no sentence was found; otherwise it is the first value the
            // dictionary enumerates.
            frameNmea = nmeas.Any() ? nmeas.Values.First() : null;
            return GPSReading.Parse(nmeas.Values);
        }

        internal void AddFrameDatasetRows(GPSReading gps, String nmea, IFramesDataSet dataSet, List<ProtobufIndexEntry> frame)
        {
            if (frame.Any())
            {
                // This one id becomes both the frame's Id and the FrameId of its image entries,
                // which links them.
                Guid id = Guid.NewGuid();
                List<IImageIndexEntry> images = new List<IImageIndexEntry>();

                foreach (var item in frame)
                {
                    if (!_resolvedDevices.ContainsKey(item.Device))
                    {
                        SignalType type = SignalType.UNKNOWN;

                        if (_singalResolver != null)
                        {
                            type = _singalResolver.Resolve(item.Device);
                        }
                        else
                        {
                            // A new labeler is created and disposed for each device that is not
                            // yet cached.
                            signals.SignalLabeler labeler = new signals.SignalLabeler(_objectReader);
                            type = labeler.Find(item);
                            labeler.Dispose();
                        }
                        _resolvedDevices.Add(item.Device, type);
                    }

                    // Only VIDEO devices produce image entries; the entry points at the device
                    // name with the offset of the index entry.
                    if (_resolvedDevices[item.Device].Equals(SignalType.VIDEO))
                    {
                        ImageIndexEntry m = new ImageIndexEntry { Id = Guid.NewGuid(), FrameId = id, Path = "/", File = item.Device, Offset = item.Offset };
                        images.Add(m);
                    }
                }

                dataSet.Images.AddRange(images);

                IFrame frameInstance = _frameFactory.ConstructFrame(_recordingInfo, images);
                frameInstance.Id = id;
                {
                    // The summary position is preferred and the fixed-data position is the
                    // fallback. A missing section yields no position.
                    var position = FindFilledPosition(
                        gps.Summary?.Position,
                        gps.FixedGpsData?.Position);

                    // The stamp is the earliest grabber stamp in the frame and is set even when no
                    // position is found.
                    frameInstance.Stamp = frame.Min(x => x.GrabberStamp);

                    // Without a filled position, coordinates, altitude, satellites and NMEA stay
                    // unset, but the attitude values below are still applied.
                    if (position != null)
                    {
                        if (position.Latitude != null)
                        {
                            frameInstance.Latitude = position.Latitude.ToDouble();
                        }
                        if (position.Longitude != null)
                        {
                            frameInstance.Longitude = position.Longitude.ToDouble();
                        }
                        if (gps.Summary != null)
                        {
                            frameInstance.Heading = (double)gps.Summary.Heading;
                        }

                        // Quality is copied only when the configuration returns a height.
                        double? height = _telvirenRawSignal.FrameBuilderConfiguration.GetHeight(gps);
                        if (height.HasValue)
                        {
                            frameInstance.Altitude = height.Value;
                            frameInstance.Quality = (int)gps.FixedGpsData.Quality;
                        }
                        if (gps.DopActiveSatellites != null && gps.DopActiveSatellites.SatellitesUsed != null)
                        {
                            // The count is the number of items in SatellitesUsed, stored as a
                            // byte.
                            frameInstance.NumberOfSatallites = (byte)gps.DopActiveSatellites.SatellitesUsed.Count;
                        }
                        frameInstance.NMEA = nmea;
                    }
                    if (gps.CrescentVector != null)
                    {
                        if (gps.CrescentVector.Roll != null) frameInstance.Roll = (double)gps.CrescentVector.Roll.Value;
                        if (gps.CrescentVector.Pitch != null) frameInstance.Pitch = (double)gps.CrescentVector.Pitch.Value;
                        // This heading overrides the summary heading set above when both are
                        // present.
                        if (gps.CrescentVector.Heading != null) frameInstance.Heading = (double)gps.CrescentVector.Heading.Value;
                    }

                    dataSet.Frames.Add(frameInstance);
                }
            }
        }

        /// <summary>
        /// Returns the first argument that is non-null and has non-zero latitude and longitude
        /// degrees, or null if none does. A position at exactly 0 degrees counts as empty, so a
        /// summary at 0,0 falls through to the fixed-data position.
        /// </summary>
        private Position FindFilledPosition(params Position[] positions)
        {
            foreach (var position in positions)
            {
                if (position != null && position.Latitude.Degrees != 0m && position.Longitude.Degrees != 0m)
                {
                    return position;
                }
            }

            return null;
        }
    }
}
