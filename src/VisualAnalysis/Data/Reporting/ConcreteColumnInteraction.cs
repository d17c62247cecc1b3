using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using IXRARIX.Design.Members.Concrete.Column;

namespace IXRARIX.VisualAnalysis.Data.Reporting
{
    /// <summary>
    /// The report's interaction diagram of a concrete column. The drawing itself belongs to the UI,
    /// which hands its plotter over at start-up (App.SetUI); batch and validation runs set none.
    /// </summary>
    public static class ConcreteColumnInteraction
    {
        static Func<IReadOnlyList<InteractionCheckResult>, int, int, BitmapSource> mPlotter;

        /// <summary>
        /// Sets the function that draws a column's interaction checks at a pixel size.
        /// </summary>
        public static void SetPlotter(Func<IReadOnlyList<InteractionCheckResult>, int, int, BitmapSource> plotter)
        {
            mPlotter = plotter;
        }

    }
}
