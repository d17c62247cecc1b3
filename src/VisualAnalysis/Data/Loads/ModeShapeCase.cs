using System.IO;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// A modal analysis: the number of modes to find from a starting frequency, with the mass
    /// taken from the loads of a combination (or service case) acting along a global axis.
    /// </summary>
    public class ModeShapeCase : LoadCase
    {
        private int mModes;
        private string mMassCombination;
        private Cartesian mMassLoadDirection;
        private double mStartingFrequency;

        public ModeShapeCase(string name, int modes, string massCombination, Cartesian massLoadDirection, double startingFrequency)
            : base(name)
        {
            mModes = modes;
            mMassCombination = massCombination;
            mMassLoadDirection = massLoadDirection;
            mStartingFrequency = startingFrequency;
        }

        public ModeShapeCase(ModeShapeCase other)
            : base(other)
        {
            CopyValues(other);
        }

        private ModeShapeCase() : base(string.Empty) { }

        private void CopyValues(ModeShapeCase other)
        {
            mModes = other.mModes;
            mMassCombination = other.mMassCombination;
            mMassLoadDirection = other.mMassLoadDirection;
            mStartingFrequency = other.mStartingFrequency;
        }

        public int Modes => mModes;

        /// <summary>
        /// The name of the case whose loads give the mass (null: the node masses only).
        /// </summary>
        public string MassCombination => mMassCombination;

        public Cartesian MassLoadDirection => mMassLoadDirection;

        public double StartingFrequency => mStartingFrequency;

        /// <summary>
        /// Null when the case can be analysed, otherwise why not.
        /// </summary>
        public string IsValid()
        {
            if (string.IsNullOrWhiteSpace(Name))
                return "The mode shape case needs a name.";
            if (mModes < 1)
                return "At least one mode must be found.";
            if (mStartingFrequency < 0.0)
                return "The starting frequency cannot be negative.";
            return null;
        }

        public override IResultParent Clone() => new ModeShapeCase(this);

        public override void Assign(LoadCase template)
        {
            base.Assign(template);
            CopyValues((ModeShapeCase)template);
        }

        internal static ModeShapeCase Read(BinaryReader stream, LoadTargets targets)
        {
            var c = new ModeShapeCase();
            c.ReadCase(stream, targets);
            return c;
        }

        protected override void WriteData(BinaryWriter stream)
        {
            stream.Write(mModes);
            stream.Write(mMassCombination != null);
            if (mMassCombination != null) stream.Write(mMassCombination);
            stream.Write((int)mMassLoadDirection);
            stream.Write(mStartingFrequency);
        }

        protected override void ReadData(BinaryReader stream, int version)
        {
            mModes = stream.ReadInt32();
            mMassCombination = stream.ReadBoolean() ? stream.ReadString() : null;
            mMassLoadDirection = (Cartesian)stream.ReadInt32();
            mStartingFrequency = stream.ReadDouble();
        }
    }
}
