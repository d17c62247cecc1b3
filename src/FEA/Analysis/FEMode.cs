using System;
using System.Collections.Generic;
using IXRARIX.Core.Engineering;
using IXRARIX.FEA.Model;

namespace IXRARIX.FEA.Analysis
{
    /// <summary>
    /// One natural mode of an FEModel: the circular frequency ω (K φ = ω² M φ), the shape φ in
    /// global node DOFs normalised to unit generalised mass (φᵀ M φ = 1), and per global direction
    /// X, Y, Z the participation factor Γ = φᵀ M r, the effective modal mass Γ² and that mass as a
    /// fraction of the model's total (free) mass in the direction.
    /// </summary>
    public class FEMode
    {
        private readonly double[] mShape;
        private readonly double[] mMass;
        private readonly double[] mGamma;
        private readonly double[] mFraction;

        internal FEMode(int number, double omega, double[] shape, double[] nodeMasses, double[] gamma, double[] totalMass)
        {
            Number = number;
            Omega = omega;
            mShape = shape;
            mMass = nodeMasses;
            mGamma = gamma;
            mFraction = new double[3];
            for (int d = 0; d < 3; d++)
                mFraction[d] = totalMass[d] > 0 ? gamma[d] * gamma[d] / totalMass[d] : 0;
        }

        /// <summary>The mode number, from 1 (lowest frequency first).</summary>
        public int Number { get; }

        /// <summary>The circular frequency ω, rad/s.</summary>
        public double Omega { get; }

        /// <summary>The frequency in Hz.</summary>
        public double Frequency => Omega / (2 * Math.PI);

        /// <summary>The period in seconds (zero for a zero frequency).</summary>
        public double Period => Omega > 0 ? 2 * Math.PI / Omega : 0;

        /// <summary>The mass-normalised shape in global node DOFs (node index × 6 + dof).</summary>
        public IReadOnlyList<double> Shape => mShape;

        /// <summary>The participation factor Γ = φᵀ M r along global X (0), Y (1) or Z (2).</summary>
        public double ParticipationFactor(int direction) => mGamma[direction];

        /// <summary>The effective modal mass Γ² along global X (0), Y (1) or Z (2).</summary>
        public double EffectiveMass(int direction) => mGamma[direction] * mGamma[direction];

        /// <summary>The effective modal mass as a fraction of the total mass in the direction.</summary>
        public double MassFraction(int direction) => mFraction[direction];

        /// <summary>The largest translation of the shape (for scaling it to a unit displacement).</summary>
        public double LargestTranslation()
        {
            double max = 0;
            for (int d = 0; d < mShape.Length; d++)
                if (d % 6 < 3)
                    max = Math.Max(max, Math.Abs(mShape[d]));
            return max;
        }

        /// <summary>
        /// The static loads that deform the model into <paramref name="scale"/> times the shape:
        /// the inertia forces ω² M φ · scale at the nodes. Solved by StaticAnalysis they give the
        /// mode's displacements, member and plate forces and (base) reactions.
        /// </summary>
        public FELoadCase EquivalentLoads(FEModel model, string name, double scale)
        {
            var lc = new FELoadCase(name);
            for (int d = 0; d < mShape.Length; d++)
                if (mMass[d] > 0 && mShape[d] != 0)
                    lc.AddNodalLoad(model.Nodes[d / 6], (GlobalDOF)(d % 6), scale * Omega * Omega * mMass[d] * mShape[d]);
            return lc;
        }
    }
}
