/*
 * Presents the aluminum design parameters of a member as editable properties with display names,
 * categories and enum labels. Each getter reads the committed builder mOriginal from the base
 * class. Each setter clears mTemplate and, only if the value differs from mOriginal, makes a fresh
 * copy of mOriginal with UpdateTemplate and changes that one field. The Template getter also folds
 * in edits to the material overrides. The Visible, EnumConverter, Category and ordering overrides
 * tell the base grid which rows to show, how to label enums and how to group them.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Linq;

namespace IXRARIX.Design.Members.Aluminum
{
    [DisplayName("Aluminum Design")]
    public class UIAluminumParameters : UIDesignParameters<AluminumParameters.Builder>
    {
        // Fields
        private UIAluminumMaterialOverrides mMaterialOverrides;

        /// <summary>
        /// Labels shown for each HeatAffectedZone.ZoneType; EnumConverter hands this map out for
        /// the HeatAffected property.
        /// </summary>
        static readonly Dictionary<string, Enum> mHeatAffectedMap = new Dictionary<string, Enum>
        {
            { "Not Heat-Affected", HeatAffectedZone.ZoneType.None },
            { "Heat-Affected, Full Length", HeatAffectedZone.ZoneType.FullLength },
            { "Heat-Affected, Partial Length", HeatAffectedZone.ZoneType.Fractions }
        };

        /// <summary>
        /// Built on first use from AluminumCodes.Specifications, with each entry labeled through
        /// AluminumCodes.Name, and then shared by all instances.
        /// </summary>
        static readonly Lazy<IReadOnlyDictionary<string, Enum>> mSpecificationMap = IXRARIX.Data.UIObject.MakeLazyMap(
            AluminumCodes.Specifications, s => AluminumCodes.Name(s));

        // Constructors
        public UIAluminumParameters(AluminumParameters.Builder parameters, IEnumerable<double> LLReductions)
            : base(parameters, LLReductions)
        {
            // mOriginal is read here after the base constructor has run, so the overrides wrapper
            // starts from the committed material overrides.
            MaterialOverrides = new UIAluminumMaterialOverrides(mOriginal.MaterialOverrides);
        }

        // Properties
        [System.ComponentModel.Browsable(false)]
        public override ParametersBuilder Template
        {
            get
            {
                // When the material overrides differ from the original they are added to any
                // pending edit in mTemplate, or a fresh builder is made to carry them.
                if (!MaterialOverrides.AMO.Equals(mOriginal.MaterialOverrides))
                {
                    // UpdateTemplate copies mOriginal, so a builder made here changes nothing but
                    // the material overrides.
                    if (mTemplate == null)
                        UpdateTemplate();
                    mTemplate.MaterialOverrides = MaterialOverrides.AMO;
                }
                return base.Template;
            }
        }

        [Description("The specification used for code checks and design.")]
        [Category("Aluminum")]
        [DisplayName("Specification")]
        public AluminumCodes.Specification Specification
        {
            get
            {
                return mOriginal.CodeType;
            }
            set
            {
                // Any earlier pending edit is dropped first, so the template carries at most this
                // one change, and setting the committed value leaves mTemplate null.
                mTemplate = null;
                if (Specification != value)
                {
                    // mTemplate must be rebuilt before its field is assigned, because it was just
                    // set to null.
                    UpdateTemplate();
                    mTemplate.CodeType = value;
                }
            }
        }

        [BooleanText("Yes", "No")]
        [Description("Should bridge-type ϕ and/or Ω be used?")]
        [Category("Aluminum")]
        [DisplayName("Bridge-Type Structure")]
        public bool IsBridgeTypeStructure
        {
            get
            {
                return mOriginal.IsBridgeTypeStructure;
            }
            set
            {
                mTemplate = null;
                if (IsBridgeTypeStructure != value)
                {
                    UpdateTemplate();
                    mTemplate.IsBridgeTypeStructure = value;
                }
            }
        }

        [BooleanText("Yes", "No")]
        [Description("Specify whether this member's design should use heat-affected 'w' values.\r\n" +
            "Heat-affected members are usually welded.")]
        [DisplayName("Heat Affected?")]
        [Category("Aluminum")]
        public HeatAffectedZone.ZoneType HeatAffected
        {
            get
            {
                return mOriginal.HeatAffectedZone.Type;
            }
            set
            {
                mTemplate = null;
                if (HeatAffected != value)
                {
                    UpdateTemplate();
                    // WithRegion is applied to the committed zone, so the other zone fields are
                    // taken from mOriginal.
                    mTemplate.HeatAffectedZone = mOriginal.HeatAffectedZone.WithRegion(value);
                }
            }
        }

        [Category("Aluminum")]
        [Description("The fraction of the total member length that is heat-affected, from the members's start.")]
        [DisplayName("  Start Fraction")]
        [IXRARIX.Core.Utility.Reflection.Units(IXRARIX.Core.Units.ETUnit.UNITLESS_UNIT, IXRARIX.Core.Units.ETUnitRange.SPECIFIED_RANGE, 0.0, 1.0)]
        public double StartFraction
        {
            get
            {
                return mOriginal.HeatAffectedZone.StartFraction;
            }
            set
            {
                mTemplate = null;
                // Compared with DoubleUtility.Equals rather than ==; a pending edit is made only
                // when this reports a difference.
                if (!DoubleUtility.Equals(StartFraction, value))
                {
                    UpdateTemplate();
                    // The true flag marks the start fraction; EndFraction passes false for the
                    // other end.
                    mTemplate.HeatAffectedZone = mOriginal.HeatAffectedZone.WithFraction(value, true);
                }
            }
        }

        [Category("Aluminum")]
        [Description("The fraction of the total member length that is heat-affected, from the members's end.")]
        [DisplayName("  End Fraction")]
        [IXRARIX.Core.Utility.Reflection.Units(IXRARIX.Core.Units.ETUnit.UNITLESS_UNIT, IXRARIX.Core.Units.ETUnitRange.SPECIFIED_RANGE, 0.0, 1.0)]
        public double EndFraction
        {
            get
            {
                return mOriginal.HeatAffectedZone.EndFraction;
            }
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(EndFraction, value))
                {
                    UpdateTemplate();
                    // Built from mOriginal's zone, so a start fraction still pending in mTemplate
                    // is replaced by this edit.
                    mTemplate.HeatAffectedZone = mOriginal.HeatAffectedZone.WithFraction(value, false);
                }
            }
        }

        [BooleanText("Yes", "No")]
        [Description("Disables the automatic determination of the bending coefficient (Cb).  In situations\r\n" +
            "where beams are split into multiple elements, Cb may be conservatively determined \r\n" +
            "in the software.  Checking this allows you to perform your own calculation.")]
        [Category("Overrides")]
        [DisplayName("Override Cb?")]
        public bool OverrideCb
        {
            get
            {
                return mOriginal.Cb.HasValue;
            }
            set
            {
                mTemplate = null;
                if (OverrideCb != value)
                {
                    UpdateTemplate();
                    // Turning the override on seeds Cb with 1.0, the same value the Cb getter
                    // shows when there is no override; turning it off stores null.
                    mTemplate.Cb = value ? 1.0 : default(double?);
                }
            }
        }

        [Description("The Bending Coefficient (Cb), which depends on the moment gradient along the member.")]
        [Category("Overrides")]
        [DisplayName("  Cb")]
        [IXRARIX.Core.Utility.Reflection.Units(IXRARIX.Core.Units.ETUnit.UNITLESS_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
        public double Cb
        {
            get
            {
                // With no override stored, the row reads 1.0.
                return mOriginal.Cb ?? 1.0;
            }
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(Cb, value))
                {
                    UpdateTemplate();
                    mTemplate.Cb = value;
                }
            }
        }

        public UIAluminumMaterialOverrides MaterialOverrides
        {
            get
            {
                return mMaterialOverrides;
            }
            private set
            {
                mMaterialOverrides = value;
            }
        }

        // Methods

        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            switch (propertyName)
            {
                case "Specification":
                    // Reading Value builds the shared map on the first request.
                    return mSpecificationMap.Value;
                case "HeatAffected":
                    return mHeatAffectedMap;
            }
            // Property names not handled here go to the base class.
            return base.EnumConverter(propertyName);
        }

        public override bool Visible(string propertyName, string categoryName)
        {
            switch (propertyName)
            {
                case "Cb":
                    // Visibility follows the committed mOriginal, not a pending template, so
                    // turning OverrideCb on does not by itself show the Cb row.
                    return mOriginal.Cb.HasValue;
                case "StartFraction":
                    // StartFraction and EndFraction are shown only when the committed zone type is
                    // Fractions; for None or FullLength both stay hidden.
                    return HeatAffected == HeatAffectedZone.ZoneType.Fractions;
                case "EndFraction":
                    return HeatAffected == HeatAffectedZone.ZoneType.Fractions;
                default:
                    return base.Visible(propertyName, categoryName);
            }
        }

        public override string Category(string propertyName)
        {
            // Only the base category "Change This" is renamed to "Aluminum"; every other category
            // comes back unchanged from a second base call.
            switch (base.Category(propertyName))
            {
                case "Change This":
                    return "Aluminum";
                default:
                    return base.Category(propertyName);
            }
        }

        public override bool CategoryStartsExpanded(string categoryName)
        {
            switch (categoryName)
            {
                case "Overrides":
                    // The Overrides category opens collapsed; all others keep the base behavior.
                    return false;
                default:
                    return base.CategoryStartsExpanded(categoryName);
            }
        }

        protected override void UpdateTemplate()
        {
            // Each call copies mOriginal afresh and discards whatever mTemplate held.
            mTemplate = new AluminumParameters.Builder(mOriginal);
        }

        public override void ClearTemplate(ParametersBuilder original)
        {
            // Runs before resetting the overrides, so the reset reads mOriginal as the base call
            // leaves it.
            base.ClearTemplate(original);
            // Resets the material overrides wrapper to match mOriginal, so the Template getter
            // finds no override difference left over from before.
            MaterialOverrides.ResetTemplate(mOriginal.MaterialOverrides);
        }

        /// <summary>
        /// Display order of the seven categories, from "Aluminum" first to "Overrides" last.
        /// </summary>
        static readonly ImmutableList<string> mCategoryOrder = ImmutableList<string>.Empty
            .Add("Aluminum")
            .Add("Bracing")
            .Add("Deflections - Strong (dy)")
            .Add("Deflections - Weak (dz)")
            .Add("Size Constraints")
            .Add("Axial")
            .Add("Overrides");

        public override ImmutableList<string> GetOrderedCategories()
        {
            // Returns the same shared immutable list on every call.
            return mCategoryOrder;
        }
    }
}
