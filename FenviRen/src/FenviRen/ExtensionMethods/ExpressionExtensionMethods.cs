/*
 * Resolves metadata about tuple types from lambda expressions and reflection, and uses it to
 * estimate how much of a relation a predicate selects. A property lambda becomes an attribute
 * descriptor. The descriptor leads to the property's RandomTuplePropertyAttribute and its schema,
 * and a numeric schema yields its variable as a quantile. PercentOfRelation joins this chain with
 * ComputeIntervals: the predicate is reduced to value intervals, and each interval is weighed
 * through the quantile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Linq.Expressions;
using FenviRen.Attributes;
using FenviRen.Interfaces;
using FenviRen.Tuple;

namespace FenviRen.ExtensionMethods
{
    public static class ExpressionExtensionMethods
    {
        /// <summary>
        /// Returns only the name part of the descriptor, so it throws for the same expression
        /// shapes that ResolveAttributeDesc rejects.
        /// </summary>
        public static string ResolveAttributeName<RT, AT>(this Expression<Func<RT, AT>> attributeExpression)
        {
            return ResolveAttributeDesc(attributeExpression).Name;
        }

        /// <summary>
        /// Accepts r =&gt; r.Prop, and also r =&gt; (object)r.Prop, where the body is a Convert
        /// node around the member access; any other body shape falls through to the exception. The
        /// member must be a property: for a field, the as cast leaves propertyInfo null and reading
        /// ReflectedType throws.
        /// </summary>
        public static ITupleAttributeDesc ResolveAttributeDesc<RT, AT>(this Expression<Func<RT, AT>> attributeExpression)
        {
            if (attributeExpression.NodeType == ExpressionType.Lambda)
            {
                
                LambdaExpression lambda = attributeExpression as LambdaExpression;

                if (lambda.Body.NodeType == ExpressionType.MemberAccess)
                {
                    MemberExpression propertyExpression = lambda.Body as MemberExpression;
                    PropertyInfo propertyInfo = propertyExpression.Member as PropertyInfo;

                    return new TupleAttributeDesc(propertyExpression.Member.Name, propertyInfo.ReflectedType, propertyInfo.PropertyType);
                }
                else if(lambda.Body.NodeType == ExpressionType.Convert)
                {
                    UnaryExpression unaryExpr = lambda.Body as UnaryExpression;
                    
                    if(unaryExpr.Operand.NodeType == ExpressionType.MemberAccess)
                    {
                        MemberExpression propertyExpression = unaryExpr.Operand as MemberExpression;
                        PropertyInfo propertyInfo = propertyExpression.Member as PropertyInfo;

                        return new TupleAttributeDesc(propertyExpression.Member.Name, propertyInfo.ReflectedType, propertyInfo.PropertyType);
                    }
                }
            }

            throw new InvalidOperationException("Was not able to resolve attribute name from given expression");
        }

        public static string ResolveRelationName(this Type type)
        {
            // The lookup also searches base classes; if no TupleAttribute is found, the as result
            // is null and reading RelationName throws.
            TupleAttribute attr = type.GetCustomAttribute(typeof(TupleAttribute), true) as TupleAttribute;
            return attr.RelationName;
        }

        public static string ResolveRelationName<RT>(this IRelation<RT> relation)
        {
            // Only the type argument is used; the relation instance itself is never read.
            Type type = typeof(RT);
            return ResolveRelationName(type);
        }
        
        /// <summary>
        /// Formats each public property marked with TuplePropertyAttribute, including
        /// RandomTuplePropertyAttribute, which derives from it, as "Name =&gt; value" joined by
        /// commas, e.g. "Id =&gt; 3, Label =&gt; ab". Properties come from the static type T, not
        /// from the runtime type of tuple.
        /// </summary>
        public static string TupleToString<T>(this T tuple)
        {
            List<string> strings = new List<string>();

            Type tupleType = typeof(T);
            PropertyInfo[] properties = tupleType.GetProperties();

            foreach(PropertyInfo property in properties)
            {
                Attribute attr = property.GetCustomAttribute(typeof(TuplePropertyAttribute));
                if(attr != null)
                {
                    object value = property.GetGetMethod().Invoke(tuple, null);
                    strings.Add(string.Format("{0} => {1}", property.Name, value));
                }
            }

            return string.Join(", ", strings.ToArray());
        }

        public static RandomAttributeSchemaBase ResolveAttributeSchema<RT, AT>(this Expression<Func<RT, AT>> attributeExpression)
        {
            ITupleAttributeDesc attrDesc = attributeExpression.ResolveAttributeDesc();
            return attrDesc.ResolveAttributeSchema();
        }

        public static RandomAttributeSchemaBase ResolveAttributeSchema(this ITupleAttributeDesc attrDesc)
        {
            PropertyInfo property = attrDesc.RelationType.GetProperty(attrDesc.Name);
            RandomTuplePropertyAttribute randomPropAttr = property.GetCustomAttribute(typeof(RandomTuplePropertyAttribute)) as RandomTuplePropertyAttribute;

            // Only properties carrying RandomTuplePropertyAttribute have a schema; a plain
            // TuplePropertyAttribute or no attribute ends in the exception below.
            if (randomPropAttr != null)
            {
                return randomPropAttr.AttributeSchema;
            }

            throw new InvalidOperationException(string.Format("Could not resolve attribute schema for given expression"));
        }

        public static IQuantile<double> ResolveQuantileForSingleAttributeNumeric(this ITupleAttributeDesc attrDesc)
        {
            RandomAttributeSchemaBase schema = attrDesc.ResolveAttributeSchema();
            if(!(schema is RandomNumbericAttributeSchema))
                throw new InvalidOperationException("Non-numeric schemas not supported");
           
            RandomNumbericAttributeSchema numericSchema = schema as RandomNumbericAttributeSchema;
            // Uses an as cast, so a variable that does not implement IQuantile<double> gives null
            // rather than an exception.
            IQuantile<double> quantile = numericSchema.Variable as IQuantile<double>;

            return quantile;
        }

        public static IQuantile<double> ResolveQuantileForSingleAttributeNumeric<RT>(this IPredicate<RT> predicate)
        {
            IList<ITupleAttributeDesc> attributes = predicate.GetPredicateAttributes<RT>();
            if (attributes.Count == 0)
                throw new InvalidOperationException("No attributes found in predicate");

            // Every attribute the predicate touches must match the first in relation type, name
            // and attribute type. Repeats of one attribute pass, so r.X > 1 AND r.X < 5 is
            // accepted while r.X > 1 AND r.Y < 5 throws.
            ITupleAttributeDesc attrDesc = attributes.First();
            foreach (ITupleAttributeDesc desc_i in attributes)
            {
                if ((attrDesc.RelationType != desc_i.RelationType) ||
                    (attrDesc.Name != desc_i.Name) ||
                    (attrDesc.AttributeType != desc_i.AttributeType)
                    )
                {
                    throw new InvalidOperationException("Multiple Attributes not supported");
                }
            }

            return attrDesc.ResolveQuantileForSingleAttributeNumeric();
        }

        public static double PercentOfRelation<RT>(this IPredicate<RT> predicate)
        {
            IQuantile<double> quantile = predicate.ResolveQuantileForSingleAttributeNumeric();
            // ComputeIntervals returns collapsed, non-overlapping intervals, so the sum below
            // counts no value range twice.
            IList<IntervalTree.Interval<double>> intervals = predicate.ComputeIntervals<RT, double>();

            double probability = 0;
            foreach (var interval in intervals)
            {
                // Each interval adds CalculateProbability(End) minus CalculateProbability(Start);
                // with values 0.2 and 0.5 an interval adds 0.3, and two such intervals give 0.6.
                double minProb = quantile.CalculateProbability(interval.Start);
                double maxProb = quantile.CalculateProbability(interval.End);
                probability += (maxProb - minProb);
            }
            return probability;
        }

        /// <summary>
        /// Only double, float and int count as numeric here; ComputeIntervals uses this to let an
        /// int, float or double predicate feed intervals of another of these types.
        /// </summary>
        public static bool IsNumericType(this Type type)
        {
            if (type == typeof(double)) return true;
            if (type == typeof(float)) return true;
            if (type == typeof(int)) return true;

            return false;
        }
    }
}
