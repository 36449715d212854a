/*
 * Assigns each sample of the flagged streams to the nearest frame in an ordered frame list.
 * Process walks SignalCollection and muxes only streams whose properties have ToBeMuxed set. It
 * clears that flag and adds to the ComparableErr, BeforeSignal and MuxedCount tallies on those
 * properties. Each sample's comparable comes from the signal's ComparableFrameIdentifier.
 * BinarySearch looks for an exact match and falls back to LinearSearch over neighbouring frames.
 * When Verbose is set, Open, Write, WriteBefore and Close share _steamer to log each decision to a
 * per-stream .mux file, so Open must run before the writers and Close after them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Interfaces.Signals;
using Telviren.SDK.Data.FileFormat.Signals.Multiplexing;
using System.IO;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing
{
    public class Multiplexer : IVisitorSignalProcessing
    {
        private GrabberStampView _grabberStampView = new GrabberStampView();
        private bool _verbose;

        public void Process(ITelvirenRawSignal rawsignal)
        {
            rawsignal.WriteLog("[Multiplexer]");
            // Verbose is read on every run, and Open and Close are called per stream only when it
            // is set.
            _verbose = rawsignal.FrameBuilderConfiguration.Verbose;

            // Without an identifier or at least one frame there is nothing to place samples into,
            // so flagged streams keep ToBeMuxed set for a later run.
            if (rawsignal.ComparableFrameIdentifier == null || rawsignal.Frames == null || rawsignal.Frames.Count == 0)
            {
                return;
            }

            var view = rawsignal.ComparableFrameIdentifier;
            // Frames are taken to be in ascending order by Comparer, so the first frame is the
            // lower bound and the binary search below is valid.
            var f = rawsignal.Frames.First().Comparer;

            foreach (var signal in rawsignal.SignalCollection)
            {
                if (rawsignal.SignalProperties != null && rawsignal.SignalProperties.ContainsKey(signal.Name))
                {
                    if (rawsignal.SignalProperties[signal.Name].ToBeMuxed)
                    {
                        rawsignal.WriteLog("muxing stream : " + signal.Name);
                        
                        var properties = rawsignal.SignalProperties[signal.Name];
                        // Clearing the flag first keeps later Multiplexer runs on the same signal
                        // from adding this stream's samples again. The counters on the properties
                        // are added to and never reset here.
                        properties.ToBeMuxed = false;
                        if (_verbose)
                        {
                            Open(signal.Name, rawsignal);
                        }

                        foreach (var sample in signal)
                        {
                            var cmp = view.Identifier(sample);
                            if (cmp == null)
                            {
                                properties.ComparableErr++;
                                continue;
                            }
                            // Samples earlier than the first frame are counted and dropped.
                            // Samples after the last frame are not filtered here; the search
                            // places them on the last frame or the one before it.
                            if (f.CompareTo(cmp) > 0)
                            {
                                properties.BeforeSignal++;                                
                                if (_verbose)
                                {
                                    WriteBefore(cmp);
                                }
                                continue;
                            }
                            var g = BinarySearch(cmp, rawsignal, 0, rawsignal.Frames.Count - 1);
                            // A null result leaves the sample unplaced and counted in none of the
                            // tallies.
                            if (g != null)
                            {
                                g.Add(sample);
                                properties.MuxedCount++;
                                if (_verbose)
                                {
                                    Write(g, cmp, sample, view);
                                }
                            }
                        }

                        rawsignal.WriteLog("muxed : " + properties.MuxedCount);

                        if (_verbose)
                        {
                            Close();
                        }
                    }
                }
            }
        }

        private ICompareableFrame BinarySearch(IComparable cmp, ITelvirenRawSignal rawsignal, int imin, int imax)
        {
            var list = rawsignal.Frames;

            var low = imin;
            var mid = 0;
            var high = imax;

            var par = rawsignal.ComparableFrameIdentifier;
            ICompareableFrame cur = null;

            while (high >= low)
            {
                mid = (high + low) / 2;
                cur = list[mid];

                // The switch matches the results -1, 0 and 1 exactly, which is what
                // DateTime.CompareTo returns.
                var cmp_mid = cmp.CompareTo(cur.Comparer);
                switch (cmp_mid)
                {
                    case -1:
                        high = mid - 1;
                        break;
                    case 1:
                        low = mid + 1;
                        break;
                    case 0:
                        return cur;
                }
            }

            // After a failed search, low is the index of the first frame above cmp. The clamps
            // keep low at least 1 and, for three or more frames, at most Count-2, so the window
            // low-1 to low+1 stays in range. For example, with frames at 0, 100 and 200 ms and cmp
            // at 130, the search ends with low 2, which is clamped to 1, and LinearSearch over 0
            // to 2 returns the 100 ms frame. With a single frame, low ends as 1 and LinearSearch
            // returns null.
            low = low + 1 < list.Count ? low : list.Count - 2; //Unable to be found return biggest list value-1;
            low = low - 1 < 0 ? 1 : low;

            return LinearSearch(cmp, rawsignal, low - 1, low + 1);
        }


        /// <summary>
        /// For each item not above cmp, whichever of it and the next frame is closer by the
        /// identifier's Compare distance becomes the result; on equal distance the earlier frame is
        /// kept. Returns null when cmp is below every item checked.
        /// </summary>
        private ICompareableFrame LinearSearch(IComparable cmp, ITelvirenRawSignal rawsignal, int imin, int imax)
        {
            var list = rawsignal.Frames;
            var par = rawsignal.ComparableFrameIdentifier;
            ICompareableFrame cur = null;

            imin = System.Math.Max(imin, 0);
            // Capped at Count - 1: the bound is exclusive, so i + 1 is always a valid index.
            imax = System.Math.Min(list.Count - 1, imax);

            // Only imin and imin+1 are checked at most; the last match
            // where cmp is not below the item wins.
            for (int i = imin; i < imax; i++)
            {
                var item = list[i];
                if (cmp.CompareTo(item.Comparer) >= 0)
                {
                    var nextItem = rawsignal.Frames[i + 1];
                    var prevdiff = System.Math.Abs(par.Compare(cmp, item.Comparer));
                    var nexdiff = System.Math.Abs(par.Compare(cmp, nextItem.Comparer));
                    if (prevdiff > nexdiff)
                    {
                        cur = nextItem;
                    }
                    else
                    {
                        cur = item;
                    }
                }
            }

            return cur;
        }

        private void WriteBefore(IComparable cmp)
        {
            _steamer.WriteLine("Before\t{0}", cmp);        
        }

        /// <summary>
        /// Logs the frame's comparer, the sample's comparer, their comparison result and absolute
        /// distance, and the sample's grabber stamp. It also logs the milliseconds from the
        /// sample's grabber stamp to that of the frame's first entry, which may be an earlier
        /// sample. Both grabber-stamp identifiers are cast to DateTime.
        /// </summary>
        private void Write(ICompareableFrame f, IComparable cmp, IIndexFileEntry sample, IComparableFrameIdentifier view)
        {
            var a = (DateTime)_grabberStampView.Identifier(sample);
            var b = (DateTime)_grabberStampView.Identifier(f.Entries.FirstOrDefault());
            var msDiff = (b - a).TotalMilliseconds;
            _steamer.WriteLine("{0}\t{1}\t{2}\t{3}\t{4}\t{5}", ToString(f.Comparer), ToString(cmp), f.Comparer.CompareTo(cmp), System.Math.Abs(view.Compare(cmp, f.Comparer)), a.ToString("yyyy-MM-dd HH:mm:ss.fff"), msDiff);
        }

        private string ToString(IComparable com)
        {
            // A boxed DateTime reports the type DateTime, so DateTime comparables print with
            // millisecond precision, while others use their own ToString.
            if (com.GetType().IsAssignableFrom(typeof(DateTime)))
            {
                return ((DateTime)com).ToString("yyyy-MM-dd HH:mm:ss.fff");
            }
            return com.ToString();
        }

        #region debuggin

        /// <summary>
        /// Writes one file per stream, named after the stream, into a "multiplexer" folder under
        /// the recording path. StreamWriter(string) replaces any earlier file of that name. The
        /// header reads the first and last frames, which Process only calls with a non-empty list.
        /// </summary>
        public void Open(string name, ITelvirenRawSignal signal)
        {
            // Make directory
            var directory = Directory.CreateDirectory(Path.Combine(signal.RecordingInfo.Path, "multiplexer"));
            // Filename
            var fileName = Path.Combine(directory.FullName, name + ".mux");
            // Open Streamer
            _steamer = new StreamWriter(fileName);

            _steamer.WriteLine("Frame start {0}", signal.Frames.First().Comparer);
            _steamer.WriteLine("Frame end {0}", signal.Frames.Last().Comparer);
            _steamer.WriteLine();

            _steamer.WriteLine("CompareableFrame, Comparable, Comparison result, Comparison Delta, IndexFileEntry, Msec");
        }
        private StreamWriter _steamer;

        public void Close()
        {
            _steamer.Close();
        }
        #endregion
    }
}
