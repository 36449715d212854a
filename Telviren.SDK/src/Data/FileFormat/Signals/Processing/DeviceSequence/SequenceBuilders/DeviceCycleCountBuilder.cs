/*
 * Builds a per-frame timing Signal from protobuf index entries that carry a device trigger time, a
 * cycle time and a UTC time. Supports screens the signal first. Create keys each entry by its
 * device trigger stamp, and Signal fills the gaps between keys with masked entries. AttachEntry
 * then tags each unmasked entry with its source index entry. Last, ResolveCycleTime writes
 * unrolled millisecond times into the entry values, using a cycle length taken from the first
 * entry for all entries.
 */
using Telviren.SDK.Data.FileFormat.Signals.Processing.DeviceSequence.entities;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Messages.Coordinates;
using Telviren.SDK.Interfaces.Messages.Data;

using System;
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Data.FileFormat.Protobuf;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing.DeviceSequence.SequenceBuilders
{
   public class DeviceCycleCountBuilder : ISequenceBuilder
   {
      /// <summary>
      /// Accepted only when every protobuf entry has exactly one data item carrying a device
      /// trigger time, a UTC time and a cycle time. The final count check rejects empty signals,
      /// which have no first entry to take the cycle length from, and signals that also hold
      /// entries of other types.
      /// </summary>
      public bool Supports(IIndexSignal signal)
      {
         if (signal != null)
         {
            int count = 0;
            foreach (var entry in signal)
            {
               if (entry is ProtobufIndexEntry protobufIndexEntry)
               {
                  var message = protobufIndexEntry.Message;
                  if (message.Data.Count() != 1)
                  {
                     return false;
                  }
                  var hasRequiredTimes = message.Data[0].Coordinates.OfType<ITriggerTimeCoordinate>()
                     .Any(x => x.Source == TimeSource.Device)
                     && message.Coordinates.OfType<ICycleTimeCoordinate>().Any()
                     && message.Data[0].Coordinates.OfType<IUTCTimeCoordinate>().Any();
                  if( hasRequiredTimes )
                  {
                     count += 1;
                  }
                  else
                  {
                     return false;
                  }
               }
            }
            return count > 0 && count == signal.Count();
         }
         return false;
      }

      public Signal Create(IIndexSignal signal)
      {
         // elements only supplies the keys, and each value starts at 0. ResolveCycleTime later
         // replaces each value from the matching RawData in detailes.
         Dictionary<int, double> elements = new Dictionary<int, double>();
         Dictionary<int, RawData> detailes = new Dictionary<int, RawData>();
         // Read once from the first entry; Supports has already required at least one entry.
         var cyclelength = ((ProtobufIndexEntry)signal.FirstOrDefault()).Message.Coordinates.OfType<ICycleTimeCoordinate>().First().CycleLength;

         foreach ( var entry in signal )
         {
            // The device trigger stamp, cast to int, becomes the entry's key and so its frame
            // position in Signal.
            int key = (int)((ProtobufIndexEntry)entry).Message.Data[0].Coordinates.OfType<ITriggerTimeCoordinate>().First(x => x.Source == TimeSource.Device).Stamp;
            ulong time_stamp = ((ProtobufIndexEntry)entry).Message.Coordinates.OfType<ICycleTimeCoordinate>().First().Stamp;
            DateTime time = ((ProtobufIndexEntry)entry).Message.Data[0].Coordinates.OfType<IUTCTimeCoordinate>().First().UtcDateTime;
            // For a repeated key, only the first entry's times are kept.
            if(!elements.ContainsKey(key))
            {   
               elements.Add( key, 0  ); 
               // time_stamp is ulong, so time_stamp / 1000 is integer division: 128999 gives 128
               // before the conversion to double.
               detailes.Add(key, new RawData() { sequence = (uint)key, dtime = time, timestamp = time_stamp, mstime= time_stamp / 1000  });
            }
         }
         Signal result = null;
         // Any failure in Signal, such as a gap of more than 20000 missing keys, is rethrown with
         // the signal's name added.
         try
         {
            result = new Signal(elements);
         }
         catch ( Exception e )
         {
            throw new Exception("DeviceCycleCountBuilder: " + signal.Name + Environment.NewLine + e.Message);
         }
         AttachEntry(result, signal);
         ResolveCycleTime(result, detailes, cyclelength);
         return result;
      }
      
      /// <summary>
      /// Maps each unmasked key to its Entry and stores the source index entry as its Tag. With
      /// duplicate keys, the later entry's Tag replaces the earlier one, while Create kept the
      /// first entry's times.
      /// </summary>
      private void AttachEntry( Signal seq, IIndexSignal signal )
      {
         Dictionary<int, Entry> indexed = seq._entries.Where(x => !x.masked).ToDictionary( x => x.key, x => x);
         
         foreach(var entry in signal)
         {
            int key = (int)((ProtobufIndexEntry)entry).Message.Data[0].Coordinates.OfType<ITriggerTimeCoordinate>().First(x => x.Source == TimeSource.Device).Stamp;
            indexed[key].Tag = entry;
         }
      }

      public class RawData {
         public uint sequence;
         public double timestamp;
         public DateTime dtime;
         public double mstime;
      }

      /// <summary>
      /// Walks the unmasked entries in key order, which Signal sorted, and accumulates incs_repair.
      /// It adds one cycle when the cycle stamp fails to increase, and whole cycles when the UTC
      /// times are further apart than one cycle. Example with a 64 s cycle: a 200 s UTC gap adds
      /// (uint)(200/64)=3 cycles, 192000 ms. Each addition carries over to all later entries.
      /// </summary>
      private void ResolveCycleTime(Signal signal, Dictionary<int, RawData> raw, ulong cyclelength)
      {
         var entries = signal._entries.Where(x => !x.masked).ToList();
         // The cycle length is in microseconds, so dividing by 10^6 gives seconds. For example,
         // 128000000 gives 128 s and 128000 ms.
         double inSeconds = cyclelength / (1000.0 * 1000.0);
         double inMilliseconds = cyclelength / 1000.0;
         double incs_repair = 0;
         for ( int i = 1; i != raw.Count; i++ )
         {
            var prev = raw[entries[i - 1].key];
            var crr = raw[entries[i].key];

            if (prev.timestamp >= crr.timestamp)
            {
               incs_repair += inMilliseconds;
            }

            if ((crr.dtime - prev.dtime).TotalSeconds > inSeconds)
            {
               var d = (crr.dtime - prev.dtime).TotalSeconds;
               var floor = (uint)(d / inSeconds);
               incs_repair += (floor * inMilliseconds);
            }

            crr.mstime += incs_repair;
         }

         // Masked gap entries are not in this list and keep the value 0.
         foreach( var entry in entries)
         {
            entry.value = raw[entry.key].mstime;
         }
      }
   }
}
