using System.IO;

namespace IXRARIX.Design.Members.Concrete
{
    /// <summary>
    /// Immutable reinforcement of a concrete column: longitudinal bars in a pattern and the ties
    /// or spiral confining them. Each With method returns a new instance of the same pattern.
    /// </summary>
    public interface IColumnReinforcement
    {
        RebarSize BarSize { get; }

        double MainFy { get; }

        RebarSize ConfinementSize { get; }

        double ConfinementFy { get; }

        /// <summary>
        /// The spacing of the ties, or the pitch of a spiral.
        /// </summary>
        double ConfinementSpacing { get; }

        int TotalBarCount { get; }

        IColumnReinforcement WithBarSize(RebarSize size);

        IColumnReinforcement WithMainFy(double fy);

        IColumnReinforcement WithConfinementSize(RebarSize size);

        IColumnReinforcement WithConfinementFy(double fy);

        IColumnReinforcement WithConfinementSpacing(double spacing);

        bool IsRectanglePattern();

        /// <summary>
        /// The area of all the longitudinal bars.
        /// </summary>
        double LongitudinalAs();

        string LongitudinalBarDetails();

        string ConfinementBarDetails();

        /// <summary>
        /// The first problem found, or null when the reinforcement is valid.
        /// </summary>
        string Error();

        void Write(BinaryWriter stream);
    }
}
