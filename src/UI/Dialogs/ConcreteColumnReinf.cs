/*
 * Shows a modal WPF dialog in which the user edits a concrete column's reinforcement through a
 * property inspector and reads the edited value back through Result. The constructor wraps the
 * given reinforcement in a UIReinforcement, which picks a rectangular or round editor, and hands
 * it to a PrivateInspector attached to mInspector with SetImagePath as its change callback, so the
 * pattern picture follows the chosen pattern. Each editor setter stores the object returned by a
 * With... call back into Reinf, and Result reads whichever object is current. OnOK keeps the
 * dialog open while the result reports an error; OnCancel closes it with a false result.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Design.Members.Concrete;
using MoreLinq = IXRARIX.Core.Utility.MoreLinq;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Collections.Immutable;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using RectanglePattern = IXRARIX.Design.Members.Concrete.Column.RectangularPattern;

#pragma warning disable 1591

namespace IXRARIX.UI.Dialogs
{
    public partial class ConcreteColumnReinf : Window, INotifyPropertyChanged
    {
        #region Fields (1)
 
        /// <summary>
        /// Backing field for ImageSource; in this code it is only assigned by SetImagePath, which
        /// then raises the change notification.
        /// </summary>
        private string mImageSource;
        #endregion Fields 

        #region Constructors (1)

        public ConcreteColumnReinf(Window owner, Design.Members.Concrete.IColumnReinforcement reinforcement, bool useMetricBars)
        {
            // The window is its own binding source, which is why ImageSource raises
            // PropertyChanged through this class.
            this.DataContext = this;
            this.Owner = owner;
            // mInspector only exists after InitializeComponent, so the inspector setup has to
            // follow this call.
            InitializeComponent();
            // SetImagePath is handed over as the change callback, so edits made in the inspector
            // can refresh the pattern picture.
            mInspector.Inspector = new PrivateInspector(new UIReinforcement(reinforcement, useMetricBars), SetImagePath);
            mInspector.NameWidth = 175;
            // Sets the picture for the starting pattern, before any edit has happened.
            SetImagePath();
        }
        #endregion Constructors (1)

        #region Properties (2)

        /// <summary>
        /// Rebuilt on every read from the inspector's current UIReinforcement, so it reflects the
        /// latest edits; it holds no cached copy.
        /// </summary>
        public Design.Members.Concrete.IColumnReinforcement Result => (mInspector.Inspector as PrivateInspector).UIReinf.GetReinf();
        /// <summary>
        /// A null error text means the reinforcement is accepted; each read goes through Result
        /// again.
        /// </summary>
        private string Error => Result.Error();

        #endregion Properties 

        #region Methods (5)

        // Public Methods (3) 
        public void OnOK(object sender, RoutedEventArgs e)
        {
            // Any non-null error text is shown to the user and the method returns without setting
            // DialogResult, so the dialog stays open for correction.
            if (Error != null)
            {
                System.Windows.MessageBox.Show(Error, Core.Licensing.Product.Information.Name, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            // Setting DialogResult on a window shown with ShowDialog closes it and returns true to
            // the caller, who then reads Result.
            DialogResult = true;
        }

        public void OnCancel(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        // Private Methods (2) 
        private void OnPropertyChanged(string propertyName)
        {
            // The null-conditional call makes raising safe when nothing has subscribed yet.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// The setter raises no notification itself; bindings only update when SetImagePath calls
        /// OnPropertyChanged afterwards.
        /// </summary>
        public string ImageSource { get => mImageSource; set => mImageSource = value; }

        private void SetImagePath()
        {
            // The image depends only on the pattern choice, not on bar counts or sizes.
            switch ((mInspector.Inspector as PrivateInspector).UIReinf.RebarPattern)
            {
                case UIReinforcement.Pattern.Rectangular:
                    ImageSource = "pack://application:,,,/VisualAnalysis;component/Resources/ConcreteColumns/RectanglePattern.png";
                    break;
                case UIReinforcement.Pattern.Round:
                    ImageSource = "pack://application:,,,/VisualAnalysis;component/Resources/ConcreteColumns/RoundPattern.png";
                    break;
                default:
                    // Reached only by a Pattern value without a case here, so each new pattern
                    // needs its own image branch.
                    throw new IXRARIXException("Added a new UIReinforcement.Pattern");
            }
            OnPropertyChanged("ImageSource");
        }
        #endregion Methods 

    /// <summary>
    /// Adapts one UIReinforcement to the inspector and fixes the order in which its categories
    /// appear.
    /// </summary>
    private class PrivateInspector : IXRARIX.UI.Inspector.NotifyInspector
    {
        #region Fields (2)
 
        private readonly UIReinforcement mUIReinf;

        /// <summary>
        /// Static, so every inspector instance shares the same three-name order built by the static
        /// constructor.
        /// </summary>
        private static readonly IEnumerable<string> mCategoryOrder;
        #endregion Fields 

        #region Constructors (1)

        public PrivateInspector(UIReinforcement obj, Action onChange)
            : base(obj, onChange)
        {
            mUIReinf = obj;
        }
        #endregion Constructors 

        #region Properties (2)

        public UIReinforcement UIReinf => mUIReinf;

        /// <summary>
        /// The inspector shows exactly one object, the UIReinforcement passed to the constructor.
        /// </summary>
        protected override IEnumerable<Data.UIObject> Objects => MoreLinq.SequenceOne(UIReinf);
        #endregion Properties 

        #region Methods (1)
 
        /// <summary>
        /// Ignores the names passed in and always returns a new list of the same three categories.
        /// </summary>
        protected override List<string> CustomCategoryOrder(IEnumerable<string> categoryNames)
        {
            return mCategoryOrder.ToList();
        }
        #endregion Methods 
        static PrivateInspector()
        {
            // Order is pattern first, then longitudinal, then confining; these strings must match
            // the Category attributes on the editor properties exactly.
            mCategoryOrder = ImmutableList<string>.Empty.Add("Reinforcement Pattern")
                                                        .Add("Longitudinal Reinforcement")
                                                        .Add("Confining Reinforcement");
        }
    }

        #region Nested Classes (2)

        /// <summary>
        /// Top-level object shown in the inspector: it holds the pattern choice and, in
        /// BaseReinforcement, the editor for that pattern.
        /// </summary>
        private class UIReinforcement : Data.UIObject
        {
            #region Nested Classes (4)

            /// <summary>
            /// Non-generic base so UIReinforcement can hold either editor in one field and still
            /// get the reinforcement back.
            /// </summary>
            public abstract class UIBaseReinf : Data.UIObject
            {
                #region Properties (1)

                /// <summary>
                /// Hidden from the inspector; it only decides which bar-size map EnumConverter
                /// uses.
                /// </summary>
                [Browsable(false)]
                public bool UseMetricBars { get; protected set; }

                #endregion Properties

                #region Methods (1)

                public abstract Design.Members.Concrete.IColumnReinforcement GetReinforcement();

                #endregion Methods
            }

            /// <summary>
            /// Shared editor for the properties both patterns have; T is the concrete reinforcement
            /// type being edited.
            /// </summary>
            public abstract class UIBaseReinf<T> : UIBaseReinf
                where T : Design.Members.Concrete.IColumnReinforcement
            {
                #region Constructors (1)

                public UIBaseReinf(T reinforcement, bool useMetricBars)
                {
                    UseMetricBars = useMetricBars;
                    Reinf = reinforcement;
                }

                #endregion Constructors

                #region Properties (8)

                public override Design.Members.Concrete.IColumnReinforcement GetReinforcement() => Reinf;

                [Browsable(false)]
                public T Reinf { get; protected set; }

                [DisplayName("Size"), Description("Size of longitudinal reinforcement."), Category("Longitudinal Reinforcement")]
                public Design.Members.Concrete.RebarSize ColumnRebarSize
                {
                    get => Reinf.BarSize;
                    // The explicit cast to T throws InvalidCastException if WithBarSize returns an
                    // object of another type.
                    set => Reinf = (T)Reinf.WithBarSize(value);
                }

                [Units(Core.Units.ETUnit.STRESS_UNIT, Core.Units.ETUnitRange.POSITIVE_VALUE)]
                [DisplayName("Main Fy"), Description("The yield strength of the main longitudinal reinforcement."), Category("Longitudinal Reinforcement")]
                public double FyMain
                {
                    get => Reinf.MainFy;
                    set => Reinf = (T)Reinf.WithMainFy(value);
                }

                [DisplayName("Size"), Description("The size of the column confinement reinforcement."), Category("Confining Reinforcement")]
                public Design.Members.Concrete.RebarSize ConfinementSize
                {
                    get => Reinf.ConfinementSize;
                    set => Reinf = (T)Reinf.WithConfinementSize(value);
                }

                [Units(Core.Units.ETUnit.STRESS_UNIT, Core.Units.ETUnitRange.POSITIVE_VALUE)]
                [DisplayName("Fy"), Description("The yield strength of the confining reinforcement."), Category("Confining Reinforcement")]
                public double FyConfinement
                {
                    get => Reinf.ConfinementFy;
                    set => Reinf = (T)Reinf.WithConfinementFy(value);
                }

                #endregion Properties

                #region Methods (1)

                /// <summary>
                /// A case-insensitive match on "size" picks the bar-size map, e.g.
                /// "ConfinementSize" becomes "confinementsize", which contains "size", so it gets
                /// the metric map when UseMetricBars is true and the imperial map otherwise; other
                /// names go to the base converter.
                /// </summary>
                public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName) => (
                    propertyName.ToLower().Contains("size")
                        ? UseMetricBars ? Design.Members.Concrete.Rebar.MetricSizeMap : Design.Members.Concrete.Rebar.ImperialSizeMap
                        : base.EnumConverter(propertyName));

                #endregion Methods
            }

            /// <summary>
            /// Editor for the rectangular pattern, with separate intermediate-bar counts for the z
            /// and y faces.
            /// </summary>
            private class UIRectanglePattern : UIBaseReinf<RectanglePattern>
            {
                #region Constructors (1)

                public UIRectanglePattern(RectanglePattern reinforcement, bool useMetricBars)
                    : base(reinforcement, useMetricBars)
                {
                }

                #endregion Constructors

                #region Properties (4)

                [DisplayName("Total Bar Count"), Description("Total number of longitudinal bars in the cross-section."), Category("Longitudinal Reinforcement")]
                public int TotalBarCount => Reinf.TotalBarCount;

                [DisplayName("Intermediate Count, z face")]
                [IntValueRange(0, false), Description("Number of intermediate bars on each local-z column face \n(i.e. number of bars per face, excluding the corners)."), Category("Longitudinal Reinforcement")]
                public int ZIntermediateCount
                {
                    get => Reinf.ZIntermediateCount;
                    // WithZCount's result is assigned without a cast, so the compiler accepts it
                    // as a RectanglePattern.
                    set => Reinf = Reinf.WithZCount(value);
                }

                [DisplayName("Intermediate Count, y face")]
                [IntValueRange(0, false), Description("Number of intermediate bars on each local-y column face \n(i.e. number of bars per face, excluding the corners)."), Category("Longitudinal Reinforcement")]
                public int YIntermediateCount
                {
                    get => Reinf.YIntermediateCount;
                    set => Reinf = Reinf.WithYCount(value);
                }

                [Units(Core.Units.ETUnit.LENGTH_SMALL_UNIT, Core.Units.ETUnitRange.POSITIVE_VALUE)]
                [DisplayName("Spacing"), Description("The spacing (or pitch for spirals) of the column confinement reinforcement."), Category("Confining Reinforcement")]
                public double ColumnTieSpacing
                {
                    get => Reinf.ConfinementSpacing;
                    // Uses "as" rather than a cast, so a result that is not a RectanglePattern
                    // leaves Reinf null instead of throwing.
                    set => Reinf = (Reinf.WithConfinementSpacing(value) as RectanglePattern);
                }

                #endregion Properties

            }

            /// <summary>
            /// Editor for the round pattern: a single total bar count plus a choice between ties
            /// and a spiral.
            /// </summary>
            private class UIRoundPattern : UIBaseReinf<Design.Members.Concrete.Column.RoundPattern>
            {
                #region Constructors (1)

                public UIRoundPattern(Design.Members.Concrete.Column.RoundPattern reinforcement, bool useMetricBars)
                    : base(reinforcement, useMetricBars)
                {
                }

                #endregion Constructors

                #region Methods (1)

                /// <summary>
                /// The spacing row is labelled "Pitch" while IsSpiral is true; every other property
                /// keeps its attribute name.
                /// </summary>
                public override string DisplayName(string propertyName) => propertyName == "ColumnTieSpacing" && IsSpiral ? "Pitch" : base.DisplayName(propertyName);

                #endregion Methods

                #region Properties (4)

                [DisplayName("Total Bar Count"), Description("Total number of longitudinal bars in the cross-section."), Category("Longitudinal Reinforcement")]
                [IntValueRange(6, false)]
                public int TotalBarCount
                {
                    get => Reinf.TotalBarCount;
                    // Unlike the rectangular editor, the total count is edited directly here.
                    set => Reinf = Reinf.WithCount(value);
                }

                [DisplayName("Spacing"), Description("The spacing (or pitch for spirals) of the column confinement reinforcement."), Category("Confining Reinforcement")]
                [Units(Core.Units.ETUnit.LENGTH_SMALL_UNIT, Core.Units.ETUnitRange.POSITIVE_VALUE)]
                public double ColumnTieSpacing
                {
                    get => Reinf.ConfinementSpacing;
                    set => Reinf = (Reinf.WithConfinementSpacing(value) as Design.Members.Concrete.Column.RoundPattern);
                }

                [DisplayName("Is Confinement Spiral"), Description("Is the column confinement reinforcement spiral ties?"), Category("Confining Reinforcement")]
                [BooleanText("Yes", "No")]
                public bool IsSpiral
                {
                    get => Reinf.IsConfinementSpiral;
                    // Switching to or from a spiral only changes the flag; the spacing value stays
                    // as it was.
                    set => Reinf = (Reinf.WithSpiralConfinement(value));
                }

                #endregion Properties
            }

            #endregion Nested Classes 

            #region Fields (2)
            /// <summary>
            /// Kept apart from mBaseReinf so the getter can report the pattern without inspecting
            /// the editor's type.
            /// </summary>
            private Pattern mPattern;
            private UIBaseReinf mBaseReinf;

            /// <summary>
            /// Maps the text shown in the inspector to Pattern values for the RebarPattern
            /// property.
            /// </summary>
            private static readonly Dictionary<string, Enum> mRebarPatternDictionary = new Dictionary<string, Enum>
            {
                { "Rectangular", Pattern.Rectangular },
                { "Round",  Pattern.Round }
            };
            #endregion Fields 

            #region Constructors (1)

            public UIReinforcement(Design.Members.Concrete.IColumnReinforcement reinforcement, bool useMetricBars)
            {
                // Anything that IsRectanglePattern rejects is treated as round and cast with "as"
                // to RoundPattern.
                mPattern = reinforcement.IsRectanglePattern() ? Pattern.Rectangular : Pattern.Round;
                BaseReinforcement = reinforcement.IsRectanglePattern() 
                    ? (UIBaseReinf)new UIRectanglePattern(reinforcement as RectanglePattern, useMetricBars) 
                    : new UIRoundPattern(reinforcement as Design.Members.Concrete.Column.RoundPattern, useMetricBars);
            }

            #endregion Constructors 

            #region Properties (3)

            public UIBaseReinf BaseReinforcement { get => mBaseReinf; set => mBaseReinf = value; }
            internal Design.Members.Concrete.IColumnReinforcement GetReinf() => BaseReinforcement.GetReinforcement();

            [DisplayName("Reinforcement Pattern"), Description("The longitudinal rebar pattern used for the column."), Category("Reinforcement Pattern")]
            public Pattern RebarPattern
            {
                get => mPattern;
                set
                {
                    // Choosing the pattern that is already selected keeps the current editor and
                    // its edits.
                    if (RebarPattern != value)
                    {
                        mPattern = value;
                        // A switch discards all earlier values and starts from a default
                        // reinforcement for the new pattern; only UseMetricBars carries over.
                        BaseReinforcement  = value == Pattern.Rectangular
                            ? (UIBaseReinf)new UIRectanglePattern(RectanglePattern.FourNumberSixes, BaseReinforcement.UseMetricBars)
                            : new UIRoundPattern(Design.Members.Concrete.Column.RoundPattern.SixNumberFours, BaseReinforcement.UseMetricBars);
                        // Makes the inspector rebuild its categories so the new editor's own
                        // properties appear.
                        InvalidateCategories();
                    }
               }
        }
    #endregion Properties
 
        /// <summary>
        /// Only RebarPattern uses the text-to-pattern map; other names go to the base converter.
        /// </summary>
        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName) => 
            propertyName == "RebarPattern" ? mRebarPatternDictionary : base.EnumConverter(propertyName);

            public enum Pattern
            {
                Rectangular,
                Round
            }

        #endregion Nested Classes
        }
    }
}
