/*
 * Loads a recording's legacy index: it reads index.hrs, or index.hif when no index.hrs exists,
 * from the recording folder, filters the deserialized entries and groups them by device into an
 * index signal collection. Data flows ReadEntries → GetEntries → File2List → ValidateList →
 * BuildSignals, with every file name resolved against the recording folder taken from
 * _recordingInfo.
 */
namespace Telviren.SDK.Data.FileFormat.Legacy
{
  using Telviren.SDK.Data.FileFormat.Signals;
  using Telviren.SDK.Data.Types;
  using Telviren.SDK.Interfaces;
  using Telviren.SDK.Interfaces.Events;

  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using System.Runtime.Serialization.Formatters.Binary;

  internal class IndexFileReader : IIndexFileReader<SerializableIndexEntry>
  {
    private IRecordingInfo _recordingInfo;

    public IndexFileReader(IRecordingInfo recordingInfo)
    {
      _recordingInfo = recordingInfo;
    }

    public IIndexSignalCollection ReadEntries()
    {
      return ReadEntries<SerializableIndexEntry>();
    }

    public IIndexSignalCollection<SerializableIndexEntry> ReadEntries<TIndexEntry>()
      where TIndexEntry : SerializableIndexEntry
    {
      string indexFile = Path.Combine(_recordingInfo.Path, @"index.hif");
      string indexSignalFile = Path.Combine(_recordingInfo.Path, @"index.hrs");
      if (File.Exists(indexSignalFile))
      {
        return BuildSignals(GetEntries(indexSignalFile));
      }
      if (File.Exists(indexFile))
      {
        return BuildSignals(GetEntries(indexFile));
      }
      // Neither index file exists, so callers must check the result for null before enumerating
      // it.
      return null;
    }

    private IIndexSignalCollection<SerializableIndexEntry> BuildSignals(IEnumerable<SerializableIndexEntry> list)
    {
      IndexSignalCollection<SerializableIndexEntry> result = new IndexSignalCollection<SerializableIndexEntry>();
      // GroupBy keeps devices in the order they first appear and keeps entries in file order
      // within each device, so each IndexSignal holds one device's entries in stored sequence.
      IEnumerable<IGrouping<string, SerializableIndexEntry>> deviceGroups = list.GroupBy(x => x.Device);
      foreach (var deviceGroup in deviceGroups)
      {
        result.Add(new IndexSignal<SerializableIndexEntry>(deviceGroup.Key, deviceGroup));
      }
      return result;
    }

    private List<SerializableIndexEntry> GetEntries(string file)
    {
      return GetEntries(file, true);
    }

    private List<SerializableIndexEntry> GetEntries(string file, bool includeLadyBug)
    {
      List<SerializableIndexEntry> entries = File2List(file);
      // Entries with a null Device, or a Device containing "cam-", are removed first, so the
      // ToLower calls below always get a string. When any remaining Device contains "ladybug" in
      // any case and a LadyBugIndex file exists in the recording folder, all those entries are
      // replaced by that file's entries.
      if (entries != null && entries.Count > 0)
      {
        //Remove old index entries
        entries.RemoveAll(e => e.Device == null || e.Device.Contains("cam-"));

        //Handle ladybug recordings 
        List<SerializableIndexEntry> ladybugs = entries.FindAll(e => e.Device.ToLower().Contains("ladybug"));
        if (ladybugs.Count > 0)
        {
          if (includeLadyBug && File.Exists(Path.Combine(_recordingInfo.Path, "LadyBugIndex")))
          {
            ladybugs = File2List("LadyBugIndex");
            entries.RemoveAll(e => e.Device.ToLower().Contains("ladybug"));
            entries.AddRange(ladybugs);
          }
        }
      }

      ValidateList(ref entries);

      return entries;
    }

    /// <summary>
    /// Deserializes objects back to back until the stream position reaches its length, with the
    /// binder mapping stored type names onto this assembly's types. Any failure, including a failed
    /// cast, stops reading and returns the entries decoded so far, so a truncated file yields its
    /// intact prefix.
    /// </summary>
    private List<SerializableIndexEntry> File2List(string file)
    {
      FileStream fsIn = new FileStream(Path.Combine(_recordingInfo.Path, file), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
      List<SerializableIndexEntry> entries = new List<SerializableIndexEntry>();
      BinaryFormatter bf = new BinaryFormatter();
      bf.Binder = new NewNamespaceSerializationBinder();

      while (fsIn.Position != fsIn.Length)
      {
        try
        {
          object entry = bf.Deserialize(fsIn);
          SerializableIndexEntry serializableIndexEntry = (SerializableIndexEntry)entry;
          entries.Add(serializableIndexEntry);
        }
        catch
        {
          fsIn.Close();
          break;
        }
      }
      fsIn.Close();
      return entries;
    }

    /// <summary>
    /// elimina aquellos indices que no tengan el .hrs correspondiente
    /// </summary>
    /// <param name="list"></param>
    private void ValidateList(ref List<SerializableIndexEntry> list)
    {
      // Keeps only entries whose Device value names an existing file in the recording folder; each
      // distinct name is checked once, and all of its entries are removed when no such file is
      // found.
      IEnumerable<string> deviceNames = list.Select(e => e.Device).Distinct();
      string[] devNames = new string[deviceNames.Count()];
      devNames = deviceNames.ToArray();
      for (int i = 0; i < devNames.Length; i++)
      {
        FileStream fs = null;
        if (File.Exists(Path.Combine(_recordingInfo.Path, devNames[i])))
          fs = new FileStream(_recordingInfo.Path + "\\" + devNames[i], FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        if (fs == null)
        {
          list.RemoveAll(e => e.Device == devNames[i]);
        }
        else
        {
          fs.Close();
        }
      }
    }
  }
}
