/*
 * Wraps one recording on disk and loads its frames only when they are first needed. The
 * constructor resolves the path through RecordingInfo.FromDirectory, which falls back to treating
 * the path as a file if no such directory exists, and builds the summary. Frames are built on the
 * first Frames read or LoadFrames call. The FrameList's four progress and completion events are
 * re-raised through this class's events, with the FrameList passed as sender.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Data.FileFormat;
using System.Collections;

namespace Telviren.SDK.Data.Entities
{
    public sealed class Recording
    {
        #region Events

        /// <summary>
        /// Occurs when the progress of the generation of frames has been updated. It gives the progress percentage.
        /// </summary>
        public event EventHandler<ProgressEventArgs> FrameGenerationProgress;

        /// <summary>
        /// Occurs when frame generation has completed.
        /// </summary>
        public event EventHandler FrameGenerationCompleted;
        /// <summary>
        /// Occurs when the progress of the loading of frames has been updated. It gives the progress percentage.
        /// </summary>
        public event EventHandler<ProgressEventArgs> FrameLoadingProgress;
        /// <summary>
        /// Occurs when the loading of frames has completed.
        /// </summary>
        public event EventHandler FrameLoadingCompleted;

        #endregion

        private FrameList _frames;
        private RecordingInfo _info;
        private IRecordingSummary _summary;
        /// <summary>
        /// The list of frames of this recording.
        /// </summary>
        public FrameList Frames
        {
            get
            {
                // Reading this property can start a full, blocking frame load, so the first access
                // may be slow and will raise the loading and generation events.
                EnsureFramesLoaded();
                return _frames;
            }
        }

        public IEnumerable<IRecordingStream> Streams
        {
            get
            {
                // The factory is called on every read, so callers get newly built stream objects
                // each time rather than a cached set.
                return RecordingStreamsFactory.GetRecordingStreams(_info);
            }
        }

        public RecordingInfo RecordingInfo
        {
            get
            {
                return _info;
            }
        }

        public IRecordingSummary RecordingSummary
        {
            get { return _summary; }
        }



        public Recording(DirectoryInfo directory)
        {
            _info = RecordingInfo.FromDirectory(directory);
            // The summary receives this instance while _frames is still null, so frames are not
            // loaded at construction time.
            _summary = new RecordingSummary(this);
        }

        public Recording(string path)
            : this(new DirectoryInfo(path))
        { }

        public void LoadFrames()
        {
            EnsureFramesLoaded();
        }

        #region Private methods

        private void EnsureFramesLoaded()
        {
            // A list with zero frames counts as not loaded. For an empty recording, each access
            // builds and loads a new FrameList, and the old list is simply replaced.
            if (_frames == null || _frames.Count == 0)
            {
                _frames = new FrameList(this, _info);
                // Handlers are attached before LoadFrames so that events raised during that call
                // are relayed to this recording's subscribers.
                _frames.FrameLoadingCompleted += OnFrameLoadingCompleted;
                _frames.FrameLoadingProgress += OnFrameLoadingProgress;
                _frames.FrameGenerationCompleted += OnFrameGenerationCompleted;
                _frames.FrameGenerationProgress += OnFrameGenerationProgress;
                _frames.LoadFrames();
            }
        }

        private void OnFrameLoadingProgress(object sender, ProgressEventArgs e)
        {
            // The null check skips raising when nobody has subscribed. The sender passed on is the
            // FrameList, not this Recording.
            if (FrameLoadingProgress != null)
                FrameLoadingProgress(sender, e);
        }

        private void OnFrameLoadingCompleted(object sender, EventArgs e)
        {
            if (FrameLoadingCompleted != null)
                FrameLoadingCompleted(sender, e);
        }

        private void OnFrameGenerationCompleted(object sender, EventArgs e)
        {
            if (FrameGenerationCompleted != null)
                FrameGenerationCompleted(sender, e);
        }

        private void OnFrameGenerationProgress(object sender, ProgressEventArgs e)
        {
            if (FrameGenerationProgress != null)
                FrameGenerationProgress(sender, e);
        }

        #endregion
    }

}
