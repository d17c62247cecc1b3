/*
 * Adapts one DeflectionLimit for a property grid, for either the strong or the weak bending
 * direction of a member. ResetTemplate stores a baseline limit in mLimit and copies it into
 * Template. The Type and per-case properties read from mLimit, and their setters write a new value
 * into Template, which HasChange compares with mLimit. The UIObject overrides put every property
 * in one direction-specific category, offer the type names as a drop-down, hide the four limit
 * values when there is no baseline limit, and switch their units between unitless ratios and small
 * lengths.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Data.Load;

namespace IXRARIX.Design.Members
{
    public class UIDeflectionLimit : UIObject
    {
        /// <summary>
        /// Edited result that callers read. It is null when the user picks "None", or when a value
        /// is edited while mLimit is null.
        /// </summary>
        DeflectionLimit mTemplate;
        /// <summary>
        /// Baseline limit that every getter reads and every setter builds from. Only ResetTemplate
        /// changes it.
        /// </summary>
        DeflectionLimit mLimit;
        readonly bool mWeakDirection;

        [Browsable(false)]
        public DeflectionLimit Template
        {
            get
            {
                return mTemplate;
            }
            private set
            {
                mTemplate = value;
            }
        }

        static readonly UnitsAttribute RatioUnits = new UnitsAttribute(IXRARIX.Core.Units.ETUnit.UNITLESS_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE);
        static readonly UnitsAttribute TotalUnits = new UnitsAttribute(IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE);
        /// <summary>
        /// Drop-down entries: "None" first, followed by the display name of each type in
        /// DeflectionTypes.Types.
        /// </summary>
        static readonly List<string> mTypeNames = MoreLinq.cons("None", DeflectionTypes.Types.Select(t => DeflectionTypes.Name(t))).ToList();

        public UIDeflectionLimit(DeflectionLimit limit, bool weakDirection)
        {
            mWeakDirection = weakDirection;
            ResetTemplate(limit);
        }

        public void ResetTemplate(DeflectionLimit limit)
        {
            mLimit = limit;
            Template = mLimit;
        }

        [Browsable(false)]
        public bool HasChange
        {
            get
            {
                // Uses the != operator of DeflectionLimit, so any setter call that assigns
                // Template counts as a change until ResetTemplate sets a new baseline.
                return mLimit != Template;
            }
        }

        [Description("Specifies the type of limit for normal beam deflections. Use Total if you wish\r\nto include the displacements of the nodes at each end of the element.  You may \r\nuse the Deflection limit if VisualAnalysis does not correctly calculate the \r\nmember's span length. (span ratio limit e.g., 360 for L/360)")]
        [StringComboBox]
        public string Type
        {
            get
            {
                // Shows "None" both when there is no baseline limit and when the type has no
                // display name.
                return (mLimit == null ? null : DeflectionTypes.Name(mLimit.Type)) ?? "None";
            }
            set
            {
                // "None" removes the limit entirely. Any other entry is parsed back into a
                // DeflectionType, so it must match a name in mTypeNames.
                if (value == "None")
                    Template = null;
                else
                {
                    var type = DeflectionTypes.ParseDeflectionType(value);
                    Template = ChangeType(type);
                }
            }
        }

        [DisplayName("  L only")]
        [Description("Specifies a limit for deflection.  The 'L only' indicates that\r\nthe limit is applied to any live load serviceablility load case.")]
        [Units(IXRARIX.Core.Units.ETUnit.UNITLESS_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
        public double Live
        {
            get
            {
                return RawLimit(DeflectionCaseType.LiveOnly);
            }
            set
            {
                UpdateLimit(DeflectionCaseType.LiveOnly, value);
            }
        }

        [DisplayName("  W or S only")]
        [Description("Specifies a limit for deflection.  The 'W or S only' indicates that\r\nthe limit is applied to any serviceablility load case that contains only wind or only snow loads.")]
        [Units(IXRARIX.Core.Units.ETUnit.UNITLESS_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
        public double WindOrSnow
        {
            get
            {
                return RawLimit(DeflectionCaseType.WindOrSnow);
            }
            set
            {
                UpdateLimit(DeflectionCaseType.WindOrSnow, value);
            }
        }

        [DisplayName("  D + L")]
        [Description("Specifies a limit for deflection.  The 'D + L' indicates that\r\nthe limit is applied to any serviceablility load combination that combines dead and live loads only.")]
        [Units(IXRARIX.Core.Units.ETUnit.UNITLESS_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
        public double DeadPlusLive
        {
            get
            {
                return RawLimit(DeflectionCaseType.DeadPlusLive);
            }
            set
            {
                UpdateLimit(DeflectionCaseType.DeadPlusLive, value);
            }
        }

        [DisplayName("  Other")]
        [Description("Specifies a limit for deflection.  The 'Other' indicates that\r\nthe limit is applied to any serviceablility load case or combination not covered by the\r\n'L only', 'W or S', or the 'D + L' cases.")]
        [Units(IXRARIX.Core.Units.ETUnit.UNITLESS_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
        public double Other
        {
            get
            {
                return RawLimit(DeflectionCaseType.Other);
            }
            set
            {
                UpdateLimit(DeflectionCaseType.Other, value);
            }
        }

        public override string Category(string propertyName)
        {
            // Every property of this object shares one category, which is chosen only by the
            // direction passed to the constructor.
            return mWeakDirection ? "Deflections - Weak (dz)" : "Deflections - Strong (dy)";
        }

        public override string DisplayName(string propertyName)
        {
            return IsTypeProperty(propertyName) ? "Limit Type" : base.DisplayName(propertyName);
        }

        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            return IsTypeProperty(propertyName) ? mTypeNames : base.StringDropDownOptions(propertyName);
        }

        public override bool Visible(string propertyName, string categoryName)
        {
            // Every property other than Type is treated as a limit value, so all of them are
            // hidden while the baseline limit is null.
            return IsLimitProperty(propertyName) ? mLimit != null : base.Visible(propertyName, categoryName);
        }

        public override UnitsAttribute UnitsAttribute(string propertyName)
        {
            // This override decides the units of the four limit values, whatever their Units
            // attributes say.
            return IsLimitProperty(propertyName) ? GetLimitUnits() : base.UnitsAttribute(propertyName);
        }

        DeflectionLimit ChangeType(DeflectionType type)
        {
            // Switching between two ratio types, or between two total types, keeps the current
            // case values and changes only the type. Switching between a ratio type and a total
            // type starts from the preferred default for the new kind.
            return ChangingTypeLimit(DeflectionTypes.IsRatioLimit(type))
                .WithType(type);
        }

        DeflectionLimit ChangingTypeLimit(bool isRatio)
        {
            // Reuses mLimit only when it exists and is of the same ratio-or-total kind. Otherwise
            // it falls back to the default.
            return mLimit != null && mLimit.IsRatioLimit == isRatio
                ? mLimit
                : DefaultLimit(isRatio);
        }

        DeflectionLimit DefaultLimit(bool isRatio)
        {
            return DeflectionLimit.PreferedLimit(isRatio);
        }

        double RawLimit(DeflectionCaseType caseType)
        {
            // A missing limit reads as 0 in all four case fields.
            return mLimit?.RawLimit(caseType) ?? 0;
        }

        void UpdateLimit(DeflectionCaseType caseType, double value)
        {
            // Builds from mLimit rather than from the current Template, so with no baseline limit
            // the edit leaves Template null.
            Template = mLimit?.WithLimit(caseType, value);
        }

        static bool IsLimitProperty(string propertyName)
        {
            return !IsTypeProperty(propertyName);
        }

        static bool IsTypeProperty(string propertyName)
        {
            return propertyName == nameof(Type);
        }

        UnitsAttribute GetLimitUnits()
        {
            // Ratio limits (such as 360 for L/360) are unitless. Total limits, and the case with
            // no limit at all, use small length units.
            return (mLimit?.IsRatioLimit ?? false) ? RatioUnits : TotalUnits;
        }
    }
}
