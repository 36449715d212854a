/*
 * Builds a new dataset, replacing any previous one on the signal, with one frame per non-empty
 * signal frame. It also adds an image index entry for each entry whose device resolves to video.
 * Each frame gets a new Guid that its image entries share as FrameId, and this is how images link
 * to frames. Because this step creates the dataset, it must run before the steps that write into
 * dataset frames by index.
 */
using Telviren.SDK.Data.FileFormat.Protobuf;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;
using System;
using System.Linq;
using System.Collections.Generic;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing.DataSet
{
    public class DataSetCreateFramesWithImages : IVisitorSignalProcessing
    {
        IFramesDataSet _dataset;
        ISignalResolver _signalResolver;
        IFrameFactory _frameFactory;
        IRecordingInfo _recInfo;

        public void Process(ITelvirenRawSignal signal)
        {
            signal.Dataset = new FramesDataSet();

            _dataset = signal.Dataset;
            _signalResolver = signal.SignalResolver;
            _frameFactory = signal.FrameFactory;
            _recInfo = signal.RecordingInfo;

            var list = signal.Frames.Select(x => x.Entries).Select(x => x.Cast<ProtobufIndexEntry>().ToList()).ToList();
            // Empty frames are skipped, so later index-based steps count only the non-empty signal
            // frames to find a dataset frame.
            foreach (var frame in list) { AddFrame(frame); }
        }

        void AddFrame(List<ProtobufIndexEntry> frame)
        {
            // Only frames that have entries
            if (frame.Any())
            {
                // The id is created before the images so each image entry can carry it; the frame
                // from the factory is then given the same id.
                var frameId = Guid.NewGuid();
                var idxImg = new List<IImageIndexEntry>();

                foreach (var file in frame)
                {
                    var type = _signalResolver.Resolve(file.Device);
                    if (type == SignalType.VIDEO)
                    {
                        var entry = new ImageIndexEntry()
                        {
                            Id = Guid.NewGuid(),
                            FrameId = frameId, 
                            Path = "/",
                            File = file.Device, 
                            Offset = file.Offset
                        };
                        idxImg.Add(entry);
                    }
                }

                // Create frame
                var f = _frameFactory.ConstructFrame(_recInfo, idxImg);
                // A frame with no video entries is still added, with an empty image list, keeping
                // a one-to-one count with non-empty signal frames.
                f.Id = frameId;

                // Add
                _dataset.Frames.Add(f);
                _dataset.Images.AddRange(idxImg);
            }
        }
    }
}
