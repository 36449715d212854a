/*
 * Keeps two values together with value equality: Equals and GetHashCode compare both elements
 * through their default comparers, so equal pairs match as dictionary keys.
 */
using System.Collections.Generic;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.Types
{
    /// <summary>
    /// Two values kept together. Pairs with equal values are equal, so a pair can key a
    /// dictionary.
    /// </summary>
    public class Pair<T1, T2> : IPair<T1, T2>
    {
        /// <summary>
        /// First and Second read and write these fields, so changing either one changes the hash of
        /// a pair already used as a key.
        /// </summary>
        public T1 first;

        public T2 second;

        public T1 First
        {
            get { return first; }
            set { first = value; }
        }

        public T2 Second
        {
            get { return second; }
            set { second = value; }
        }

        public Pair()
        {
        }

        public Pair(T1 f, T2 s)
        {
            first = f;
            second = s;
        }

        public override bool Equals(object obj)
        {
            var other = obj as Pair<T1, T2>;
            return other != null
                && EqualityComparer<T1>.Default.Equals(first, other.first)
                && EqualityComparer<T2>.Default.Equals(second, other.second);
        }

        public override int GetHashCode()
        {
            // Ints hash to themselves, so (1, 2) gives 1 * 31 + 2 = 33 and (2, 1) gives 63; order
            // matters.
            return EqualityComparer<T1>.Default.GetHashCode(first) * 31
                + EqualityComparer<T2>.Default.GetHashCode(second);
        }
    }
}
