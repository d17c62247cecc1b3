using System.Collections.Generic;
using System.ComponentModel;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.Design.Members
{
    using static DesignParameters;

    /// <summary>
    /// The property grid of one code's design parameters, over a builder of type TBuilder.
    /// Protocol: getters read mOriginal, the parameters as they stand, and never change it. Each
    /// setter of a subclass first sets mTemplate to null, then, if the value really changes,
    /// calls UpdateTemplate (which makes mTemplate a fresh copy of mOriginal) and writes its one
    /// change onto mTemplate; so at most the latest edit is pending and a value equal to the
    /// original leaves none. Template is read by the caller to apply the edit (null: nothing to
    /// apply), which then hands the new parameters back through ClearTemplate.
    /// The rows every code shares (deflection limits and size constraints) are edited through
    /// their own wrappers, UIDeflectionLimit and UISizeConstraint; Template carries their
    /// changes onto the pending edit, or onto a fresh copy.
    /// </summary>
    public abstract class UIDesignParameters<TBuilder> : UIDesignParameters where TBuilder : ParametersBuilder
    {
        protected TBuilder mOriginal;
        protected TBuilder mTemplate;

        private readonly UIDeflectionLimit mStrongDeflection;
        private readonly UIDeflectionLimit mWeakDeflection;
        private readonly UISizeConstraint mSizeConstraint;

        /// <summary>
        /// LLReductions, the project's live load reduction factors, are taken for every code's
        /// grid; no shared row uses them yet.
        /// </summary>
        protected UIDesignParameters(TBuilder parameters, IEnumerable<double> LLReductions)
        {
            Debugging.AssertObject(parameters, "parameters sent to UIDesignParameters");

            mOriginal = parameters;
            mStrongDeflection = new UIDeflectionLimit(parameters.StrongDeflectionLimit, false);
            mWeakDeflection = new UIDeflectionLimit(parameters.WeakDeflectionLimit, true);
            mSizeConstraint = new UISizeConstraint(parameters.SizeConstraints);
        }

        /// <summary>
        /// Makes mTemplate a fresh copy of mOriginal, dropping any pending edit.
        /// </summary>
        protected abstract void UpdateTemplate();

        [Browsable(false)]
        public override ParametersBuilder Original => mOriginal;

        /// <summary>
        /// The edited parameters, or null when nothing was changed.
        /// </summary>
        [Browsable(false)]
        public override ParametersBuilder Template
        {
            get
            {
                if (mStrongDeflection.HasChange || mWeakDeflection.HasChange || !mSizeConstraint.Wrapped.Equals(mOriginal.SizeConstraints))
                {
                    if (mTemplate == null)
                        UpdateTemplate();
                    mTemplate.StrongDeflectionLimit = mStrongDeflection.Template;
                    mTemplate.WeakDeflectionLimit = mWeakDeflection.Template;
                    mTemplate.SizeConstraints = mSizeConstraint.Wrapped;
                }
                return mTemplate;
            }
        }

        /// <summary>
        /// Shows the given parameters (those the last edit produced) with no edit pending.
        /// </summary>
        public override void ClearTemplate(ParametersBuilder original)
        {
            mOriginal = (TBuilder)original;
            mTemplate = null;
            mStrongDeflection.ResetTemplate(mOriginal.StrongDeflectionLimit);
            mWeakDeflection.ResetTemplate(mOriginal.WeakDeflectionLimit);
            mSizeConstraint.Wrapped = mOriginal.SizeConstraints;
        }

        [StringComboBox]
        public string StrongDeflectionType { get => mStrongDeflection.Type; set { mTemplate = null; mStrongDeflection.Type = value; } }

        public double LiveDeflectionLimitStrong { get => mStrongDeflection.Live; set { mTemplate = null; mStrongDeflection.Live = value; } }

        public double WindOrSnowDeflectionLimitStrong { get => mStrongDeflection.WindOrSnow; set { mTemplate = null; mStrongDeflection.WindOrSnow = value; } }

        public double DeadPlusLiveDeflectionLimitStrong { get => mStrongDeflection.DeadPlusLive; set { mTemplate = null; mStrongDeflection.DeadPlusLive = value; } }

        public double OtherDeflectionLimitStrong { get => mStrongDeflection.Other; set { mTemplate = null; mStrongDeflection.Other = value; } }

        [StringComboBox]
        public string WeakDeflectionType { get => mWeakDeflection.Type; set { mTemplate = null; mWeakDeflection.Type = value; } }

        public double LiveDeflectionLimitWeak { get => mWeakDeflection.Live; set { mTemplate = null; mWeakDeflection.Live = value; } }

        public double WindOrSnowDeflectionLimitWeak { get => mWeakDeflection.WindOrSnow; set { mTemplate = null; mWeakDeflection.WindOrSnow = value; } }

        public double DeadPlusLiveDeflectionLimitWeak { get => mWeakDeflection.DeadPlusLive; set { mTemplate = null; mWeakDeflection.DeadPlusLive = value; } }

        public double OtherDeflectionLimitWeak { get => mWeakDeflection.Other; set { mTemplate = null; mWeakDeflection.Other = value; } }

        [BooleanText("Yes", "No")]
        public bool LimitDepth { get => mSizeConstraint.LimitDepth; set { mTemplate = null; mSizeConstraint.LimitDepth = value; } }

        public double MinDepth { get => mSizeConstraint.MinDepth; set { mTemplate = null; mSizeConstraint.MinDepth = value; } }

        public double MaxDepth { get => mSizeConstraint.MaxDepth; set { mTemplate = null; mSizeConstraint.MaxDepth = value; } }

        [BooleanText("Yes", "No")]
        public bool LimitWidth { get => mSizeConstraint.LimitWidth; set { mTemplate = null; mSizeConstraint.LimitWidth = value; } }

        public double MinWidth { get => mSizeConstraint.MinWidth; set { mTemplate = null; mSizeConstraint.MinWidth = value; } }

        public double MaxWidth { get => mSizeConstraint.MaxWidth; set { mTemplate = null; mSizeConstraint.MaxWidth = value; } }

        /// <summary>
        /// The wrapper that describes a shared row, and the row's name there; null for the rows
        /// of the subclass.
        /// </summary>
        private (UIObject wrapper, string name) SharedRow(string propertyName)
        {
            switch (propertyName)
            {
                case nameof(StrongDeflectionType): return (mStrongDeflection, nameof(UIDeflectionLimit.Type));
                case nameof(LiveDeflectionLimitStrong): return (mStrongDeflection, nameof(UIDeflectionLimit.Live));
                case nameof(WindOrSnowDeflectionLimitStrong): return (mStrongDeflection, nameof(UIDeflectionLimit.WindOrSnow));
                case nameof(DeadPlusLiveDeflectionLimitStrong): return (mStrongDeflection, nameof(UIDeflectionLimit.DeadPlusLive));
                case nameof(OtherDeflectionLimitStrong): return (mStrongDeflection, nameof(UIDeflectionLimit.Other));
                case nameof(WeakDeflectionType): return (mWeakDeflection, nameof(UIDeflectionLimit.Type));
                case nameof(LiveDeflectionLimitWeak): return (mWeakDeflection, nameof(UIDeflectionLimit.Live));
                case nameof(WindOrSnowDeflectionLimitWeak): return (mWeakDeflection, nameof(UIDeflectionLimit.WindOrSnow));
                case nameof(DeadPlusLiveDeflectionLimitWeak): return (mWeakDeflection, nameof(UIDeflectionLimit.DeadPlusLive));
                case nameof(OtherDeflectionLimitWeak): return (mWeakDeflection, nameof(UIDeflectionLimit.Other));
                case nameof(LimitDepth):
                case nameof(MinDepth):
                case nameof(MaxDepth):
                case nameof(LimitWidth):
                case nameof(MinWidth):
                case nameof(MaxWidth):
                    return (mSizeConstraint, propertyName);
                default: return (null, null);
            }
        }

        /// <summary>
        /// A shared row takes its wrapper's category; a row with no category of its own gets the
        /// placeholder "Change This", which each code renames to its main category.
        /// </summary>
        public override string Category(string propertyName)
        {
            var (wrapper, name) = SharedRow(propertyName);
            if (wrapper != null)
                return wrapper.Category(name);

            string category = base.Category(propertyName);
            return category == CategoryAttribute.Default.Category ? PlaceholderCategory : category;
        }

        public override string DisplayName(string propertyName)
        {
            var (wrapper, name) = SharedRow(propertyName);
            return wrapper != null ? wrapper.DisplayName(name) : base.DisplayName(propertyName);
        }

        public override string Description(string propertyName)
        {
            var (wrapper, name) = SharedRow(propertyName);
            return wrapper != null ? wrapper.Description(name) : base.Description(propertyName);
        }

        public override bool Visible(string propertyName, string categoryName)
        {
            var (wrapper, name) = SharedRow(propertyName);
            return wrapper != null ? wrapper.Visible(name, categoryName) : base.Visible(propertyName, categoryName);
        }

        public override UnitsAttribute UnitsAttribute(string propertyName)
        {
            var (wrapper, name) = SharedRow(propertyName);
            return wrapper != null ? wrapper.UnitsAttribute(name) : base.UnitsAttribute(propertyName);
        }

        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            var (wrapper, name) = SharedRow(propertyName);
            return wrapper != null ? wrapper.StringDropDownOptions(name) : base.StringDropDownOptions(propertyName);
        }
    }
}
