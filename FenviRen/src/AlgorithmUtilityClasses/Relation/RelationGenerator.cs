/*
 * Fills a relation with a requested number of new tuples of type RT, using reflection over RT's
 * public properties. Generate first builds one setter action per property that carries a
 * TuplePropertyAttribute, then creates each tuple and runs every action on it in property order.
 * Properties with a RandomTuplePropertyAttribute get a fresh value from their schema's generator
 * on every tuple; the other marked properties are reset to their type's default.
 */
namespace FenviRen.Relation
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    using FenviRen.Attributes;
    using FenviRen.Interfaces;

    /// <summary>
    /// The relation generator.
    /// </summary>
    /// <typeparam name="RT">
    /// The relation type to generate
    /// </typeparam>
    public class RelationGenerator<RT> : IRelationGenerator<RT>
        where RT : new()
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RelationGenerator{RT}"/> class.
        /// </summary>
        public RelationGenerator()
        {
        }

        /// <summary>
        /// Generates relation RT.
        /// </summary>
        /// <param name="size">
        /// The size of the relation to generate.
        /// </param>
        /// <returns>
        /// The generated relation.
        /// </returns>
        public IRelation<RT> Generate(int size)
        {
            var result = new Relation<RT>();

            var type = typeof(RT);

            // Properties without a TuplePropertyAttribute add no action, so they keep whatever
            // value the RT constructor gave them.
            var setGenProperies = new List<Action<object>>();
            foreach (var propInfo in type.GetProperties())
            {
                Action<object> dummy = null;
                var attr = propInfo.GetCustomAttribute(typeof(TuplePropertyAttribute)) as TuplePropertyAttribute;

                var setMethod = propInfo.GetSetMethod();
                var parameterType = propInfo.PropertyType;

                if (attr is RandomTuplePropertyAttribute)
                {
                    var randomTupleAttribute = attr as RandomTuplePropertyAttribute;

                    var generator = randomTupleAttribute.AttributeSchema.GetGenerator();

                    var setPropAction = new Action<object>(t =>
                    {
                        var randomValue = generator.GenerateObjectValue();
                        // The generator yields an untyped object, so Convert.ChangeType turns it
                        // into the property's type before the setter is called.
                        setMethod.Invoke(t, new[] { Convert.ChangeType(randomValue, parameterType) });
                    });

                    setGenProperies.Add(setPropAction);
                }
                else if (attr != null)
                {
                    var dummyValue = dummy = dummy ?? new Action<object>(t =>
                        {
                            object value = null;
                            if (parameterType.IsValueType)
                            {
                                // Value-type properties get their zero value, for example 0 for an
                                // int; reference-type properties get null.
                                value = Activator.CreateInstance(parameterType);
                            }

                            setMethod.Invoke(t, new[] { value });
                        });
                    setGenProperies.Add(dummyValue);
                }
            }

            Func<RT> createTupleFunc = () =>
                {
                    // When RT is a struct, default(RT) is non-null and is boxed into the object,
                    // so each reflective setter changes that same boxed copy and the changes
                    // survive the unboxing cast below; reference types are built with new RT().
                    object tuple = default(RT) != null ? default(RT) : new RT();
                    foreach (var action in setGenProperies)
                    {
                        action(tuple);
                    }

                    return (RT)tuple;
                };

            // A size of zero or less skips the loop and returns an empty relation.
            for (var i = 0; i < size; i++)
            {
                var newTuple = createTupleFunc();
                result.Add(newTuple);
            }

            return result;
        }
    }
}
