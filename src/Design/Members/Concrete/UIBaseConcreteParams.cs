/*
 * Base property-grid model for concrete member design parameters, shared by the beam and column
 * editors. Getters read the original ConcreteParametersBuilder, while setters write changes into a
 * template copy built by UpdateTemplate, so a getter keeps returning the original value after a
 * set. Overrides supply enum display names, combo options, visibility, read-only state and
 * category order by property name.
 */
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Design.Members;
using IXRARIX.Design.Results;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using ConcreteCodes = IXRARIX.Design.Members.Concrete.ConcreteCodes;

namespace IXRARIX.Design.Members.Concrete
{
    public abstract class UIBaseConcreteParams : UIDesignParameters<ConcreteParametersBuilder>
    {
        /// <summary>
        /// Built on first use from the member specifications, keyed by each one's display name, and
        /// returned by EnumConverter for CodeType.
        /// </summary>
        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mCodeTypeMap = MakeLazyMap(ConcreteCodes.MemberSpecifications, s => ConcreteCodes.Name(s));

        private static readonly ImmutableList<string> mCategoryOrder
            = ImmutableList<string>.Empty.Add("Concrete")
                                         .Add("Size Constraints")
                                         .Add("Beam Details")
                                         .Add("Reinforcement");

        protected UIBaseConcreteParams(ConcreteParametersBuilder parameters, IEnumerable<double> LLReductions)
            : base(parameters, LLReductions) { }

        [Description("The specification used for code checks and design.")]
        [DisplayName("Specification")]
        [Category("Concrete")]
        public ConcreteCodes.Specification CodeType
        {
            get => mOriginal.CodeType;
            // The template is cleared first and rebuilt from the original only when the value
            // differs, so setting the current value leaves no template.
            set { mTemplate = null; if (mOriginal.CodeType != value) { UpdateTemplate(); mTemplate.CodeType = value; } }
        }

        [DisplayName("High Seismic?")]
        [Category("Concrete")]
        [Description("When this box is checked, lower capacity reduction factors (phi) will be used. See ACI 21.2.4")]
        [BooleanText("Yes", "No")]
        public bool HighSeismic
        {
            get => mOriginal.HighSeismic;
            set { mTemplate = null; if (mOriginal.HighSeismic != value) { UpdateTemplate(); mTemplate.HighSeismic = value; } }
        }

        [Category("Concrete")]
        [DisplayName("Member Type")]
        [StringComboBox]
        [Description("The type of member that is being designed.")]
        public string MemberType
        {
            get => mOriginal.IsColumn ? "Column" : "Beam";
            // Unlike the other setters this always rebuilds the template, and only the exact
            // string "Column" makes a column; any other text makes a beam.
            set { UpdateTemplate(); mTemplate.IsColumn = value == "Column"; }
        }

        [DisplayName("Use Metric Bars?")]
        [BooleanText("Yes", "No")]
        [Category("UseMetricBars")]
        [Description("Use metric rebar sizes during design checks?  \r\nUnits for length and stress fields are set globally in the Project Units Dialog.")]
        public bool UseMetricBars
        {
            get => mOriginal.UseMetricBars;
            set { mTemplate = null; if (UseMetricBars != value) { UpdateTemplate(); mTemplate.UseMetricBars = value; } }
        }

        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            if (propertyName == "CodeType")
            {
                return mCodeTypeMap.Value;
            }

            return base.EnumConverter(propertyName);
        }

        public override string Category(string propertyName)
        {
            string cat = base.Category(propertyName);

            // Properties whose category resolves to "Change This" are grouped under Concrete.
            if (cat == "Change This")
            {
                return "Concrete";
            }

            return cat;
        }

        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            if (propertyName == "MemberType")
            {
                // These match the strings the MemberType getter returns and its setter compares
                // against.
                return new List<string> { "Beam", "Column" };
            }

            return base.StringDropDownOptions(propertyName);
        }

        public override bool Visible(string propertyName, string categoryName)
        {
            if (categoryName == "Bracing") return false;
            if (propertyName == "ShapeCategory") return false;
            // The seismic flag is shown only when the original specification is an ACI 318 one.
            if (propertyName == "HighSeismic")
            {
                return ConcreteCodes.IsACI318Spec(mOriginal.CodeType);
            }
            return base.Visible(propertyName, categoryName);
        }

        /// <summary>
        /// Each call replaces the template with a fresh copy of the original, discarding edits held
        /// in an earlier template.
        /// </summary>
        protected override void UpdateTemplate()
            => mTemplate = new ConcreteParametersBuilder(mOriginal);

        public override ImmutableList<string> GetOrderedCategories()
            => mCategoryOrder;

        public override bool IsPropertyReadOnly(string propertyName)
        {
            if (propertyName == "CodeType")
            {
                // CodeType's lock comes from IsCodeReadOnly, which itself is hidden from the grid.
                return IsCodeReadOnly;
            }

            return base.IsPropertyReadOnly(propertyName);
        }

        [Browsable(false)]
        public bool IsCodeReadOnly { get; set; }
    }
}
