using System;
using FenviRen.Interfaces;
using FenviRen.Query;

namespace IXLALIOCache.Cache.SemanticCache
{
    /// <summary>
    /// Pairs an input query with the part answerable from cached regions (ProbeQuery) and the part
    /// still to fetch (RemainderQuery). Type is derived only from which of these are null and
    /// whether the probe is the input itself.
    /// </summary>
    public class SemanticCacheTrimmedQuery<RT, PT> : ISemanticCacheTrimmedQuery<RT, PT>
        where PT : new()
    {
        #region Constructor(s)

        public SemanticCacheTrimmedQuery(IQuery<RT, PT> inputQuery, IQuery<RT, PT> probeQuery, IQuery<RT, PT> remainderQuery)
        {
            this.InputQuery = inputQuery;
            this.ProbeQuery = probeQuery;
            this.RemainderQuery = remainderQuery;
        }

        #endregion

        #region Properties

        public IQuery<RT, PT> InputQuery { get; protected set; }

        public IQuery<RT, PT> ProbeQuery { get;  protected set; }

        public IQuery<RT, PT> RemainderQuery { get; protected set; }

        /// <summary>
        /// Both ProbeQuery and RemainderQuery null matches no branch and throws
        /// InvalidOperationException.
        /// </summary>
        public SemanticQueryType Type
        {
            get
            {
                //---- In the case when there is no Cache match whatsoever the Remainder Query is the input query
                if (this.ProbeQuery == null && this.RemainderQuery != null)
                {
                    return SemanticQueryType.MISS;
                }
                //---- This is the case when there is a hit in the cache the full query is the cached region.
                else if (this.ProbeQuery != null && this.RemainderQuery == null && this.ProbeQuery == this.InputQuery)
                {
                    return SemanticQueryType.HIT;
                }
                //---- This is the case when there is a hit in the cache as well as a miss resulting in a split query
                else if (this.ProbeQuery != null && this.RemainderQuery != null)
                {
                    return SemanticQueryType.PARTIAL;
                }
                //---- In the case that there is a hit in the cache but the project is complete containment.
                else if (this.ProbeQuery != null && this.RemainderQuery == null)
                {
                    // HIT and EXTENDED share a null pattern and differ only in the probe being the
                    // same reference as the input (== on interface types is reference equality).
                    // HIT must stay checked first or every HIT would classify as EXTENDED.
                    return SemanticQueryType.EXTENDED;
                }
                //---- If none of these criteria hold
                else throw new InvalidOperationException("Unknown Trimmed Query type");
            }
        }

        #endregion 
       
        #region ISemanticCacheTrimmedQuery<RT> Properties

        /// <summary>
        /// The untyped views return the same instances as the typed properties, so a null part
        /// stays null here.
        /// </summary>
        public IQuery<RT> UnTypedInputQuery
        {
            get { return this.InputQuery; }
        }

        public IQuery<RT> UnTypedProbeQuery
        {
            get { return this.ProbeQuery; }
        }

        public IQuery<RT> UnTypedRemainderQuery
        {
            get { return this.RemainderQuery; }
        }
        #endregion
    }
}
