namespace FenviRen.Interfaces
{
    /// <summary>
    /// The probe and remainder queries from TrimQuery together cover the input query; AddToCache
    /// receives regions built from probe results. RegionsInCache counts them.
    /// </summary>
    public interface ISemanticCache<RT>
    {
        /// <summary>
        /// Takes in a query and can produce a Trimmed representation of that query
        /// </summary>
        /// <param name="query">The original client query, which we will eventually return a trimmed representation</param>
        /// <returns>the probe-and-remainder (TrimmedQuery) query pair -- these two queries should cover the original cache query</returns>
        ISemanticCacheTrimmedQuery<RT, PT> TrimQuery<PT>(IQuery<RT, PT> query) where PT : new();

        /// <summary>
        /// Takes in a representation of a query and the result of that query IQueryResult and puts that in the cache
        /// </summary>
        /// <param name="region">The result of executing a TrimmedQuery probe query</param>
        void AddToCache<PT>(ISemanticCacheRegion<RT, PT> region) where PT : new();

        /// <summary>
        /// Gets the number of regions in this cache
        /// </summary>
        int RegionsInCache { get; }
    }
}
