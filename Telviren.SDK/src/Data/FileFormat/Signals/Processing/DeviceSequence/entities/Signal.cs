/*
 * Holds a frame-indexed series in which each list position is one frame and masked entries mark
 * frames without data. The dictionary constructor lays keys out contiguously from the smallest key
 * and inserts masked placeholders for gaps. The other members compare, shift, normalise and export
 * such series by list position rather than by key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing.DeviceSequence.entities
{
   public class Signal
   {
      /// <summary>
      /// Public so that the builders can read key, value and masked and overwrite values in place.
      /// </summary>
      public List<Entry> _entries = new List<Entry>();

      public Signal( List<Entry> entries )
      {
         _entries = entries;
      }

      public Signal( Dictionary<int, double> elements, Boolean TagKey )
      {

      }

      /// <summary>
      /// Example: keys {5,6,9} give five entries: 5, 6, two masked zeros, then 9. Within one gap,
      /// the 20001st missing key throws. An empty dictionary leaves the list empty.
      /// </summary>
      public Signal( Dictionary<int, double> elements )
      {
         if (elements.Any())
         {
            var keys = elements.Keys.ToList();
            keys.Sort();
            int ini = keys.First();
            foreach (var key in keys)
            {
               int no_frames = 0;
               for(int k = ini + 1; k < key; ++k )
               {
                  _entries.Add( new Entry( 0, true, 0 ) );
                  no_frames++;
               if (no_frames > 20000)
                  {
                     throw new Exception("Too many missing keys at Signal:");
                  }
               }
               _entries.Add(new Entry(elements[key], false, key));
               ini = key;
            }
         }
      }

      /// <summary>
      /// Returns one entry fewer than the input, and an entry is masked when either neighbour is
      /// masked. Values 10, 15, masked 0, 22 give 5, then masked -15 and masked 22.
      /// </summary>
      public Signal derivative()
      {
         List<Entry> derivative = new List<Entry>();
         for (int i = 1;  i < _entries.Count; i++)
         {
            bool masked = _entries[i - 1].masked || _entries[i].masked;
            double value = _entries[i].value - _entries[i - 1].value;
            derivative.Add(new Entry(value,masked));
         }

         return new Signal(derivative);
      }

      /// <summary>
      /// Despite its name, this returns the mean absolute difference between this[i+offset] and
      /// other[i] over pairs where neither is masked, so lower means a closer match. It returns NaN
      /// when no pair qualifies. i only runs up to the smaller count.
      /// </summary>
      public double cross_correlation(Signal other, int offset)
      {
         double correlation = 0;
         int points = 0;
         int size = System.Math.Min(other._entries.Count, this._entries.Count);
         for (int i = 0; i != size; i++)
         {
            int offseti = i + offset;
            if (offseti >= 0 && offseti < this._entries.Count)
            {
               bool masked =  this._entries[offseti].masked || other._entries[i].masked ;
               if (!masked )
               {
                  correlation += System.Math.Abs(this._entries[offseti].value - other._entries[i].value) ;
                  points += 1;
               }
            }
         }
         
         if (points == 0)
         {
            return double.NaN;
         }

         return correlation / points;
      }

      /// <summary>
      /// A negative offset drops entries from the front, stopping early if the list empties. A
      /// positive offset prepends that many masked zero entries.
      /// </summary>
      internal void Shift(int sync_offset)
      {
         if (sync_offset < 0)
         {
            while(sync_offset < 0 && _entries.Any())
            {
               _entries.RemoveAt(0);
               sync_offset += 1;
            }

         }
         else if (sync_offset > 0)
         {
            while(sync_offset > 0)
            {
               _entries.Insert(0,new Entry(0,true));
               sync_offset -= 1;
            }
         }

      }

      /// <summary>
      /// Replaces any existing file with two lines: the unmasked values, then their 1-based
      /// positions. Values 4, masked, 9 give "4,9" and "1,3".
      /// </summary>
      public void writeCSV(DirectoryInfo dir, string name)
      {
         FileInfo events_file = new FileInfo(Path.Combine(dir.FullName, name + ".csv"));
         if (events_file.Exists)
         {
            events_file.Delete();
         }

         var ct = new List<double>();
         var ti = new List<int>();

         for (int i = 0; i != _entries.Count; ++i)
         {
            if( !_entries[i].masked )
            {
               ct.Add(_entries[i].value);
               ti.Add(i + 1);
            }
         }

         using (var writer = new StreamWriter(events_file.FullName, true))
         {
            writer.WriteLine(string.Join(",", ct));
            writer.WriteLine(string.Join(",", ti));
         }
      }

      /// <summary>
      /// Only values are copied; copied entries stay masked, so ZeroReference, ME and writeCSV
      /// still skip them.
      /// </summary>
      internal void CopyMaskedValuesFrom(Signal signal)
      {
         int size = System.Math.Min(signal._entries.Count, this._entries.Count);
         for (int i = 0; i != size; i++)
         {
            if(this._entries[i].masked)
            {
               _entries[i].value = signal._entries[i].value;
            }
         }
      }

      /// <summary>
      /// The offset is taken from the first entry even when it is masked, and is subtracted only
      /// from unmasked entries.
      /// </summary>
      internal void ZeroReference()
      {
         if( _entries.Any() )
         {
            double offset = this._entries[0].value;
            for (int i = 0; i != _entries.Count; i++)
            {
               if (!_entries[i].masked)
               {
                  _entries[i].value -= offset;
               }
            }
         }
      }

      /// <summary>
      /// Fits a line through the first and last unmasked entries by position and returns the mean
      /// absolute distance of the unmasked entries from it. Values 0, 10, 25, 30 give slope 10 and
      /// errors 0, 0, 5, 0, so 1.25. It returns 0 with a single unmasked entry, and First throws
      /// when there is none.
      /// </summary>
      public double ME()
      {
         var first = this._entries.First(x => !x.masked);
         var last = this._entries.Last(x => !x.masked);
         if (first != last)
         {
            var pi = this._entries.IndexOf(first);
            var iv = first.value;
            var pe = this._entries.IndexOf(last);
            var ev = last.value;
            var slope = (ev - iv) / (pe - pi);
            var zero = iv - slope * pi;

            var validElements = 0;
            var error = 0.0;

            var errors_array = new List<double>();
            for (int i = 0; i != this._entries.Count; ++i)
            {
               var ei = this._entries[i];
               if (!ei.masked)
               {
                  validElements++;
                  var ex = (slope * i) + zero - ei.value;
                  errors_array.Add(System.Math.Abs(ex));
                  error += System.Math.Abs(ex);
               }
            }
            if (validElements != 0)
            {
               return error / validElements;
            }
         }

         return 0;
      }
   }
}
