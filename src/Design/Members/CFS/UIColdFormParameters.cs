/*
 * Exposes a set of cold-formed steel design parameters as editable properties, with display
 * attributes, unit ranges, drop-down maps, visibility rules and category layout. Every getter
 * reads the committed mOriginal Builder. Every setter first clears mTemplate; only when the new
 * value differs from what the getter reports does it rebuild mTemplate from mOriginal through
 * UpdateTemplate and write the one changed field into it. A pending edit therefore holds at most
 * one change relative to mOriginal, and setting a property back to its current value leaves
 * mTemplate null. The overrides near the end answer questions by property or category name, so
 * their string literals must match the property and category names exactly.
 */
using System;
using System.Linq;
using IXRARIX.Core.Utility.Reflection;
using System.Collections.Generic;
using IXRARIX.Core.Units;
using System.ComponentModel;
using System.Collections.Immutable;
using IXRARIX.Core.Utility;
using static IXRARIX.Design.Members.CFS.CFSParameters;
using static IXRARIX.Data.UIObject;
namespace IXRARIX.Design.Members.CFS
{
    /// <summary>
    /// Wraps a Builder; mOriginal, mTemplate and the default behaviour of the overridden methods
    /// come from the generic base, and this class adds only static lookup tables.
    /// </summary>
    [DisplayName("CFS Design")]
    public class UIColdFormParameters : UIDesignParameters<Builder>
    {
        /// <summary>
        /// Lookup from each specification's display text, as given by ColdFormCodes.Name, to its
        /// enum value; it is built on first access and returned by EnumConverter for the
        /// Specification property.
        /// </summary>
        static readonly Lazy<IReadOnlyDictionary<string, Enum>> mSpecificationMap = MakeLazyMap(ColdFormCodes.Specifications, s => ColdFormCodes.Name(s));
        /// <summary>
        /// Lookup from each braced-flange option's nice name to its enum value, built lazily and
        /// returned by EnumConverter for BracedFlange.
        /// </summary>
        static readonly Lazy<IReadOnlyDictionary<string, Enum>> mBracedFlangeMap = MakeLazyMap(ColdFormCodes.BracedFlangeOptions, i => EnumHelpers.GetNiceName(i));
        /// <summary>
        /// These two strings must stay identical to the literals in GlobalBuckling, because its
        /// setter turns only "Elastic Theory" into ElasticBuckling = true and any other text into
        /// false.
        /// </summary>
        static readonly Lazy<IReadOnlyList<string>> mBucklingValues = new Lazy<IReadOnlyList<string>>(() => new List<string> { "Spec Equations", "Elastic Theory" });
        /// <summary>
        /// Fixed category sequence returned by GetOrderedCategories; the names must match the
        /// Category attributes and the strings tested in CategoryStartsExpanded.
        /// </summary>
        static readonly ImmutableList<string> mCategoryOrder = ImmutableList<string>.Empty
            .Add("Cold-Formed").Add("Bracing").Add("Torsional Bracing").Add("Deflections - Strong (dy)").Add("Deflections - Weak (dz)").Add("Axial").Add("Size Constraints").Add("Overrides");
        /// <summary>
        /// Starts a fresh pending edit from the committed values and replaces whatever mTemplate
        /// held; each setter calls this only after it has decided that a change is needed.
        /// </summary>
        protected override void UpdateTemplate()
        {
            mTemplate = new Builder(mOriginal);
        }
        /// <summary>
        /// Both arguments go straight to the base; no per-instance state is added here.
        /// </summary>
        public UIColdFormParameters(Builder parameters, IEnumerable<double> LLReductions) : base(parameters, LLReductions) { }

