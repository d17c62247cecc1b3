/*
 * This view model edits a member's taper in the property grid through the same template pattern as
 * the support view model. Getters read the original member's taper data and fall back to fixed
 * defaults when that data is null. Setters go through the Set helpers. Each helper clears any
 * pending template, and only if the value really changes does it copy the member and call the
 * matching setter on the copy. Callers read Template for the proposed member and call
 * ClearTemplate after using it. When the member is not tapered, Visible hides everything, and
 * SwapEnds is shown only for the single taper types.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Management.ViewModels
{
    public class UITaper : UIObject
    {
        //#########################################################################################
        #region Initialization

        public UITaper(Member member)
        {
            // The wrapped member is fixed for the life of the view model, and no edit is pending
            // at first.
            mOriginal = member;
            mTemplate = null;
        }

        #endregion
        //#########################################################################################
        #region Common public members

        [Category("Taper")]
        [Description("Selects from depth variation options.  Use the picture view to understand each taper option.")]
        [DisplayName("Type")]
        public Taper.TaperType MemberTaperType
        {
            get
            {
                // With no taper data the grid shows SingleBottom, and setting the same value would
                // then produce no template.
                return TaperData?.DepthTaper ?? Taper.TaperType.SingleBottom;
            }
            set
            {
                // The lambda captures value and runs only on the copied member, and only when the
                // type actually differs.
                Set(MemberTaperType != value, t => t.SetTaperType(value));
            }
        }

        [Category("Taper")]
        [DisplayName("Depth 1")]
        [Description("The un-tapered depth of the member (defined by the member shape)."), Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double TaperDepth1
        {
            // This property has no setter, so Depth 1 is display-only. It shows 15 when taper data
            // is null.
            get { return TaperData?.StartingDepth ?? 15; }
        }

        [Category("Taper")]
        [DisplayName("Depth 2")]
        [Description("The depth of the member where the depth variation ends. (The starting depth is defined by the member shape)")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.SPECIFIED_RANGE, 0.1, 500)]
        public double TaperDepth2
        {
            get { return TaperData?.TaperDepth ?? 30; }
            // t => t.SetTaperDepth gives the setter method of the copied member. The double
            // overload of Set then calls it with value. For example, moving from 30 to 24 builds a
            // copy and calls SetTaperDepth(24) on it.
            set { Set(TaperDepth2, value, t => t.SetTaperDepth); }
        }

        [Category("Taper")]
        [Description("The fraction of the member's length from the start of the member to where the \r\ndepth variation begins.  The range is [0 - 1) for single tapers and [0 - 1/2) for double tapers, \r\nbut less than the end offset.")]
        [DisplayName("Start Fraction x")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.SPECIFIED_RANGE, 0.0, 1.0)]
        public double TaperStartXFraction
        {
            get { return TaperData?.StartFraction ?? 0; }
            // The attribute allows values from 0 to 1. Any tighter limit for double tapers or the
            // end fraction is left to SetTaperStartFraction on the copy.
            set { Set(TaperStartXFraction, value, t => t.SetTaperStartFraction); }
        }

        [Category("Taper")]
        [Description("The fraction of the member's length from the start of the member to where the \r\ndepth variation ends.  The range is (0 - 1] for single tapers and (0 - 1/2] \r\nfor double tapers, but larger than the start offset.")]
        [DisplayName("End Fraction x")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.SPECIFIED_RANGE, 0.0, 1.0)]
        public double TaperEndXFraction
        {
            get { return TaperData?.EndFraction ?? 1; }
            set { Set(TaperEndXFraction, value, t => t.SetTaperEndFraction); }
        }

        [Category("Taper")]
        [Description("The distance from the start of the member to where the depth variation begins.")]
        [DisplayName("Start x")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double TaperStartX
        {
            // The start and end lengths are read-only views of the taper data, with no setters
            // here.
            get { return TaperData?.StartLength ?? 0; }
        }

        [Category("Taper")]
        [Description("The distance from the start of the member to where the depth variation ends.")]
        [DisplayName("End x")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double TaperEndX
        {
            get { return TaperData?.EndLength ?? 1; }
        }

        [Category("Taper")]
        [Description("A way to reverse the taper when you would rather not reverse the member's local x axis.\r\nWhen reversed, tapers run from x=L to x=0.")]
        [BooleanText("Yes", "No")]
        [DisplayName("Reverse Ends")]
        public bool SwapEnds
        {
            get { return TaperData?.SwapEnds ?? false; }
            // The bool overload of Set decides a change with plain inequality.
            set { Set(SwapEnds, value, t => t.SetTaperSwap); }
        }

        #endregion
        //#########################################################################################
        #region Private Implementation

        public override bool Visible(string propertyName, string categoryName)
        {
            // An untapered member hides every taper property, including Type. A template therefore
            // cannot be built through the grid until the member is tapered.
            if (!mOriginal.IsTapered)
                return false;

            // SwapEnds appears only for the single types. It is re-evaluated from the original
            // member's current taper type.
            if (propertyName == "SwapEnds")
                return MemberTaperType != Taper.TaperType.DoubleCenterline &&
                       MemberTaperType != Taper.TaperType.DoubleBottom &&
                       MemberTaperType != Taper.TaperType.DoubleTop;
            return base.Visible(propertyName, categoryName);
        }

        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            if (propertyName == "MemberTaperType")
                return mTaperTypeMap;
            // Other properties use the base converter instead of null, unlike UISupportState.
            return base.EnumConverter(propertyName);
        }

        /// <summary>
        /// This maps display labels to TaperType values for the Type dropdown. All six enum members
        /// used in Visible have an entry.
        /// </summary>
        static readonly Dictionary<string, Enum> mTaperTypeMap = new Dictionary<string, Enum>
        {
            { "Single Centerline", Taper.TaperType.SingleCenterline },
            { "Double Centerline", Taper.TaperType.DoubleCenterline },
            { "Single Bottom",     Taper.TaperType.SingleBottom },
            { "Double Bottom",     Taper.TaperType.DoubleBottom},
            { "Single Top",        Taper.TaperType.SingleTop },
            { "Double Top",        Taper.TaperType.DoubleTop}
        };

        /// <summary>
        /// Hidden from the grid. It returns null unless the last setter call changed a value.
        /// </summary>
        [Browsable(false)]
        public Member Template
        {
            get { return mTemplate; }
        }

        /// <summary>
        /// Callers use this after applying or rejecting the template, so a stale copy is not
        /// reused.
        /// </summary>
        public void ClearTemplate()
        {
            mTemplate = null;
        }

        /// <summary>
        /// The taper data always comes from mOriginal, never from the template. Getters therefore
        /// keep showing the original values after an edit until a new member is wrapped.
        /// </summary>
        private IReadOnlyTaper TaperData
        {
            get { return mOriginal.TaperData; }
        }

        /// <summary>
        /// This is the shared path for every setter. Clearing first means each call replaces any
        /// earlier template, so only one change is pending at a time.
        /// </summary>
        private void Set(bool changed, Action<Member> a)
        {
            ClearTemplate();
            if (changed)
            {
                // The template is a fresh copy of the original member, not of the previous
                // template.
                mTemplate = new Member(mOriginal);
                // The change is applied to the copy, so mOriginal is left untouched.
                a(Template);
            }
        }

        private void Set(double current, double value, Func<Member, Action<double>> f)
        {
            // Change is detected with DoubleUtility.Equals rather than ==, and the setter delegate
            // is resolved on the copy before value is passed to it.
            Set(!DoubleUtility.Equals(current, value), t => f(t)(value));
        }

        private void Set(bool current, bool value, Func<Member, Action<bool>> f)
        {
            Set(current != value, t => f(t)(value));
        }

        /// <summary>
        /// mOriginal is readonly, so to edit a different member a new UITaper must be made.
        /// </summary>
        private readonly Member mOriginal;
        private Member mTemplate;

        #endregion
    }

}
