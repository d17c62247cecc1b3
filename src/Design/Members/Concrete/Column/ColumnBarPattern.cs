using IXRARIX.Core.Units;
using System;
using System.IO;

namespace IXRARIX.Design.Members.Concrete.Column
{
    /// <summary>
    /// What the column bar patterns share: the longitudinal bar size and Fy, and the confining
    /// bar size, Fy and spacing. Instances never change; With copies the pattern and changes the
    /// copy.
    /// </summary>
    public abstract class ColumnBarPattern : IColumnReinforcement
    {
        private RebarSize mBarSize;
        private double mMainFy;
        private RebarSize mConfinementSize;
        private double mConfinementFy;
        private double mConfinementSpacing;

        protected ColumnBarPattern(RebarSize barSize, double mainFy, RebarSize confinementSize, double confinementFy, double confinementSpacing)
        {
            mBarSize = barSize;
            mMainFy = mainFy;
            mConfinementSize = confinementSize;
            mConfinementFy = confinementFy;
            mConfinementSpacing = confinementSpacing;
        }

        /// <summary>
        /// Reads what Write wrote; the subclass then reads its own values.
        /// </summary>
        protected ColumnBarPattern(BinaryReader stream)
            : this((RebarSize)stream.ReadInt32(), stream.ReadDouble(), (RebarSize)stream.ReadInt32(), stream.ReadDouble(), stream.ReadDouble())
        {
        }

        public RebarSize BarSize => mBarSize;

        public double MainFy => mMainFy;

        public RebarSize ConfinementSize => mConfinementSize;

        public double ConfinementFy => mConfinementFy;

        public double ConfinementSpacing => mConfinementSpacing;

        public abstract int TotalBarCount { get; }

        public IColumnReinforcement WithBarSize(RebarSize size) => With<ColumnBarPattern>(p => p.mBarSize = size);

        public IColumnReinforcement WithMainFy(double fy) => With<ColumnBarPattern>(p => p.mMainFy = fy);

        public IColumnReinforcement WithConfinementSize(RebarSize size) => With<ColumnBarPattern>(p => p.mConfinementSize = size);

        public IColumnReinforcement WithConfinementFy(double fy) => With<ColumnBarPattern>(p => p.mConfinementFy = fy);

        public IColumnReinforcement WithConfinementSpacing(double spacing) => With<ColumnBarPattern>(p => p.mConfinementSpacing = spacing);

        /// <summary>
        /// A copy of this pattern with one change made to it.
        /// </summary>
        protected T With<T>(Action<T> change) where T : ColumnBarPattern
        {
            var copy = (T)MemberwiseClone();
            change(copy);
            return copy;
        }

        public abstract bool IsRectanglePattern();

        public double LongitudinalAs() => TotalBarCount * Rebar.RebarArea(mBarSize);

        /// <summary>
        /// "8-#6".
        /// </summary>
        public string LongitudinalBarDetails() => TotalBarCount + "-" + Rebar.Name(mBarSize);

        /// <summary>
        /// "#3 ties @ 12 in".
        /// </summary>
        public virtual string ConfinementBarDetails() => Rebar.Name(mConfinementSize) + " ties @ " + Unit.show(ETUnit.LENGTH_SMALL_UNIT, mConfinementSpacing);

        public virtual string Error()
        {
            if (mMainFy <= 0)
                return "Main Fy must be positive.";
            if (mConfinementFy <= 0)
                return "Confinement Fy must be positive.";
            if (mConfinementSpacing <= 0)
                return "Confinement spacing must be positive.";
            return null;
        }

        /// <summary>
        /// Writes the shared values; the subclass then writes its own.
        /// </summary>
        public virtual void Write(BinaryWriter stream)
        {
            stream.Write((int)mBarSize);
            stream.Write(mMainFy);
            stream.Write((int)mConfinementSize);
            stream.Write(mConfinementFy);
            stream.Write(mConfinementSpacing);
        }
    }
}
