using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Results
{
    /// <summary>
    /// The force (a moment for a rotational spring) and deformation of a spring along its
    /// direction, with the global displacements of the point it supports.
    /// </summary>
    public class SpringResult : Result, ISpringResult
    {
        public SpringResult(Spring spring, IPoint3D location, bool isRotational, double localForce, double localDisplacement, IReadOnlyList<double> displacements)
            : base(spring)
        {
            Spring = spring;
            mLocation = new Point3D(location.X, location.Y, location.Z);
            IsRotational = isRotational;
            LocalForce = localForce;
            mLocalDisplacement = localDisplacement;
            mDisplacements = new double[6];
            for (int i = 0; displacements != null && i < 6 && i < displacements.Count; i++)
                mDisplacements[i] = displacements[i];
        }

        /// <summary>The factored sum of results of the same spring.</summary>
        public static SpringResult Combine(IEnumerable<(SpringResult Result, double Factor)> parts)
        {
            var list = parts.Where(p => p.Result != null).ToList();
            if (list.Count == 0)
                return null;
            var first = list[0].Result;
            var d = Enumerable.Range(0, 6).Select(i => list.Sum(p => p.Factor * p.Result.mDisplacements[i])).ToArray();
            return new SpringResult(first.Spring, first.mLocation, first.IsRotational,
                list.Sum(p => p.Factor * p.Result.LocalForce), list.Sum(p => p.Factor * p.Result.mLocalDisplacement), d);
        }

        /// <summary>The highest or lowest values of results of the same spring.</summary>
        public static SpringResult Envelope(IEnumerable<SpringResult> results, bool high)
        {
            var list = results.Where(r => r != null).ToList();
            if (list.Count == 0)
                return null;
            double Pick(IEnumerable<double> v) => high ? v.Max() : v.Min();
            var first = list[0];
            var d = Enumerable.Range(0, 6).Select(i => Pick(list.Select(r => r.mDisplacements[i]))).ToArray();
            return new SpringResult(first.Spring, first.mLocation, first.IsRotational,
                Pick(list.Select(r => r.LocalForce)), Pick(list.Select(r => r.mLocalDisplacement)), d);
        }

        /// <summary>The spring.</summary>
        public Spring Spring { get; }

        /// <summary>The spring (as the other results name their object).</summary>
        public Spring ModelObject => Spring;

        public string Name => Spring.Name;

        public bool IsRotational { get; }

        /// <summary>The spring force (or moment) along its direction.</summary>
        public double LocalForce { get; }

        /// <summary>The spring's deformation (or rotation) along its direction.</summary>
        public double LocalDisplacement() => mLocalDisplacement;

        /// <summary>Global displacement of the supported point.</summary>
        public double Displacement(GlobalDOF dof) => mDisplacements[(int)dof];

        /// <summary>The supported point moved by its (unscaled) translations.</summary>
        public IPoint3D DisplacedLocation()
            => new Point3D(mLocation.X + mDisplacements[0], mLocation.Y + mDisplacements[1], mLocation.Z + mDisplacements[2]);

        private readonly Point3D mLocation;
        private readonly double mLocalDisplacement;
        private readonly double[] mDisplacements;
    }
}
