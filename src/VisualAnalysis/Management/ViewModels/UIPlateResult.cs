/*
 * Wraps plate analysis results as a view model whose read-only properties expose ResultRange
 * values for display. Each constructor builds the same set of summaries: local stresses, global
 * stresses, principal stresses, local forces, global forces and bearing. It can build them from
 * one PlateResult, from many PlateResults, or by combining existing UIPlateResult objects into an
 * envelope. Attributes on each property give the category, display name, description and unit. The
 * Category and Visible overrides let a category override and a result-case-summary flag change how
 * rows are grouped and which rows are shown after construction.
 */
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.VisualAnalysis.Data.Results;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace IXRARIX.VisualAnalysis.Management.ViewModels
{

    [DisplayName("Plate Result")]
    public class UIPlateResult : UIVAResult
    {

        /// <summary>
        /// Builds the summaries from a single plate result. The name comes from the result's model
        /// object, no category override is set, and summary mode is off.
        /// </summary>
        public UIPlateResult(PlateResult result)
        {

            LocalStresses = new PlateLocalStressSummary(result, PlatePlane.MidPlane);
            LocalForceSummary = new PlateLocalForceSummary(result);
            GlobalForceSummary = new PlateGlobalForceSummary(result);
            // For each stress kind, one summary is made per plane (bottom, top and mid-plane). The
            // three are then passed as a list to the summary's combining constructor, so the
            // stored value draws on all three planes.
            GlobalStresses = new PlateGlobalStressSummary(new List<PlateGlobalStressSummary>() { new PlateGlobalStressSummary(result, PlatePlane.BottomPlane), new PlateGlobalStressSummary(result, PlatePlane.TopPlane), new PlateGlobalStressSummary(result, PlatePlane.MidPlane) });
            LocalStresses = new PlateLocalStressSummary(new List<PlateLocalStressSummary>() { new PlateLocalStressSummary(result, PlatePlane.BottomPlane), new PlateLocalStressSummary(result, PlatePlane.TopPlane), new PlateLocalStressSummary(result, PlatePlane.MidPlane) });
            PrincipalStresses = new PlatePrincipalStressSummary(new List<PlatePrincipalStressSummary>() { new PlatePrincipalStressSummary(result, PlatePlane.BottomPlane), new PlatePrincipalStressSummary(result, PlatePlane.TopPlane), new PlatePrincipalStressSummary(result, PlatePlane.MidPlane) });
            // The bearing range is computed by the plate result itself, called with a null
            // argument.
            BearingSummary = result.BearingPressureRange(null);
            this.mName = result.ModelObject.Name;
            this.mCategoryOverride = null;
            this.mResultCaseSummary = false;

        }
        /// <summary>
        /// Envelopes existing view models: each summary is built from the matching summary of every
        /// input. The name keeps the plate name only when there is exactly one input. Two inputs
        /// give "envelope", and so do zero inputs, because Count() is 0 and First() is never
        /// reached.
        /// </summary>
        public UIPlateResult(IEnumerable<UIPlateResult> results)
        {
            LocalStresses = new PlateLocalStressSummary(results.Select(o => o.LocalStresses));
            LocalForceSummary = new PlateLocalForceSummary(results.Select(o => o.LocalForceSummary));
            GlobalForceSummary = new PlateGlobalForceSummary(results.Select(o => o.GlobalForceSummary));
            GlobalStresses = new PlateGlobalStressSummary(results.Select(o => o.GlobalStresses));
            PrincipalStresses = new PlatePrincipalStressSummary(results.Select(o => o.PrincipalStresses));
            // Bearing ranges are not wrapped in a summary type, so they are combined directly with
            // ResultRange.Envelope.
            BearingSummary = ResultRange.Envelope(results.Select(r => r.BearingSummary));
            this.mName = results.Count() == 1 ? results.First().PlateName : "envelope";
            this.mCategoryOverride = null;
            this.mResultCaseSummary = false;
        }

        /// <summary>
        /// Builds the summaries straight from a collection of raw plate results. Each stress
        /// summary again combines top, bottom and mid-plane summaries, each computed over the whole
        /// collection.
        /// </summary>
        public UIPlateResult(IEnumerable<PlateResult> results)
        {

            this.LocalStresses = new PlateLocalStressSummary(new List<PlateLocalStressSummary>() { new PlateLocalStressSummary(results, PlatePlane.TopPlane), new PlateLocalStressSummary(results, PlatePlane.BottomPlane), new PlateLocalStressSummary(results, PlatePlane.MidPlane) });
            this.LocalForceSummary = new PlateLocalForceSummary(results);
            this.GlobalForceSummary = new PlateGlobalForceSummary(results);
            this.GlobalStresses = new PlateGlobalStressSummary(new List<PlateGlobalStressSummary>() { new PlateGlobalStressSummary(results, PlatePlane.TopPlane), new PlateGlobalStressSummary(results, PlatePlane.BottomPlane), new PlateGlobalStressSummary(results, PlatePlane.MidPlane) });
            this.PrincipalStresses = new PlatePrincipalStressSummary(new List<PlatePrincipalStressSummary>() { new PlatePrincipalStressSummary(results, PlatePlane.TopPlane), new PlatePrincipalStressSummary(results, PlatePlane.BottomPlane), new PlatePrincipalStressSummary(results, PlatePlane.MidPlane) });
            // Each result's own bearing range is computed, and those ranges are then enveloped
            // into one.
            BearingSummary = ResultRange.Envelope(results.Select(r => r.BearingPressureRange(null)));
            this.mName = results.Count() == 1 ? results.First().ModelObject.Name : "envelope";
            this.mCategoryOverride = null; this.mResultCaseSummary = false;
        }



        #region private members

        /// <summary>
        /// The readonly fields are assigned only in the constructors, so every displayed range is
        /// fixed once the object exists.
        /// </summary>
        private readonly string mName;
        private readonly PlateLocalStressSummary LocalStresses;
        private readonly PlateGlobalStressSummary GlobalStresses;
        private readonly PlatePrincipalStressSummary PrincipalStresses;
        private readonly PlateLocalForceSummary LocalForceSummary;
        private readonly ResultRange BearingSummary;
        private readonly PlateGlobalForceSummary GlobalForceSummary;
        /// <summary>
        /// Null means categories come from the base class; a non-null value replaces every
        /// category. It is set only through OverrideAllCategories.
        /// </summary>
        private string mCategoryOverride;
        /// <summary>
        /// Every constructor sets this to false; only the IsResultCaseSummary setter changes it,
        /// and Visible reads it to hide rows.
        /// </summary>
        private bool mResultCaseSummary;

        #endregion



        #region methods

        // some results, mainly those for the scratchpad analysis will need to override all categories with a fixed value...
        public void OverrideAllCategories(string catName)
        {
            // Passing null restores the base categories, because Category only overrides when this
            // field is non-null.
            mCategoryOverride = catName;
        }
        #endregion

        #region public properties
        /// <summary>
        /// Browsable(false) keeps the flag itself out of property-grid displays, while code can
        /// still read and set it.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool IsResultCaseSummary { get => mResultCaseSummary; set => this.mResultCaseSummary = value; }


        #region selected category

        /// <summary>
        /// The value is whatever the constructor chose, so envelope objects show "envelope" here
        /// rather than a plate name.
        /// </summary>
        [System.ComponentModel.Category("Selected")]
        [Description("The data object associated with this result.")]
        [DisplayName("Plate")]
        public string PlateName { get { return mName; } }

        #endregion

        #region local stresses

        /// <summary>
        /// Each local stress property only reads the stored summary. Nothing is recomputed on get,
        /// and the values come from the combined three-plane local stress summary.
        /// </summary>
        [Category("Local Stresses"), Description("Shows the extreme plate normal stress in the local x direction."), Units(ETUnit.STRESS_UNIT, ETUnitRange.ANY_VALUE), DisplayName("Sigma x")]
        public ResultRange SigmaX { get { return LocalStresses.Sigma_x; } }

        [Units(ETUnit.STRESS_UNIT, ETUnitRange.ANY_VALUE), Category("Local Stresses"), DisplayName("Sigma y"), Description("Shows the normal plate membrane stress in the local y direction.")]
        public ResultRange SigmaY { get { return LocalStresses.Sigma_y; } }

        [Units(ETUnit.STRESS_UNIT, ETUnitRange.ANY_VALUE), Category("Local Stresses"), DisplayName("Tau xy"), Description("Shows the extreme plate shear stress in the local xy system of plates.")]
        public ResultRange TauXY { get { return LocalStresses.Tau_xy; } }

        #endregion

        #region global stresses

        /// <summary>
        /// The global stress rows, like the principal stress rows below, are hidden by Visible when
        /// result-case-summary mode is on.
        /// </summary>
        [Category("Global Stresses"), DisplayName("Sigma X"), Units(ETUnit.STRESS_UNIT, ETUnitRange.ANY_VALUE)]
        public ResultRange SigmaGX { get { return GlobalStresses.Sigma_X; } }

        [Category("Global Stresses"), DisplayName("Sigma Y"), Units(ETUnit.STRESS_UNIT, ETUnitRange.ANY_VALUE)]
        public ResultRange SigmaGY { get { return GlobalStresses.Sigma_Y; } }

        [Category("Global Stresses"), DisplayName("Sigma Z"), Units(ETUnit.STRESS_UNIT, ETUnitRange.ANY_VALUE)]
        public ResultRange SigmaGZ { get { return GlobalStresses.Sigma_Z; } }

        /// <summary>
        /// The principal stress properties sit in this region but are grouped under their own
        /// "Principal Stresses" category.
        /// </summary>
        [Category("Principal Stresses"), DisplayName("Sigma 1"), Units(ETUnit.STRESS_UNIT, ETUnitRange.ANY_VALUE)]
        public ResultRange MaxPrincipal { get { return PrincipalStresses.Sigma1; } }

        [Category("Principal Stresses"), DisplayName("Sigma 2"), Units(ETUnit.STRESS_UNIT, ETUnitRange.ANY_VALUE)]
        public ResultRange MinPrincipal { get { return PrincipalStresses.Sigma2; } }

        [Category("Principal Stresses"), DisplayName("Tau max"), Units(ETUnit.STRESS_UNIT, ETUnitRange.ANY_VALUE)]
        public ResultRange TauMax { get { return PrincipalStresses.TauMax; } }

        #endregion

        #region in-plane plate forces

        /// <summary>
        /// These local force ranges come from LocalForceSummary. Moments use the linear moment unit
        /// and shears use the linear force unit.
        /// </summary>
        [Category("Flexural Results"), DisplayName("Moment x"), Description("Shows the extreme plate moment at the local x face of plates."), Units(ETUnit.LINEAR_MOMENT_UNIT, ETUnitRange.ANY_VALUE)]
        public ResultRange MomentX { get { return LocalForceSummary.Moment_x; } }

        [Category("Flexural Results"), DisplayName("Moment y"), Description("Shows the extreme plate moment at the local y face of plates."), Units(ETUnit.LINEAR_MOMENT_UNIT, ETUnitRange.ANY_VALUE)]
        public ResultRange MomentY { get { return LocalForceSummary.Moment_y; } }

        [Category("Flexural Results"), DisplayName("Moment xy"), Description("Shows the extreme twisting moment at the face of plates."), Units(ETUnit.LINEAR_MOMENT_UNIT, ETUnitRange.ANY_VALUE)]
        public ResultRange MomentXY { get { return LocalForceSummary.Moment_xy; } }

        [Category("Flexural Results"), DisplayName("Shear x"), Description("Shows the extreme plate shear force in the local x face of plates."), Units(ETUnit.LINEAR_FORCE_UNIT, ETUnitRange.ANY_VALUE)]
        public ResultRange ShearX { get { return LocalForceSummary.Shear_x; } }

        [Category("Flexural Results"), DisplayName("Shear y"), Description("Shows the extreme plate shear force in the local y face of plates."), Units(ETUnit.LINEAR_FORCE_UNIT, ETUnitRange.ANY_VALUE)]
        public ResultRange ShearY { get { return LocalForceSummary.Shear_y; } }

        #endregion

        #region global plate forces

        /// <summary>
        /// The global force properties share the "Flexural Results" category with the local ones.
        /// Their display names differ only in letter case, for example "Moment x" versus "Moment
        /// X". Their Units attributes give only the unit, with no range argument.
        /// </summary>
        [Category("Flexural Results"), DisplayName("Moment X"), Description("Shows the extreme plate moment on the global X face of plates."), Units(ETUnit.LINEAR_MOMENT_UNIT)]
        public ResultRange GlobalMomentX { get { return GlobalForceSummary.MomentX; } }

        [Category("Flexural Results"), DisplayName("Moment Y"), Description("Shows the extreme plate moment on the global Y face of plates."), Units(ETUnit.LINEAR_MOMENT_UNIT)]
        public ResultRange GlobalMomentY { get { return GlobalForceSummary.MomentY; } }

        [Category("Flexural Results"), DisplayName("Moment Z"), Description("Shows the extreme plate moment on the global Z face of plates."), Units(ETUnit.LINEAR_MOMENT_UNIT)]
        public ResultRange GlobalMomentZ { get { return GlobalForceSummary.MomentZ; } }

        [Category("Flexural Results"), DisplayName("Moment XY"), Description("Shows the extreme twisting moment at the face of the plates, in global coordinates."), Units(ETUnit.LINEAR_MOMENT_UNIT)]
        public ResultRange GlobalMomentXY { get { return GlobalForceSummary.MomentXY; } }

        [Category("Flexural Results"), DisplayName("Shear X"), Description("Shows the extreme plate shear force on the global X face of plates."), Units(ETUnit.LINEAR_FORCE_UNIT)]
        public ResultRange GlobalShearX { get { return GlobalForceSummary.ShearX; } }

        [Category("Flexural Results"), DisplayName("Shear Y"), Description("Shows the extreme plate shear force on the global Y face of plates."), Units(ETUnit.LINEAR_FORCE_UNIT)]
        public ResultRange GlobalShearY { get { return GlobalForceSummary.ShearY; } }

        [Category("Flexural Results"), DisplayName("Shear Z"), Description("Shows the extreme plate shear force on the global Z face of plates."), Units(ETUnit.LINEAR_FORCE_UNIT)]
        public ResultRange GlobalShearZ { get { return GlobalForceSummary.ShearZ; } }

        #endregion

        /// <summary>
        /// Returns the bearing range stored at construction, either one plate's range or the
        /// envelope of several.
        /// </summary>
        [Category("Bearing Results"), DisplayName("Bearing"), Description("Shows the bearing pressure calculated from soil springs."), Units(ETUnit.PRESSURE_UNIT, ETUnitRange.ANY_VALUE)]
        public ResultRange Bearing { get { return BearingSummary; } }


        #endregion

        /// <summary>
        /// When an override is set it wins for every property name, so all rows fall into that
        /// single category.
        /// </summary>
        public override string Category(string propertyName)
        {
            if (mCategoryOverride != null) return mCategoryOverride;
            return base.Category(propertyName);
        }

        public override bool Visible(string propertyName, string categoryName)
        {

            // The listed properties are the plate name, the principal stresses and the global
            // stresses. Their visibility depends only on summary mode and never on the base class.
            switch (propertyName)
            {
                case nameof(PlateName):
                case nameof(MaxPrincipal):
                case nameof(MinPrincipal):
                case nameof(TauMax):
                case nameof(SigmaGX):
                case nameof(SigmaGY):
                case nameof(SigmaGZ):
                    // For example, with IsResultCaseSummary true, Visible("TauMax", any category)
                    // returns false; with it false, the call returns true without consulting the
                    // base.
                    return !mResultCaseSummary;
            }
            // Every other property, such as SigmaX or Bearing, uses the base class rule.
            return base.Visible(propertyName, categoryName);
        }

    }
}
