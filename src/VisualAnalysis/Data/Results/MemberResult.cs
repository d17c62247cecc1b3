using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Results
{
    /// <summary>
    /// The internal forces, displacements and stresses of a member at its result stations.
    /// </summary>
    public class MemberResult : Result, IMemberResult
    {
        /// <summary>
        /// Results of <paramref name="member"/> held by <paramref name="core"/>; <paramref name="undisplacedLocation"/>
        /// is the member's line between its nodes.
        /// </summary>
        public MemberResult(Member member, ILine3D undisplacedLocation, LineResult core)
            : base(member)
        {
            ModelObject = member;
            UndisplacedLocation = undisplacedLocation;
            Core = core;
        }

        /// <summary>The factored sum of results of the same member.</summary>
        public static MemberResult Combine(IEnumerable<(MemberResult Result, double Factor)> parts, string when)
        {
            var list = parts.Where(p => p.Result != null).ToList();
            if (list.Count == 0)
                return null;
            return new MemberResult(list[0].Result.ModelObject, list[0].Result.UndisplacedLocation, LineResult.Combine(list.Select(p => (p.Result.Core, p.Factor)), when));
        }

        /// <summary>The station-wise highest or lowest values of results of the same member.</summary>
        public static MemberResult Envelope(IEnumerable<MemberResult> results, bool high, string when)
        {
            var list = results.Where(r => r != null).ToList();
            if (list.Count == 0)
                return null;
            return new MemberResult(list[0].ModelObject, list[0].UndisplacedLocation, LineResult.Envelope(list.Select(r => r.Core), high, when));
        }

        /// <summary>The member.</summary>
        public Member ModelObject { get; }

        /// <summary>The member (typed as the model object it is).</summary>
        public new Member DataObject => ModelObject;

        public string MemberName => ModelObject.Name;

        /// <summary>The station values.</summary>
        public LineResult Core { get; }

        public double Length => Core.Length;

        /// <summary>The number of result stations.</summary>
        public int Locations => Core.Locations;

        /// <summary>The member line before displacement.</summary>
        public ILine3D UndisplacedLocation { get; }

        /// <summary>Distance of station <paramref name="i"/> from the member start.</summary>
        public double Offset(int i) => Core.Offset(i);

        /// <summary>The values of a member force, displacement or stress at the stations.</summary>
        public IReadOnlyList<double> Values<T>(T kind) where T : struct, Enum
        {
            switch (kind)
            {
                case MemberForce f: return Core.Values(f);
                case MemberDisplacement d: return Core.Values(d);
                case MemberStress s: return Core.Values(s);
                default: throw new ArgumentException("Not a member result: " + kind);
            }
        }

        /// <summary>The values at the given ratios of the length.</summary>
        public IReadOnlyList<double> Values<T>(T kind, IReadOnlyList<double> ratios) where T : struct, Enum
        {
            switch (kind)
            {
                case MemberForce f: return Core.Values(f, ratios);
                case MemberDisplacement d: return Core.Values(d, ratios);
                case MemberStress s: return Core.Values(s, ratios);
                default: throw new ArgumentException("Not a member result: " + kind);
            }
        }

        public double ValueAtOffset(MemberForce force, double offset) => Core.ValueAtOffset(force, offset);

        public double ValueAtOffset(MemberDisplacement displacement, double offset) => Core.ValueAtOffset(displacement, offset);

        public double ValueAtOffset(MemberStress stress, double offset) => Core.ValueAtOffset(stress, offset);

        public double ValueAtRatio(MemberForce force, double ratio) => Core.ValueAtRatio(force, ratio);

        public double ValueAtRatio(MemberDisplacement displacement, double ratio) => Core.ValueAtRatio(displacement, ratio);

        public double ValueAtRatio(MemberStress stress, double ratio) => Core.ValueAtRatio(stress, ratio);

        public ResultRange GetRange(MemberForce force) => Core.GetRange(force, MemberName);

        public ResultRange GetRange(MemberDisplacement displacement) => Core.GetRange(displacement, MemberName);

        public ResultRange GetRange(MemberStress stress) => Core.GetRange(stress, MemberName);

        /// <summary>The displacement relative to the chord of the displaced member ends.</summary>
        public double RelativeDisplacementAtOffset(MemberDisplacement displacement, double offset) => Core.RelativeDisplacementAtOffset(displacement, offset);

        /// <summary>The case that gives the displacement at the offset (the governing case of an envelope).</summary>
        public string WhenAtOffset(MemberDisplacement displacement, double offset) => Core.WhenAtOffset(displacement, offset) ?? CaseName;
    }
}
