using System;
using System.Drawing;
using IXRARIX.Data.Preferences;
using IXRARIX.Data.UI;

namespace IXRARIX.VisualAnalysis.Management
{
    /// <summary>
    /// The user's preferences for VisualAnalysis (drawing, graphics, start-up), saved in the
    /// user's folder. The values are static, so that the views read them directly; one instance
    /// loads and saves them.
    /// </summary>
    public class VAPreferences : UserPreferences
    {
        /// <summary>
        /// The size the model is drawn at (lines, arrows, symbols).
        /// </summary>
        public enum Sizes
        {
            Small,
            Normal,
            Large,
            XLarge
        }

        public VAPreferences(string productName, string majorVersion)
            : base(productName, majorVersion, "Preferences")
        {
            var general = AddCategory("General");
            general.AddPreference(OpenLastProject);

            var graphics = AddCategory("Graphics");
            graphics.AddPreference(GraphicSize);
            graphics.AddPreference(DefaultNorthAxis);
            graphics.AddPreference(ShowElementNames);
            graphics.AddPreference(DrawMemberWireframe);
            graphics.AddPreference(ShowViewCubeCube);
            graphics.AddPreference(ShowViewCubeAxes);
            graphics.AddPreference(MemberSnapPoints);
            graphics.AddPreference(SupportPictureSize);
            graphics.AddPreference(GraphicZoomFactor);
            graphics.AddPreference(GraphicPanPercentage);
            graphics.AddPreference(GraphicRotationAngle);
            graphics.AddPreference(BackgroundPaper);
            graphics.AddPreference(GraphicPrintResolution);

            var loads = AddCategory("Loads");
            loads.AddPreference(DrawLoadsAway);
            loads.AddPreference(ScaleLoadVisuals);

            var results = AddCategory("Results");
            results.AddPreference(ShowDeformedShape);
            results.AddPreference(ShowUndisplaced);
            results.AddPreference(ShowMemberDiagrams);
            results.AddPreference(DrawReactionsAway);
            results.AddPreference(UseColorBands);
            results.AddPreference(ColorBandCount);
        }

        #region General

        /// <summary>
        /// Reopen the last project when the program starts.
        /// </summary>
        public static readonly BoolPreference OpenLastProject = new BoolPreference("Open Last Project at Start", false);

        #endregion

        #region Graphics

        public static readonly ListPreference GraphicSize = ListPreference.FromEnum("Graphic Sizes", Sizes.Normal);

        /// <summary>
        /// The size the model is drawn at.
        /// </summary>
        public static Sizes GraphicSizes => (Sizes)GraphicSize.CurrentOption;

        /// <summary>
        /// The global axis that points north in plan views (a <see cref="NorthAxis"/>).
        /// </summary>
        public static readonly ListPreference DefaultNorthAxis = ListPreference.FromEnum("North Axis", NorthAxis.PlusY);

        public static readonly BoolPreference ShowElementNames = new BoolPreference("Show Element Names", false);
        public static readonly BoolPreference DrawMemberWireframe = new BoolPreference("Draw Members as Wireframe", false);
        public static readonly BoolPreference ShowViewCubeCube = new BoolPreference("Show View Cube", true);
        public static readonly BoolPreference ShowViewCubeAxes = new BoolPreference("Show View Cube Axes", true);

        /// <summary>
        /// Points along a member the cursor snaps to (e.g. 4 gives the quarter points).
        /// </summary>
        public static readonly IntPreference MemberSnapPoints = new IntPreference("Member Snap Points", 4, 1, 20);

        /// <summary>
        /// Size in pixels of the support symbols.
        /// </summary>
        public static readonly IntPreference SupportPictureSize = new IntPreference("Support Symbol Size", 16, 4, 64);

        /// <summary>
        /// Each zoom step scales the view by this factor.
        /// </summary>
        public static readonly DoublePreference GraphicZoomFactor = new DoublePreference("Zoom Factor", 1.2, 1.01, 5);

        /// <summary>
        /// Each pan step moves the view by this percent of its size.
        /// </summary>
        public static readonly DoublePreference GraphicPanPercentage = new DoublePreference("Pan Percentage", 10, 1, 100);

        /// <summary>
        /// Each rotation step turns the view by this angle, in degrees.
        /// </summary>
        public static readonly DoublePreference GraphicRotationAngle = new DoublePreference("Rotation Angle", 15, 1, 180);

        /// <summary>
        /// An image file drawn behind the model; empty for none.
        /// </summary>
        public static readonly StringPreference BackgroundPaper = new StringPreference("Background Image", "");

        /// <summary>
        /// Opens the graphics card settings; the graphics view sets the dialog.
        /// </summary>
        public static readonly DialogPreference GraphicsCardSettings = new DialogPreference("Graphics Card Settings");

        public static readonly FontPreference GraphicTitleFont = new FontPreference("Arial", 12, FontStyle.Bold);
        public static readonly FontPreference GraphicLabelFont = new FontPreference("Arial", 9);
        public static readonly FontPreference PlotFont = new FontPreference("Arial", 11, FontStyle.Bold);
        public static readonly FontPreference PlotDataFont = new FontPreference("Arial", 9);

        #endregion

        #region Loads

        /// <summary>
        /// Draw load arrows pointing away from the object instead of at it.
        /// </summary>
        public static readonly BoolPreference DrawLoadsAway = new BoolPreference("Draw Loads Pointing Away", false);

        /// <summary>
        /// Draw load arrows in proportion to their magnitude.
        /// </summary>
        public static readonly BoolPreference ScaleLoadVisuals = new BoolPreference("Scale Load Arrows", true);

        #endregion

        #region Results

        public static readonly BoolPreference ShowDeformedShape = new BoolPreference("Show Deformed Shape", true);
        public static readonly BoolPreference ShowUndisplaced = new BoolPreference("Show Undisplaced Shape", true);
        public static readonly BoolPreference ShowMemberDiagrams = new BoolPreference("Show Member Diagrams", false);
        public static readonly BoolPreference DrawReactionsAway = new BoolPreference("Draw Reactions Pointing Away", false);
        public static readonly BoolPreference UseColorBands = new BoolPreference("Use Color Bands", true);
        public static readonly IntPreference ColorBandCount = new IntPreference("Color Band Count", 10, 2, 64);

        #endregion
    }
}
