namespace FenviRen.Tuple
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;

    using FenviRen.ExtensionMethods;
    using FenviRen.Interfaces;

    /// <summary>
    /// The projection.
    /// </summary>
    /// <typeparam name="RT">
    /// The relation type
    /// </typeparam>
    /// <typeparam name="PT">
    /// The projected type
    /// </typeparam>
    public class Projection<RT, PT> : IProjection<RT, PT>
        where PT : new()
    {
        /// <summary>
        /// The projected attribute that this projection should perform
        /// </summary>
        private IList<IProjectionDesc<RT, PT>> projectionAttr;

        /// <summary>
        /// Initializes a new instance of the <see cref="Projection{RT, PT}"/> class.
        /// </summary>
        public Projection()
        {
            this.AttributeProjections = new List<IProjectionDesc<RT, PT>>();
        }

        /// <summary>
        /// Performs the projection on the tuple from relation RT
        /// </summary>
        /// <param name="tuple">
        /// The tuple to project
        /// </param>
        /// <returns>
        /// The projected tuple PT
        /// </returns>
        public PT Project(RT tuple)
        {
            // For a value-type PT the default is boxed once so the setters change the box that is
            // returned; reference types are built with new PT().
            object projectedTuple = default(PT) != null ? default(PT) : new PT();
            foreach (var ppa in this.AttributeProjections)
            {
                // Attributes are written in the order they were added; a later projection onto the
                // same property overwrites an earlier one.
                ppa.ProjectAttributeFunc(tuple, projectedTuple);
            }

            return (PT)projectedTuple;
        }

        /// <summary>
        ///  Projected attribute that this projection should perform
        /// </summary>
        public IList<IProjectionDesc<RT, PT>> AttributeProjections { get => this.projectionAttr; private set => this.projectionAttr = value; }

        /// <summary>
        /// Add the attribute of the reference type
        /// </summary>
        /// <typeparam name="RAT">
        /// The attribute reference type
        /// </typeparam>
        /// <typeparam name="AT">
        /// The projected attribute type
        /// </typeparam>
        /// <param name="relationAttributeExpression">
        /// The relation attribute expression.
        /// </param>
        /// <param name="projectedAttributeExpression">
        /// The projected attribute expression.
        /// </param>
        /// <param name="projectionExpression">
        /// The function to do the projection
        /// </param>
        public void AddProjectedAttribute<RAT, AT>(
            Expression<Func<RT, RAT>> relationAttributeExpression,
            Expression<Func<PT, AT>> projectedAttributeExpression,
            Expression<Func<RAT, AT>> projectionExpression)
        {
            // describe the from reference
            var fromReference = relationAttributeExpression.ResolveAttributeDesc();

            // describe the to reference
            var toReference = projectedAttributeExpression.ResolveAttributeDesc();

            var relAttrFunc = relationAttributeExpression.Compile();
            var projFunc = projectionExpression.Compile();

            // Looked up by name and exact type, and resolved once here rather than per tuple.
            var projectedPropInfo = toReference.RelationType.GetProperty(toReference.Name, toReference.AttributeType);
            Action<RT, object> projectAttrFunc =
                (r, t) =>
                    {
                        // The relation attribute is read, then passed through the projection
                        // function, whose result has type AT.
                        var newAttribute = projFunc(relAttrFunc(r));
                        var setMethod = projectedPropInfo.GetSetMethod();
                        // t is the target tuple itself, boxed when PT is a value type, so the
                        // setter changes the tuple Project returns.
                        setMethod.Invoke(t, new object[] { newAttribute });
                    };

            this.AttributeProjections.Add(new ProjectionDesc<RT, PT>(fromReference, toReference, projectAttrFunc));
        }

        /// <summary>
        /// The projection string
        /// </summary>
        /// <returns>
        /// The projection string represenation
        /// </returns>
        public override string ToString()
        {
            // Lists only the projected attribute names, e.g. Weight, Height.
            return string.Join(", ", this.AttributeProjections.Select(x => x.ToString()));
        }
    }
}