        [Description("The specification used for code checks and design.")]
        [Category("Cold-Formed")]
        [DisplayName("Specification")]
        public ColdFormCodes.Specification Specification
        {
            get { return mOriginal.Specification; }
            set
            {
                // Clearing first means that setting the current value leaves no pending edit
                // rather than keeping an older one.
                mTemplate = null;
                if (mOriginal.Specification != value)
                {
                    // The template is rebuilt from mOriginal, so a pending change made earlier to
                    // another property is dropped and only this field differs.
                    UpdateTemplate();
                    mTemplate.Specification = value;
                }
            }
        }
        [Description("Checking this box will allow higher stress values\r\ndue to strain hardening effects in cold-worked steel.")]
        [IXRARIX.Core.Utility.Reflection.BooleanText("Yes", "No")]
        [Category("Cold-Formed")]
        [DisplayName("Strength Increase?")]
        public bool StrengthIncrease
        {
            get { return mOriginal.AllowColdWorkIncrease; }
            set
            {
                mTemplate = null;
                if (mOriginal.AllowColdWorkIncrease != value)
                {
                    UpdateTemplate();
                    mTemplate.AllowColdWorkIncrease = value;
                }
            }
        }
        [DisplayName("Braced Flange")]
        [Category("Cold-Formed")]
        [Description("For members having one flange fastened to deck, sheathing, roof system, or other continually\r\n" +
"connected system, select the flange that is attached/braced by the connected system.\r\n" +
"\r\n" +
"NOTE: This parameter is used in conjunction with the \'R\' and \'K-Phi\' parameter\'s below, as well\r\n" +
"as in the calculation of the Distortional Buckling Capacity of the member.  It is independent of\r\n" +
"the member\'s lateral/strong axis bracing locations and has no effect on the member\'s unbraced length.\r\n" +
"A value of \'None\' is acceptable when the flexural or torsional unbraced length is zero for the \r\n" +
"braced flange.\r\n" +
"\r\n" +
"GEOMETRIC COORDINATE SYSTEM: The braced flange set by this parameter referrs to the shape\'s\r\n" +
"geometric coordinate system, which does not align with the member\'s local coordinate system.\r\n" +
"For additional information on this topic, plesae reference the Help file.")]
        public ColdFormCodes.BracedFlange BracedFlange
        {
            get
            {
                return mOriginal.BracedFlange;
            }
            set
            {
                mTemplate = null;
                // Compares through the getter, which reads mOriginal, so this is the same test as
                // comparing mOriginal.BracedFlange directly.
                if (BracedFlange != value)
                {
                    UpdateTemplate();
                    mTemplate.BracedFlange = value;
                }
            }
        }
        /// <summary>
        /// The attribute limits R to the range 0 to 1.0, and Visible hides this property while
        /// BracedFlange is None.
        /// </summary>
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.SPECIFIED_RANGE, 0, 1.0)]
        [DisplayName("R")]
        [Category("Cold-Formed")]
        [Description("The moment reduction factor as defined by the AISI or ASCE Specification.\r\n" +
"\r\n" +
"This value is incorporated into the flexure unity check when the shape\'s\r\n" +
"tension flange is restrained (e.g. attached to deck or sheathing), with the\r\n" +
"compression flange laterally unbraced.\r\n" +
"\r\n" +
"NOTE: The section\'s braced flange is determined by the Design Group\'s\r\n" +
"\'Braced Flange\' parameter and is independent of the member\'s lateral/strong \r\n" +
"axis bracing parameters.")]
        public double R
        {
            get
            {
                return mOriginal.R;
            }
            set
            {
                mTemplate = null;
                // Uses DoubleUtility.Equals rather than == for the floating-point comparison; a
                // value that it reports as equal creates no edit.
                if (!DoubleUtility.Equals(R, value))
                {
                    UpdateTemplate();
                    mTemplate.R = value;
                }
            }
        }
        /// <summary>
        /// Stored in the builder's Kf field; the attribute allows zero but not negative values, and
        /// Visible hides it while BracedFlange is None.
        /// </summary>
        [Description("K-Phi, the rotational stiffness provided by a restraining element (brace, panel, sheathing) \r\n" +
"to the flange/web juncture of a member (zero if the compression flange is unrestrained).\r\n" +
"\r\n" +
"While it is always conservative to ignore the rotational restraint, K-Phi, in many cases \r\n" +
"it may be beneficial to include this effect.  It is conservative to use 0 for this value.\r\n" +
"\r\n" +
"NOTE: This stiffness is incorporated in the distortional buckling calculations for the braced\r\n" +
"flange. The section\'s braced flange is determined by the Design Group\'s \'Braced Flange\' \r\n" +
"parameter and is independent of the member\'s lateral/strong axis bracing parameters.")]
        [DisplayName("Flange Conn. K-Phi")]
        [Units(ETUnit.FORCE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Category("Cold-Formed")]
        public double KPhi
        {
            get
            {
                return mOriginal.Kf;
            }
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(KPhi, value))
                {
                    UpdateTemplate();
                    mTemplate.Kf = value;
                }
            }
        }
        [Description("The method used for global buckling calculations.")]
        [Category("Cold-Formed")]
        [StringComboBox]
        [DisplayName("Global Buckling")]
        public string GlobalBuckling
        {
            get
            {
                // The stored flag maps onto the two strings in mBucklingValues: false reads as
                // "Spec Equations" and true reads as "Elastic Theory".
                if (!mOriginal.ElasticBuckling)
                {
                    return "Spec Equations";
                }
                else
                {
                    return "Elastic Theory";
                }
            }
            set
            {
                mTemplate = null;
                // An unrecognised string still differs from the current text, so it creates a
                // template, and that template stores false.
                if (GlobalBuckling != value)
                {
                    UpdateTemplate();
                    // For example, "Elastic Theory" stores true, while "Spec Equations" or any
                    // other text stores false.
                    mTemplate.ElasticBuckling = value == "Elastic Theory";
                }
            }
        }
        [DisplayName("Override Cb?")]
        [Description("Disables the automatic determination of Cb.  In situations where beams \r\n" +
"are split into multiple elements, Cb may be conservatively determined in \r\n" +
"the software.  Checking this allows you to perform your own calculation.")]
        [IXRARIX.Core.Utility.Reflection.BooleanText("Yes", "No")]
        [Category("Overrides")]
        public bool OverrideCb
        {
            get
            {
                // Either axis holding a stored coefficient counts as an override, so a builder
                // with only Cbz set still reads as overridden.
                return mOriginal.Cbz.HasValue || mOriginal.Cby.HasValue;
            }
            set
            {
                mTemplate = null;
                if (OverrideCb != value)
                {
                    UpdateTemplate();
                    // Turning the override on seeds both axes with 1.0. Turning it off clears both
                    // to null, so Cbz and Cby read back as 1.0 and Visible hides them.
                    mTemplate.Cbz = value ? 1.0 : (Double?)null;
                    mTemplate.Cby = value ? 1.0 : (Double?)null;
                }
            }
        }

        [Category("Overrides")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("Bending coefficient for bending about the strong axis.")]
        [DisplayName("Cbz")]
        public double Cbz
        {
            get
            {
                // Null means no override is stored, and the getter shows 1.0 in that case; setting
                // 1.0 while Cbz is null therefore creates no edit.
                return mOriginal.Cbz ?? 1.0;
            }
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(Cbz, value))
                {
                    UpdateTemplate();
                    // Storing a value here makes OverrideCb read true once it is committed, while
                    // Cby keeps its current value.
                    mTemplate.Cbz = value;
                }
            }
        }
        [Description("Bending coefficient for bending about the weak axis.")]
        [DisplayName("Cby")]
        [Category("Overrides")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Cby
        {
            get
            {
                // Like Cbz, a null weak-axis value reads as 1.0, which matches the seed that
                // OverrideCb uses.
                return mOriginal.Cby ?? 1.0;
            }
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(Cby, value))
                {
                    UpdateTemplate();
                    mTemplate.Cby = value;
                }
            }
        }
        [Description("Check this option to override the automatically calculated Cm values.  In \r\n" +
"cases where a member element in the model only represents one segment of the real member, \r\n" +
"it may be advisable to override Cm and enter a manually calculated value based on the \r\n" +
"results in the real member.")]
        [Category("Overrides")]
        [DisplayName("Override Cm?")]
        [IXRARIX.Core.Utility.Reflection.BooleanText("Yes", "No")]
        public bool OverrideCm
        {
            get
            {
                // As with OverrideCb, a stored value on either axis makes this read true.
                return mOriginal.Cmz.HasValue || mOriginal.Cmy.HasValue;
            }
            set
            {
                mTemplate = null;
                if (OverrideCm != value)
                {
                    UpdateTemplate();
                    // Uses the same seeding as the Cb override: 1.0 on both axes when enabled and
                    // null on both when disabled.
                    mTemplate.Cmz = value ? 1.0 : (Double?)null;
                    mTemplate.Cmy = value ? 1.0 : (Double?)null;
                }
            }
        }

        [Category("Overrides")]
        [DisplayName("Cmz")]
        [Description("Moment coefficient for the strong axis, as defined in the AISI code.")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Cmz
        {
            get
            {
                // Null falls back to 1.0, the same value that OverrideCm seeds, so turning the
                // override on does not change what is displayed.
                return mOriginal.Cmz ?? 1.0;
            }
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(Cmz, value))
                {
                    UpdateTemplate();
                    mTemplate.Cmz = value;
                }
            }
        }
        [DisplayName("Cmy")]
        [Description("Moment coefficient for the weak axis, as defined in the AISI code.")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Category("Overrides")]
        public double Cmy
        {
            get
            {
                return mOriginal.Cmy ?? 1.0;
            }
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(Cmy, value))
                {
                    UpdateTemplate();
                    mTemplate.Cmy = value;
                }
            }
        }
        [Category("Torsional Bracing")]
        [IXRARIX.Core.Utility.Reflection.BooleanText("Torsion Restrained", "Torsion Unrestrained")]
        [DisplayName("Lateral Top (+y)")]
        [Description("Do the braces at the specified locations provide torsional restraint?\r\n" +
"This is used to determine the Torsional Unbraced Length")]
        public bool TopBraceIsTorsion
        {
            // Reads the torsional restraint flag for the top lateral brace location from the
            // committed bracing data.
            get { return mOriginal.Bracing.IsTorsionalRestraint(Design.Members.Model.BraceLocation.TopLateral); }
            set
            {
                mTemplate = null;
                if (TopBraceIsTorsion != value)
                {
                    UpdateTemplate();
                    // The new bracing is derived from mOriginal.Bracing, which is what the freshly
                    // rebuilt template also started from, so only the top lateral flag changes.
                    mTemplate.Bracing = mOriginal.Bracing.WithTorsionalRestraint(Design.Members.Model.BraceLocation.TopLateral, value);
                }
            }
        }
        [Category("Torsional Bracing")]
        [Description("Do the braces at the specified locations provide torsional restraint?\r\n" +
"This is used to determine the Torsional Unbraced Length")]
        [IXRARIX.Core.Utility.Reflection.BooleanText("Torsion Restrained", "Torsion Unrestrained")]
        [DisplayName("Lateral Bottom (-y)")]
        public bool BottomBraceIsTorsion
        {
            get { return mOriginal.Bracing.IsTorsionalRestraint(Design.Members.Model.BraceLocation.BottomLateral); }
            set
            {
                mTemplate = null;
                if (BottomBraceIsTorsion != value)
                {
                    UpdateTemplate();
                    // Same pattern as the top brace, applied to the bottom lateral location only.
                    mTemplate.Bracing = mOriginal.Bracing.WithTorsionalRestraint(Design.Members.Model.BraceLocation.BottomLateral, value);
                }
            }
        }
        [DisplayName("Strong (z)")]
        [Description("Do the braces at the specified locations provide torsional restraint?\r\n" +
"This is used to determine the Torsional Unbraced Length")]
        [IXRARIX.Core.Utility.Reflection.BooleanText("Torsion Restrained", "Torsion Unrestrained")]
        [Category("Torsional Bracing")]
        public bool StrongBraceIsTorsion
        {
            get { return mOriginal.Bracing.IsTorsionalRestraint(Design.Members.Model.BraceLocation.Strong); }
            set
            {
                mTemplate = null;
                if (StrongBraceIsTorsion != value)
                {
                    UpdateTemplate();
                    // Same pattern again for the strong-axis brace location; the other locations
                    // keep their committed flags.
                    mTemplate.Bracing = mOriginal.Bracing.WithTorsionalRestraint(Design.Members.Model.BraceLocation.Strong, value);
                }
            }
        }
        #region Design Properties Implementation
        /// <summary>
        /// Supplies the display-text-to-enum lookup for an enum property by its property name;
        /// names not handled here go to the base.
        /// </summary>
        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            if (propertyName == "Specification")
            {
                return mSpecificationMap.Value;
            }
            else if (propertyName == "BracedFlange")
            {
                return mBracedFlangeMap.Value;
            }
            else
            {
                return base.EnumConverter(propertyName);
            }
        }
        /// <summary>
        /// Only GlobalBuckling has a local option list; every other name defers to the base.
        /// </summary>
        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            if (propertyName == "GlobalBuckling")
            {
                return mBucklingValues.Value;
            }
            else
            {
                return base.StringDropDownOptions(propertyName);
            }
        }
        /// <summary>
        /// Visibility follows the committed values in mOriginal, so a change still waiting in
        /// mTemplate does not show or hide anything yet.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            // R and KPhi only apply to a braced flange, so both are hidden when BracedFlange is
            // None.
            if (propertyName == "R") { return BracedFlange != ColdFormCodes.BracedFlange.None; }
            if (propertyName == "KPhi") { return BracedFlange != ColdFormCodes.BracedFlange.None; }
            // Each override coefficient is shown only while its committed value is non-null, so
            // toggling OverrideCb or OverrideCm shows or hides the pair.
            if (propertyName == "Cbz") { return mOriginal.Cbz != null; }
            if (propertyName == "Cby") { return mOriginal.Cby != null; }
            if (propertyName == "Cmz") { return mOriginal.Cmz != null; }
            if (propertyName == "Cmy") { return mOriginal.Cmy != null; }
            // GlobalBuckling is always hidden, even though it has a drop-down option list.
            if (propertyName == "GlobalBuckling") { return false; }
            return base.Visible(propertyName, categoryName);
        }

        /// <summary>
        /// The base category "Change This" is replaced by "Cold-Formed"; every other base category
        /// passes through unchanged.
        /// </summary>
        public override string Category(string propertyName)
        {
            string baseCategory = base.Category(propertyName);
            if (baseCategory == "Change This")
            {
                return "Cold-Formed";
            }
            else
            {
                return baseCategory;
            }
        }

        public override bool CategoryStartsExpanded(string categoryName)
        {
            // For example, "Bracing" contains "Bracing" but not "Torsional", so it starts
            // expanded, while "Torsional Bracing" starts collapsed. Both tests are case-sensitive.
            if (categoryName.Contains("Bracing"))
            {
                return !categoryName.Contains("Torsional");
            }
            else
            {
                // The remaining names from mCategoryOrder are decided explicitly here; any other
                // category uses the base default.
                switch (categoryName)
                {
                    case "Cold-Formed":
                    case "Deflections - Strong (dy)":
                    case "Deflections - Weak (dz)":
                    case "Size Constraints":
                        return true;
                    case "Axial":
                    case "Overrides":
                        return false;
                    default: return base.CategoryStartsExpanded(categoryName);
                }
            }
        }

        public override ImmutableList<string> GetOrderedCategories()
        {
            // Returns the shared static list; because it is an ImmutableList, callers cannot
            // change the order it holds.
            return mCategoryOrder;
        }
        #endregion
    }
}
