/*
 * Keeps one shared colour preference for each thing the views draw: window, axes, model objects,
 * loads, results and design. Each preference starts with its default colour. UpdateVAColors builds
 * the saved preference set on its first call, registering every preference under its category, and
 * loads the saved values on every call. The fields are static and readonly, so all views share the
 * same preference objects. A load changes those objects and never replaces them. Until
 * UpdateVAColors has run, a view reads only the defaults.
 */
using System.Drawing;
using IXRARIX.Data.Preferences;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// The colours the model, its loads and its results are drawn in. Each is a colour
    /// preference; the set is kept in the user's folder ("Colors.txt", one category per group
    /// below), so the user can change any of them. <see cref="UpdateVAColors"/> reads the saved
    /// values; the views read <c>ColorValue</c> when they build their brushes.
    /// </summary>
    public static class VAColors
    {
        /// <summary>
        /// The saved set; made on the first <see cref="UpdateVAColors"/>, when the product name is known.
        /// </summary>
        private static UserPreferences mColors;

        #region Window

        /// <summary>
        /// Each field pairs the name used for it in the saved set with the colour it has until a
        /// saved value is loaded.
        /// </summary>
        public static readonly ColorPreference WindowBackgroundPreference = new ColorPreference("Window Background", Color.White);
        /// <summary>
        /// Selection red is also the default of LoadSelection and MovingLoadSelection, but each is
        /// its own preference, so changing one leaves the others alone.
        /// </summary>
        public static readonly ColorPreference SelectedMaterialColorPreference = new ColorPreference("Selected", Color.Red);
        public static readonly ColorPreference HighlightedColorPreference = new ColorPreference("Highlighted", Color.Orange);
        /// <summary>
        /// Several defaults repeat (DarkOrange here, for member and plate releases and for
        /// connections). Each colour can still be changed on its own.
        /// </summary>
        public static readonly ColorPreference AdornerColorPreference = new ColorPreference("Adorner", Color.DarkOrange);

        #endregion

        #region Axes

        /// <summary>
        /// The local axes default to the same red, green and blue as the global axes below, but
        /// they are separate preferences. The user can set different colours to tell local axes
        /// from global ones.
        /// </summary>
        public static readonly ColorPreference AxisXColorPreference = new ColorPreference("Local x Axis", Color.Red);
        public static readonly ColorPreference AxisYColorPreference = new ColorPreference("Local y Axis", Color.Green);
        public static readonly ColorPreference AxisZColorPreference = new ColorPreference("Local z Axis", Color.Blue);
        /// <summary>
        /// The global axis colours are kept apart from the local ones above, under the same Axes
        /// category.
        /// </summary>
        public static readonly ColorPreference GlobalXColorPreference = new ColorPreference("Global X Axis", Color.Red);
        public static readonly ColorPreference GlobalYColorPreference = new ColorPreference("Global Y Axis", Color.Green);
        public static readonly ColorPreference GlobalZColorPreference = new ColorPreference("Global Z Axis", Color.Blue);

        #endregion

        #region Model

        /// <summary>
        /// The Model group is the largest. Every field here must also be added to the "Model"
        /// category in UpdateVAColors to take part in loading.
        /// </summary>
        public static readonly ColorPreference NodeColorPreference = new ColorPreference("Node", Color.Black);
        public static readonly ColorPreference NodeSupportColorPreference = new ColorPreference("Node Support", Color.DarkGreen);
        public static readonly ColorPreference ScissorColorPreference = new ColorPreference("Scissor Node", Color.DarkMagenta);
        public static readonly ColorPreference MemberColorPreference = new ColorPreference("Member", Color.SteelBlue);
        public static readonly ColorPreference MemberEndColorPreference = new ColorPreference("Member End", Color.Navy);
        /// <summary>
        /// Member releases and plate releases share a default but are set separately.
        /// </summary>
        public static readonly ColorPreference MemberReleaseColorPreference = new ColorPreference("Member Release", Color.DarkOrange);
        public static readonly ColorPreference MemberConnectCrossingsColorPreference = new ColorPreference("Member Crossing", Color.Gold);
        public static readonly ColorPreference RigidLinkColorPreference = new ColorPreference("Rigid Link", Color.DimGray);
        public static readonly ColorPreference BraceColorPreference = new ColorPreference("Brace", Color.Purple);
        public static readonly ColorPreference CableColorPreference = new ColorPreference("Cable", Color.SaddleBrown);
        public static readonly ColorPreference PlateColorPreference = new ColorPreference("Plate", Color.LightSteelBlue);
        public static readonly ColorPreference PlateReleaseColorPreference = new ColorPreference("Plate Release", Color.DarkOrange);
        public static readonly ColorPreference MeshedPlateColorPreference = new ColorPreference("Meshed Plate", Color.LightSkyBlue);
        /// <summary>
        /// Meshed supports default to the same dark green as node supports and nodal reactions.
        /// </summary>
        public static readonly ColorPreference MeshedSupportColorPreference = new ColorPreference("Meshed Support", Color.DarkGreen);
        public static readonly ColorPreference AreaColorPreference = new ColorPreference("Area", Color.PaleTurquoise);
        /// <summary>
        /// The area highlight fill and its border are two preferences, so the border can stay
        /// visible against the fill.
        /// </summary>
        public static readonly ColorPreference AreaHighlightColorPreference = new ColorPreference("Area Highlight", Color.Yellow);
        public static readonly ColorPreference AreaHighlightBorderColorPreference = new ColorPreference("Area Highlight Border", Color.Goldenrod);
        public static readonly ColorPreference AreaSpanColorPreference = new ColorPreference("Area Span", Color.DarkCyan);
        public static readonly ColorPreference AreaHoleColorPreference = new ColorPreference("Area Hole", Color.LightGray);
        public static readonly ColorPreference AreaCorridorColorPreference = new ColorPreference("Area Corridor", Color.Wheat);
        public static readonly ColorPreference AreaCombinedColorPreference = new ColorPreference("Area Combined", Color.Tan);
        public static readonly ColorPreference AreaMeshColorPreference = new ColorPreference("Area Mesh", Color.CadetBlue);
        public static readonly ColorPreference AreaSideColorPreference = new ColorPreference("Area Side", Color.Teal);
        public static readonly ColorPreference AreaSideAxisColorPreference = new ColorPreference("Area Side Axis", Color.DarkSlateGray);
        public static readonly ColorPreference VertexColorPreference = new ColorPreference("Vertex", Color.DarkBlue);
        public static readonly ColorPreference SpringColorPreference = new ColorPreference("Spring", Color.DarkOliveGreen);
        public static readonly ColorPreference FoundationColorPreference = new ColorPreference("Foundation", Color.Sienna);

        #endregion

        #region Loads

        /// <summary>
        /// Nodal, member and plate loads share Crimson by default. Area and area-side loads default
        /// to Firebrick and generated loads to IndianRed, so generated loads stand apart from loads
        /// the user entered.
        /// </summary>
        public static readonly ColorPreference NodalLoadColorPreference = new ColorPreference("Nodal Load", Color.Crimson);
        public static readonly ColorPreference MemberLoadColorPreference = new ColorPreference("Member Load", Color.Crimson);
        public static readonly ColorPreference PlateLoadColorPreference = new ColorPreference("Plate Load", Color.Crimson);
        public static readonly ColorPreference AreaLoadColorPreference = new ColorPreference("Area Load", Color.Firebrick);
        public static readonly ColorPreference AreaSideLoadColorPreference = new ColorPreference("Area Side Load", Color.Firebrick);
        public static readonly ColorPreference GeneratedLoadColorPreference = new ColorPreference("Generated Load", Color.IndianRed);
        /// <summary>
        /// Load highlight defaults to the same orange as the general Highlighted colour, but is its
        /// own preference.
        /// </summary>
        public static readonly ColorPreference LoadHighlightColorPreference = new ColorPreference("Load Highlight", Color.Orange);
        public static readonly ColorPreference LoadSelectionColorPreference = new ColorPreference("Load Selection", Color.Red);
        /// <summary>
        /// Moving loads have their own base, highlight and selection colours, separate from the
        /// static load ones above.
        /// </summary>
        public static readonly ColorPreference MovingLoadColorPreference = new ColorPreference("Moving Load", Color.DarkViolet);
        public static readonly ColorPreference MovingLoadHighlightColorPreference = new ColorPreference("Moving Load Highlight", Color.Orange);
        public static readonly ColorPreference MovingLoadSelectionColorPreference = new ColorPreference("Moving Load Selection", Color.Red);

        #endregion

        #region Results

        /// <summary>
        /// Nodal reactions default to the same dark green as supports.
        /// </summary>
        public static readonly ColorPreference NodalReactionColorPreference = new ColorPreference("Nodal Reaction", Color.DarkGreen);
        /// <summary>
        /// Member result diagrams use two colours, a fill and a stripe.
        /// </summary>
        public static readonly ColorPreference ResultMemberFillColorPreference = new ColorPreference("Member Diagram Fill", Color.LightSkyBlue);
        public static readonly ColorPreference ResultMemberStripeColorPreference = new ColorPreference("Member Diagram Stripe", Color.RoyalBlue);
        public static readonly ColorPreference ResultAreaSideColorPreference = new ColorPreference("Area Side Result", Color.MediumSeaGreen);
        /// <summary>
        /// Spring results are coloured by sign of action: tension defaults to blue and compression
        /// to red.
        /// </summary>
        public static readonly ColorPreference SpringTensionColorPreference = new ColorPreference("Spring Tension", Color.Blue);
        public static readonly ColorPreference SpringCompressionColorPreference = new ColorPreference("Spring Compression", Color.Red);

        #endregion

        #region Design

        /// <summary>
        /// The Design group holds this single preference.
        /// </summary>
        public static readonly ColorPreference ConnectionColorPreference = new ColorPreference("Connection", Color.DarkOrange);

        #endregion

        /// <summary>
        /// Reads the user's colours into the preferences above (a colour that was not saved, or
        /// not valid, keeps its default). Called at start-up once the preferences are loaded, and
        /// again whenever the user has changed preferences, before the views are redrawn.
        /// </summary>
        public static void UpdateVAColors()
        {
            // The set is built only once. Later calls skip straight to Load, so the categories and
            // preferences are never registered twice.
            if (mColors == null)
            {
                // The product name and major version are read on the first call only, so they must
                // be set before the first call. The set is never rebuilt, so later changes to them
                // are not seen.
                mColors = new UserPreferences(Management.VA.ProductName, Management.VA.MajorVersion, "Colors");

                // A preference declared above but not added to a category here is not part of the
                // saved set, so Load never touches it and it keeps its default.
                var window = mColors.AddCategory("Window");
                window.AddPreference(WindowBackgroundPreference);
                window.AddPreference(SelectedMaterialColorPreference);
                window.AddPreference(HighlightedColorPreference);
                window.AddPreference(AdornerColorPreference);
                // Categories are created in the same order as the regions above, one per region.
                var axes = mColors.AddCategory("Axes");
                axes.AddPreference(AxisXColorPreference);
                axes.AddPreference(AxisYColorPreference);
                axes.AddPreference(AxisZColorPreference);
                axes.AddPreference(GlobalXColorPreference);
                axes.AddPreference(GlobalYColorPreference);
                axes.AddPreference(GlobalZColorPreference);
                // The order of preferences inside a category follows the field order above.
                var model = mColors.AddCategory("Model");
                model.AddPreference(NodeColorPreference);
                model.AddPreference(NodeSupportColorPreference);
                model.AddPreference(ScissorColorPreference);
                model.AddPreference(MemberColorPreference);
                model.AddPreference(MemberEndColorPreference);
                model.AddPreference(MemberReleaseColorPreference);
                model.AddPreference(MemberConnectCrossingsColorPreference);
                model.AddPreference(RigidLinkColorPreference);
                model.AddPreference(BraceColorPreference);
                model.AddPreference(CableColorPreference);
                model.AddPreference(PlateColorPreference);
                model.AddPreference(PlateReleaseColorPreference);
                model.AddPreference(MeshedPlateColorPreference);
                model.AddPreference(MeshedSupportColorPreference);
                model.AddPreference(AreaColorPreference);
                model.AddPreference(AreaHighlightColorPreference);
                model.AddPreference(AreaHighlightBorderColorPreference);
                model.AddPreference(AreaSpanColorPreference);
                model.AddPreference(AreaHoleColorPreference);
                model.AddPreference(AreaCorridorColorPreference);
                model.AddPreference(AreaCombinedColorPreference);
                model.AddPreference(AreaMeshColorPreference);
                model.AddPreference(AreaSideColorPreference);
                model.AddPreference(AreaSideAxisColorPreference);
                model.AddPreference(VertexColorPreference);
                model.AddPreference(SpringColorPreference);
                model.AddPreference(FoundationColorPreference);
                // Load preferences, including the moving-load ones, all go in one category.
                var loads = mColors.AddCategory("Loads");
                loads.AddPreference(NodalLoadColorPreference);
                loads.AddPreference(MemberLoadColorPreference);
                loads.AddPreference(PlateLoadColorPreference);
                loads.AddPreference(AreaLoadColorPreference);
                loads.AddPreference(AreaSideLoadColorPreference);
                loads.AddPreference(GeneratedLoadColorPreference);
                loads.AddPreference(LoadHighlightColorPreference);
                loads.AddPreference(LoadSelectionColorPreference);
                loads.AddPreference(MovingLoadColorPreference);
                loads.AddPreference(MovingLoadHighlightColorPreference);
                loads.AddPreference(MovingLoadSelectionColorPreference);
                // Results category: reactions, member diagrams, area-side results and spring
                // tension and compression.
                var results = mColors.AddCategory("Results");
                results.AddPreference(NodalReactionColorPreference);
                results.AddPreference(ResultMemberFillColorPreference);
                results.AddPreference(ResultMemberStripeColorPreference);
                results.AddPreference(ResultAreaSideColorPreference);
                results.AddPreference(SpringTensionColorPreference);
                results.AddPreference(SpringCompressionColorPreference);
                // Design category, with its single connection colour.
                var design = mColors.AddCategory("Design");
                design.AddPreference(ConnectionColorPreference);
            }
            // Load runs on every call, the first included, so calling again picks up values saved
            // since the last call.
            mColors.Load();
        }
    }
}
