using System;

namespace VisualAnalysis.Tests.Project
{
    /// <summary>
    /// Models written as the program's tab-separated text tables (the text import's and batch
    /// mode's input), shared by the tests that feed them in.
    /// </summary>
    internal static class TextModels
    {
        /// <summary>The lines joined as a text file holds them, each ended by a new line.</summary>
        public static string Lines(params string[] lines) => string.Join(Environment.NewLine, lines) + Environment.NewLine;

        /// <summary>
        /// A W12X26 cantilever column 10 ft high (ft, kip): N1 fixed at the base, a 10 kip lateral
        /// load at the top, so the base reaction FX is -10 kip.
        /// </summary>
        public static readonly string Cantilever = Lines(
            "Nodes", "Name\tX\tY\tZ\tSupport",
            "N1\t0\t0\t0\tFixed", "N2\t0\t10\t0\tFree",
            "",
            "Members", "Name\tNode 1\tNode 2\tSection\tMaterial\tBeta\tAction",
            "M1\tN1\tN2\tW12X26\tA992\t0\tNormal",
            "",
            "Service Cases", "Name\tSource", "L\tLive_Loads",
            "",
            "Node Loads", "Case\tNode\tType\tMagnitude", "L\tN2\tForceX\t10");
    }
}
