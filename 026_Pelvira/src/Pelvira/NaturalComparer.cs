/*
 * Comparers for sorting and hashing. NaturalComparer orders strings by handing them to
 * Util.CompareStrDigit, which compares embedded numbers by value. ArrayComparer orders arrays by
 * length and then element by element. EqualityComparer<T> builds an IEqualityComparer<T> from
 * delegates.
 */
using System;
using System.Collections.Generic;

namespace Pelvira {
    public sealed class NaturalComparer : IComparer<string> {
        #region IComparer<string> Members

        public int Compare(string s1, string s2) {
            return Util.CompareStrDigit(s1, s2);
        }

        #endregion
    }

    public sealed class ArrayComparer<T> : IComparer<T[]>, IEqualityComparer<T[]> where T : IComparable {
        #region IComparer<T[]> Members

        /// <summary>
        /// Length decides first, so [9] sorts before [1, 1]. Equal lengths compare element by
        /// element until the first difference. A null array or null element throws
        /// NullReferenceException.
        /// </summary>
        public int Compare(T[] x, T[] y) {
            int res = x.Length - y.Length;
            for (int i = 0; res == 0 && i < x.Length; ++i)
                res = x[i].CompareTo(y[i]);
            return res;
        }

        #endregion

        #region IEqualityComparer<T[]> Members

        public bool Equals(T[] x, T[] y) {
            return Compare(x, y) == 0;
        }

        /// <summary>
        /// Starts from the element type's hash, and each element shifts the running value left two
        /// bits before adding its own hash, so order affects the result.
        /// </summary>
        public int GetHashCode(T[] obj) {
            int hash = typeof(T).GetHashCode();
            for (int i = 0; i < obj.Length; ++i) {
                hash <<= 2;
                hash += obj[i].GetHashCode();
            }
            return hash;
        }

        #endregion
    }

    /// <summary>
    /// Inside namespace Pelvira this name resolves to this class rather than to
    /// System.Collections.Generic.EqualityComparer&lt;T&gt;.
    /// </summary>
    public sealed class EqualityComparer<T> : IEqualityComparer<T> {
        private Func<T, T, bool> equals;
        private Func<T, int> getHashCode;

        public EqualityComparer(Func<T, T, bool> equals, Func<T, int> getHashCode) {
            if (equals == null)
                throw new ArgumentNullException("equals is null");
            if (getHashCode == null)
                throw new ArgumentNullException("getHashCode is null");
            this.equals = equals;
            this.getHashCode = getHashCode;
        }
        public EqualityComparer(Func<T, T, bool> equals) {
            if (equals == null)
                throw new ArgumentNullException("equals is null");
            this.equals = equals;
            this.getHashCode = null;
        }

        #region IEqualityComparer<T> Members
        public bool Equals(T x, T y) {
            return equals(x, y);
        }

        /// <summary>
        /// Without a hash delegate the object's own GetHashCode is used, and it must agree with the
        /// equals delegate for hash-based collections to work.
        /// </summary>
        public int GetHashCode(T obj) {
            return getHashCode == null ? obj.GetHashCode() : getHashCode(obj);
        }
        #endregion
    }
}
