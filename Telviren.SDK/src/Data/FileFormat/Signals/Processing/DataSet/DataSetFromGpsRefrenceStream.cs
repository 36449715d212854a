/*
 * When the frame builder configuration enables the GPS reading reference stream, this code walks
 * the signal's frames in order. For each frame that has entries, it looks up a GPS reading in the
 * reference stream using the frame's comparer. If the reading's quality is not invalid, it copies
 * position, altitude, satellite count and a quality score into the matching dataset frame;
 * otherwise it writes marker values. The public Process stores the signal in _signal before the
 * private overloads read it, and the stream is reset and advanced with Inc before any FindNext
 * lookup.
 */
using Telviren.SDK.Data.FileFormat.Protobuf;
using Telviren.SDK.GIS.GPS;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing.DataSet
{
    public class DataSetFromGpsRefrenceStream : IVisitorSignalProcessing
    {
        /// <summary>
        /// Shared by all three methods; the private overloads must only run after the public
        /// Process has set it.
        /// </summary>
        private ITelvirenRawSignal _signal;
        public void Process(ITelvirenRawSignal signal)
        {
            _signal = signal;
            if (signal.FrameBuilderConfiguration.UseGPSReadingReferenceStream)
            {
                Process();
            }
        }
        private void Process()
        {
            // Only used to test whether each frame has entries; the cast to ProtobufIndexEntry is
            // applied to every entry.
            var lists = _signal.Frames.Select(x => x.Entries).Select(x => x.Cast<ProtobufIndexEntry>().ToList()).ToList();

            _signal.GpsReadingreference.Reset();

            // If Inc returns false after the reset, no dataset frame is written at all.
            if (_signal.GpsReadingreference.Inc())
            {

                // Dataset frames exist only for non-empty signal frames, so they are counted
                // separately.
                int datasetIdx = 0;
                for (int i = 0; i != lists.Count; i++)
                {
                    if (lists[i].Any())
                    {
                        // Example: frames with 2, 0 and 1 entries map to dataset frames 0 and 1,
                        // so the second signal frame is skipped.
                        this.Process(_signal.Frames[i].Comparer, datasetIdx++);
                    }
                }
            }

        }
        private void Process(IComparable comparer, int frameIdx)
        {
            // Frames are visited in ascending order, so each lookup follows the previous one in
            // the stream.
            var gps_reference = _signal.GpsReadingreference.FindNext(comparer);

            bool found = false;
            if (gps_reference != null)
            {
                GPSReading g = gps_reference.GPSreading();

                if(g.FixedGpsData.Quality != Quality.Invalid)
                {
                    found = true;
                    _signal.Dataset.Frames[frameIdx].Latitude = g.FixedGpsData.Position.Latitude.ToDouble();
                    _signal.Dataset.Frames[frameIdx].Longitude = g.FixedGpsData.Position.Longitude.ToDouble();
                    _signal.Dataset.Frames[frameIdx].Altitude = _signal.FrameBuilderConfiguration.GetHeight(g).Value;
                    _signal.Dataset.Frames[frameIdx].NumberOfSatallites = (byte)g.FixedGpsData.NumberOfSatelitesInUse;

                    // Fix maps to 0.5 and Differential or Sensitive to 1.0; any other non-invalid
                    // quality leaves Quality as it was.
                    switch (g.FixedGpsData.Quality)
                    {
                        case Quality.Invalid: _signal.Dataset.Frames[frameIdx].Quality = 0.0; break;
                        case Quality.Fix: _signal.Dataset.Frames[frameIdx].Quality = 0.5; break;
                        case Quality.Differential:
                        case Quality.Sensitive: _signal.Dataset.Frames[frameIdx].Quality = 1.0; break;
                    }
                }
            }

            // Reached when no reading is found or its quality is invalid; latitude, longitude and
            // altitude are left unchanged, and 255 satellites with quality -1.0 mark the frame.
            if(!found)
            {
                _signal.Dataset.Frames[frameIdx].NumberOfSatallites = 255;
                _signal.Dataset.Frames[frameIdx].NumberOfSatallites = 255;
                _signal.Dataset.Frames[frameIdx].Quality = -1.0;
            }

        }
    }
}
