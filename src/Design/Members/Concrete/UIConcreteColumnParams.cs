/*
 * Property-grid model for concrete column design parameters on top of the shared concrete base. It
 * shows the original column reinforcement as read-only text and replaces it through
 * SetReinforcement. Cover, splice type, slenderness, Parme beta and moment magnifiers use the base
 * template pattern. Overrides hide the deflection groups, move the metric-bar flag under Column
 * Reinforcement and supply display names for splice types.
 */
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Design.Members;
using IXRARIX.Design.Results;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace IXRARIX.Design.Members.Concrete
{
    [DisplayName("Concrete Column Design")]
    public class UIConcreteColumnParams : UIBaseConcreteParams
    {
        public UIConcreteColumnParams(ConcreteParametersBuilder parameters, IEnumerable<double> LLReductions)
            : base(parameters, LLReductions) { }

        /// <summary>
        /// Rebuilds the template from the original before assigning, so any other edits pending in
        /// the template are discarded.
        /// </summary>
        public void SetReinforcement(IColumnReinforcement reinforcement)
        {
            UpdateTemplate();
            mTemplate.ColumnReinforcement = reinforcement;
        }

        [Category("Column Reinforcement")]
        [DialogControl]
        [DisplayName("Define")]
        public string Reinforcement => "Reinforcement...";

        /// <summary>
        /// The label depends only on IsRectanglePattern: true gives the rectangular text, anything
        /// else "Round".
        /// </summary>
        [Category("Column Reinforcement")]
        [DisplayName("  Pattern")]
        public string ReinfPattern => mOriginal.ColumnReinforcement.IsRectanglePattern() ? "Rectangluar" : "Round";

        [DisplayName("  Longit. Bars")]
        [Category("Column Reinforcement")]
        public string LongitBarDetails => mOriginal.ColumnReinforcement.LongitudinalBarDetails();

        [DisplayName("  Confinement")]
        [Category("Column Reinforcement")]
        public string ConfinBarDetails => mOriginal.ColumnReinforcement.ConfinementBarDetails();

        [Description("Clear distance between the face of the column and the confining steel.")]
        [DisplayName("Cover")]
        [Category("Column Reinforcement")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double ColumnCover
        {
            get => mOriginal.ColumnCover;
            set
            {
                mTemplate = null;
                // Cover is a single value for all faces, compared with DoubleUtility.Equals before
                // the template is rebuilt.
                if (!DoubleUtility.Equals(mOriginal.ColumnCover, value))
                {
                    UpdateTemplate();
                    mTemplate.ColumnCover = value;
                }
            }
        }

        [Description("Splice method used for main longitudinal reinforcement.\r\nDetailed bars will be checked to see if they fit in the column \r\nbased on the splice type selected.")]
        [DisplayName("Splice Type")]
        [Category("Column Reinforcement")]
        public SpliceType SpliceType
        {
            get => mOriginal.SpliceType;
            // Compared through the getter, which reads the original, so repeating the current
            // splice type leaves the template cleared.
            set { mTemplate = null; if (SpliceType != value) { UpdateTemplate(); mTemplate.SpliceType = value; } }
        }

        [BooleanText("Yes", "No")]
        [Category("Axial")]
        [DisplayName("Allow Slender?")]
        [Description("Allow column sections to exceed a KL/r < 100 limit?")]
        public bool AllowSlender
        {
            get => mOriginal.AllowSlender;
            // Compared against the original flag; only a real change rebuilds the template.
            set { mTemplate = null; if (AllowSlender != value) { UpdateTemplate(); mTemplate.AllowSlender = value; } }
        }

        /// <summary>
        /// ParmeContourUnity turns a beta into the exponent log10(0.5)/log10(beta), so 0.65 gives
        /// about 1.61; the Units range only requires a positive value.
        /// </summary>
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("Enter the Parme interaction equation beta coefficient. Used to analyze biaxial bending of concrete columns.")]
        [DisplayName("Parme Beta")]
        [Category("Axial")]
        public double ParmeBeta
        {
            get => mOriginal.ParmeBeta;
            set { mTemplate = null; if (!DoubleUtility.Equals(ParmeBeta, value)) { UpdateTemplate(); mTemplate.ParmeBeta = value; } }
        }

        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("The combined delta-ns and delta-s moment magnifier used for the case where sidesway is allowed (unbraced frame). \r\nIn the case of braced frames, this factor is only delta-ns.")]
        [DisplayName("Moment Magnifier, z")]
        [Category("Axial")]
        public double MagnifierZ
        {
            get => mOriginal.MagnifierZ;
            // The z and y magnifiers share one description but are stored and compared separately
            // per axis.
            set { mTemplate = null; if (!DoubleUtility.Equals(MagnifierZ, value)) { UpdateTemplate(); mTemplate.MagnifierZ = value; } }
        }

        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("The combined delta-ns and delta-s moment magnifier used for the case where sidesway is allowed (unbraced frame). \r\nIn the case of braced frames, this factor is only delta-ns.")]
        [DisplayName("Moment Magnifier, y")]
        [Category("Axial")]
        public double MagnifierY
        {
            get => mOriginal.MagnifierY;
            set { mTemplate = null; if (!DoubleUtility.Equals(MagnifierY, value)) { UpdateTemplate(); mTemplate.MagnifierY = value; } }
        }

        public override bool Visible(string propertyName, string categoryName)
        {
            // Columns keep the Axial group visible, unlike beams; only the two deflection groups
            // are hidden here.
            if (categoryName == "Deflections - Strong (dy)") return false;
            if (categoryName == "Deflections - Weak (dz)") return false;

            return base.Visible(propertyName, categoryName);
        }

        public override string Category(string propertyName)
        {
            string cat = base.Category(propertyName);

            // The metric-bar flag's "UseMetricBars" category is renamed so the flag sits with the
            // other column reinforcement rows.
            if (cat == "UseMetricBars")
            {
                return "Column Reinforcement";
            }

            return cat;
        }

        /// <summary>
        /// Built on first use from ConcreteEnums.SpliceTypes, keyed by each type's display name.
        /// </summary>
        private static Lazy<IReadOnlyDictionary<string, Enum>> mSpliceTypeDictionary = MakeLazyMap(ConcreteEnums.SpliceTypes, st => ConcreteEnums.Name(st));

        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            // Only SpliceType is handled here; other names, including CodeType, fall through to
            // the base converter.
            if (propertyName == "SpliceType")
            {
                return mSpliceTypeDictionary.Value;
            }

            return base.EnumConverter(propertyName);
        }
    }
}
