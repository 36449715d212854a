/*
 * Turns raw .dat recordings into sequence CSV files. When the frame builder configuration lists
 * the exact value "ladybug-legacy-sequence", LegacyLadybugSequence takes every signal property key
 * that contains "ladybug" and passes its .dat file to RawLadybugReader, unless a .seq file for
 * that key already exists. The reader parses length-prefixed protobuf messages and takes a
 * sequence number, a packed timestamp and epoch seconds from each buffer. It then sorts the
 * records by sequence and unrolls the timestamps into a continuous millisecond time. writeCSV
 * writes the records in the header format that SignalFromSequenceFile reads back.
 */
using Telviren.SDK.Interfaces.Signals;
using Telviren.SDK.ProtocolBuffers;
using Telviren.SDK.ProtocolBuffers.Data;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Globalization;
using System.Linq;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing.DeviceSequence
{
   public class LegacyLadybugSequence : IVisitorSignalProcessing
   {
      /// <summary>
      /// The "sequence" folder under the recording path; Process sets it before any extraction
      /// runs.
      /// </summary>
      DirectoryInfo _outdir;
      ITelvirenRawSignal _signal;
      /// <summary>
      /// False when the configuration contents are null, which skips all extraction and keeps the
      /// Any call below from running on null.
      /// </summary>
      bool _hasConfig;
      public void Process(ITelvirenRawSignal signal)
      {
         _outdir = new DirectoryInfo(signal.RecordingInfo.Path + "\\sequence");
         _signal = signal;
         _hasConfig = !(_signal.FrameBuilderConfiguration.ConfigurationContents == null);

         // The folder is created on every call when missing, even if no key qualifies afterwards.
         if (!_outdir.Exists)
         {
            _outdir.Create();
         }

         if (_hasConfig)
         {
            if (signal.FrameBuilderConfiguration.ConfigurationContents.Any(x => x.Equals("ladybug-legacy-sequence")))
            {
               // IsLadybug matches case-insensitively, so a key such as "FrontLadybug2" qualifies;
               // each key names both the .dat input and the .seq output.
               foreach (var lb in signal.SignalProperties.Keys.Where(x => IsLadybug(x)))
               {
                  ExtractSequence(lb);
               }
            }
         }
      }

      private void ExtractSequence(string lb)
      {
         FileInfo sequence = new FileInfo(Path.Combine(_outdir.FullName, lb + ".seq"));
         // An existing .seq file is left as it is. Because writeCSV appends, this check is what
         // keeps a rerun from adding a second header and duplicate rows.
         if (!sequence.Exists)
         {
            FileInfo location = new FileInfo(Path.Combine(_signal.RecordingInfo.Path, lb + ".dat"));
            RawLadybugReader r = new RawLadybugReader(location);
            r.writeCSV(sequence);
         }
      }

      public bool IsLadybug(string name) { return name.IndexOf("ladybug", StringComparison.OrdinalIgnoreCase) >= 0; }
   }

   /// <summary>
   /// All records are loaded and resolved in the constructor, so writeCSV only formats the stored
   /// list.
   /// </summary>
   internal class RawLadybugReader
   {

      public class RawData
      {
         public uint sequence;
         public double timestamp;
         public uint seconds;
         public double mstime;
         public double relmsec;
         public DateTime dtime;
      }
      /// <summary>
      /// Byte offsets into the message buffer of the three 32-bit fields read by Timespan,
      /// SequenceId and EpochSeconds.
      /// </summary>
      static int TIMESPAN = 0;
      static int SEQUENCE_ID = 32;
      static int EPOCH_SECONDS = 24;
      /// <summary>
      /// One timestamp cycle, in seconds and in milliseconds; ResolveCycleTime adds whole cycles of
      /// this size.
      /// </summary>
      static double CYCLE_TIME_S = 128;
      static double CYCLE_TIME_MS = 128000;

      List<RawData> _raw = new List<RawData>();
      public RawLadybugReader(FileInfo file)
      {
         if (file != null)
         {
            using (Stream source = File.Open(file.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
               int bytesRead;
               // Each message has a fixed 32-bit length prefix, and the loop ends when no further
               // prefix can be read. A message that throws while being read or decoded is printed
               // to the console and skipped, and reading goes on with the next prefix.
               while (ProtoBuf.Serializer.TryReadLengthPrefix(source, PrefixStyle.Fixed32, out bytesRead))
               {
                  try
                  {
                     byte[] buffer = new byte[bytesRead];
                     source.Read(buffer, 0, buffer.Length);
                     using (MemoryStream ms = new MemoryStream(buffer))
                     {
                        BaseType bt = ProtoBuf.Serializer.Deserialize<BaseType>(ms);
                        // Only the first data item is used, and only when its buffer is present.
                        if (bt.Data[0].BufferSpecified)
                        {
                           var r = new RawData();
                           SequenceId(bt.Data[0], r);
                           Timespan(bt.Data[0], r);
                           EpochSeconds(bt.Data[0], r);
                           _raw.Add(r);
                        }
                     }
                  }
                  catch (Exception e)
                  {
                     Console.WriteLine(e);
                  }
               }
            }
         }

         // Sorting must come first, because ResolveCycleTime detects wraps by comparing each
         // record with its neighbour in sequence order.
         _raw = _raw.OrderBy(x => x.sequence).ToList();
         ResolveCycleTime();


      }

      /// <summary>
      /// Example: prev.seconds 1000 and crr.seconds 1300 differ by 300, which is more than 128, so
      /// Floor(300/128)=2 adds 256000 ms. If crr.timestamp is also not above prev.timestamp,
      /// another 128000 is added. The offset accumulates, so every later record carries it too.
      /// Finally, relmsec is each mstime minus the first record's mstime.
      /// </summary>
      private void ResolveCycleTime()
      {
         foreach (RawData raw in _raw)
         {
            raw.mstime = (raw.timestamp / 1000);
         }
         double offsetIncluidoPorReemplazoDeCero = 0;

         for (int i = 1; i != _raw.Count; i++)
         {
            var prev = this._raw[i - 1];
            var crr = this._raw[i];

            if ((double)crr.seconds - prev.seconds > CYCLE_TIME_S)
            {
               // The epoch seconds are uint, so they are compared as double to keep a decrease
               // negative.
               var floor = (double)System.Math.Floor((crr.seconds - prev.seconds) / CYCLE_TIME_S);
               offsetIncluidoPorReemplazoDeCero = offsetIncluidoPorReemplazoDeCero + (floor * CYCLE_TIME_MS);
            }
            if (prev.timestamp >= crr.timestamp)
            {
               offsetIncluidoPorReemplazoDeCero = offsetIncluidoPorReemplazoDeCero + CYCLE_TIME_MS;
            }
            crr.mstime = crr.mstime + offsetIncluidoPorReemplazoDeCero;
         }
         double start = _raw[0].mstime;
         foreach (RawData raw in _raw)
         {
            raw.relmsec = raw.mstime - start;
         }
      }


      /// <summary>
      /// The four bytes are reversed before BitConverter, so on a little-endian machine they are
      /// read as a big-endian uint.
      /// </summary>
      private void EpochSeconds(ProtocolBuffers.Data.Data data, RawData raw)
      {
         var secs = data.Buffer.Skip(EPOCH_SECONDS).Take(4).Reverse().ToArray(); ;
         raw.seconds = BitConverter.ToUInt32(secs, 0);
      }

      /// <summary>
      /// Unpacks a 7-bit, a 13-bit and a 12-bit field. Example: vts 0x02003000 gives cs 1, frames 3
      /// and inc 0, so the timestamp is (1 + 3/8000)*1000000 = 1000375 and ResolveCycleTime later
      /// makes mstime 1000.375.
      /// </summary>
      private void Timespan(ProtocolBuffers.Data.Data data, RawData raw)
      {
         var tss = data.Buffer.Skip(TIMESPAN).Take(4).Reverse().ToArray();
         var vts = BitConverter.ToUInt32(tss, 0);
         var cs = (vts >> 25) & 0x7F;
         var frames = (vts >> 12) & 0x1fff;
         var inc = vts & 0xfff;
         raw.timestamp = (cs + ((frames + (((double)inc) / 3072)) / 8000.0)) * 1000000;
      }

      /// <summary>
      /// The same big-endian read at offset 32. This value is the sort key here and the row key in
      /// SignalFromSequenceFile.
      /// </summary>
      private void SequenceId(ProtocolBuffers.Data.Data data, RawData raw)
      {
         var seqs = data.Buffer.Skip(SEQUENCE_ID).Take(4).Reverse().ToArray();
         raw.sequence = BitConverter.ToUInt32(seqs, 0);
      }

      /// <summary>
      /// Opens the file in append mode. InvariantCulture keeps '.' as the decimal separator, so
      /// SignalFromSequenceFile can parse column 4 with the same culture.
      /// </summary>
      public void writeCSV(FileInfo file)
      {
         using (var writer = new StreamWriter(file.FullName, true))
         {
            writer.WriteLine("#sequence,timestamp,seconds(unix epoch),ms,relmsec");
            foreach (var raw in _raw)
            {
               writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4}", raw.sequence, raw.timestamp, raw.seconds, raw.mstime, raw.relmsec));
            }
         }
      }
   }

   internal class RemoveEntryFromSequence {
      

   }
}
