/*
 * Groups index entries of type T into a frame that carries a comparable key, so a frame can be
 * ordered against plain key values through the overloaded operators. The key starts as the
 * constructor value. It can be replaced through Comparer, as the converters do, and restored with
 * RevertIntialComparer. Equality between two frames is identity, not equality of keys.
 */
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telviren.SDK.Data.FileFormat.Signals.Multiplexing
{
    public class CompareableFrame<T> : ICompareableFrame where T :IIndexFileEntry
    {

        #region Variables
        /// <summary>
        /// This public list is exposed directly. Entries is a lazy view over it, so changes show up
        /// in any enumeration made afterwards.
        /// </summary>
        public List<T> Signal;
        /// <summary>
        /// Kept apart from Comparable so that a replaced key can be undone.
        /// </summary>
        private IComparable _initialComparable;
        public IComparable Comparable;
        #endregion

        #region Constructor

        public CompareableFrame(IComparable c)
        {
            Signal = new List<T>();
            Comparable = c;
            _initialComparable = c;
        }

        #endregion

        #region Public Members
        /// <summary>
        /// Entries of another type are ignored silently, so a mixed stream can be fed in and only
        /// the T entries are kept.
        /// </summary>
        public void Add(IIndexFileEntry entry)
        {
            if (entry is T)
            {
                Signal.Add((T)entry);
            }
        }

        /// <summary>
        /// Unlike Add, this casts, so an entry that is not of type T throws InvalidCastException. A
        /// T entry that is not in the list changes nothing.
        /// </summary>
        public void Remove(IIndexFileEntry f)
        {
            Signal.Remove((T)f);
        }

        public IEnumerable<IIndexFileEntry> Entries
        {
            get { return Signal.Cast<IIndexFileEntry>(); }
        }

        public void RevertIntialComparer()
        {
            this.Comparable = _initialComparable;
        }

        public IComparable Comparer
        {
            get { return this.Comparable; }
            set { this.Comparable = value; }
        }
        #endregion

        #region Operator
        /// <summary>
        /// Each operator calls CompareTo on its left operand, so the result depends on that value's
        /// CompareTo. If the key is null, the operators that put the frame on the left throw
        /// NullReferenceException.
        /// </summary>
        public static bool operator <=(IComparable c, CompareableFrame<T> cf)
        {
            return c.CompareTo(cf.Comparable) <= 0;
        }

        public static bool operator <=(CompareableFrame<T> cf, IComparable c)
        {
            return cf.Comparable.CompareTo(c) <= 0;
        }

        public static bool operator >=(IComparable c, CompareableFrame<T> cf)
        {
            return c.CompareTo(cf.Comparable) >= 0;
        }

        public static bool operator >=(CompareableFrame<T> cf, IComparable c)
        {
            return cf.Comparable.CompareTo(c) >= 0;
        }

        public static bool operator <(IComparable c, CompareableFrame<T> cf)
        {
            return c.CompareTo(cf.Comparable) < 0;
        }
        public static bool operator <(CompareableFrame<T> cf, IComparable c)
        {
            return cf.Comparable.CompareTo(c) < 0;
        }

        public static bool operator >(CompareableFrame<T> cf, IComparable c)
        {
            return cf.Comparable.CompareTo(c) > 0;
        }


        public static bool operator >(IComparable c, CompareableFrame<T> cf)
        {
            return c.CompareTo(cf.Comparable) > 0;
        }

        /// <summary>
        /// These == and != overloads compare keys, while Equals below compares references. So cf ==
        /// key can be true while cf.Equals(another frame with the same key) is false.
        /// </summary>
        public static bool operator ==(CompareableFrame<T> cf, IComparable c)
        {
            return cf.Comparable.CompareTo(c) == 0;
        }

        public static bool operator ==(IComparable c, CompareableFrame<T> cf)
        {
            return c.CompareTo(cf.Comparable) == 0;
        }

        public static bool operator !=(CompareableFrame<T> cf, IComparable c)
        {
            return cf.Comparable.CompareTo(c) != 0;
        }

        public static bool operator !=(IComparable c, CompareableFrame<T> cf)
        {
            return !(c.CompareTo(cf.Comparable) == 0);
        }



        /// <summary>
        /// Hash codes based on the reference match the identity rule of Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        public override bool Equals(Object obj)
        {
            if (!(obj is CompareableFrame<T>))
            {
                return false;
            }
            return object.ReferenceEquals(this, (CompareableFrame<T>)obj);
        }
        #endregion

    }
}
