/*
 * Turns a legacy recording's index entries into frames: BuildFrames reads every device's entries
 * through IndexFileReader, sorts them by grabber stamp, cuts them into frames and hands those to
 * FramesInterpolator, reporting progress as steps out of TotalSteps before signalling completion.
 * Frames are normally cut on a time grid taken from the mean gap between camera entries. When
 * every camera entry comes from a LadyBug device, each entry of the device named exactly "LadyBug"
 * anchors one frame instead. CreateFrameList relies on its input being sorted by GrabberStamp.
 */
namespace Telviren.SDK.Data.FileFormat.Legacy
{
  using Telviren.SDK.Data.FileFormat.Signals;
  using Telviren.SDK.Data.Types;
  using Telviren.SDK.Interfaces;
  using Telviren.SDK.Interfaces.Events;

  using System;
  using System.Collections.Generic;
  using System.Linq;

  public class LegacyFramesBuilder : FramesBuilderBase, IFramesBuilder
  {
    private const int TotalSteps = 5;

    public LegacyFramesBuilder(IRecordingInfo recordingInfo, IFrameFactory factory)
      : base(recordingInfo, factory)
    {
    }

    public override IFramesDataSet BuildFrames()
    {
      var reader = new IndexFileReader(RecordingInfo);
      OnProgress(1, TotalSteps);

      IIndexSignalCollection signals = reader.ReadEntries();
      // Stays null when no index file was found; the private BuildFrames then skips frame building
      // and returns an empty FramesDataSet.
      List<IIndexFileEntry> entryList = signals == null ? null : signals.SelectMany(x => x).ToList();

      OnProgress(2, TotalSteps);

      return BuildFrames(entryList);
    }

    private IFramesDataSet BuildFrames(List<IIndexFileEntry> entries)
    {
      IFramesDataSet result = new FramesDataSet();
      if (entries != null)
      {
        //Sorting the entries by grabber stamp since sometimes the index is saved disordered by time
        entries.Sort((x, y) => x.GrabberStamp.CompareTo(y.GrabberStamp));
        //Check diferent frame pool mode
        List<List<IIndexFileEntry>> newFramePool = CreateFrameList(entries);
        OnProgress(3, TotalSteps);

        // The reader lives only for the Interpolate call and is disposed when it returns or
        // throws.
        using (RecordingObjectReader imageReader = new RecordingObjectReader(RecordingInfo))
        {
          FramesInterpolator interpolator = new FramesInterpolator(FrameFactory, RecordingInfo, imageReader);
          result = interpolator.Interpolate(newFramePool);
        }

        OnProgress(4, TotalSteps);
        //END Interpolation
        OnProgress(5, TotalSteps);
      }

      OnCompleted();
      return result;
    }

    /// <summary>
    /// Separate the entries in frames using the excat timesteps between the frames
    /// </summary>
    /// <param name="entryList"></param>
    public static List<List<IIndexFileEntry>> CreateFrameList(List<IIndexFileEntry> entryList)
    {
      List<IIndexFileEntry> camerasEntry = entryList.FindAll(sie => UtilityMethods.DeviceIsCamera(sie.Device));

      // All returns true for an empty list, so a recording with no camera entries also takes the
      // LadyBug path.
      if (camerasEntry.All(sie => sie.Device.ToLower().Contains("ladybug")))
        return CreateFrameListForLadyBugRecording(entryList);
      bool firstCameraEntryFound = false;
      double fps = 0;
      List<List<IIndexFileEntry>> result = new List<List<IIndexFileEntry>>();
      Dictionary<string, double> FPSs = CalculateFPSS(entryList);
      // The frame interval is the value of the first camera device met while enumerating the keys,
      // a mean gap in milliseconds.
      foreach (string deviceName in FPSs.Keys)
      {
        if (UtilityMethods.DeviceIsCamera(deviceName))
        {
          fps = FPSs[deviceName];
          break;
        }
      }
      DateTime nextFrameStamp = DateTime.MinValue;
      {
        List<IIndexFileEntry> currentFrame = new List<IIndexFileEntry>();
        foreach (IIndexFileEntry entry in entryList)
        {
          // Entries before the first camera entry are skipped; that camera entry opens the first
          // frame and, with a positive interval, falls inside it below.
          if (!firstCameraEntryFound)
          {
            if (!UtilityMethods.DeviceIsCamera(entry.Device)) continue;
            firstCameraEntryFound = true;
            currentFrame = CreateNewFrame(fps, entry, out nextFrameStamp);
          }

          // Example with a 40 ms interval: a frame opened at 0 ms closes at 38 ms, so an entry at
          // 20 ms joins it and one at 38 ms opens the next frame, whose boundary is 76 ms. An
          // entry of any device can open a frame.
          if (entry.GrabberStamp < nextFrameStamp)
          {
            //This entry belongs to the current frame
            currentFrame.Add(entry);
          }
          else
          {
            //End current frame and start a new one
            result.Add(currentFrame);
            currentFrame = CreateNewFrame(fps, entry, out nextFrameStamp);
            currentFrame.Add(entry);
          }
        }
        if (currentFrame.Count > 0)
          result.Add(currentFrame);
        return result;
      }
    }

