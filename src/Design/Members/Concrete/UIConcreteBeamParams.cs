/*
 * Property-grid model for concrete beam design parameters, extending the shared concrete base with
 * beam spacing, support widths, shear-at-d flags, reinforcement summaries and covers. Editable
 * properties follow the base pattern: clear the template, and when the value differs from the
 * original, rebuild the template from the original and write the new value into it. Bars and
 * stirrups are replaced only through SetReinforcement, while the grid shows read-only text built
 * from the original reinforcement. Overrides hide the axial and deflection groups and move the
 * metric-bar flag under Beam Details.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Core.Units;
using IXRARIX.Design.Members;
using IXRARIX.Design.Results;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Linq;

namespace IXRARIX.Design.Members.Concrete
{
    [DisplayName("Concrete Beam Design")]
    public class UIConcreteBeamParams : UIBaseConcreteParams
    {
        public UIConcreteBeamParams(ConcreteParametersBuilder parameters, IEnumerable<double> LLReductions)
            : base(parameters, LLReductions) { }

        /// <summary>
        /// Both overloads rebuild the template from the original before assigning, so a later call
        /// to either one discards what an earlier call placed in the template.
        /// </summary>
        public void SetReinforcement(BeamReinforcement longitReinf)
        {
            UpdateTemplate();
            mTemplate.BeamReinforcement = longitReinf;
        }

        public void SetReinforcement(ShearReinforcement shearReinf)
        {
            UpdateTemplate();
            mTemplate.BeamShear = shearReinf;
        }

        [Description("The distance between the centerlines (i.e. spacing) of T-Beams or Spandrels.")]
        [Category("Beam Details")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName("Beam Spacing")]
        public double BeamSpacing
        {
            get => mOriginal.BeamSpacing;
            // Doubles are compared with DoubleUtility.Equals; when it reports no change, the
            // template is left cleared.
            set { mTemplate = null; if (!DoubleUtility.Equals(mOriginal.BeamSpacing, value)) { UpdateTemplate(); mTemplate.BeamSpacing = value; } }
        }

        [DisplayName("Start Column Width")]
        [Description("Width of supporting columns at start of beam.  \r\nThe width is used for determining where critical shear \r\nand moment sections are at the ends of the beam.")]
        [Category("Beam Details")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        public double StartFramingWidth
        {
            get => mOriginal.FramingSizeAtStart;
            // The start column width is stored as the builder's FramingSizeAtStart; the end width
            // below maps to FramingSizeAtEnd the same way.
            set { mTemplate = null; if (!DoubleUtility.Equals(mOriginal.FramingSizeAtStart, value)) { UpdateTemplate(); mTemplate.FramingSizeAtStart = value; } }
        }

        [DisplayName("End Column Width")]
        [Description("Width of supporting columns at end of beam.  \r\nThe width is used for determining where critical shear \r\nand moment sections are at the ends of the beam.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Category("Beam Details")]
        public double EndFramingWidth
        {
            get => mOriginal.FramingSizeAtEnd;
            set { mTemplate = null; if (!DoubleUtility.Equals(mOriginal.FramingSizeAtEnd, value)) { UpdateTemplate(); mTemplate.FramingSizeAtEnd = value; } }
        }

        [Description("Calculate the critical shear \"@ d\" from the face of the supporting member?\r\nIf Yes, the shear value calculated \"@ d from the face\" of the support is used\r\nfor the shear and torsion checks when the check location is between the face of \r\nthe support and d.")]
        [Category("Beam Details")]
        [DisplayName("Shear @ d from start?")]
        [BooleanText("Yes", "No")]
        public bool ShearAtDFromStart
        {
            get => mOriginal.CalcStartShearAtD;
            // Each end has its own flag, so shear at d can be taken at one support and not the
            // other.
            set { mTemplate = null; if (mOriginal.CalcStartShearAtD != value) { UpdateTemplate(); mTemplate.CalcStartShearAtD = value; } }
        }

        [DisplayName("Shear @ d from end?")]
        [Description("Calculate the critical shear \"@ d\" from the face of the supporting member?\r\nIf Yes, the shear value calculated \"@ d from the face\" of the support is used\r\nfor the shear and torsion checks when the check location is between the face of \r\nthe support and d.")]
        [BooleanText("Yes", "No")]
        [Category("Beam Details")]
        public bool ShearAtDFromEnd
        {
            get => mOriginal.CalcEndShearAtD;
            set { mTemplate = null; if (mOriginal.CalcEndShearAtD != value) { UpdateTemplate(); mTemplate.CalcEndShearAtD = value; } }
        }

        /// <summary>
        /// Returns a fixed label rather than data and has no setter; the transverse entry below
        /// works the same way.
        /// </summary>
        [DialogControl]
        [DisplayName("Define")]
        [Category("Reinforcement")]
        public string LongitudinalReinforcing => "Longitudinal Bars...";

        /// <summary>
        /// Top and bottom summaries come from the same Text method, with false for the top property
        /// and true for the bottom one.
        /// </summary>
        [Description("TL = Top Left\r\nTC = Top Continuous\r\nTR = Top Right")] 
        [Category("Reinforcement")]
        [DisplayName("  Top Bars")]
        public string TopReinfDetails => mOriginal.BeamReinforcement.Text(false);

        [Description("BC = Bottom Continuous\r\nB = Bottom Center")]
        [Category("Reinforcement")]
        [DisplayName("  Bottom Bars")]
        public string BottomReinfDetails => mOriginal.BeamReinforcement.Text(true);

        /// <summary>
        /// Side bars are read from their own bar set with Fy left out of the text, since Fy has its
        /// own row.
        /// </summary>
        [DisplayName("  Side Bars")]
        [Category("Reinforcement")]
        public string SideReinfDetails => mOriginal.BeamReinforcement.BarSet(BeamBarLocation.Side).Text(showFy: false);

        [Units(ETUnit.STRESS_UNIT)]
        [Category("Reinforcement")]
        [DisplayName("  Fy")]
        public double LongitudinalFy => mOriginal.BeamReinforcement.Fy;

        [DisplayName("Define")]
        [Category("Reinforcement")]
        [DialogControl]
        public string TransverseReinforcing => "Transverse Bars...";

        [Category("Reinforcement")]
        [DisplayName("  Stirrup Info")]
        public string StirrupDetails => mOriginal.BeamShear.SizeDisplay;

        [Description("L = Left, C = Center, R = Right")]
        [DisplayName("  Stirrup Spacing")]
        [Category("Reinforcement")]
        public string StirrupSpacingDetails => mOriginal.BeamShear.SpacingDisplay;

        [Description("Clear distance between the top of the beam and the stirrups.")]
        [DisplayName("Top Cover")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Category("Reinforcement")]
        public double TopCover
        {
            get => mOriginal.BeamCover.Top;
            set
            {
                mTemplate = null;
                // The check reads the original through the TopCover getter, and the new cover is
                // derived from the original cover with WithTop, not from any earlier template
                // edit.
                if (!DoubleUtility.Equals(TopCover, value))
                {
                    UpdateTemplate();
                    mTemplate.BeamCover = mOriginal.BeamCover.WithTop(value);
                }
            }
        }

        [Description("Clear distance between the bottom of the beam and the stirrups.")]
        [DisplayName("Bottom Cover")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Category("Reinforcement")]
        public double BottomCover
        {
            get => mOriginal.BeamCover.Bottom;
            set
            {
                mTemplate = null;
                // Like TopCover, this starts from the original cover, so changing bottom after top
                // in one session keeps only the bottom change in the template.
                if (!DoubleUtility.Equals(BottomCover, value))
                {
                    UpdateTemplate();
                    mTemplate.BeamCover = mOriginal.BeamCover.WithBottom(value);
                }
            }
        }

        [Description("Clear distance between the sides of the beam and the stirrups.")]
        [DisplayName("Side Cover")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Category("Reinforcement")]
        public double SideCover
        {
            get => mOriginal.BeamCover.Side;
            set
            {
                mTemplate = null;
                // Same pattern as the other covers, using WithSide on the original cover.
                if (!DoubleUtility.Equals(SideCover, value))
                {
                    UpdateTemplate();
                    mTemplate.BeamCover = mOriginal.BeamCover.WithSide(value);
                }
            }
        }

        public override bool Visible(string propertyName, string categoryName)
        {
            // Beams hide the Axial group, which in the column editor holds slenderness, Parme beta
            // and magnifier settings.
            if (categoryName == "Axial") return false;

            if (categoryName == "Deflections - Strong (dy)") return false;
            if (categoryName == "Deflections - Weak (dz)") return false;

            return base.Visible(propertyName, categoryName);
        }

        public override string Category(string propertyName)
        {
            string cat = base.Category(propertyName);

            // The metric-bar flag declares category "UseMetricBars", which this override renames
            // so the flag appears with the beam details.
            if (cat == "UseMetricBars")
            {
                return "Beam Details";
            }

            return cat;
        }
    }
}
