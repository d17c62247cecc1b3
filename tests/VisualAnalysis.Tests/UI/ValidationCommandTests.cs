/*
 * Tests the shared ActionCommand base through a minimal value command: how a command word is
 * matched, and the pass/fail rule for comparing values. Run splits a line on spaces and returns
 * the task's result, which is null on a pass and a failure message otherwise.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using IXRARIX.UI.Validation;
using Xunit;

namespace VisualAnalysis.Tests.UI
{
    public class ValidationCommandTests
    {
        /// <summary>
        /// "ValNode expected actual": compares the two numbers as the program's value commands do.
        /// </summary>
        private class ValueCommand : ActionCommand
        {
            public ValueCommand() : base("ValNode") { }

            /// <summary>
            /// CheckNumberOfTokens runs first, and its non-null message short-circuits the ??, so
            /// double.Parse never sees a short line. The invariant culture makes "201.9" parse with
            /// a dot whatever the machine's locale.
            /// </summary>
            public override Task<string> ValidateAsync(IReadOnlyList<string> tokens)
                => Task.FromResult(CheckNumberOfTokens(tokens, 3) ?? ValidateValue(double.Parse(tokens[1], CultureInfo.InvariantCulture), double.Parse(tokens[2], CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Token 0 is the command word, so the expected value is token 1 and the actual value is
        /// token 2; .Result does not wait, because ValidateAsync returns a task that is already
        /// complete.
        /// </summary>
        private static string Run(string line) => new ValueCommand().ValidateAsync(line.Split(' ')).Result;

        [Fact]
        public void CommandWordMatchesByCaseInsensitivePrefix()
        {
            var command = new ValueCommand();
            Assert.True(command.IsMatch("valnode 1 1"));
            Assert.True(command.IsMatch("VALNODES 1 1"));
            // The whole command word must appear as a prefix, ignoring case: "VALNODES" starts
            // with "valnode", but "ValNod" is one letter short. Null gives false rather than
            // throwing.
            Assert.False(command.IsMatch("ValNod 1 1"));
            Assert.False(command.IsMatch(null));
        }

        [Fact]
        public void RelativeToleranceFromOneUpAbsoluteBelow()
        {
            // Defaults: 1% relative, 0.01 absolute.
            Assert.Equal(0.01, Validator.Process.TolerancePercent);
            Assert.Null(Run("ValNode 200 201.9"));    // 0.95%
            // |202.1 − 200| / 200 = 1.05%, which is over 1%. The message gives the expected value
            // first, then the actual value.
            Assert.StartsWith("Failed ValNode: Expected = 200, Actual = 202.1", Run("ValNode 200 202.1"));   // 1.05%
            Assert.Null(Run("ValNode -1 -1.009"));    // |expected| = 1 is relative: 0.9%
            // Below |expected| = 1 the absolute limit of 0.01 applies instead of the percentage.
            Assert.Null(Run("ValNode 0.5 0.509"));    // 0.009 < 0.01, though 1.8%
            Assert.NotNull(Run("ValNode 0.5 0.52"));  // 0.02
            // Zero expected falls under the absolute rule: 0.005 < 0.01.
            Assert.Null(Run("ValNode 0 0.005"));      // no division by zero
            Assert.Equal("Failed ValNode: Expecting 3 tokens but received 2 instead.", Run("ValNode 1"));
        }
    }
}
