/*
 * Moves one device's entries between the frames of a raw signal by a configured number of frames.
 * Parse turns a text line into a shift and adds it to the configuration. Process later applies
 * every configured shift whose name is a known signal property: positive shifts move entries to
 * later frames, and zero or negative ones to earlier frames.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;

namespace Telviren.SDK.Data.FileFormat.Signals.Repairing
{
    public class RepairSignalFrameShift : IVisitorSignalProcessing
    {
        private ITelvirenRawSignal _signal;

        public void Process(ITelvirenRawSignal signal)
        {
            _signal = signal;
            _signal.LogWriter?.WriteLine("[RepairSignalFrameShift]");
            if (signal.FrameBuilderConfiguration != null)
                if (signal.FrameBuilderConfiguration.SignalFrameShifts != null)
                    Process(signal.FrameBuilderConfiguration.SignalFrameShifts);
        }

        private void Process(List<ISignalShift> shifts)
        {
            foreach (ISignalShift shift in shifts)
            {
                if (shift != null)
                    if(_signal.SignalProperties.ContainsKey(shift.Name))
                       if (shift.Shift > 0)
                            Forward(shift);
                        else
                            Backward(shift);
            }
        }

        private void Backward(ISignalShift shift)
        {
            var frames = _signal.Frames;
            int shiftCount = System.Math.Abs(shift.Shift);
            
             // -1 means open-ended, and the resolved bounds are written back into the shift object
             // itself.
             if (shift.Start == -1)
                 shift.Start = 0;
            if (shift.Stop == -1)
                shift.Stop = frames.Count;

             _signal.LogWriter?.WriteLine("Name {0}Shift {1} start{2} stop{3}", shift.Name, shift.Shift, shift.Start, shift.Stop);
            
            // Clears the device from the first shiftCount frames from Start, so those frames don't
            // hold both old and incoming entries. Example: shift -2 with Start 0 empties frames 0
            // and 1, then frame 2 feeds 0, frame 3 feeds 1, and so on.
            for (int i = shift.Start; i != shift.Start + shiftCount && i < frames.Count; i++)
            {
                var frame = frames[i];
                var shiftable = frame.Entries.Where(x => x.Device == shift.Name).ToList();
                foreach (var ie in shiftable)
                    frame.Remove(ie);
            }

             // Because the loop ascends, each target frame i has already been handled, so moved
             // entries are never moved twice.
             for (int i = shift.Start; i < shift.Stop; i++)
            {
                if (i + shiftCount < frames.Count)
                {
                    var frame = frames[i + shiftCount];
                    var shiftedFrame = frames[i];
                    var shiftable = frame.Entries.Where(x => x.Device == shift.Name).ToList();
                    foreach (var ie in shiftable)
                    {
                        frame.Remove(ie);
                        shiftedFrame.Add(ie);
                    }
                }
            }
        }

        private void Forward(ISignalShift shift)
        {
            var frames = _signal.Frames;
            if (shift.Start == -1)
                shift.Start = 0;
            if (shift.Stop == -1)
                shift.Stop = frames.Count;

            _signal.LogWriter?.WriteLine("Name {0}Shift {1} start{2} stop{3}", shift.Name, shift.Shift, shift.Start, shift.Stop);
            
            // Runs from Stop downward so entries landing in later frames are not moved again, and
            // drops entries whose target lies past the last frame. Example: shift 2 over 5 frames
            // drops the entries of frames 3 and 4, then moves frame 2 to 4, 1 to 3 and 0 to 2.
            for (int i = shift.Stop; i >= shift.Start; i--)
            {
                if (i + shift.Shift < frames.Count)
                {
                    var frame = frames[i];
                    var shiftedFrame = frames[i + shift.Shift];
                    var shiftable= frame.Entries.Where(x => x.Device == shift.Name).ToList();
                    foreach (var ie in shiftable)
                    {
                        frame.Remove(ie);
                        shiftedFrame.Add(ie);
                    }
                }
                else if (i < frames.Count)
                {
                    var frame = frames[i];
                    var shiftable = frame.Entries.Where(x => x.Device == shift.Name).ToList();
                    foreach (var ie in shiftable)
                        frame.Remove(ie);
                }
            }
        }

        /// <summary>
        /// Expects items of the form "frameshift", name, shift, optional start, optional stop. The
        /// keyword is case-insensitive, and at least three items are needed. Example: FrameShift
        /// cam1 -2 10 gives Shift -2, Start 10 and Stop -1.
        /// </summary>
        public static void Parse(IFrameBuilderConfiguration config, string[] items)
        {
            if (items[0].ToLower().Equals("frameshift") && items.Count() > 2)
            {
                var shift = new SignalShift();
                shift.Name = items[1];
                int sh = 0;
                if (items[2] != null && Int32.TryParse(items[2], out sh))
                {
                    shift.Shift = sh;
                }

                int start = -1;
                // Only a missing or null item keeps -1; a present but unparsable value becomes 0,
                // because TryParse sets its output to zero on failure.
                if (items.Count() > 3 && items[3] != null)
                    Int32.TryParse(items[3], out start);

                int stop =  -1;
                if (items.Count() > 4 && items[4] != null)
                    Int32.TryParse(items[4], out stop);                
                shift.Start = start;
                shift.Stop = stop;
           
                config.SignalFrameShifts.Add(shift);
            }
        }
    }
}
