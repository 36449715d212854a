/*
 * Serializable index record whose public fields are read through the IIndexFileEntry properties.
 */
using Telviren.SDK.Interfaces;
using System;

namespace Telviren.SDK.Data.Types
{
    [Serializable]
    public class SerializableIndexEntry : IIndexFileEntry
    {
        public int index;
        public int localIndex;
        public DateTime stamp;
        public String device;
        public decimal offset;

        public string Device
        {
            get
            {
                return device;
            }
        }

        public DateTime GrabberStamp
        {
            get
            {
                return stamp;
            }
        }

        public long Offset
        {
            get
            {
                // The explicit cast drops the fraction, so 12.9 becomes 12. It throws
                // OverflowException for values outside the long range.
                return (long)offset;
            }
        }
    }
}
