/*
 * Runs the two console entry points with no arguments and compares the lines they print against
 * fixed expectations.
 */
using System;
using System.IO;
using System.Linq;
using IXLALIOQueryGeneration;
using IXLALIOQueryGenerationConsole;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class ProgramTests
    {
        /// <summary>Runs the action with empty standard input and returns what it printed.</summary>
        public static string[] Printed(Action action)
        {
            TextWriter output = Console.Out;
            TextReader input = Console.In;
            var writer = new StringWriter();
            Console.SetOut(writer);
            // Empty input makes any read by the program hit end of stream instead of waiting.
            Console.SetIn(new StringReader(""));
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(output);
                Console.SetIn(input);
            }
            // Blank lines are dropped, so the expected counts ignore empty output lines.
            return writer.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        }

        [Fact]
        public void QueryGenerationPrintsTheBatchThenTheLowerTenPercentOfWeight()
        {
            string[] lines = Printed(() => typeof(test).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] }));

            // The output is 100 hit-or-miss lines each followed by its query, then the final
            // predicate and its interval.
            Assert.Equal(202, lines.Length);
            for (int i = 0; i < 200; i += 2)
            {
                Assert.Contains(lines[i], new[] { "Cache Miss:", "Cache Hit:" });
                Assert.Matches(@"^\tQuery:\(Weight > [\d.]+ AND Weight < [\d.]+\)$", lines[i + 1]);
            }
            Assert.Equal(40, lines.Count(l => l == "Cache Hit:"));
            Assert.Equal("Weight < 110", lines[200]);
            Assert.Equal("[100,110]", lines[201]);
        }

        [Fact]
        public void ConsolePrintsThePercentOfAPointOfId()
        {
            string[] lines = Printed(() => typeof(RelationWrapper<>).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] }));

            Assert.Equal(new[] { "percentage: 0" }, lines);
        }
    }
}
