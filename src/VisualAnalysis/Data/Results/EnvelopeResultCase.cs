using System.Collections.Generic;
using System.Linq;
using IXRARIX.FEA;
using IXRARIX.VisualAnalysis.Data.Loads;

namespace IXRARIX.VisualAnalysis.Data.Results
{
    /// <summary>
    /// The high or low extreme of several result cases: for every object, value by value, the
    /// highest (or lowest) of its results, remembering for member values which case governs.
    /// Named "name High Extreme" or "name Low Extreme".
    /// </summary>
    public class EnvelopeResultCase : ResultCase
    {
        public EnvelopeResultCase(IResultParent parent, string name, bool high, IEnumerable<ResultCase> cases)
            : base(parent, name + (high ? " High Extreme" : " Low Extreme"), ResultCaseType.Envelope)
        {
            IsHigh = high;
            var list = cases.Where(c => c != null).ToList();
            Cases = list;
            Fill(list, results =>
            {
                switch (results[0])
                {
                    case NodeResult _: return NodeResult.Envelope(results.Cast<NodeResult>(), high);
                    case MemberResult _: return MemberResult.Envelope(results.Cast<MemberResult>(), high, FullName);
                    case PlateResult _: return PlateResult.Envelope(results.Cast<PlateResult>(), high);
                    case CableResult _: return CableResult.Envelope(results.Cast<CableResult>(), high);
                    case SpringResult _: return SpringResult.Envelope(results.Cast<SpringResult>(), high);
                    case AreaSideResult _: return AreaSideResult.Envelope(results.Cast<AreaSideResult>(), high);
                    default: return null;
                }
            });
            IncludesGeometricK = list.Any(c => c.IncludesGeometricK);
            HasLoads = list.Any(c => c.HasLoads);
        }

        /// <summary>True for the high extreme, false for the low one.</summary>
        public bool IsHigh { get; }

        /// <summary>The enveloped cases.</summary>
        public IReadOnlyList<ResultCase> Cases { get; }
    }
}
