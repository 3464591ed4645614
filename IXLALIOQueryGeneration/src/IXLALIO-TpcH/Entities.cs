/*
 * Entity types for the generated relation. test names its relation "tests" and tags each property
 * with the schema type whose variable fills it, linking the properties to the classes in
 * AttributeSchemaDefinitions.
 */
using FenviRen.Attributes;

namespace IXLALIOQueryGeneration
{
    /// <summary>
    /// Carries only the Id and Weight fields of test.
    /// </summary>
    public class proj_test
    {
        public int Id { get; set; }
        public double Weight { get; set; }
    }

    [TupleAttribute("tests")]
    public class test
    {
        [RandomTupleProperty(typeof(IdSchema))]
        public int Id { get; set; }

        [RandomTupleProperty(typeof(NameSchema))]
        public string Name { get; set; }

        [RandomTupleProperty(typeof(AgeSchema))]
        public int Age { get; set; }

        [RandomTupleProperty(typeof(WeightSchema))]
        public double Weight { get; set; }

        [RandomTupleProperty(typeof(HeightSchema))]
        public double Height { get; set; }
    }
}
