/*
 * Stores one moment-rotation law for a semi-rigid member end, chosen by Type and built only
 * through the As* factories, which set the unused parameters to zero. Moment evaluates the chosen
 * law at a rotation, and InitialStiffness gives its slope at zero rotation. Write stores the type
 * and all seven parameters in a fixed order, with the version integer before and after them, and
 * Read takes them back in that same order. Equality compares the type and all seven values.
 */
using System;
using System.IO;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.FEA.Model
{
    /// <summary>
    /// The moment-rotation law of a semi-rigid member end: constant stiffness, bilinear (K1 up to
    /// the break moment, then K2) or the power model M = K θ / (1 + (K θ / Mu)^n)^(1/n).
    /// Immutable, compared by value.
    /// </summary>
    public sealed class SemiRigidConnection
    {
        /// <summary>
        /// Written both before and after the fields; Read passes the leading copy to
        /// ReadFile.CheckVersion and the version it gets back to DoubleCheckVersion once the fields
        /// are read.
        /// </summary>
        private const int mVersion = 1;

        /// <summary>
        /// 0 constant, 1 bilinear, 2 power model.
        /// </summary>
        public int Type { get; }

        public double ConstantStiffness { get; }

        public double BilinearStiffness1 { get; }

        public double BilinearStiffness2 { get; }

        public double BilinearMomentBreak { get; }

        public double PowerModelN { get; }

        public double PowerModelInitialStiffness { get; }

        public double PowerModelMu { get; }

        private SemiRigidConnection(int type, double k, double k1, double k2, double mb, double n, double ki, double mu)
        {
            Type = type;
            ConstantStiffness = k;
            BilinearStiffness1 = k1;
            BilinearStiffness2 = k2;
            BilinearMomentBreak = mb;
            PowerModelN = n;
            PowerModelInitialStiffness = ki;
            PowerModelMu = mu;
        }

        public static SemiRigidConnection AsConstant(double stiffness) => new SemiRigidConnection(0, stiffness, 0, 0, 0, 0, 0, 0);

        public static SemiRigidConnection AsBilinear(double stiffness1, double stiffness2, double momentBreak)
            => new SemiRigidConnection(1, 0, stiffness1, stiffness2, momentBreak, 0, 0, 0);

        public static SemiRigidConnection AsPowerModel(double n, double initialStiffness, double ultimateMoment)
            => new SemiRigidConnection(2, 0, 0, 0, 0, n, initialStiffness, ultimateMoment);

        /// <summary>
        /// The initial rotational stiffness (the slope at zero rotation).
        /// </summary>
        public double InitialStiffness => Type == 0 ? ConstantStiffness : Type == 1 ? BilinearStiffness1 : PowerModelInitialStiffness;

        /// <summary>
        /// The moment the connection carries at the given rotation (radians).
        /// </summary>
        public double Moment(double rotation)
        {
            // The bilinear and power laws work on the magnitude and then restore the sign, so
            // M(−θ) = −M(θ). A zero rotation gives sign 0 and so a zero moment.
            double sign = Math.Sign(rotation);
            double theta = Math.Abs(rotation);
            switch (Type)
            {
                case 0:
                    return ConstantStiffness * rotation;
                case 1:
                {
                    // The rotation at which the first stiffness reaches the break moment. For
                    // example, K1 = 1000 and Mb = 50 give 0.05 rad; at θ = 0.08 with K2 = 200 the
                    // moment is 50 + 200·0.03 = 56. When K1 ≤ 0, every nonzero rotation takes the
                    // second branch.
                    double thetaBreak = BilinearStiffness1 > 0 ? BilinearMomentBreak / BilinearStiffness1 : 0;
                    if (theta <= thetaBreak)
                        return BilinearStiffness1 * rotation;
                    return sign * (BilinearMomentBreak + BilinearStiffness2 * (theta - thetaBreak));
                }
                default:
                {
                    // Example: Ki = 1000, Mu = 50, n = 1 and θ = 0.05 give kt = 50 and a moment of
                    // 50 / (1 + 1) = 25. A Mu or n that is not positive falls back to the linear
                    // Ki·θ, which avoids dividing by Mu or by n.
                    double kt = PowerModelInitialStiffness * theta;
                    if (PowerModelMu <= 0 || PowerModelN <= 0)
                        return sign * kt;
                    return sign * kt / Math.Pow(1 + Math.Pow(kt / PowerModelMu, PowerModelN), 1 / PowerModelN);
                }
            }
        }

        public static SemiRigidConnection Read(BinaryReader stream)
        {
            int version = ReadFile.CheckVersion(stream, "SemiRigidConnection", mVersion);
            // The arguments are read in the order Write stores them, which is also the
            // constructor's parameter order: type, k, k1, k2, mb, n, ki, mu.
            var c = new SemiRigidConnection(stream.ReadInt32(), stream.ReadDouble(), stream.ReadDouble(), stream.ReadDouble(), stream.ReadDouble(),
                                            stream.ReadDouble(), stream.ReadDouble(), stream.ReadDouble());
            ReadFile.DoubleCheckVersion(stream, version);
            return c;
        }

        public void Write(BinaryWriter stream)
        {
            stream.Write(mVersion);
            stream.Write(Type);
            stream.Write(ConstantStiffness);
            stream.Write(BilinearStiffness1);
            stream.Write(BilinearStiffness2);
            stream.Write(BilinearMomentBreak);
            stream.Write(PowerModelN);
            stream.Write(PowerModelInitialStiffness);
            stream.Write(PowerModelMu);
            stream.Write(mVersion);
        }

        public override bool Equals(object obj)
            => obj is SemiRigidConnection c && c.Type == Type && c.ConstantStiffness == ConstantStiffness && c.BilinearStiffness1 == BilinearStiffness1
               && c.BilinearStiffness2 == BilinearStiffness2 && c.BilinearMomentBreak == BilinearMomentBreak && c.PowerModelN == PowerModelN
               && c.PowerModelInitialStiffness == PowerModelInitialStiffness && c.PowerModelMu == PowerModelMu;

        /// <summary>
        /// Only Type and InitialStiffness feed the hash. Equal objects have identical fields, so
        /// they always hash alike.
        /// </summary>
        public override int GetHashCode() => Type ^ InitialStiffness.GetHashCode();

        /// <summary>
        /// Two nulls are equal. A null left side against a non-null right side is unequal, and
        /// Equals returns false for a null argument.
        /// </summary>
        public static bool operator ==(SemiRigidConnection a, SemiRigidConnection b) => ReferenceEquals(a, b) || (!(a is null) && a.Equals(b));

        public static bool operator !=(SemiRigidConnection a, SemiRigidConnection b) => !(a == b);
    }
}
