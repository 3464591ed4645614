/*
 * Console driver that builds predicates, query batches and random variables over the generated
 * test entity, and prints the results. Main does not call the other static methods; each is a
 * standalone check. Most of the sampling checks follow one pattern. They draw a million samples,
 * ask the variable for the value at a cumulative percent, and count the samples below that value
 * or between two such values. The printed share should sit near the requested percent.
 */
using FenviRen.Attributes;
using FenviRen.ExtensionMethods;
using FenviRen.Generators;
using FenviRen.Interfaces;
using FenviRen.Predicates;
using FenviRen.Query;
using FenviRen.Relation;
using FenviRen.Variables;
using IXLALIOExperiments.Implementaions;
using IXLALIOQueryGeneration.QueryBatchGenerator;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace IXLALIOQueryGeneration
{
    class Program
    {
        public static void Main(string[] args)
        {

            // Read together, these comparisons say Weight above 130 and below 180, and also above
            // 150, which is the single range 150 to 180.
            IPredicate<test> p = new ComparableAttributePredicate<test, double>(t => t.Weight, ComparisonType.GREATER_THAN, 130);
            IPredicate<test> p1 = new ComparableAttributePredicate<test, double>(t => t.Weight, ComparisonType.LESS_THAN, 180);
            IPredicate<test> pand = new BinaryPredicate<test>(p, p1, BinaryComparisonType.AND);
            IPredicate<test> p2 = new ComparableAttributePredicate<test, double>(t => t.Weight, ComparisonType.GREATER_THAN, 150);

            IPredicate<test> pband = new BinaryPredicate<test>(p2, pand, BinaryComparisonType.AND);

            // Each step feeds the next: the covered share and the intervals come from pband, and
            // the rebuilt Weight predicate comes from those intervals.
            var per = pband.PercentOfRelation();
            var p4test = pband.ComputeIntervals<test, double>();
            var interpreduced = p4test.ToPredicate<test, double>(t => t.Weight);


            // Arguments in order: 10 cache regions, 100000 tuples, 50000 cached tuples, query size
            // uniform between .025 and .075 of the relation, .4 experimental share, semantic hits
            // as the experimental variable, and a .30 semantic hit percent.
            ICachedQueryBatchExperiment<test> qbe = new CachedQueryBatchExperiment<test>(10, 100000, 50000, new UniformVariable(.025, .075), .4, SemanticQueryType.HIT, .30);
            // The generator reads the experiment settings and targets Weight; its third argument
            // is passed as null.
            IQueryBatchGenerator<test> semanticBatchGenerator = 
                new SingleAttributeCachedQueryBatchGenerator<test, double> (qbe, t => t.Weight, null);

            // Requests a batch of 100 queries from the generator built on the experiment above.
            var qb = semanticBatchGenerator.GenerateQueryBatch(100);
            ComparableAttributePredicateGenerator<test> comparablePredicateGenerator = new ComparableAttributePredicateGenerator<test>();
            // Builds a random Weight predicate from a constant .1 variable; its text and its
            // intervals are printed next.
            IPredicate<test> p3 = comparablePredicateGenerator.GenerateAttributePredicate(t => t.Weight, new ConstantVariable(.1));
            Console.WriteLine(p3.ToString());
            var p3test = p3.ComputeIntervals<test, double>();

            // Each interval prints as [Start,End], joined by commas.
            Console.WriteLine(string.Join(", ", p3test.Select(t=> string.Format("[{0},{1}]", t.Start, t.End))));

            // Blocks until Enter, so the console stays open after the output.
            Console.ReadLine();
        }

        public static void TestQueryGenerateExecute()
        {
            int nQueries = 100000;
            int nMatched = 0;
            // The double cast makes this real division; because nMatched is never incremented, the
            // printed ratio is 0.
            Console.WriteLine($"Matched {nMatched} of {nQueries} => {nMatched/ (double)nQueries}");

        }

        public static void TestQueryExecute()
        {
            RelationGenerator<test> relationGenerator = new RelationGenerator<test>();
            int nRelt = 1000000;
            // Three stopwatches time generation, query execution and size calculation separately,
            // so each figure covers only its own phase.
            Stopwatch sw = Stopwatch.StartNew();
            IRelation<test> relation = relationGenerator.Generate(nRelt);
            sw.Stop();
            

            ComparableAttributePredicateGenerator<test> comparablePredicateGenerator = new ComparableAttributePredicateGenerator<test>();
            // Unlike the call in Main, this call passes true as a third argument.
            IPredicate<test> p = comparablePredicateGenerator.GenerateAttributePredicate(t => t.Weight, new ConstantVariable(.1), true);
            IQuery<test, test> q = new SimpleQuery<test>(p);
            int nMatched = 0;

            Stopwatch sw1 = Stopwatch.StartNew();
            // The match count comes from enumerating Tuples, so sw1 spans both the Execute call
            // and the walk over every matched tuple.
            foreach(var tuple in relation.Execute(q).Tuples)
            {
                nMatched++;
            }
            sw1.Stop();

            Stopwatch sw2 = Stopwatch.StartNew();
            int relationSize = relation.GetSizeInBytes();
            sw2.Stop();
            // The size line prints before the generation and match lines, even though size was
            // measured last.
            Console.WriteLine($"Size: {relationSize} bytes, calculated in {sw2.ElapsedMilliseconds}ms");

            

            Console.WriteLine($"Generated {nRelt} in {sw.ElapsedMilliseconds}ms");
            Console.WriteLine($"Matched {nMatched} of {nRelt} in {sw1.ElapsedMilliseconds}ms");

        }

        public static void TestQueryToString()
        {
            RelationGenerator<test> relationGenerator = new RelationGenerator<test>();

            ComparableAttributePredicateGenerator<test> comparablePredicateGenerator = new ComparableAttributePredicateGenerator<test>();
            // Uses the same generator as the other checks, here on Age; only the query's text is
            // printed.
            IPredicate<test> p = comparablePredicateGenerator.GenerateAttributePredicate(t => t.Age, new ConstantVariable(.1), true);
            var q = new SimpleQuery<test>(p);

            Console.WriteLine(q.ToString());
        }

        public static void TestNormalDistribution()
        {
            IList<double> sampled = new List<double>();
            // Counts samples strictly within one standard deviation of the mean; for a normal
            // distribution the printed share should be near .68.
            NormalVariable getRand = new NormalVariable(8.0, 3.0, double.PositiveInfinity);
            double n = 1000000;
            for (int i = 0; i < n; i++)
            {
                sampled.Add(getRand.Sample());
            }
            int cnt = 0;

            foreach (double samp in sampled)
            {
                // Takes the standard deviation as the square root of the variable's Variance, so
                // the check does not depend on what the constructor's second argument stands for.
                double stdev = Math.Sqrt(getRand.Variance);
                if (samp > getRand.Mean - stdev && samp < getRand.Mean + stdev)
                    cnt++;
            }

            // Dividing by n, the number of samples drawn, gives a share between 0 and 1.
            double percent = (double)cnt / n;
            Console.WriteLine(percent);

        }

        public static void TestNormalQuantile()
        {
            IList<double> sampled = new List<double>();
            NormalVariable getRand = new NormalVariable(8.0, 4.0, double.PositiveInfinity);
            double percent = .8;
            double n = 1000000;
            for (int i = 0; i < n; i++)
            {
                sampled.Add(getRand.Sample());
            }
            // x is the value the variable reports for the .8 cumulative percent; if CalculateValue
            // inverts the distribution, about 80% of samples fall below it.
            double x = getRand.CalculateValue(percent);

            int cnt = 0;

            foreach (double samp in sampled)
            {
                if (samp < x)
                    cnt++;
            }

            double cpercent = (double)cnt / n;
            Console.WriteLine(cpercent);

        }

        public static void TestUniformQuantile()
        {
            IList<double> sampled = new List<double>();
            // Over 0 to 100, the value for .8 is 80 if CalculateValue inverts the uniform
            // distribution.
            UniformVariable getRand = new UniformVariable(0, 100);
            double percent = .8;
            double n = 1000000;
            for (int i = 0; i < n; i++)
            {
                sampled.Add(getRand.Sample());
            }
            double x = getRand.CalculateValue(percent);

            int cnt = 0;

            foreach (double samp in sampled)
            {
                if (samp < x)
                    cnt++;
            }

            double cpercent = (double)cnt / n;
            Console.WriteLine(cpercent);

        }

        public static void TestTriangleQuantile()
        {
            IList<double> sampled = new List<double>();
            TriangularVariable getRand = new TriangularVariable(0, 10, 3);
            double percent = .8;
            double n = 1000000;
            for (int i = 0; i < n; i++)
            {
                sampled.Add(getRand.Sample());
            }
            // Same check as the other quantile tests, here on a triangular variable.
            double x = getRand.CalculateValue(percent);

            int cnt = 0;

            foreach (double samp in sampled)
            {
                if (samp < x)
                    cnt++;
            }

            double cpercent = (double)cnt / n;
            Console.WriteLine(cpercent);

        }

        public static void TestNormalQuantileRange()
        {
            IList<double> sampled = new List<double>();
            NormalVariable getRand = new NormalVariable(8.0, 4.0, double.PositiveInfinity);
            double lowerPercent = .2;
            double upperPercent = .5;
            double n = 1000000;
            for (int i = 0; i < n; i++)
            {
                sampled.Add(getRand.Sample());
            }
            // Samples strictly between the values for .2 and .5 should make up about .3; the
            // strict bounds change almost nothing for continuous samples.
            double lower = getRand.CalculateValue(lowerPercent);
            double upper = getRand.CalculateValue(upperPercent);

            int cnt = 0;

            foreach (double samp in sampled)
            {
                if (samp > lower && samp < upper)
                    cnt++;
            }

            double cpercent = (double)cnt / n;
            Console.WriteLine(cpercent);

        }

        public static void TestExpQuantile()
        {
            IList<double> sampled = new List<double>();
            ExponentialVariable getRand = new ExponentialVariable(.4, double.PositiveInfinity);
            double percent = .8;
            double n = 1000000;
            for (int i = 0; i < n; i++)
            {
                sampled.Add(getRand.Sample());
            }
            double x = getRand.CalculateValue(percent);

            int cnt = 0;

            foreach (double samp in sampled)
            {
                if (samp < x)
                    cnt++;
            }

            double cpercent = (double)cnt / n;
            Console.WriteLine(cpercent);

        }

        public static void TestParetoQuantile()
        {
            IList<double> sampled = new List<double>();
            ParetoVariable getRand = new ParetoVariable(1, 1.5, double.PositiveInfinity);
            double percent = .7;
            double n = 1000000;
            for (int i = 0; i < n; i++)
            {
                sampled.Add(getRand.Sample());
            }
            // This check uses .7 instead of .8 as the cumulative percent.
            double x = getRand.CalculateValue(percent);

            int cnt = 0;

            foreach (double samp in sampled)
            {
                if (samp < x)
                    cnt++;
            }

            double cpercent = (double)cnt / n;
            Console.WriteLine(cpercent);

        }

        public static void TestWeibullQuantile()
        {
            IList<double> sampled = new List<double>();
            WeibullVariable getRand = new WeibullVariable(1, 1, double.PositiveInfinity);
            double percent = .8;
            double n = 1000000;
            for (int i = 0; i < n; i++)
            {
                sampled.Add(getRand.Sample());
            }
            double x = getRand.CalculateValue(percent);

            int cnt = 0;

            foreach (double samp in sampled)
            {
                if (samp < x)
                    cnt++;
            }

            double cpercent = (double)cnt / n;
            Console.WriteLine(cpercent);

        }

        public static void TestLogNormalQuantile()
        {
            IList<double> sampled = new List<double>();
            LogNormalVariable getRand = new LogNormalVariable(1, 1, double.PositiveInfinity);
            double percent = .8;
            double n = 1000000;
            for (int i = 0; i < n; i++)
            {
                sampled.Add(getRand.Sample());
            }
            double x = getRand.CalculateValue(percent);

            int cnt = 0;

            foreach (double samp in sampled)
            {
                if (samp < x)
                    cnt++;
            }

            double cpercent = (double)cnt / n;
            Console.WriteLine(cpercent);

        }

        public static void TestTriangleQuantileRange()
        {
            IList<double> sampled = new List<double>();
            TriangularVariable getRand = new TriangularVariable(5, 50, 40);
            double lowerPercent = .2;
            double upperPercent = .7;
            double n = 1000000;
            for (int i = 0; i < n; i++)
            {
                sampled.Add(getRand.Sample());
            }
            // Between the values for .2 and .7, the expected share is about .5.
            double lower = getRand.CalculateValue(lowerPercent);
            double upper = getRand.CalculateValue(upperPercent);


            int cnt = 0;

            foreach (double samp in sampled)
            {
                if (samp > lower && samp < upper)
                    cnt++;
            }

            double cpercent = (double)cnt / n;
            Console.WriteLine(cpercent);

        }

        public static void TestRelationGeneration()
        {
            RelationGenerator<test> relationGenerator = new RelationGenerator<test>();
            // Builds 100 tuples and prints the relation's text form.
            IRelation<test> relation = relationGenerator.Generate(100);
            Console.WriteLine(relation.ToString());

        }

        public static void TestTypedRelationGeneration()
        {
        }

    }
}
