/*
 * Holds a recording's frames in an ordered list plus a Guid lookup. LoadFrames fills both, either
 * by reading existing frames or, when the recording info reports no frames XML, by building frames
 * and saving them to the info's FramesXmlPath. Progress and completion from the reader or builder
 * are re-raised through this class's own events. After loading, frames can be fetched by index or
 * id, enumerated in list order, exported to a FramesDataSet, or thinned by distance with Sample.
 * Both collections start empty, so every lookup returns null and Count is zero until LoadFrames
 * has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using GeoAPI.Geometries;
using Telviren.SDK.Data.FileFormat;
using Telviren.SDK.Data.Internal;
using Telviren.SDK.Data.Types;
using Telviren.SDK.GIS;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Events;

namespace Telviren.SDK.Data.Entities
{
    /// <summary>
    ///  The frame list contains a query interface over all frames in a recording
    /// </summary>
    public sealed class FrameList : IFrameList
    {
        public event EventHandler<ProgressEventArgs> FrameGenerationProgress;
        public event EventHandler FrameGenerationCompleted;
        public event EventHandler<ProgressEventArgs> FrameLoadingProgress;
        public event EventHandler FrameLoadingCompleted;

        /// <summary>
        /// Recording metadata; LoadFrames uses HasFramesXml to pick between reading and building,
        /// and FramesXmlPath as the save target.
        /// </summary>
        private IRecordingInfo _info;
        /// <summary>
        /// Frames in load order; Count, the int indexer, enumeration and Sample all read this list.
        /// </summary>
        private List<Frame> _frames = new List<Frame>();
        /// <summary>
        /// Id lookup rebuilt from _frames at the end of LoadFrames, so the two must always be
        /// replaced together.
        /// </summary>
        private Dictionary<Guid, Frame> _framesById = new Dictionary<Guid, Frame>();
        private readonly Recording _recording;

        /// <summary>
        ///  Initializes this instance with the specified recording and info 
        /// </summary>
        /// <param name="recording">The recording that is associated with this frame list</param>
        /// <param name="recordingInfo">Recording info containing metadata for this frame list</param>
        internal FrameList(Recording recording, RecordingInfo recordingInfo)
        {
            _recording = recording;
            _info = recordingInfo;
        }

        /// <summary>
        ///  Returns the number of frames 
        /// </summary>
        /// <returns>The total number of frames</returns>
        public int Count
        {
            get { return _frames.Count; }
        }

        /// <summary>
        ///  Returns a Frame by zero based index
        /// </summary>
        /// <param name="index">The zero based index of the Frame</param>
        public Frame this[int index]
        {
            // An out-of-range index such as -1 or Count returns null instead of throwing.
            get { return (index >= 0 && index < _frames.Count) ? _frames[index] : null; }
        }

        /// <summary>
        /// Returns a Frame by unique id
        /// </summary>
        /// <param name="id">The Id of the Frame</param>
        public Frame this[Guid id]
        {
            // An unknown id returns null, the same as GetById.
            get { return _framesById.ContainsKey(id) ? _framesById[id] : null; }
        }

        /// <summary>
        /// Gets a Frame by unique id
        /// </summary>
        public Frame GetById(Guid id)
        {
            return _framesById.ContainsKey(id) ? _framesById[id] : null;
        }

        /// <summary>
        /// Loads available Frames or generates missing frames
        /// </summary>
        internal void LoadFrames()
        {
             // The reader's events are wired before the branch.
             var reader = new FramesReader(new Data.Internal.FrameFactory(), _info);
            reader.Completed += OnFrameLoadingCompleted;
            reader.Progress += OnFrameLoadingProgress;

            if (!_info.HasFramesXml)
            {
                IFramesBuilder builder = FramesBuilderFactory.GetFramesBuilderForRecording(_info, new Data.Internal.FrameFactory());
                builder.Progress += OnFrameGenerationProgress;
                builder.Completed += OnFrameGenerationCompleted;
                
                IFramesDataSet frameSet = builder.BuildFrames();

                // The generated set is written to FramesXmlPath before its frames are copied into
                // the list.
                SaveFrames(frameSet, _info.FramesXmlPath);

                if (frameSet != null)
                {
                    _frames = CopyFrames(frameSet.Frames);
                }               
            }
            else
            {
                _frames = CopyFrames(reader.ReadFrames());
            }
            // ToDictionary throws ArgumentException if two frames share an Id. When the builder
            // returned null, _frames keeps its previous contents and the lookup is rebuilt from
            // them.
            _framesById = _frames.ToDictionary(f => f.Id, f => f);  
        }

        /// <summary>
        /// Saves frames to disk in xml format
        /// </summary>
        private void SaveFrames(IFramesDataSet set, string path)
        {
            FramesWriter.SaveFrames(set, path);
        }

        private List<Frame> CopyFrames(IEnumerable<IFrame> frames)
        {
            // Cast throws InvalidCastException if any element is an IFrame that is not a Frame.
            return frames.Cast<Frame>().ToList();   
        }

        private void OnFrameLoadingProgress(object sender, IProgressEventArgs e)
        {
            if (FrameLoadingProgress != null) { FrameLoadingProgress(sender, new ProgressEventArgs(e)); }
        }

        private void OnFrameLoadingCompleted(object sender, EventArgs e)
        {
            if (FrameLoadingCompleted != null) { FrameLoadingCompleted(sender, EventArgs.Empty); }
        }

        private void OnFrameGenerationCompleted(object sender)
        {
            if (FrameGenerationCompleted != null) { FrameGenerationCompleted(sender, EventArgs.Empty); }
        }

        private void OnFrameGenerationProgress(object sender, IProgressEventArgs e)
        {
            if (FrameGenerationProgress != null) { FrameGenerationProgress(sender, new ProgressEventArgs(e)); }
        }

        public FramesDataSet ToFramesDataSet()
        {
            FramesDataSet result = new FramesDataSet();
            // Binary remoting format makes the DataSet serialize in binary rather than XML.
            result.RemotingFormat = SerializationFormat.Binary;

            DataTable locations = result.Tables["Location"];
            DataTable images = result.Tables["Image"];

            foreach (var frame in this)
            {
                // Values are added positionally, so their order must match the column order of the
                // Location table.
                locations.Rows.Add(frame.Id, frame.Latitude, frame.Longitude, frame.Stamp, frame.Heading, frame.Altitude, frame.Heading, frame.Quality, frame.NumberOfSatallites, frame.Roll, frame.Pitch, frame.NMEA);
                foreach (var index in frame.ImageIndex)
                {
                    // One Image row per image index entry, linked back to its frame through
                    // frame.Id.
                    images.Rows.Add(index.Id, frame.Id, "/", index.File, index.Offset);
                }
            }
      
            return result;   
        }

        /// <summary>
        /// Returns the first frame, then each frame that lies at least distanceInMeters from the
        /// last frame returned. Example with frames at 0, 4, 9 and 12 m along a line and a distance
        /// of 5: 4 is skipped, 9 is returned, and 12 is skipped because it is only 3 m from 9.
        /// </summary>
        public IEnumerable<Frame> Sample(float distanceInMeters)
        {
            // The method is an iterator, so nothing runs until enumeration, and an empty list
            // yields nothing.
            if (Count == 0) yield break;
            Coordinate previousCoordinate = new Coordinate(this[0].Longitude, this[0].Latitude);
            Frame previousFrame = this[0];          
            yield return previousFrame;

            foreach (Frame frame in this)
            {
              Coordinate coordinate = new Coordinate(frame.Longitude, frame.Latitude);
                
              // Distance is measured from the last returned frame, not the preceding frame, so
              // many small steps add up until they pass the threshold.
              if (WGS84Utilities.DistanceBetweenPointsInMeters(coordinate, previousCoordinate) >= distanceInMeters) 
              {
                  previousCoordinate = coordinate;
                  previousFrame = frame;
                  yield return previousFrame;
              }              
            }
        }

       public IEnumerator<Frame> GetEnumerator()
        {
            return _frames.GetEnumerator(); 
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _frames.GetEnumerator();
        }

        /// <summary>
        /// Nothing is held that needs releasing.
        /// </summary>
        public void Dispose()
        {
            //ignore
        }
    }
}
