using System;
using System.Collections.Generic;
using System.Linq;

namespace FenviRen.Interfaces
{
    /// <summary>
    /// the type is a tuple of some attributes AND this is a tuple's type!!!
    /// </summary>
    public interface ITupleAttributeDesc
    {
        /// <summary>
        /// Name identifies the attribute; RelationType and AttributeType give its owner and value
        /// types.
        /// </summary>
        string Name { get; }

        // the type of the relation
        Type RelationType { get; }
        //tulpe type
        Type AttributeType { get; }
    }

    /// <summary>
    /// Marker interface for a type that can describe its size
    /// in Bytes
    /// </summary>
    public interface ISizeable
    {
        /// <summary>
        /// Size is reported in bytes as an int.
        /// </summary>
        int GetSizeInBytes();
    }

    /// <summary>
    /// Describes an object as representing a collection that supports querying of its elements
    /// </summary>
    public interface IRelation<T> : ISizeable
    {
        IList<T> Tuples { get; }

        // add a tuple to the relation
        T Add(T tuple);

        // delete a tuple from the relation
        void Remove(T tuple);

        /// <summary>
        /// Returns an IQueryResult carrying both the executed query and its tuples.
        /// </summary>
        IQueryResult<T, PT> Execute<PT>(IQuery<T, PT> query) where PT : new();
    }
}
