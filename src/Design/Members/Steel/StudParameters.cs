using System.Collections.Immutable;
using System.IO;
using System.Linq;
using IXRARIX.Core.Units;

namespace IXRARIX.Design.Members.Steel
{
    /// <summary>
    /// A composite beam's shear studs: their diameter and length, how many stand side by side in
    /// each transverse row, and the stud spacing in each of the equal divisions the member is
    /// split into along its length. Immutable.
    /// </summary>
    public sealed class StudParameters
    {
        private readonly double mDiameter;
        private readonly double mLength;
        private readonly int mRowCount;
        private readonly ImmutableList<double> mSpacings;

        /// <summary>
        /// Spacings: one for each equal division of the member, from its start.
        /// </summary>
        public StudParameters(double diameter, double length, int rowCount, ImmutableList<double> spacings)
        {
            mDiameter = diameter;
            mLength = length;
            mRowCount = rowCount;
            mSpacings = spacings;
        }

        public string PrintStuds => $"{Unit.ShowWithUnit(mDiameter, ETUnit.LENGTH_SMALL_UNIT)} x {Unit.ShowWithUnit(mLength, ETUnit.LENGTH_SMALL_UNIT)}, {mRowCount} per row";

        public string PrintSpacing => $"{mSpacings.Count} division(s): " + string.Join(", ", mSpacings.Select(s => Unit.ShowWithUnit(s, ETUnit.LENGTH_SMALL_UNIT)));

        public void Write(BinaryWriter stream)
        {
            stream.Write(mDiameter);
            stream.Write(mLength);
            stream.Write(mRowCount);
            stream.Write(mSpacings.Count);
            foreach (double spacing in mSpacings)
                stream.Write(spacing);
        }

        public static StudParameters Read(BinaryReader stream)
        {
            double diameter = stream.ReadDouble();
            double length = stream.ReadDouble();
            int rowCount = stream.ReadInt32();
            int count = stream.ReadInt32();
            var spacings = Enumerable.Range(0, count).Select(i => stream.ReadDouble()).ToImmutableList();
            return new StudParameters(diameter, length, rowCount, spacings);
        }
    }
}
