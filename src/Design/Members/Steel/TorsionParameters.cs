/*
 * Holds whether warping torsion is analysed and the warping condition at the start and end, with
 * With... methods that each return a new instance changing one value. Write stores the flag and
 * then both conditions as ints, and Read builds an instance from them in the same order.
 */
using System.IO;

namespace IXRARIX.Design.Members.Steel
{
    /// <summary>
    /// Whether warping stresses from torsion are worked out, and the warping restraint at each
    /// end of the member. Immutable; With... returns a copy.
    /// </summary>
    public sealed class TorsionParameters
    {
        private readonly bool mPerformAdvancedTorsion;
        private readonly TorsionBC mStartBC;
        private readonly TorsionBC mEndBC;

        public TorsionParameters(bool performAdvancedTorsion, TorsionBC startBC, TorsionBC endBC)
        {
            mPerformAdvancedTorsion = performAdvancedTorsion;
            mStartBC = startBC;
            mEndBC = endBC;
        }

        public bool PerformAdvancedTorsion => mPerformAdvancedTorsion;

        public TorsionBC StartBC => mStartBC;

        public TorsionBC EndBC => mEndBC;

        public TorsionParameters WithAdvancedTorsionCheck(bool perform) => new TorsionParameters(perform, mStartBC, mEndBC);

        public TorsionParameters WithStartBC(TorsionBC startBC) => new TorsionParameters(mPerformAdvancedTorsion, startBC, mEndBC);

        public TorsionParameters WithEndBC(TorsionBC endBC) => new TorsionParameters(mPerformAdvancedTorsion, mStartBC, endBC);

        public void Write(BinaryWriter stream)
        {
            stream.Write(mPerformAdvancedTorsion);
            stream.Write((int)mStartBC);
            stream.Write((int)mEndBC);
        }

        /// <summary>
        /// Arguments are evaluated left to right, so the flag is read before the start and end
        /// conditions, matching Write.
        /// </summary>
        public static TorsionParameters Read(BinaryReader stream) => new TorsionParameters(stream.ReadBoolean(), (TorsionBC)stream.ReadInt32(), (TorsionBC)stream.ReadInt32());
    }
}
