/*
 * Describes one stream laid on a shared frame timeline. One constructor makes an audio stream and
 * the other makes an image stream with a pixel size. Both size a per-frame byte list and a
 * per-frame intensity list to the frame count. StartFrom shifts the stream along the timeline, and
 * GetFrame and GetImages turn a shifted timeline index into a recording and a frame inside it.
 * StreamsTab sets StartFrom and adds or clears the fragments built from its in/out marker pairs.
 */
using Telviren.Interfaces;
using Telviren.Interfaces.Drawing;
using Telviren.SDK.Data;
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace MovieMaker {
    public class StreamInfo : IStreamInfo {
        #region Constructors

        /// <summary>
        /// Both constructors fill the frame lists with nrFrames zeros. The frame total stays 0
        /// until Frames is assigned, because initFrameList writes _frames directly.
        /// </summary>
        public StreamInfo(int recordingIndex, int streamIndex, string streamName, int nrFrames) {
            _recordingIndex = recordingIndex;
            _streamIndex = streamIndex;
            _streamName = streamName;

            _isAudio = true;

            initFrameList(nrFrames);

            _fragments = new List<IStreamFragment>();
        }
        public StreamInfo(int recordingIndex, int streamIndex, string streamName, int nrFrames, Size size) {
            _recordingIndex = recordingIndex;
            _streamIndex = streamIndex;
            _streamName = streamName;

            _isImage = true;
            _width = size.Width;
            _height = size.Height;

            initFrameList(nrFrames);

            _fragments = new List<IStreamFragment>();
        }

        /// <summary>
        /// Keeps _frames and _intensity the same length, one slot per frame, so Intensity(offset,
        /// value) accepts any offset below nrFrames.
        /// </summary>
        private void initFrameList(int nrFrames) {
            _frames = new List<byte>();
            for (int i = 0; i < nrFrames; i++) {
                _frames.Add(0);
                _intensity.Add(0);
            }
        }

        #endregion

        #region Fields

        private int _recordingIndex;
        private int _streamIndex;
        private string _streamName;
        private bool _isImage;
        private bool _isAudio;
        private int _width;
        private int _height;
        private List<byte> _frames;
        /// <summary>
        /// Sum of the byte values in Frames. Only the Frames setter recomputes it.
        /// </summary>
        private int _nrTotalFrames;
        /// <summary>
        /// Timeline shift in frames: timeline index minus StartFrom gives the stream's own frame
        /// index.
        /// </summary>
        private int _startFrom;

        private IStreamDrawer streamDrawer;
        public IStreamDrawer StreamDrawer {
            get { return streamDrawer; }
            set { streamDrawer = value; }
        }

        private object _intensityLock = new object();
        private List<double> _intensity = new List<double>();

        private List<IStreamFragment> _fragments;
        #endregion

        #region Methods

        /// <summary>
        /// Offsets outside 0..Count-1 are ignored instead of throwing.
        /// </summary>
        public void Intensity(int offset, double value) {
            lock (_intensity) {
                if (offset < _intensity.Count && offset >= 0) {
                    _intensity[offset] = value;
                }
            }
        }

        /// <summary>
        /// Returns a new list, so the caller can read it after the lock is released. Skip and Take
        /// clamp, so a window that runs past the end yields fewer values.
        /// </summary>
        public List<double> Intensity(int ofsset, int length) {
            List<double> intensity;
            lock (_intensity) {
                intensity = _intensity.Skip(ofsset).Take(length).ToList();
            }
            return intensity;
        }

        public List<byte> Frames {
            get {
                return _frames;
            }
            // Assigning {2, 0, 3} gives getTotalNrFrames() 5. Editing the items of the returned
            // list later does not update the total.
            set {
                _frames = value;
                _nrTotalFrames = 0;
                for (int i = 0; i < _frames.Count; i++) {
                    _nrTotalFrames += _frames[i];
                }
            }
        }

        /// <summary>
        /// Uses the same index mapping as GetFrame, then asks the provider for that frame's
        /// contents, filtered to this stream's name. Returns an empty list before StartFrom or past
        /// the last recording.
        /// </summary>
        public IEnumerable<IFrameImage> GetImages(FrameContentsProvider provider, List<Recording> recordings, int frameIndex) {
            if (frameIndex - StartFrom < 0) {
                return new List<IFrameImage>();
            }
            int startRecording = getRecordingIndex(recordings, frameIndex - StartFrom);
            if (startRecording < 0) {
                return new List<IFrameImage>();
            }

            // Subtracts the lengths of the earlier recordings. With recordings of 100 and 50
            // frames, StartFrom 10 and index 130, the shifted 120 falls in recording 1 at local
            // frame 120 - 100 = 20.
            int startFrame = frameIndex - StartFrom;
            for (int i = 0; i < startRecording; i++) {
                startFrame -= recordings[i].Frames.Count;
            }

            var frameContents = provider.GetFrameContents(recordings[startRecording].Frames[startFrame], new List<String> { _streamName });

            return frameContents.Images;
        }

        /// <summary>
        /// Returns null when the stream has not started at this index or when the index runs past
        /// all recordings.
        /// </summary>
        public IFrame GetFrame(List<Recording> recordings, int index) {
            if (index - StartFrom < 0) {
                return null;
            }
            int startRecording = getRecordingIndex(recordings, index - StartFrom);
            if (startRecording < 0) {
                return null;
            }

            int startFrame = index - StartFrom;
            for (int i = 0; i < startRecording; i++) {
                startFrame -= recordings[i].Frames.Count;
            }
            return recordings[startRecording].Frames[startFrame];
        }

        public string Name {
            get {
                return _streamName;
            }
        }

        public bool IsImage {
            get {
                return _isImage;
            }
        }

        public bool IsAudio {
            get {
                return _isAudio;
            }
        }

        public int Width {
            get {
                return _width;
            }
        }

        public int Height {
            get {
                return _height;
            }
        }

        public int RecordingIndex {
            get {
                return _recordingIndex;
            }
        }

        public int Index {
            get {
                return _streamIndex;
            }
            set {
                _streamIndex = value;
            }
        }

        public int StartFrom {
            get {
                return _startFrom;
            }
            set {
                _startFrom = value;
            }
        }

        public int getTotalNrFrames() {
            return _nrTotalFrames;
        }

        public void addFragment(IStreamFragment fragment) {
            _fragments.Add(fragment);
        }

        public void removeFragments() {
            _fragments.Clear();
        }

        public List<IStreamFragment> GetFragments() {
            return _fragments;
        }

        public override String ToString() {
            return Name;
        }

        /// <summary>
        /// Returns the first recording whose running frame total exceeds frameIndex. With 100 and
        /// 50 frames, index 99 gives 0, 100 gives 1, and 150 or more gives -1.
        /// </summary>
        private int getRecordingIndex(List<Recording> recordings, int frameIndex) {
            int totalFrames = 0;
            for (int i = 0; i < recordings.Count; i++) {
                totalFrames += recordings[i].Frames.Count;
                if (totalFrames > frameIndex) {
                    return i;
                }
            }
            return -1;
        }

        #endregion
    }
}
