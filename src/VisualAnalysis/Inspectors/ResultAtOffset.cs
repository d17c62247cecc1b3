/*
 * Shows the force and displacement at a chosen offset along the selected member result of the
 * visible result case. Changing Offset, ForceType or DisplacementType recomputes both read-only
 * strings through Update and reports "Force" and "Displacement" through the callback. The three
 * inputs are static fields, so all instances share them, and a new instance starts from the last
 * values set on any instance. Mode shape and influence line cases are excluded, and the properties
 * are hidden whenever no result is found.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.FEA;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Management;

namespace IXRARIX.VisualAnalysis.Inspectors
{
    public class ResultAtOffset : UIObject
    {
        public ResultAtOffset(Action<string> notify)
        {
            mNotify = notify;
            // Computes the strings right away from the shared static inputs, so the first display
            // already has values.
            Update();
        }
        
        [Description("The offset along the member length of the specified result type.")]
        [DisplayName("Offset")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        public double Offset
        {
            get => mOffset;
            set
            {
                // A tolerance compare skips recomputing when the new offset is effectively the
                // same.
                if (!DoubleUtility.Equals(Offset, value))
                {
                    mOffset = value;
                    Update();
                }
            }
        }

        [Description("The type of member force to display.")]
        [DisplayName("Force Type")]
        public MemberForce ForceType
        {
            get => mForceType;
            set
            {
                if (ForceType != value)
                {
                    mForceType = value;
                    Update();
                }
            }
        }

        [Description("Force at the specified offset.")]
        [ReadOnly(true)]
        public string Force
        {
            get;
            private set;
        }

        [DisplayName("Displacement Type")]
        [Description("The type of member displacement to display.")]
        public MemberDisplacement DisplacementType
        {
            get => mDisplacementType;
            set
            {
                if (DisplacementType != value)
                {
                    mDisplacementType = value;
                    Update();
                }
            }
        }

        [Description("Displacement at the specified offset.")]
        [ReadOnly(true)]
        public string Displacement
        {
            get;
            private set;
        }

        private void Update()
        {
            var result = Result();
            // With no visible case or no selected member result, both strings are cleared.
            if (result == null)
            {
                Force = Displacement = null;
            }
            else if (Offset <= result.Length)
            {
                double force = result.ValueAtOffset(ForceType, Offset);
                // The force unit depends on the chosen force type, while displacement always uses
                // the small length unit.
                ETUnit unit = mForceType.Unit();
                Force = Unit.ShowWithUnit(force, unit);

                double disp = result.ValueAtOffset(DisplacementType, Offset);
                Displacement = Unit.ShowWithUnit(disp, ETUnit.LENGTH_SMALL_UNIT);
            }
            else
            {
                Force = Displacement = "Offset is greater than member length";
            }

            // Both notifications are sent on every branch, so the display follows even when the
            // strings are cleared.
            mNotify("Force");
            mNotify("Displacement");
        }

        /// <summary>
        /// Static, so the chosen offset and types persist across instances.
        /// </summary>
        private static double mOffset = 0;
        private static MemberForce mForceType = MemberForce.Mz;
        private static MemberDisplacement mDisplacementType = MemberDisplacement.Dy;

        private IMemberResult Result()
        {
            var resultCase = VisibleCase();
            if (resultCase == null)
                return null;

            // Picks the selected member result from the case's member results.
            return resultCase.MemberResults.MatchOneOrDefault(r => r.IsSelected);
        }

        private ResultCase VisibleCase()
        {
            if (!VA.Controller.IsProjectOpen)
                return null;

            var currentCase = VAResultFilter.Filter.VisibleResultCase;
            // Mode shape and influence line cases are treated as having no result here.
            if (currentCase != null
                && currentCase.ResultCaseType != ResultCaseType.ModeShape
                && currentCase.ResultCaseType != ResultCaseType.InfluenceLine)
            {
                return currentCase;
            }

            return null;
        }

        private readonly Action<string> mNotify;

        /// <summary>
        /// Display-name-to-value maps, built once on first use: forces are keyed by nice name and
        /// displacements by Name().
        /// </summary>
        private static readonly Lazy<IReadOnlyDictionary<string, System.Enum>> mForceMap
            = MakeLazyMap(MemberResultExtensions.Forces, i => i.GetNiceName());

        private static readonly Lazy<IReadOnlyDictionary<string, System.Enum>> mDisplacementMap
            = MakeLazyMap(MemberResultExtensions.Displacements, i => i.Name());

        /// <summary>
        /// Only ForceType and DisplacementType use the custom maps; other properties fall back to
        /// the base converter.
        /// </summary>
        public override IReadOnlyDictionary<string, System.Enum> EnumConverter(string propertyName)
        {
            switch (propertyName)
            {
                case nameof(ForceType):
                    return mForceMap.Value;
                case nameof(DisplacementType):
                    return mDisplacementMap.Value;
                default:
                    return base.EnumConverter(propertyName);
            }
        }

        public override bool Visible(string propertyName, string categoryName)
        {
            // Every property shares this visibility, and each call looks the result up again.
            return Result() != null;
        }

        public override string Category(string propertyName)
        {
            // All properties are grouped under a single category.
            return "Result at Offset";
        }
    }
}
