/*
 * Describes a six-column test table whose properties are each tied by an attribute to a schema
 * class that supplies their values, and drives the FenviRen library with it. GenerateRelationFile
 * builds and saves a relation of such tuples, while GenerateQueryBatchFile builds an equality
 * predicate on Id and prints what PercentOfRelation returns for it. Main runs only the second.
 */
using FenviRen.Attributes;
using FenviRen.ExtensionMethods;
using FenviRen.Interfaces;
using FenviRen.Predicates;
using FenviRen.Relation;
using FenviRen.Variables;
using System;

namespace IXLALIOQueryGenerationConsole {
    class Program {
        public class IdSchema : RandomNumbericAttributeSchema {
            public IdSchema() : base(new SequentialVariable(1, int.MaxValue, 1)) {; }
        }

        public class NameSchema : RandomLowerAlphaStringAttributeSchema {
            public NameSchema() : base(new NormalVariable(15, 5)) { }
        }

        public class InfoSchema : RandomLowerAlphaStringAttributeSchema {
            public InfoSchema() : base(new NormalVariable(15, 5)) { }
        }

        public class IntAttr1Schema : RandomNumbericAttributeSchema {
            public IntAttr1Schema() : base(new UniformVariable(0, 10000)) { }
        }

        public class IntAttr2Schema : RandomNumbericAttributeSchema {
            public IntAttr2Schema() : base(new UniformVariable(0, 50000)) { }
        }

        public class IntAttr3Schema : RandomNumbericAttributeSchema {
            public IntAttr3Schema() : base(new UniformVariable(0, 100000)) { }
        }

        /*
         * define a class whose property attributes will be consistent to the output csv table
         * then could use the provided method to convert tuple to attribute directly
        */
        public class ExpTable : ISizeable {
            /// <summary>
            /// Each attribute names the schema class for this property's values, so the six
            /// properties here make up the columns of the saved table.
            /// </summary>
            [RandomTupleProperty(typeof(IdSchema))]
            public int Id { get; set; }
            [RandomTupleProperty(typeof(NameSchema))]
            public string Name { get; set; }
            [RandomTupleProperty(typeof(InfoSchema))]
            public string Info { get; set; }
            [RandomTupleProperty(typeof(IntAttr1Schema))]
            public int IntAttr1 { get; set; }
            [RandomTupleProperty(typeof(IntAttr2Schema))]
            public int IntAttr2 { get; set; }
            [RandomTupleProperty(typeof(IntAttr3Schema))]
            public int IntAttr3 { get; set; }

            /// <summary>
            /// Returns a fixed 72 whatever the string properties hold.
            /// </summary>
            public int GetSizeInBytes() {
                return 72;
            }
        }

        static void Main(string[] args) {
            GenerateQueryBatchFile();

            // Waits for a line of input so the console stays open until Enter is pressed.
            Console.ReadLine();
        }

        public static void GenerateRelationFile() {
            /*** generate a relation whose attributes follow uniform distribution  ***/
            string ftName1 = @"allUniformIntegerRelation.tbl";
            RelationGenerator<ExpTable> g1 = new RelationGenerator<ExpTable>();
            // 200000 tuples are generated; SaveToFile then writes one line per tuple, values
            // separated by "|", to this file name inside the wrapper's fixed directory.
            RelationWrapper<ExpTable> rw1 = new RelationWrapper<ExpTable>(g1.Generate(200000));
            rw1.SaveToFile(ftName1);
        }

        public static void GenerateQueryBatchFile() {
            string fqName1 = @"queryBatchIntegerRelation.txt";
            // Matches tuples whose Id equals 8857.
            IPredicate<ExpTable> c1 = new ComparableAttributePredicate<ExpTable, int>(t => t.Id, ComparisonType.EQUAL, 8857);
            double pr1 = c1.PercentOfRelation();

            Console.WriteLine("percentage: {0}", pr1);
        }
    }
}
