using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using IXRARIX.Data;
using IXRARIX.UI.Utilities;
using Xunit;

namespace VisualAnalysis.Tests.UI
{
    public class CombosFromClipTests
    {
        /// <summary>
        /// The clipboard parser behind ImportFromClipboard (which reads the WPF clipboard).
        /// </summary>
        private static List<List<Tuple<string, BaseData, double>>> Parse(string text, IEnumerable<BaseData> cases, IEnumerable<BaseData> combos, out int failed)
        {
            var parse = typeof(CombosFromClip).GetMethod("ParseClipboard", BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(typeof(BaseData));
            var arguments = new object[] { text, cases, combos, 0 };
            var result = (List<List<Tuple<string, BaseData, double>>>)parse.Invoke(null, arguments);
            failed = (int)arguments[3];
            return result;
        }

        [Fact]
        public void EachLineIsANameWithFactorAndCasePairs()
        {
            var dead = new BaseData("D");
            var live = new BaseData("L");
            string text = "  # comment\r\n"
                + "Gravity\t1.2\tD\t1.6\tL\r\n"
                + "D\t1.4\tD\n"            // a service case's name: dropped, not failed
                + "Old\t1.0\tD\n"          // an existing combination's name: dropped
                + "Gravity\t0.9\tD\n"      // a name pasted earlier: dropped
                + "Wind\t1.0\tW\n"         // unknown case: failed
                + "Zero\t0\tD\n"           // zero factor: failed
                + "Odd\t1.2\tD\t1.6\n"     // factor without a case: failed
                + "Short\t1.2\n"           // fewer than three cells: skipped
                + "   \t0.9\tL\n";         // blank name: generated
            var combos = Parse(text, new[] { dead, live }, new[] { new BaseData("Old") }, out int failed);

            Assert.Equal(3, failed);
            Assert.Equal(2, combos.Count);
            Assert.Equal(new[] { ("Gravity", dead, 1.2), ("Gravity", live, 1.6) }, combos[0].Select(t => (t.Item1, t.Item2, t.Item3)));
            var generated = Assert.Single(combos[1]);
            Assert.StartsWith("Combination Case ", generated.Item1);
            Assert.Same(live, generated.Item2);
        }
    }
}
