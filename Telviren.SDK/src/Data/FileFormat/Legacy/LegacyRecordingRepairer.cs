namespace Telviren.SDK.Data.FileFormat.Legacy
{
  using Telviren.SDK.Data.FileFormat.Common;
  using Telviren.SDK.Data.Types;
  using Telviren.SDK.Interfaces;

  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using System.Runtime.Serialization.Formatters.Binary;

  /// <summary>
  /// Repairs a legacy recording: each device file holds binary-serialized objects one after another,
  /// and index.hrs holds the index entries of all devices. A device file is read from its start;
  /// where its objects and the index disagree, the device's entries in index.hrs are rewritten from
  /// the objects read, up to the first one that cannot be read.
  /// </summary>
  internal class LegacyRecordingRepairer : RecordingRepairerBase, IRecordingRepairer
  {
    private const string IndexFileName = "index.hrs";

    public LegacyRecordingRepairer(IRecordingInfo recordingInfo)
      : base(recordingInfo)
    {
    }

    public override void Repair()
    {
      foreach (var device in ReadIndex().Select(e => e.device).Where(d => d != null).Distinct().ToList())
      {
        if (Cancelled)
          break;
        Repair(device);
      }
    }

    public override void Repair(string stream)
    {
      var devicePath = Path.Combine(Recording.Path, stream);
      if (!File.Exists(devicePath)) throw new ArgumentException("Nonexistant stream '" + stream + "'", "stream");

      var problems = new List<IRecordingStreamDefect>();
      var found = new List<SerializableIndexEntry>();
      var progress = new RecordingRepairerProgress("Checking " + stream, 0);
      OnStepProgress(this, progress);
      using (var fs = File.Open(devicePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
      {
        var formatter = new BinaryFormatter { Binder = new NewNamespaceSerializationBinder() };
        while (fs.Position < fs.Length && !Cancelled)
        {
          var offset = fs.Position;
          TelvirenObject obj = null;
          try
          {
            obj = formatter.Deserialize(fs) as TelvirenObject;
          }
          catch (Exception)
          {
          }
          if (obj == null)
          {
            // Objects have no marker to find the next one by, so the rest of the file is dropped.
            problems.Add(new RecordingStreamDefect(Recording, stream, "No valid object at offset {0}", offset));
            break;
          }
          found.Add(new SerializableIndexEntry { index = obj.index, localIndex = found.Count, stamp = obj.stamp, device = stream, offset = offset });
          progress.Progress = (double)fs.Position / fs.Length;
          OnStepProgress(this, progress);
        }
      }

      var index = ReadIndex();
      var indexed = index.Where(e => e.device == stream).Select(e => e.Offset);
      if (!indexed.SequenceEqual(found.Select(e => e.Offset)))
      {
        problems.Add(new RecordingStreamDefect(Recording, stream, "The index holds {0} entries, the stream {1} objects", indexed.Count(), found.Count));
        var args = new RecordingRepairerFixingProblemsEventArgs(problems);
        OnFixingProblems(this, args);
        if (!args.Cancel)
        {
          RewriteIndexFile(index.Where(e => e.device != stream).Concat(found).OrderBy(e => e.stamp).ToList());
        }
      }
    }

    private List<SerializableIndexEntry> ReadIndex()
    {
      var entries = new List<SerializableIndexEntry>();
      var path = Path.Combine(Recording.Path, IndexFileName);
      if (!File.Exists(path)) return entries;
      using (var fs = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
      {
        var formatter = new BinaryFormatter { Binder = new NewNamespaceSerializationBinder() };
        // A cut index ends with a part of an entry, which is left out.
        while (fs.Position < fs.Length)
        {
          try
          {
            entries.Add((SerializableIndexEntry)formatter.Deserialize(fs));
          }
          catch (Exception)
          {
            break;
          }
        }
      }
      return entries;
    }

    private void RewriteIndexFile(List<SerializableIndexEntry> entries)
    {
      var progress = new RecordingRepairerProgress("Rewriting " + IndexFileName, 0);
      OnStepProgress(this, progress);
      using (var fs = File.Open(Path.Combine(Recording.Path, IndexFileName), FileMode.Create, FileAccess.Write, FileShare.Read))
      {
        var formatter = new BinaryFormatter();
        for (int i = 0; i < entries.Count; i++)
        {
          formatter.Serialize(fs, entries[i]);
          progress.Progress = (double)i / entries.Count;
          OnStepProgress(this, progress);
        }
      }
    }
  }
}
