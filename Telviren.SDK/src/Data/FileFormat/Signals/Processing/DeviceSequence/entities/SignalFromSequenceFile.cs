/*
 * Reads back a sequence CSV written by RawLadybugReader.writeCSV as a Signal keyed by sequence
 * number. An empty file, or one whose first line is not that exact header, yields null.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing.DeviceSequence.entities
{
   class SignalFromSequenceFile
   {
      public static Signal Read( FileInfo f)
      {
         string[] txt = File.ReadAllLines(f.FullName);
         if( txt.Count() > 0 && txt[ 0 ].Equals( "#sequence,timestamp,seconds(unix epoch),ms,relmsec" ) )
         {
            return LadybugSignal( txt );
         }
         return null;
      }

      private static Signal LadybugSignal( string[] lines)
      {
         Dictionary<int, double> elements = new Dictionary<int, double>();
         for (int i = 1; i != lines.Count(); ++i)
         {
            string[] blocks = lines[i].Split(',');
            int key = int.Parse(blocks[0]);
            double timestamp = double.Parse(blocks[4], CultureInfo.InvariantCulture);
            elements.Add(key, timestamp);
         }
         return new Signal(elements);
      }
   }
}
