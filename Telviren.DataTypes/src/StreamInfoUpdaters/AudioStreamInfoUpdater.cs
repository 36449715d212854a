/*
 * Computes per-frame audio intensity for one stream of a recording in the background. Start queues
 * Update on the thread pool. Update walks the frames in order, pulls this stream's audio contents,
 * converts the raw bytes to PCM, feeds them to a peak analyzer and writes the doubled peak into
 * StreamInfo under the frame index. StreamInfo and Recording must be set before Start.
 */
using Telviren.Interfaces;
using Telviren.Interfaces.StreamInfoUpdates;
using Telviren.SDK.Audio;
using Telviren.SDK.Data;
using Telviren.SDK.Data.Entities;
using NAudio.Wave;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace Telviren.DataTypes.StreamInfoUpdaters
{
  public class AudioStreamInfoUpdater : IStreamInfoUpdater
  {
    FrameContentsProvider _contentsProvider = new FrameContentsProvider();
    bool _active;
    AudioAnalyzer _analyzer;
    WaveFormat _waveFormat;

    public void Start()
    {
      ThreadPool.QueueUserWorkItem(Update);
    }

    public void Update(object o)
    {
      _analyzer = new AudioAnalyzer(1);
      _analyzer.AnalyzePeaks = true;

      _active = true;
      for (int i = 0; _active && i < Recording.Frames.Count; i++)
      {
        var frame = Recording.Frames[i];
        var cont = _contentsProvider.GetFrameContents(frame, new List<string> { StreamInfo.Name });

        // Frames without audio get no intensity call.
        if (cont.Audio.Count() > 0)
        {
          var audio = cont.Audio.First();
          // The format comes from the first frame that has audio and is reused for all later
          // frames.
          if (_waveFormat == null)
          {
            _waveFormat = new WaveFormat((int)audio.Codec.SampleRate, (int)audio.Codec.Channels);
          }
          using (var ms = new MemoryStream(audio.Data))
          using (var rs = new RawSourceWaveStream(ms, _waveFormat))
          using (var conv = WaveFormatConversionStream.CreatePcmStream(rs))
          {
            var buffer = new byte[conv.Length];
            conv.Read(buffer, 0, buffer.Length);

            _analyzer.Read(buffer);

            StreamInfo.Intensity(i, _analyzer.CurrentPeakLevel() * 2);
          }
        }
      }
    }

    public IStreamInfo StreamInfo { get; set; }

    public Action<IStreamInfoUpdater> Notify { get; set; }
    public Recording Recording { get; set; }
  }
}
