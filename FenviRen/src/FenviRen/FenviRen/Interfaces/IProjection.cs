using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace FenviRen.Interfaces
{
    /// <summary>
    /// Defines a projection from a type into with a default contstructor
    /// </summary>
    public interface IProjectionDesc<RT, PT> where PT:new()
    {
        /// <summary>
        /// The attribute that will be projected
        /// </summary>
        ITupleAttributeDesc RelationAttribute { get; }

        /// <summary>
        /// The projection type that will have
        /// attribute set
        /// </summary>
        ITupleAttributeDesc ProjectionAttribute { get; }
        
        /// <summary>
        /// Describes how to project the tuple
        /// </summary>
        Action<RT, object> ProjectAttributeFunc { get; }
    }

    /// <summary>
    /// Defines a projection from a relational type into a projectiontype,
    /// specifically a type with a default constructor and one or more publically accessible fields
    /// </summary>
    public interface IProjection<RT, PT> where PT:new()
    {
        /// <summary>
        /// Projections a single tuple from the relation into the target projection object
        /// </summary>
        PT Project(RT tuple);

        /// <summary>
        /// There is one entry per attribute to copy. Each pairs a relation attribute with the
        /// projection attribute it fills and the action that writes it into the target.
        /// </summary>
        IList<IProjectionDesc<RT, PT>> AttributeProjections { get; }
    }
}
