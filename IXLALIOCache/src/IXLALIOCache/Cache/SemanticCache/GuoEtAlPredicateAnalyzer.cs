using System;
using IXLALIOCache.Cache.Interfaces;
using FenviRen.Interfaces;

namespace IXLALIOCache.Cache.SemanticCache
{
    public class GuoEtAlPredicateAnalyzer<RT> : IPredicateAnalyzer<RT>
    {
        public GuoEtAlPredicateAnalyzer()
        {
        }
    }

    public class AttributeNode<T>
        where T : IComparable
    {
        /// <summary>
        /// Holds a bound value together with whether the bound itself is excluded.
        /// </summary>
        public struct Range
        {
            private T mBound;
            private Boolean mIsOpenBound;

            public T Bound
            {
                get { return this.mBound; }
                set { this.mBound = value; }
            }

            public Boolean IsOpenBound
            {
                get { return this.mIsOpenBound; }
                set { this.mIsOpenBound = value; }
            }

            public Range(T bound, Boolean isOpenBound)
            {
                this.mBound = bound;
                this.mIsOpenBound = isOpenBound;
            }
        }

        private String mAttribute;
        private Range mLowLocRange;
        private Range mUpLocRange;
        private Range mLowGlobRange;
        private Range mUpGlobRange;

        public String Attribute
        {
            get { return mAttribute; }
            private set { mAttribute = value; }
        }

        /// <summary>
        /// Range is a struct, so these getters return copies. Changing one field means assigning a
        /// whole Range back.
        /// </summary>
        public Range LowLocalRange
        {
            get { return mLowLocRange; }
            set { mLowLocRange = value; }
        }

        public Range UpLocalRange
        {
            get { return mUpLocRange; }
            set { mUpLocRange = value; }
        }

        public Range LowGlobalRange
        {
            get { return mLowGlobRange; }
            set { mLowGlobRange = value;}
        }

        public Range UpGlobalRange
        {
            get { return mUpGlobRange; }
            set { mUpGlobRange = value; }
        }

        /// <summary>
        /// Ranges start at default(T) with closed bounds. For a reference T the bound is null, so
        /// global ranges must be set before validation.
        /// </summary>
        public AttributeNode(String attribute)
        {
            this.Attribute = attribute;
        }

        /// <summary>
        /// Used to determine whether a global range is regular and valid in the real domain.
        /// </summary>
        /// <returns>True if valid, otherwise false.</returns>
        public Boolean IsValidInRealDomain()
        {
            if (LowGlobalRange.Bound.CompareTo(UpGlobalRange.Bound) >= 0)                    //---- this means the range is of zero or negative length
                return (LowGlobalRange.Bound.CompareTo(UpGlobalRange.Bound) == 0
                        && !LowGlobalRange.IsOpenBound && !UpGlobalRange.IsOpenBound);     //---- only a closed single point range is valid
            return true;
        }

        /// <summary>
        /// Used to determine whether a global range is regular and valid in the integer domain.
        /// </summary>
        /// <returns>True if valid, otherwise false.</returns>
        public Boolean IsValidInIntegerDomain()
        {
            // A low bound below the up bound is valid. Equal bounds are valid only when both are
            // closed, so [3,3] passes and (3,3] fails.
            if (LowGlobalRange.Bound.CompareTo(UpGlobalRange.Bound) < 0)
                return true;
            if (LowGlobalRange.Bound.CompareTo(UpGlobalRange.Bound) == 0)
                return !LowGlobalRange.IsOpenBound && !UpGlobalRange.IsOpenBound;   //---- only a closed single point range is valid

            return false;
        }

        /**
         * Equals and Hash Methods
         */

        public override int GetHashCode()
        {
            // Every instance hashes alike, which stays consistent with any Equals.
            int hash = 1;
            return hash;
        }
    }
}
