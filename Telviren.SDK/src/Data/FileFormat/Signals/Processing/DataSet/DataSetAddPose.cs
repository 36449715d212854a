/*
 * Attaches orientation quaternions from a separate pose-sensor log to the dataset frames of a
 * recording, when the frame builder is set to a quaternion sensor. For each signal frame,
 * FromQuanternionSensor picks the index entry whose device equals the log's file name. Match walks
 * those entries in frame order while Find reads the log forward, keeping the last decoded reading
 * in fields shared between calls. The matches are then checked for consistency, dumped as timing
 * differences when verbose, and stored as a Pose on the dataset frames. Parse fills the two
 * configuration fields this path reads.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telviren.SDK.Data.FileFormat.Protobuf;
using Telviren.SDK.Data.FileFormat.Signals.Multiplexing;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Enumerations;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Interfaces.Messages.Coordinates;
using Telviren.SDK.Interfaces.Messages.Sensors;
using Telviren.SDK.Interfaces.Signals;
using Telviren.SDK.Messages;
using Telviren.SDK.ProtocolBuffers;
using Telviren.SDK.ProtocolBuffers.Coordinates;
using Telviren.SDK.ProtocolBuffers.Sensors;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing.DataSet
{
    public class DataSetAddPose : IVisitorSignalProcessing
    {
        ISignalResolver _signalResolver;
        IFramesDataSet _dataset;
        ITelvirenRawSignal _signal;

        Stream _stream;
        /// <summary>
        /// These hold the last quaternion sensor read from the log and its UTC time. They persist
        /// across Find calls, so the log is only ever read forward.
        /// </summary>
        ISensor _currentSensor;
        IUTCTimeCoordinate _utc;

        GrabberStampView _grabberStampView = new GrabberStampView();

        public FileInfo FileInfo { get; set; }

        
        public void Process(ITelvirenRawSignal signal)
        {
            _signal = signal;
            _signalResolver = signal.SignalResolver;
            _dataset = signal.Dataset;

            switch (signal.FrameBuilderConfiguration.RollPitchYawType)
            {
                case RollPitchYawType.QUATERNION_SENSOR:
                    FromQuanternionSensor();
                    break;
                default:
                    break;
            }
        }

        void FromQuanternionSensor()
        {
            _signal.WriteLog("[DataSetAddPose] QUATERNION_SENSOR");
            // Only the file name of PoseSensor is used: the log is looked up in the recording's
            // directory. Its name without extension is the device name that entries must carry.
            FileInfo = new FileInfo(Path.Combine(_signal.RecordingInfo.Path, _signal.FrameBuilderConfiguration.PoseSensor.Name));

            var framesIndex = _signal.Frames.Select(x => x.Entries).Select(x => x.Cast<ProtobufIndexEntry>().ToList()).ToList();
            _signal.WriteLog("file: " + Path.GetFileNameWithoutExtension(FileInfo.Name));
            var imu = new List<ProtobufIndexEntry>();
            for (int i = 0; i != framesIndex.Count; i++)
            {
                var frame = framesIndex[i];
                // This keeps one slot per signal frame, null when the frame has no entry from that
                // device, so indices of imu line up with signal frames.
                var ip = frame.FirstOrDefault(x => x.Device.Equals(Path.GetFileNameWithoutExtension(FileInfo.Name)));
                imu.Add(ip);
            }

            var t = Match(imu);
            this._signal.WriteLog("matched signals: " + ((double)imu.Count / t.Count() * 100) + "%");

            // The consistency count and the verbose dump both assume Match produced one slot per
            // frame, which holds whenever the log could be opened.
            if (imu.Count == t.Count())
            {
                int inconsistentCount = 0;
            for (int i = 0; i != imu.Count; i++)
            {
                    // A frame whose entry exists but whose reading was not found counts as
                    // inconsistent; two nulls do not.
                    if (imu[i] == null || t[i] == null)
                    {
                        inconsistentCount += (imu[i] == null && t[i] == null) ? 0 : 1;
                    }
                    else
                    {
                        var x = imu[i].Message.Coordinates.OfType<IUTCTimeCoordinate>().FirstOrDefault();
                        var y = t[i].Coor;
                        // This compares the two coordinate objects by reference, not by their
                        // times.
                        if (x != y)
                    {
                            inconsistentCount += 1;
                    }
                }
            }
                this._signal.WriteLog("inconsistant signals: " + inconsistentCount);
            }

            if (_signal.FrameBuilderConfiguration.Verbose && imu.Count == t.Count())
            {
                var dirInfo = Directory.CreateDirectory(Path.Combine(_signal.RecordingInfo.Path, "multiplexer-sensor"));
                var pathName = Path.Combine(dirInfo.FullName, Path.GetFileNameWithoutExtension(FileInfo.Name) + ".dat");
                using (var fs = new StreamWriter(pathName))
                {
                for (int i = 0; i != _signal.Frames.Count; i++)
                {
                    if (t[i] != null)
                    {
                        // Each line holds the frame's first entry stamp, the matched entry's
                        // grabber stamp and their difference in milliseconds, tab-separated.
                        var a = (DateTime)_grabberStampView.Identifier(_signal.Frames[i].Entries.FirstOrDefault());
                        var d = t[i].GrabberStamp;
                        fs.WriteLine("{0}\t{1}\t{2}", a.ToString("yyyy-MM-dd HH:mm:ss.fff"), d.ToString("yyyy-MM-dd HH:mm:ss.fff"), (d - a).TotalMilliseconds);
                    }
                }
                }
            }

            // Index i is the slot in t, which matches signal frame i when the log could be opened;
            // dataset frames exist only for non-empty signal frames, so they are counted separately.
            int datasetIdx = -1;
            for (int i = 0; i != t.Count; i++)
            {
                // Example: frames empty, A, empty, B give dataset index 0 at i=1 and 1 at i=3. A
                // non-null t[i] needs a frame with an entry, so datasetIdx is never -1 when a pose
                // is written.
                if (framesIndex[i].Any()) { datasetIdx++; }
                if (t[i] != null)
                {
                    // The sensor's first four values are passed in order to the Pose constructor.
                    var quaternion = t[i].Sensor.DoubleValue.ToList();
                    _signal.Dataset.Frames[datasetIdx].Pose = new Data.Types.Pose(quaternion[0], quaternion[1], quaternion[2], quaternion[3]);
                }
            }
        }

        /// <summary>
        /// Returns false when no pose file was set or it does not exist, which leaves Match with an
        /// empty list.
        /// </summary>
        bool InitiliazeStream()
        {
            if (FileInfo != null && FileInfo.Exists)
            {
                _stream = File.Open(FileInfo.FullName, FileMode.Open);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads messages with a fixed 32-bit length prefix until the last quaternion reading is at
        /// or after cor, and returns whether it is. Messages without a quaternion sensor do not
        /// move _utc. A target earlier than the kept reading returns true at once with that same
        /// reading. Example: with readings at 10.00 and 10.05 and a target of 10.02, the 10.05
        /// reading is kept. A decode failure or the end of the stream returns false.
        /// </summary>
        public bool Find(IUTCTimeCoordinate cor)
        {
            while ((_utc == null || _utc.UtcDateTime < cor.UtcDateTime) && _stream.CanRead && _stream.Position < _stream.Length)
            {
                try
                {
                    var proto = Serializer.DeserializeWithLengthPrefix<BaseType>(_stream, PrefixStyle.Fixed32);
                    var message = MessageTransformFactory.TransformMessage(proto);
                    _currentSensor = message.Sensors.Where(x => x.Units == Units.Quaternion).FirstOrDefault();

                    if (_currentSensor != null)
                    {
                        _utc = message.Coordinates.OfType<IUTCTimeCoordinate>().FirstOrDefault();
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
            if (_utc == null)
            {
                return false;
            }
            return _utc.UtcDateTime >= cor.UtcDateTime;
        }

        /// <summary>
        /// Pairs a found reading with the frame entry's own UTC coordinate and grabber stamp, not
        /// the reading's.
        /// </summary>
        class TP
        {
            public IUTCTimeCoordinate Coor;
            public ISensor Sensor;
            public DateTime GrabberStamp;
            public TP(ISensor _currentSensor, IUTCTimeCoordinate time, DateTime grabberstamp)
            {
                this.Sensor = _currentSensor;
                this.Coor = time;
                this.GrabberStamp = grabberstamp;
            }
        }

        /// <summary>
        /// Builds one slot per imu entry: null for frames without an entry, a TP for found
        /// readings; entries whose reading is not found add null. If
        /// the log cannot be opened the list is empty.
        /// </summary>
        List<TP> Match(List<ProtobufIndexEntry> imu)
        {
            var a = new List<TP>();

            if (InitiliazeStream())
            {
            // Find calls continue from the same stream position, so frames whose times precede the
            // same next reading share it. For example, targets 10.02 and 10.03 both take the 10.05
            // reading.
            for (int j = 0; j != imu.Count; j++)
            {
                if (imu[j] == null)
                {
                    a.Add(null);
                    continue;
                }
                var time = imu[j].Message.Coordinates.OfType<IUTCTimeCoordinate>().FirstOrDefault();
                if (this.Find(time))
                {
                    a.Add(new TP(_currentSensor, time, imu[j].GrabberStamp));
                }
                else
                {
                    a.Add(null);
                }
                }
            }
            return a;
        }
        /// <summary>
        /// Expects exactly three items. The second is a RollPitchYawType name, matched
        /// case-insensitively, and the third is the pose log name without extension; the first is
        /// not read. Other counts or a failed enum parse change nothing. If creating the FileInfo
        /// fails, the type has already been set.
        /// </summary>
        public static void Parse(IFrameBuilderConfiguration f, string[] items)
        {
            if (items.Count() == 3)
            {
                var item = items[1];
                try
                {
                    f.RollPitchYawType = (RollPitchYawType)Enum.Parse(typeof(RollPitchYawType), item, true);
                    f.PoseSensor = new FileInfo(items[2] + ".dat");
                }
                catch (Exception)
                {
                }
            }

        }
    }
}
