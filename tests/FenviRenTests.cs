/*
 * Exercises the query-generation library from start to finish. Tuples are generated from attribute
 * schemas, queries run against small relations and print as SQL-like text, and predicates become
 * interval lists over the Weight attribute. Helpers build Weight comparisons and AND/OR trees so
 * each test can state its predicate inline. Show rounds interval ends to nine places so
 * floating-point noise does not break the string comparisons. Many expected numbers (180 for the
 * top 20%, [110,200] for a negation) follow from Weight being spread evenly over 100 to 200, so
 * changing that schema shifts them all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenviRen.Attributes;
using FenviRen.ExtensionMethods;
using FenviRen.Generators;
using FenviRen.Interfaces;
using FenviRen.IntervalTree;
using FenviRen.Predicates;
using FenviRen.Query;
using FenviRen.Relation;
using FenviRen.Tuple;
using FenviRen.Util;
using FenviRen.Variables;
using IXLALIOQueryGeneration;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Struct with only two attributes, checking that a struct can be generated and used as a
    /// projection target; its Weight reuses the Weight schema, so generated values land in 100 to
    /// 200.
    /// </summary>
    public struct Row
    {
        [RandomTupleProperty(typeof(WeightSchema))]
        public double Weight { get; set; }

        [TupleProperty]
        public int Id { get; set; }
    }

    public class FenviRenTests
    {
        static IPredicate<test> Weight(ComparisonType type, double value)
        {
            return new ComparableAttributePredicate<test, double>(t => t.Weight, type, value);
        }

        static IPredicate<test> And(IPredicate<test> left, IPredicate<test> right)
        {
            return new BinaryPredicate<test>(left, right, BinaryComparisonType.AND);
        }

        static IPredicate<test> Or(IPredicate<test> left, IPredicate<test> right)
        {
            return new BinaryPredicate<test>(left, right, BinaryComparisonType.OR);
        }

        static string Show(IEnumerable<Interval<double>> intervals)
        {
            // Rounding to nine places keeps quantile results such as 129.99999999 printing as 130.
            return string.Join(", ", intervals.Select(i => string.Format("[{0},{1}]", Math.Round(i.Start, 9), Math.Round(i.End, 9))));
        }

        /// <summary>
        /// Pairs consecutive values into intervals, so (1, 3, 5, 6) gives [1,3] and [5,6]; an odd
        /// trailing value is dropped by the integer division.
        /// </summary>
        static List<Interval<double>> Intervals(params double[] ends)
        {
            return Enumerable.Range(0, ends.Length / 2).Select(i => new Interval<double>(ends[2 * i], ends[2 * i + 1])).ToList();
        }

        [Fact]
        public void RelationGenerationFollowsTheAttributeSchemas()
        {
            IRelation<test> relation = new RelationGenerator<test>().Generate(50);

            // Generated ids run consecutively from 0, in order.
            Assert.Equal(Enumerable.Range(0, 50), relation.Tuples.Select(t => t.Id));
            Assert.All(relation.Tuples, t =>
            {
                Assert.Matches("^[a-z]*$", t.Name);
                Assert.InRange(t.Weight, 100, 200);
                Assert.InRange(t.Height, 60, 84);
            });
            // Names may be empty, so this only requires that at least one generated name has
            // letters.
            Assert.Contains(relation.Tuples, t => t.Name.Length > 0);
            string[] lines = relation.ToString().Split(Environment.NewLine);
            Assert.Equal("tests", lines[0]);
            Assert.StartsWith("\tId => 49, Name => ", lines[50]);
            Assert.All(new RelationGenerator<Row>().Generate(5).Tuples, r => Assert.InRange(r.Weight, 100, 200));
        }

        [Fact]
        public void ExecuteReturnsTheMatchingTuplesAndToStringIsSqlLike()
        {
            var relation = new Relation<test>(
                new test { Id = 1, Name = "ab", Age = 2, Weight = 120, Height = 4 },
                new test { Id = 2, Weight = 150 },
                new test { Id = 3, Weight = 190 });
            var range = new SimpleQuery<test>(And(Weight(ComparisonType.GREATER_THAN, 130), Weight(ComparisonType.LESS_THAN, 180)));

            // Only the tuple with Weight 150 lies strictly between 130 and 180.
            Assert.Equal(new[] { 2 }, relation.Execute(range).Tuples.Select(t => t.Id));
            // NOT (Weight < 140) keeps 150 and 190, which shows negation inverts the comparison
            // rather than dropping tuples.
            Assert.Equal(new[] { 2, 3 }, relation.Execute(new SimpleQuery<test>(new NegatePredicate<test>(Weight(ComparisonType.LESS_THAN, 140)))).Tuples.Select(t => t.Id));
            // The inclusive comparisons keep the edge values 120 and 190.
            Assert.Equal(new[] { 1, 3 }, relation.Execute(new SimpleQuery<test>(Or(Weight(ComparisonType.LESS_THAN_OR_EQUAL, 120), Weight(ComparisonType.GREATER_THAN_OR_EQUAL, 190)))).Tuples.Select(t => t.Id));
            Assert.Equal("SELECT Id, Name, Age, Weight, Height FROM tests WHERE (Weight > 130 AND Weight < 180)", range.ToString());
            Assert.Equal("NOT (Weight = 130)", new NegatePredicate<test>(Weight(ComparisonType.EQUAL, 130)).ToString());
            // The size of a one-tuple relation equals the length of that tuple's JSON text, with
            // doubles written with a decimal point.
            Assert.Equal("{\"Id\":1,\"Name\":\"ab\",\"Age\":2,\"Weight\":120.0,\"Height\":4.0}".Length, new Relation<test>(relation.Tuples[0]).GetSizeInBytes());
        }

        [Fact]
        public void ProjectionCopiesTheProjectedAttributes()
        {
            var projection = new Projection<test, proj_test>();
            projection.AddProjectedAttribute<int, int>(t => t.Id, p => p.Id, id => id);
            // The converter runs on each copied value, so a Weight of 150 arrives as 1.5.
            projection.AddProjectedAttribute<double, double>(t => t.Weight, p => p.Weight, w => w / 100);
            var query = new ProjectionQuery<test, proj_test>(Weight(ComparisonType.GREATER_THAN, 130), projection);
            var relation = new Relation<test>(new test { Id = 1, Weight = 120 }, new test { Id = 2, Weight = 150 });

            proj_test row = Assert.Single(relation.Execute(query).Tuples);
            Assert.Equal(2, row.Id);
            Assert.Equal(1.5, row.Weight);
            // The SELECT list names only the projected attributes, not every attribute of the
            // source.
            Assert.Equal("SELECT Id, Weight FROM tests WHERE Weight > 130", query.ToString());
            var toRow = new Projection<test, Row>();
            toRow.AddProjectedAttribute<double, double>(t => t.Weight, r => r.Weight, w => w);
            Assert.Equal(150, toRow.Project(new test { Weight = 150 }).Weight);
        }

        public static IEnumerable<object[]> QuantileVariables()
        {
            yield return new object[] { new NormalVariable(8, 4) };
            yield return new object[] { new UniformVariable(0, 100) };
            yield return new object[] { new TriangularVariable(0, 10, 3) };
            yield return new object[] { new ExponentialVariable(.4) };
            yield return new object[] { new ParetoVariable(1, 1.5) };
            yield return new object[] { new WeibullVariable(2, 1.5) };
            yield return new object[] { new LogNormalVariable() };
        }

        [Theory]
        [MemberData(nameof(QuantileVariables))]
        public void VariablesSampleAsTheirQuantileSays(RandomNumericVariableBase variable)
        {
            // CalculateValue maps .8 to a value and CalculateProbability must map it back within
            // six places. About 80% of 20000 samples must also fall below it; the ±.02 band leaves
            // room for sampling noise.
            var quantile = (IQuantile<double>)variable;
            double value = quantile.CalculateValue(.8);
            int below = Enumerable.Range(0, 20000).Count(i => variable.Sample() < value);

            Assert.Equal(.8, quantile.CalculateProbability(value), 6);
            Assert.InRange(below / 20000.0, .78, .82);
        }

        [Fact]
        public void SequentialVariableWalksItsRangeEvenly()
        {
            var variable = new SequentialVariable(0, 3, 1, 2);

            // Each value repeats twice, stepping by 1 from 0 and wrapping before 3, so the seventh
            // sample is 0 again.
            Assert.Equal(new double[] { 0, 0, 1, 1, 2, 2, 0, 0 }, Enumerable.Range(0, 8).Select(i => variable.Sample()));
            var wide = new SequentialVariable(0, 3, 7);
            Assert.Equal(new double[] { 0, 1, 2, 0 }, Enumerable.Range(0, 4).Select(i => wide.Sample()));
            // The quantile is linear over [0,3]: .5 maps to 1.5 and back, and probabilities clamp
            // to 0 below the range and 1 above it.
            Assert.Equal(1.5, variable.CalculateValue(.5));
            Assert.Equal(.5, variable.CalculateProbability(1.5));
            Assert.Equal(0, variable.CalculateProbability(-1));
            Assert.Equal(1, variable.CalculateProbability(5));
        }

        [Fact]
        public void GeneratedPredicatesSelectThePercentAskedFor()
        {
            var generator = new ComparableAttributePredicateGenerator<test>();

            IPredicate<test> upper = generator.GenerateAttributePredicate(t => t.Weight, new ConstantVariable(.2), false);
            // Taking the upper .2 of the 100 to 200 range gives 180.
            Assert.Equal("Weight > 180", upper.ToString());
            Assert.Equal(.2, upper.PercentOfRelation(), 9);
            // The first variable sets the width and the second the starting quantile, so .1 from
            // .3 covers quantiles .3 to .4, which is [130,140].
            IPredicate<test> range = generator.GenerateAttributeConjunctionRangePredicate(t => t.Weight, new ConstantVariable(.1), new ConstantVariable(.3));
            Assert.Equal("[130,140]", Show(range.ComputeIntervals<test, double>()));
            Assert.Equal(.1, range.PercentOfRelation(), 9);
            IPredicate<test> ends = generator.GenerateAttributeDisjunctionRangePredicate(t => t.Weight, new ConstantVariable(.1), new ConstantVariable(.2));
            // The lower .1 ends at 110 and the upper .2 starts at 180, for .3 in total.
            Assert.Equal("(Weight < 110 OR Weight > 180)", ends.ToString());
            Assert.Equal(.3, ends.PercentOfRelation(), 9);
            IPredicate<test> ranges = generator.GenerateAttributeConjunctionDisjunctionRangePredicate(t => t.Weight,
                new ConstantVariable(.1), new ConstantVariable(.2), new ConstantVariable(.15), new ConstantVariable(.6));
            // Width .1 from .2 gives [120,130], and width .15 from .6 gives [160,175]; together
            // they cover .25.
            Assert.Equal("[120,130], [160,175]", Show(ranges.ComputeIntervals<test, double>()));
            Assert.Equal(.25, ranges.PercentOfRelation(), 9);

            // Age is an int: the quantile of Normal(30, 30) at .1 is 22.98, compared as 23
            IPredicate<test> age = generator.GenerateAttributePredicate(t => t.Age, new ConstantVariable(.1));
            Assert.Equal("Age < 23", age.ToString());
            // The expected percent is computed at the rounded bound 23, not at 22.98.
            Assert.Equal(new NormalVariable(30, 30).CalculateProbability(23), age.PercentOfRelation(), 9);
        }

        [Fact]
        public void ComputeIntervalsFollowsAndOrAndNot()
        {
            IPredicate<test> pband = And(Weight(ComparisonType.GREATER_THAN, 150),
                And(Weight(ComparisonType.GREATER_THAN, 130), Weight(ComparisonType.LESS_THAN, 180)));
            // The nested AND tightens to [150,180], which is 30 of the 100 Weight units, hence .3.
            Assert.Equal("[150,180]", Show(pband.ComputeIntervals<test, double>()));
            Assert.Equal(.3, pband.PercentOfRelation(), 9);

            IPredicate<test> first = And(Weight(ComparisonType.GREATER_THAN, 120), Weight(ComparisonType.LESS_THAN, 150));
            IPredicate<test> second = And(Weight(ComparisonType.GREATER_THAN, 140), Weight(ComparisonType.LESS_THAN, 170));
            // The overlapping ranges [120,150] and [140,170] merge into one interval.
            Assert.Equal("[120,170]", Show(Or(first, second).ComputeIntervals<test, double>()));
            // The negation is bounded by the schema range, so NOT (Weight < 110) yields [110,200],
            // not an open-ended interval.
            Assert.Equal("[110,200]", Show(new NegatePredicate<test>(Weight(ComparisonType.LESS_THAN, 110)).ComputeIntervals<test, double>()));

            IPredicate<test> twoRanges = Or(first, Weight(ComparisonType.GREATER_THAN, 160));
            // [110,165] intersected with [120,150] ∪ [160,200] leaves the two pieces [120,150] and
            // [160,165].
            IPredicate<test> cut = And(And(Weight(ComparisonType.GREATER_THAN, 110), Weight(ComparisonType.LESS_THAN, 165)), twoRanges);
            Assert.Equal("[120,150], [160,165]", Show(cut.ComputeIntervals<test, double>()));
            Assert.Equal("((Weight >= 120 AND Weight <= 150) OR (Weight >= 160 AND Weight <= 165))",
                cut.ComputeIntervals<test, double>().ToPredicate<test, double>(t => t.Weight).ToString());
            // An equality becomes the point interval [150,150], whose rebuilt predicate still
            // matches 150.
            Assert.True(Weight(ComparisonType.EQUAL, 150).ComputeIntervals<test, double>().ToPredicate<test, double>(t => t.Weight).Match(new test { Weight = 150 }));
        }

        [Fact]
        public void IntervalListsCombineNegateAndIntersect()
        {
            // [2,4] overlaps [1,3] and merges into [1,4], while [5,6] stays separate.
            Assert.Equal("[1,4], [5,6]", Show(Intervals(1, 3, 5, 6).CombineIntervals(Intervals(2, 4))));
            // Negation returns the gaps of the list within [0,1], including the stretches before
            // the first interval and after the last.
            Assert.Equal("[0,0.2], [0.3,0.5], [0.6,1]", Show(Intervals(.2, .3, .5, .6).NegateIntervals(0d, 1d)));
            Assert.Equal("[3,5]", Show(new[] { new Interval<double>(1, 5).ComputeIntervalsIntersect(new Interval<double>(3, 8)) }));
            // Disjoint intervals have no intersection, which is reported by throwing rather than
            // by returning an empty interval.
            Assert.Throws<InvalidOperationException>(() => new Interval<double>(1, 2).ComputeIntervalsIntersect(new Interval<double>(3, 4)));
        }

        [Fact]
        public void IntervalTreeFindsEveryOverlappingInterval()
        {
            // The fixed seed keeps the 300 stored and 100 searched intervals the same on every
            // run.
            var random = new Random(7);
            var tree = new IntervalTree<double>();
            List<Interval<double>> stored = new List<Interval<double>>();
            for (int i = 0; i < 300; i++)
            {
                double start = random.Next(1000);
                stored.Add(new Interval<double>(start, start + random.Next(40)));
                tree.Add(stored[i]);
            }

            for (int i = 0; i < 100; i++)
            {
                double start = random.Next(1000);
                var searched = new Interval<double>(start, start + random.Next(20));
                // Both sides are sorted before comparing because the test does not depend on the
                // order in which the tree returns its matches.
                Func<IEnumerable<Interval<double>>, string> sorted = l => Show(l.OrderBy(s => s.Start).ThenBy(s => s.End));
                // The brute-force scan with IsOverlaped is the reference that the tree search must
                // equal exactly.
                Assert.Equal(sorted(stored.Where(s => s.IsOverlaped(searched))), sorted(tree.Search(searched)));
            }
        }

        [Fact]
        public void AttributePredicateIntervalAgreesWithComputeIntervals()
        {
            var interval = new AttributePredicateInterval<test, double>("Weight", Weight(ComparisonType.GREATER_THAN, 130));

            Assert.True(interval.IsPredicateValid());
            Assert.True(interval.IsInInterval(150));
            Assert.False(interval.IsInInterval(120));
            Assert.True(new AttributePredicateInterval<test, double>("Weight", Weight(ComparisonType.LESS_THAN, 130)).IsInInterval(120));
            var otherAttribute = new ComparableAttributePredicate<test, double>(t => t.Height, ComparisonType.GREATER_THAN, 70);
            // A predicate on Height is invalid for an interval named Weight, so the attribute name
            // must match the predicate's attribute.
            Assert.False(new AttributePredicateInterval<test, double>("Weight", otherAttribute).IsPredicateValid());
        }
    }
}
