namespace IXLALIOCache.Cache.Interfaces
{
    /// <summary>
    /// Marker interface for an analyzer of the predicates over a relation of type RT
    /// </summary>
    public interface IPredicateAnalyzer<RT>
    {
    }
}
