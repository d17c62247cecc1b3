using System.Collections.Generic;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;
using IXRARIX.FEA.Model;

namespace IXRARIX.FEA.Analysis
{
    /// <summary>
    /// What NonlinearStaticAnalysis iterates on and when it stops: geometric stiffness (P-delta),
    /// the AISC direct analysis method (notional loads and reduced stiffness), one-way members and
    /// springs, catenary cables (members standing for cables), and the tolerances. Nonlinear
    /// semi-rigid ends (bilinear, power model) are always followed by secant iteration.
    /// </summary>
    public class NonlinearSettings
    {
        /// <summary>The most solutions tried for one load level.</summary>
        public int IterationLimit { get; set; } = 100;

        /// <summary>Limit of the unbalanced force norm divided by the load norm.</summary>
        public double ForceTolerance { get; set; } = 0.001;

        /// <summary>Limit of the unbalanced force norm.</summary>
        public double AbsoluteForceTolerance { get; set; } = 0.001;

        /// <summary>Limit of the displacement change norm divided by the displacement norm.</summary>
        public double DisplacementTolerance { get; set; } = 0.001;

        /// <summary>When the full load does not converge, find the largest load fraction that does.</summary>
        public bool ReportPartiallyConverged { get; set; }

        /// <summary>Includes the axial forces' geometric stiffness (P-Δ and P-δ).</summary>
        public bool GeometricStiffness { get; set; }

        /// <summary>
        /// The AISC direct analysis method: flexural stiffness 0.8 τb EI, axial 0.8 EA, and
        /// notional loads NotionalLoadRatio × the gravity load at each node along each horizontal
        /// global axis (in the sense of the case's lateral load on that axis).
        /// </summary>
        public bool DirectAnalysis { get; set; }

        public double NotionalLoadRatio { get; set; } = 0.002;

        /// <summary>Follows bilinear and power-model semi-rigid ends by secant iteration (else they keep their initial stiffness).</summary>
        public bool SemiRigidSecant { get; set; } = true;

        /// <summary>The upward vertical (global), for gravity loads, notional loads and cables.</summary>
        public IVector3D Up { get; set; }

        /// <summary>Tension-only and compression-only members (others are two-way).</summary>
        public Dictionary<Member, OneWayAction> MemberActions { get; } = new Dictionary<Member, OneWayAction>();

        /// <summary>
        /// Tension-only and compression-only springs; a spring is in tension when its force is
        /// positive (the node moves along the spring direction).
        /// </summary>
        public Dictionary<FESpring, OneWayAction> SpringActions { get; } = new Dictionary<FESpring, OneWayAction>();

        /// <summary>The axial yield force Py = Fy A of members, for τb (members missing get τb = 1).</summary>
        public Dictionary<Member, double> YieldForces { get; } = new Dictionary<Member, double>();

        /// <summary>
        /// Members that stand for cables, with each cable's unstressed length: they carry the
        /// forces of an elastic catenary (self weight from the case's gravity and the member's
        /// Density and A) between their displaced ends.
        /// </summary>
        public Dictionary<Member, double> Cables { get; } = new Dictionary<Member, double>();
    }
}
