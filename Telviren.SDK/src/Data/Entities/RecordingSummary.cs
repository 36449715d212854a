/*
 * Summarizes a recording by computing each figure lazily from its frames and streams on first
 * read, then caching it. Each cache uses a sentinel value: 0 for the distance and the counts,
 * MaxValue for the end time and MinValue for the start time. A real result equal to its sentinel
 * is therefore recomputed on every read. Cached values are never refreshed, so frames loaded after
 * the first read are not reflected.
 */
using System;
using System.Linq;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Math.Gis;

namespace Telviren.SDK.Data.Entities
{
    public class RecordingSummary : IRecordingSummary
    {
        double _distance;
        int _nFrames;
        int _nStreams;
        Recording _recording;
        DateTime _endTime = DateTime.MaxValue;
        DateTime _startTime = DateTime.MinValue;
        internal RecordingSummary(Recording recording)
        {
            _recording = recording;
        }

        double IRecordingSummary.DistanceCovered
        {
            get
            {
                // A recording whose rounded distance is 0, for example a raw sum under 50, is
                // recomputed on every read.
                if (_distance == 0) _distance = CalculateDistance();
                return _distance;
            }
        }

        DateTime IRecordingSummary.EndTime
        {
            get 
            { 
                // First and Last come from LINQ, and both throw InvalidOperationException on an
                // empty sequence.
                if (_endTime == DateTime.MaxValue)
                    _endTime = _recording.Frames.Last().Stamp;
                return _endTime; 
            }
        }

        string IRecordingSummary.Name
        {
            get { return _recording.RecordingInfo.Path; }
        }

        int IRecordingSummary.NFrames
        {
            get
            { 
                if (_nFrames == 0)
                    _nFrames = _recording.Frames.Count;
                return _nFrames;
            }
        }

        int IRecordingSummary.NStreams
        {
            get 
            {
                if (_nStreams == 0)
                    _nStreams = _recording.Streams.Count();
                return _nStreams; 
            }
        }

        DateTime IRecordingSummary.StartTime
        {
            get 
            { 
                if (_startTime == DateTime.MinValue)
                    _startTime = _recording.Frames.First().Stamp;
                return _startTime; 
            }
        }

        /// <summary>
        /// Sums the distances between consecutive frames, then divides by 1000 and rounds to one
        /// decimal. For example, a sum of 12345 becomes 12.3. Fewer than two frames gives 0.
        /// </summary>
        private double CalculateDistance()
        {
            double distance = 0;
            for (int i = 1; i < _recording.Frames.Count; i++)
            {
                var frame1 = _recording.Frames[i - 1];
                var frame2 = _recording.Frames[i];
                distance += CalculationsDistance.Distance(frame1.Latitude, frame1.Longitude, frame2.Latitude, frame2.Longitude);
            }
            return System.Math.Round(distance/1000, 1);
        }
    }
}
