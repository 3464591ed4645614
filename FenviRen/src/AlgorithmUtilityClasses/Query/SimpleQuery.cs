namespace FenviRen.Query
{
    using System;
    using System.Reflection;

    using FenviRen.Attributes;
    using FenviRen.Interfaces;
    using FenviRen.Tuple;

    /// <summary>
    /// A query without projection
    /// </summary>
    /// <typeparam name="RT">
    /// Type of relation
    /// </typeparam>
    public class SimpleQuery<RT> : ProjectionQuery<RT, RT>
        where RT : new()
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleQuery{RT}"/> class.
        /// </summary>
        public SimpleQuery()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleQuery{RT}"/> class.
        /// </summary>
        /// <param name="predicate">
        /// The predicate.
        /// </param>
        public SimpleQuery(IPredicate<RT> predicate)
            : this()
        {
            // The identity projection copies every property marked with TuplePropertyAttribute
            // from the source into a new RT; unmarked properties keep whatever the RT constructor
            // sets.
            this.Predicate = predicate;
            this.Projection = new Projection<RT, RT>();
            var type = typeof(RT);
            var props = type.GetProperties();
            foreach (var propInfo in props)
            {
                var attr = propInfo.GetCustomAttribute(typeof(TuplePropertyAttribute));
                if (attr != null)
                {
                    // Each marked property needs a public getter and setter; GetGetMethod and
                    // GetSetMethod return null otherwise.
                    var getMethod = propInfo.GetGetMethod();
                    var setMethod = propInfo.GetSetMethod();
                    Action<RT, object> setPropValue = (left, right) =>
                    {
                        setMethod.Invoke(right, new object[] { getMethod.Invoke(left, null) });
                    };

                    // Source and target are the same property of RT, so one description serves
                    // both sides.
                    var attrDescParam = new TupleAttributeDesc(propInfo.Name, propInfo.ReflectedType, propInfo.PropertyType);
                    this.Projection.AttributeProjections.Add(new ProjectionDesc<RT, RT>(attrDescParam, attrDescParam, setPropValue));
                }
            }
        }
    }
}
