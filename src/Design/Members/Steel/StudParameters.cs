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

        /// <summary>The stud shank diameter.</summary>
        public double Diameter => mDiameter;

        /// <summary>The stud length after welding.</summary>
        public double Length => mLength;

        /// <summary>How many studs stand side by side in each transverse row.</summary>
        public int RowCount => mRowCount;

        /// <summary>The stud spacing in each equal division of the member, from its start.</summary>
        public ImmutableList<double> Spacings => mSpacings;

        /// <summary>
        /// Null when the studs can be used, otherwise why not: the diameter, length and spacings
        /// must be positive, at least one stud per row and one division, and the length at least
        /// four diameters (AISC 360 I8.2).
        /// </summary>
        public string IsValid()
        {
            if (!(mDiameter > 0))
                return "The stud diameter must be greater than zero.";
            if (!(mLength > 0))
                return "The stud length must be greater than zero.";
            if (mLength < 4 * mDiameter)
                return "The stud length must be at least four stud diameters.";
            if (mRowCount < 1)
                return "There must be at least one stud in each row.";
            if (mSpacings == null || mSpacings.Count == 0)
                return "At least one division with a stud spacing is needed.";
            if (mSpacings.Any(sp => !(sp > 0)))
                return "Every stud spacing must be greater than zero.";
            return null;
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
