/*
 * Abstract base for attribute value schemas; each subclass supplies the generator producing its
 * values.
 */
using FenviRen.Interfaces;
using FenviRen.Variables;
using FenviRen.Generators;

namespace FenviRen.Attributes
{
    public abstract class RandomAttributeSchemaBase
    {
        public abstract IGenerator GetGenerator();

        public RandomAttributeSchemaBase()
        {
        }
    } 
}
