using IXRARIX.Core.Interfaces;
using IXRARIX.FEA;
using IXRARIX.VisualAnalysis.Data.Loads;

namespace IXRARIX.VisualAnalysis.Data.Results
{
    /// <summary>
    /// One mode of a mode shape case: the mode shape as node and member results, its frequency,
    /// and its participation factors and effective modal masses per global direction.
    /// </summary>
    public class ModeShapeResultCase : ResultCase
    {
        /// <summary>
        /// Mode <paramref name="mode"/> (from 1) of <paramref name="parent"/>, named "case Mode n".
        /// </summary>
        public ModeShapeResultCase(IResultParent parent, int mode, double frequency, double[] participationFactors, double[] modalMasses)
            : base(parent, parent?.Name + " Mode" + mode, ResultCaseType.ModeShape)
        {
            Mode = mode;
            Frequency = frequency;
            mParticipation = Three(participationFactors);
            mModalMass = Three(modalMasses);
        }

        /// <summary>The mode number, from 1.</summary>
        public int Mode { get; }

        /// <summary>The name of the mode shape case.</summary>
        public string CaseName => Parent?.Name;

        /// <summary>The natural frequency in Hz.</summary>
        public double Frequency { get; }

        /// <summary>The natural period in seconds (zero for a zero frequency).</summary>
        public double Period => Frequency > 0 ? 1.0 / Frequency : 0;

        /// <summary>The fraction of the total mass this mode activates in the direction.</summary>
        public double ParticipationFactor(Cartesian direction) => mParticipation[(int)direction];

        /// <summary>The effective modal mass in the direction.</summary>
        public double ModalMass(Cartesian direction) => mModalMass[(int)direction];

        private static double[] Three(double[] values)
        {
            var result = new double[3];
            for (int i = 0; values != null && i < 3 && i < values.Length; i++)
                result[i] = values[i];
            return result;
        }

        private readonly double[] mParticipation;
        private readonly double[] mModalMass;
    }
}