    private static List<IIndexFileEntry> CreateNewFrame(double timeStep, IIndexFileEntry entry, out DateTime nextFrameStamp)
    {
      // The boundary sits at 95% of the interval, so an entry arriving up to 5% early still starts
      // a new frame; a 40 ms interval gives a boundary 38 ms after the opening entry.
      nextFrameStamp = entry.GrabberStamp.AddMilliseconds(timeStep * 0.95);
      return new List<IIndexFileEntry>();
    }

    /// <summary>
    /// Calculate the FPS of each device in a framePool.
    /// </summary>
    /// <param name="entryList"></param>
    /// <returns></returns>
    public static Dictionary<string, double> CalculateFPSS(List<IIndexFileEntry> entryList)
    {
      // Per device, computes the mean gap in milliseconds between consecutive entries in list
      // order: stamps 0, 40 and 80 ms give (40 + 40) / 2 = 40. A device with a single entry gets 0
      // / 0, which is NaN in double arithmetic.
      Dictionary<string, double> fpss = new Dictionary<string, double>();

      IEnumerable<string> deviceNames = entryList.OrderBy(e => e.Device).Select(e => e.Device).Distinct();
      foreach (string device in deviceNames)
      {
        IEnumerable<IIndexFileEntry> deviceEntries = entryList.Where(e => e.Device == device);
        double totalInterval = 0;
        double totalEntries = 0;
        DateTime lastEntry = DateTime.MaxValue;
        foreach (IIndexFileEntry entry in deviceEntries)
        {
          if (lastEntry != DateTime.MaxValue)
          {
            TimeSpan msElapsed = entry.GrabberStamp - lastEntry;
            totalInterval += msElapsed.TotalMilliseconds;
            totalEntries++;
          }
          lastEntry = entry.GrabberStamp;
        }
        fpss.Add(device, totalInterval / totalEntries);
      }
      return fpss;
    }


