/*
 * Fills roll, pitch and heading on each dataset frame. It walks the signal frames in order and
 * keeps a separate index that advances only on non-empty frames, so the index matches the dataset
 * built from them. For each frame it tries three sources in turn: a GPS reading from the reference
 * stream when configured, angles stored directly on the frame's geographic entries, and a GPS
 * reading parsed from the frame's own NMEA sentences. A source that supplies all three angles ends
 * the search for that frame. Process caches the signal, resolver and dataset in fields for the
 * helpers to read.
 */
using Telviren.SDK.Data.FileFormat.Protobuf;
using Telviren.SDK.GIS.GPS;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;
using Telviren.SDK.ProtocolBuffers.Coordinates;
using System.Linq;
using System.Collections.Generic;
using System;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing.DataSet
{
    internal class DataSetAddRollPitchYaw : IVisitorSignalProcessing
    {
        ISignalResolver _signalResolver;
        IFramesDataSet _dataset;
        ITelvirenRawSignal _signal;
        public void Process(ITelvirenRawSignal signal)
        {
            _signal = signal;
            _signalResolver = signal.SignalResolver;
            _dataset = signal.Dataset;
            FromNmea();
        }

        void FromNmea()
        {
            // When a reference stream is used, it is reset and Inc is called once before the frame
            // loop, so the FindNext lookups below begin again after the Reset.
            if (_signal.FrameBuilderConfiguration.UseGPSReadingReferenceStream)
            {
                _signal.GpsReadingreference.Reset();
                _signal.GpsReadingreference.Inc();
            }

            Add(_signal.Frames.Select(x => x.Entries).Select(x => x.Cast<ProtobufIndexEntry>().ToList()).ToList());
        }

        void Add(List<List<ProtobufIndexEntry>> list)
        {
            // Dataset frames exist only for non-empty signal frames, so they are counted separately.
            var datasetIdx = -1;
            for (int frameIdx = 0; frameIdx != list.Count; frameIdx++)
            {
                var frame = list[frameIdx];
                if (frame.Any()) { datasetIdx++; }

                // FindNext runs for every signal frame, including empty ones, using that frame's
                // Comparer. Its reading is applied only to non-empty frames, and the loop skips
                // the other sources only when Update reports all three angles.
                if (_signal.FrameBuilderConfiguration.UseGPSReadingReferenceStream)
                {
                    var reference = _signal.GpsReadingreference.FindNext(_signal.Frames[frameIdx].Comparer);
                    if (reference != null && frame.Any() && Update(datasetIdx, reference.GPSreading()))
                    {
                        continue;
                    }
                }

                // An empty frame has no geographic entries, so this returns false and touches no
                // dataset frame, even while datasetIdx is still -1.
                if (TryFindCoordinates(datasetIdx, frame)) { continue; }

                // Only those who could have a coordinate
                if (frame.Any())
                {
                    // Original device GPS reading only
                    var gps = GetGPSReadingForFrame(frame, _signal.NMEA.Any());
                    // The device-only filter is requested whenever the signal has any NMEA items.
                    // The result of Update is ignored here, so a reading with only some angles
                    // still writes the ones it has.
                    if (gps != null) { Update(datasetIdx, gps); }
                }
            }
        }

        /// <summary>
        /// Copies every specified roll, pitch and yaw from the frame's geographic values, with
        /// later values overwriting earlier ones and yaw stored as Heading. It returns true as soon
        /// as all three have been seen. On false, any angles already found stay written, and a
        /// later source may overwrite them.
        /// </summary>
        bool TryFindCoordinates(int frameIdx, List<ProtobufIndexEntry> frame)
        {
            var roll = false;
            var pitch = false;
            var yaw = false;


            foreach (var entry in frame.SelectMany(x => x.Geographic))
            {
                if (entry.Value.RollSpecified)
                {
                    _dataset.Frames[frameIdx].Roll = entry.Value.Roll;
                    roll = true;
                }
                if (entry.Value.PitchSpecified)
                {
                    _dataset.Frames[frameIdx].Pitch = entry.Value.Pitch;
                    pitch = true;
                }
                if (entry.Value.YawSpecified)
                {
                    _dataset.Frames[frameIdx].Heading = entry.Value.Yaw;
                    yaw = true;
                }
                if (roll && pitch && yaw) { return true; }
            }

            return false;
        }

        /// <summary>
        /// Writes each non-null Crescent Vector angle to the dataset frame, converting through
        /// decimal to double. It returns true only when roll, pitch and heading are all present. A
        /// reading without a Crescent Vector changes nothing and returns false.
        /// </summary>
        bool Update(int frameIndex, GPSReading gps)
        {
            var f = _dataset.Frames[frameIndex];

            // Only for Sat3x3 Crescent Vector sensor.
            if (gps.CrescentVector != null)
            {
                if (gps.CrescentVector.Roll != null)
                {
                    f.Roll = (double)(decimal)gps.CrescentVector.Roll;
                }
                if (gps.CrescentVector.Pitch != null)
                {
                    f.Pitch = (double)(decimal)gps.CrescentVector.Pitch;
                }
                if (gps.CrescentVector.Heading != null)
                {
                    f.Heading = (double)(decimal)gps.CrescentVector.Heading;
                }
            }

            return gps.CrescentVector != null && gps.CrescentVector.Roll != null && gps.CrescentVector.Pitch != null && gps.CrescentVector.Heading != null;
        }

        /// <summary>
        /// Returns GPS reading for a Frame.
        /// </summary>
        /// <param name="frame">Entries of the frame.</param>
        /// <param name="orignalNmeaStreamsOnly">Use only entries of GPS devices.</param>
        /// <returns>The parsed GPS reading.</returns>
        GPSReading GetGPSReadingForFrame(IEnumerable<ProtobufIndexEntry> frame, bool orignalNmeaStreamsOnly)
        {
            // Only entries with geographic data count, and they are ordered by GrabberStamp so the
            // earliest sentence of each type wins below. With no resolver, the GPS-device filter
            // is skipped even when requested.
            IEnumerable<ProtobufIndexEntry> entries = frame.Where(x => x.Geographic.Count > 0).OrderBy(x => x.GrabberStamp);
            if (_signalResolver != null)
            {
                if (orignalNmeaStreamsOnly)
                {
                    entries = entries.Where(x => _signalResolver.Resolve(x.Device).Equals(SignalType.GPS));
                }
            }

            // A 'unique' list of NMEAS from this frame. 
            // Due to frequency the data could be in 2 frames. And of of them contains all of the data. (duplicate)
            // 1 NMEA per type ( case: Not all GGA box where written to file. ) So use first one.
            var nmeas = new Dictionary<string, string>();
            foreach (var file in entries)
            {
                foreach (var kvp in file.Geographic)
                {
                    var nmea = kvp.Value.NMEA;
                    // The key is the text before the first comma, the sentence ID. For example, an
                    // earlier and a later '$GPGGA,...' sentence keep only the earlier one.
                    var key = nmea.Split(',').First();
                    if (!nmeas.ContainsKey(key))
                    {
                        nmeas.Add(key, nmea);
                    }
                }
            }
            // Parsing receives at most one sentence per ID, and an empty collection when the frame
            // has no usable entries.
            return GPSReading.Parse(nmeas.Values);
        }

    }
}
