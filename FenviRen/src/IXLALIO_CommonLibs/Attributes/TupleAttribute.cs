/*
 * Declares the markers that tie tuple classes to random data. TupleAttribute names a class's
 * relation. TuplePropertyAttribute marks the properties that TupleToString prints.
 * RandomTuplePropertyAttribute also names a schema type, whose instance ResolveAttributeSchema
 * returns.
 */
using System;

namespace FenviRen.Attributes
{
    [AttributeUsage(AttributeTargets.Class, Inherited=true)]
    public class TupleAttribute : Attribute
    {
        string m_relationName = null;

        public TupleAttribute(string relationName)
        {
            this.RelationName = relationName;
        }

        public string RelationName
        {
            get
            {
                return this.m_relationName;
            }
            set
            {
                this.m_relationName = value;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class TuplePropertyAttribute : Attribute
    {
        public TuplePropertyAttribute()
        {

        }
    }

    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class RandomTuplePropertyAttribute : TuplePropertyAttribute
    {
        Type _schemaType = null;
        RandomAttributeSchemaBase _schema = null;

        public RandomTuplePropertyAttribute(Type schemaType)
        {
            // Rejects at construction any type that is not RandomAttributeSchemaBase or a
            // subclass, naming that type in the message.
            if (!typeof(RandomAttributeSchemaBase).IsAssignableFrom(schemaType))
                throw new InvalidOperationException(string.Format("Invalid schema type ({0}) given", schemaType.FullName));

            this._schemaType = schemaType;
        }

        public RandomAttributeSchemaBase AttributeSchema
        {
            get
            {
                // Created on first read by Activator.CreateInstance, which needs a parameterless
                // constructor, then cached so later reads on this attribute object return the same
                // instance.
                if (this._schema == null)
                {
                    this._schema = Activator.CreateInstance(this._schemaType) as RandomAttributeSchemaBase;
                }

                return this._schema;
            }
        }
    }
}
