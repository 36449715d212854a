using System.Collections.Generic;
using System;

namespace Telviren.SDK.Interfaces.Signals
{
    /// <summary>
    /// Collect IndexEntries which are close in time and can be treaten
    /// as a logical frame consisting of the different signal sensors,
    /// like video, gps, etc.
    /// 
    /// Use the Entries to deteremine the final filename to consider the 
    /// time in the name.
    /// 
    /// GrabberStamp cam0 cam1 ... cam5
    /// 12345         12   11   13    14
    /// 
    /// would result in
    /// 
    /// 12345_0.jpg, 12345_1.jpg, ..., 12345_5.jpg
    /// 
    /// 
    /// </summary>
    public interface ICompareableFrame
    {	 
	    /// <summary>
	    /// Key of the frame. It can change as entries are added, and RevertIntialComparer restores
	    /// the first key.
	    /// </summary>
	    IComparable Comparer { set; get; }
        /// <summary>
        /// Adds an entry to this frame.
        /// </summary>
        void Add(IIndexFileEntry entry);
        /// <summary>
        /// Removes an entry from this frame.
        /// </summary>
        void Remove(IIndexFileEntry entry);
        /// <summary>
        /// Entries in the frame, used to build the file names.
        /// </summary>
        IEnumerable<IIndexFileEntry> Entries { get;}
        /// <summary>
        /// Sets the key back to the value the frame was created with.
        /// </summary>
        void RevertIntialComparer();
	}

	
}
