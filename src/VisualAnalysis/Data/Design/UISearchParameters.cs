using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Shapes;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.Data.Shapes.Parametric;
using IXRARIX.Design.Members;
using IXRARIX.UI.Dialogs;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Design
{
    /// <summary>
    /// The search of the optimize-design-group dialog as the grid edits it: either the sizes of
    /// some categories of the shape database, or the sizes of a kind of parametric shape over
    /// ranges of its dimensions; and how many passing sizes to list. Both searches are kept, so
    /// switching between them loses neither; GetResult gives the one chosen.
    /// </summary>
    [DisplayName("Search Parameters")]
    public class UISearchParameters : UIObject
    {
        private const string kDatabase = "Database Shapes";
        private const string kParametric = "Parametric Shapes";

        private readonly ISection mSection;
        private readonly Material mMaterial;
        private readonly SizeConstraint mSize;

        private bool mIsDatabase;
        private List<string> mCategories;
        private ParametricSearchParameters mParametric;
        private int mDesiredOptions;
        private bool mReturnAll;

        /// <summary>
        /// Starts with <paramref name="search"/>; the other kind of search starts from the group's
        /// section when it is of that kind (its database category, or its parametric shape), else
        /// from the first database category or the first kind of parametric shape.
        /// </summary>
        public UISearchParameters(ISection section, Material material, SizeConstraint sizeConstraints, ISectionSearchParameters search)
        {
            mSection = section;
            mMaterial = material;
            mSize = sizeConstraints ?? SizeConstraint.None;
            mDesiredOptions = 5;
            mReturnAll = false;

            mIsDatabase = !(search is ParametricSearchParameters);
            if (search is DatabaseSearchParameters database)
                mCategories = database.Categories.ToList();
            else if (section is DB_Base shape)
                mCategories = new List<string> { shape.CategoryPath };
            else
                mCategories = ShapeDatabase.DB.Categories.Take(1).ToList();

            if (search is ParametricSearchParameters parametric)
                mParametric = new ParametricSearchParameters(parametric);
            else
                mParametric = new ParametricSearchParameters(StartingShape(SectionShape()?.GetType() ?? ParametricShapeManager.ShapeTypes.First()), mSize);
        }

        /// <summary>
        /// The parametric shape of the group's section, or null when it is not one.
        /// </summary>
        private BaseParametricShape SectionShape() => (mSection as MemberSection)?.ParametricShape;

        /// <summary>
        /// The shape a parametric search of the kind starts from: the group's own when it is of
        /// that kind, else one with the kind's default dimensions.
        /// </summary>
        private BaseParametricShape StartingShape(Type shapeType)
        {
            var own = SectionShape();
            return own != null && own.GetType() == shapeType ? own : ParametricShapeManager.CreateDefault(shapeType);
        }

        #region Rows

        [Category("Group"), DisplayName("Current Section"), Description("The section of the group's first member.")]
        public string CurrentSection => mSection?.SectionName ?? string.Empty;

        [Category("Group"), DisplayName("Material"), Description("The material of the group's first member.")]
        public string MaterialName => mMaterial?.ShortName ?? string.Empty;

        [Category("Search"), DisplayName("Search")]
        [Description("Search the sizes of categories of the shape database, or the dimensions of a parametric shape.")]
        [StringComboBox]
        public string SearchType
        {
            get { return mIsDatabase ? kDatabase : kParametric; }
            set
            {
                mIsDatabase = value != kParametric;
                InvalidateCategories();
            }
        }

        [Category("Search"), DisplayName("Categories"), Description("The categories of the shape database whose sizes are tried.")]
        [DialogControl]
        public string Categories => string.Join(", ", mCategories);

        [Category("Search"), DisplayName("Shape"), Description("The kind of parametric shape whose sizes are tried.")]
        [StringComboBox]
        public string ShapeType
        {
            get { return ParametricShapeManager.DisplayName(mParametric.ParametricType); }
            set
            {
                var type = ParametricShapeManager.FromDisplayName(value);
                if (type != null && type != mParametric.ParametricType)
                    mParametric = new ParametricSearchParameters(StartingShape(type), mSize);
            }
        }

        [Category("Search"), DisplayName("Dimensions"), Description("The ranges of depth, width and thickness tried, and their steps.")]
        [DialogControl]
        public string ParametricDefinitions => ((ISectionSearchParameters)mParametric).Description;

        [Category("Results"), DisplayName("Return All Passing"), Description("List every size that passes, not just the lightest few.")]
        public bool ReturnAll
        {
            get { return mReturnAll; }
            set
            {
                mReturnAll = value;
                InvalidateCategories();
            }
        }

        [Category("Results"), DisplayName("Options"), Description("How many of the lightest passing sizes to list.")]
        [IntValueRange(1)]
        public int DesiredOptions
        {
            get { return mDesiredOptions; }
            set { mDesiredOptions = Math.Max(1, value); }
        }

        #endregion

        /// <summary>
        /// The parametric search, kept while a database search is chosen.
        /// </summary>
        [Browsable(false)]
        public ParametricSearchParameters ParametricSearch => mParametric;

        public bool IsDatabase() => mIsDatabase;

        /// <summary>
        /// True when a database search spans more than one category (so names may repeat).
        /// </summary>
        public bool HasMultipleCategories() => mIsDatabase && mCategories.Count > 1;

        /// <summary>
        /// The search chosen, as a new object; null when it has nothing to search (no categories,
        /// or ranges in error).
        /// </summary>
        public ISectionSearchParameters GetResult()
        {
            if (mIsDatabase)
                return mCategories.Count > 0 ? new DatabaseSearchParameters(mCategories) : null;
            return mParametric.Error() == null ? new ParametricSearchParameters(mParametric) : null;
        }

        #region Grid

        public override bool Visible(string propertyName, string categoryName)
        {
            switch (propertyName)
            {
                case nameof(Categories):
                    return mIsDatabase;
                case nameof(ShapeType):
                case nameof(ParametricDefinitions):
                    return !mIsDatabase;
                case nameof(DesiredOptions):
                    return !mReturnAll;
                default:
                    return base.Visible(propertyName, categoryName);
            }
        }

        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            switch (propertyName)
            {
                case nameof(SearchType):
                    return new[] { kDatabase, kParametric };
                case nameof(ShapeType):
                    return ParametricShapeManager.ShapeTypes.Select(ParametricShapeManager.DisplayName).ToList();
                default:
                    return base.StringDropDownOptions(propertyName);
            }
        }

        /// <summary>
        /// Categories picks the database categories from a list; ParametricDefinitions edits a
        /// copy of the ranges, kept when accepted with no errors.
        /// </summary>
        public override void ShowDialog(string propertyName)
        {
            var owner = Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive);
            if (propertyName == nameof(Categories))
            {
                var dlg = new MultipleSelectDialog(owner, "Categories to Search", ShapeDatabase.DB.Categories.ToList(), mCategories);
                if (dlg.ShowDialog() == true && dlg.HaveSelection)
                    mCategories = dlg.SelectedItems;
            }
            else if (propertyName == nameof(ParametricDefinitions))
            {
                var copy = new ParametricSearchParameters(mParametric);
                var grid = new InspectorControl { Height = 300, Inspector = new SingleInspector(copy) };
                var window = SimpleDialog.Create("Dimensions to Search", grid, 360, () =>
                {
                    if (grid.ErrorList.Count > 0)
                        return false;
                    string error = copy.Error();
                    if (error != null)
                        MessageBox.Show(error, "Dimensions to Search");
                    return error == null;
                }, owner);
                if (window.ShowDialog() == true)
                    mParametric = copy;
            }
            base.ShowDialog(propertyName);
        }

        #endregion
    }
}
