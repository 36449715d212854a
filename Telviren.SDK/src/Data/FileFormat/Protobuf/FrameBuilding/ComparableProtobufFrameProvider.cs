/*
 * Creates comparable frames for protobuf index entries by wrapping the given comparable key in a
 * CompareableFrame typed by the entry type T1.
 */
using System;
using Telviren.SDK.Data.FileFormat.Signals.Multiplexing;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;

namespace Telviren.SDK.Data.FileFormat.Protobuf.FrameBuilding
{
    public class ComparableProtobufFrameProvider<T1, T2> : IComparableFrameProvider where T1 : IIndexFileEntry where T2 : IIndexSignal<T1>
    {
        public ICompareableFrame NewComparableFrame(IComparable cmp)
        {
            return new CompareableFrame<T1>(cmp);
        }
    }
}
