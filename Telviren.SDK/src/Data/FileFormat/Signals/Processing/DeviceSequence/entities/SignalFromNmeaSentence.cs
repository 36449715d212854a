/*
 * Builds a Signal from NMEA event sentences stored in protobuf index entries. Each sentence that
 * the system NMEA view identifies is parsed as an "$EVT" talker sentence, an "EVT" message
 * sentence or an "$HRS10" sentence, producing a frame key and a time in milliseconds. The first
 * sentence for each key is kept and appended to the caller's entries list.
 */
using Telviren.SDK.Data.FileFormat.Protobuf;
using Telviren.SDK.Data.FileFormat.Signals.Multiplexing;
using Telviren.SDK.GIS;
using Telviren.SDK.GIS.GPS.Sentences;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;
using System;
using System.Collections.Generic;
using System.Globalization;


namespace Telviren.SDK.Data.FileFormat.Signals.Processing.DeviceSequence.entities
{
   class SignalFromNmeaSentence
   {
      internal static Signal Read( IIndexSignal proto, List<IIndexFileEntry> entries)
      {
         var elements = new Dictionary<int, double>();
         // Entries for which this view gives no identifier are skipped.
         IComparableFrameIdentifier ids = new SystemNmeaView(true);
         foreach (var entry in proto)
         {
            var sentence = (ProtobufIndexEntry)entry;
            var message_id = ids.Identifier(entry);
            if (message_id != null)
            {
               // Only the first geographic item's NMEA text is parsed. The three tests below are
               // independent, so one sentence can feed more than one branch.
               string nmea = sentence.Geographic[0].Value.NMEA;
               var blocks = nmea.Split( ',') ;
               if( blocks[ 0 ].StartsWith( "$EVT" ) )
               {
                  var keyvalue = ParseEvtTalkerId(blocks );
                  if (!elements.ContainsKey(keyvalue.Key))
                  {
                     elements.Add(keyvalue.Key, keyvalue.Value);
                     // entries gets each accepted sentence, so the caller also holds the sentence
                     // behind each key.
                     entries.Add(sentence);
                  }
               }
               if( blocks[1].Equals( "EVT" ) )
               {
                  var keyvalue = ParseEvtMessageId(nmea);
                  if (!elements.ContainsKey(keyvalue.Key))
                  {
                     elements.Add(keyvalue.Key, keyvalue.Value);
                     entries.Add(sentence);
                  }
               }
               if( blocks[ 0 ].StartsWith( "$HRS10" ))
               {
                  // As in the EVT branches, the first occurrence of a key wins and later duplicates
                  // are skipped.
                  if (HRS10.TryGet(nmea, out TimeSpan ts) && !elements.ContainsKey(int.Parse(blocks[1])))
                  {
                     elements.Add(int.Parse(blocks[1]), ts.TotalMilliseconds);
                     entries.Add(sentence);
                  }
               }
            }
         }
         return new Signal(elements);

      }

      /// <summary>
      /// Example: "$EVT,12.5,x,42*hh" gives key 42, from field 3 before '*', and value 12500, from
      /// field 1 in seconds times 1000.
      /// </summary>
      private static KeyValuePair<int, double> ParseEvtTalkerId(string[] blocks )
      {
         return new KeyValuePair<int, double>(int.Parse(blocks[ 3 ].Split( '*' )[0]), double.Parse(blocks[ 1 ], CultureInfo.InvariantCulture ) * 1000);          
      }
      
      /// <summary>
      /// The key comes from field 4, and the value is ExtractTimeCoordinate's value times 1000.
      /// </summary>
      private static KeyValuePair<int, double> ParseEvtMessageId(string input)
      {
         string[] parts = input.Split(',');
         int index = int.Parse(parts[4]);
         return new KeyValuePair<int, double>(index, (double)ExtractTimeCoordinate.Extract(input).Value * 1000);
      }

   }
}
