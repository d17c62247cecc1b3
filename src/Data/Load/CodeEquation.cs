using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace IXRARIX.Data.Load
{
    /// <summary>
    /// One combination equation of a code: the design use (a CombinationType name such as
    /// "Strength" or "Allowable") and the factor on each load source.
    /// </summary>
    public class CodeEquation
    {
        public CodeEquation(string designType, IReadOnlyList<(LoadSource Source, double Factor)> terms)
        {
            DesignType = designType;
            Terms = terms;
        }

        public string DesignType { get; }

        public IReadOnlyList<(LoadSource Source, double Factor)> Terms { get; }

        public string Equation => string.Join(" + ", Terms.Select(t => t.Factor.ToString("0.0##", CultureInfo.InvariantCulture) + " " + t.Source.Symbol()));
    }
}