    /// <summary>
    /// Calculate the FPS of each device in a framePool.
    /// </summary>
    /// <param name="entryList"></param>
    /// <returns></returns>
    public static Dictionary<string, Fraction> CalculateFPSSNew(List<IIndexFileEntry> entryList)
    {
      Dictionary<string, Fraction> fpss = new Dictionary<string, Fraction>();

      // Uses the median gap instead of the mean, and only devices with at least two entries get a
      // dictionary entry.
      IEnumerable<string> deviceNames = entryList.OrderBy(e => e.Device).Select(e => e.Device).Distinct();
      List<double> framerates = new List<double>();

      long num = 1;
      long den = 1;

      foreach (string device in deviceNames)
      {

        IEnumerable<IIndexFileEntry> deviceEntries = entryList.Where(e => e.Device == device);

        DateTime lastEntry = DateTime.MaxValue;

        framerates.Clear();

        foreach (IIndexFileEntry entry in deviceEntries)
        {
          if (lastEntry != DateTime.MaxValue)
          {
            TimeSpan msElapsed = entry.GrabberStamp - lastEntry;
            framerates.Add(msElapsed.TotalMilliseconds);
          }

          lastEntry = entry.GrabberStamp;
        }

        if (framerates.Count() > 0)
        {
          framerates.Sort();

          double rt = framerates.ElementAt(framerates.Count() / 2); // get the median value

          // Example: a 40 ms median gives num = max(1, floor(0.04)) = 1 and den = round(25) = 25,
          // so 1/25; a 2500 ms median gives num = 2 and den = max(round(0.4), 1) = 1, so 2/1.
          num = (long)Math.Max(1, Math.Floor(rt / 1000.0)); // set minimum value to 1
          den = Math.Max((long)Math.Round(1000.0 / rt), 1); // set minimum value to 1 

          fpss.Add(device, new Fraction(num, den));
        }
      }

      return fpss;
    }

    private static List<List<IIndexFileEntry>> CreateFrameListForLadyBugRecording(List<IIndexFileEntry> entries)
    {
      List<List<IIndexFileEntry>> result = new List<List<IIndexFileEntry>>();
      var entriesPerDevice = GroupEntriesByDevice(entries);
      // The key is matched case-sensitively against "LadyBug"; without such a device the result is
      // an empty frame list.
      if (entriesPerDevice.ContainsKey("LadyBug"))
      {
        List<IIndexFileEntry> ladyBugEntries = entriesPerDevice["LadyBug"];
        // Devices with exactly as many entries as LadyBug are paired with it by position, so the
        // i-th entry of each joins the i-th frame; all other devices are split by time.
        List<string> devicesWithEntriesAtEachLadyBugEntry = entriesPerDevice.Where(p => p.Key != "LadyBug" && p.Value.Count == ladyBugEntries.Count).Select(p => p.Key).ToList();
        List<string> devicesWithoutEntriesAtEachLadyBugEntry = entriesPerDevice.Keys.Where(k => k != "LadyBug").Except(devicesWithEntriesAtEachLadyBugEntry).ToList();
        for (int frameIndex = 0; frameIndex < ladyBugEntries.Count; frameIndex++)
        {
          List<IIndexFileEntry> frame = new List<IIndexFileEntry> { ladyBugEntries[frameIndex] };
          result.Add(frame);
          foreach (var deviceName in devicesWithEntriesAtEachLadyBugEntry)
          {
            frame.Add(entriesPerDevice[deviceName][frameIndex]);
          }
          foreach (string deviceName in devicesWithoutEntriesAtEachLadyBugEntry)
          {
            // An unpaired device contributes entries stamped from this LadyBug entry up to, but
            // not including, the next one. The last frame runs to DateTime.MaxValue, and entries
            // before the first LadyBug entry are left out.
            DateTime nextStamp = frameIndex + 1 < ladyBugEntries.Count ? ladyBugEntries[frameIndex + 1].GrabberStamp : DateTime.MaxValue;
            frame.AddRange(entriesPerDevice[deviceName].Where(e => e.GrabberStamp >= ladyBugEntries[frameIndex].GrabberStamp && e.GrabberStamp < nextStamp));
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Arranges a list of entries by device in different lists in a dictionary
    /// </summary>
    /// <param name="entries"></param>
    public static Dictionary<string, List<IIndexFileEntry>> GroupEntriesByDevice(List<IIndexFileEntry> entries)
    {
      Dictionary<string, List<IIndexFileEntry>> entMap = new Dictionary<string, List<IIndexFileEntry>>();

      foreach (IIndexFileEntry entry in entries)
      {
        if (entMap.ContainsKey(entry.Device))
        {
          entMap[entry.Device].Add(entry);
        }
        else
        {
          entMap.Add(entry.Device, new List<IIndexFileEntry>() { entry });
        }
      }

      return entMap;
    }
  }
}
