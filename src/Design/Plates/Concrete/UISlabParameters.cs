/*
 * Exposes a concrete slab design parameter set to a property grid and turns each edit into a
 * pending copy instead of changing the committed builder. Getters read from mOriginal, the
 * committed ConcreteSlabParameterBuilder, while each setter discards any pending copy, clones
 * mOriginal through UpdateTemplate and writes the one changed value into mTemplate. Environmental
 * and bar edits live in their own editor objects and are folded in only when Template is read.
 * ClearTemplate takes the next committed builder and re-syncs the x-direction choice, the
 * environmental editor and the bar editor from it. Overrides of the UIObject hooks decide which
 * rows show, their order, their read-only state and their dropdown values.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Design.Members.Concrete;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IXRARIX.Design.Plates.Concrete
{
    /// <summary>
    /// Callers read Template after edits; a null result means nothing differs from Original.
    /// </summary>
    [DisplayName("Slab Design")]
    public class UISlabParameters : UIObject
    {
        /// <summary>
        /// The three GLOBAL values become the unit global vectors in the RebarXDirection setter;
        /// CUSTOM leaves the vector to DeltaX, DeltaY, DeltaZ or SetCustomRebarXVector.
        /// </summary>
        public enum ETRebarXDirection
        {
            GLOBAL_X, GLOBAL_Y, GLOBAL_Z,
            CUSTOM
        }

        /// <summary>
        /// Bar editor variant that labels rows by local direction: a location for which IsX is true
        /// gets "Size (x-dir)" and "Spacing (x-dir)", and size and spacing rows share one
        /// description text.
        /// </summary>
        private class UIBars : UISlabBars
        {
            public UIBars(bool oneLayer, SlabBars bars, bool? useMetric) : base(oneLayer, bars, useMetric) { }

            protected override string SizeName(Location location)
            {
                return "Size (" + Dir(location) + "-dir)";
            }

            protected override string SizeDescription(Location location)
            {
                return Description(location);
            }

            protected override string SpacingName(Location location)
            {
                return "Spacing (" + Dir(location) + "-dir)";
            }

            protected override string SpacingDescription(Location location)
            {
                return Description(location);
            }

            /// <summary>
            /// Joins the text from MatName with the direction, giving a sentence ending in
            /// "reinforcement details in the local x-direction for the wall/slab." for an x
            /// location.
            /// </summary>
            private static string Description(Location location)
            {
                return MatName(location) + 
                    " reinforcement details in the local " + Dir(location) + "-direction for the wall/slab.";
            }

            /// <summary>
            /// Any location for which IsX is false is labelled "y".
            /// </summary>
            private static string Dir(Location location)
            {
                return IsX(location) ? "x" : "y";
            }
        }

        /// <summary>
        /// Committed parameter set that all getters read, so an edit does not show in the grid
        /// until a new builder arrives through ClearTemplate.
        /// </summary>
        private ConcreteSlabParameterBuilder mOriginal;
        /// <summary>
        /// Pending copy of mOriginal holding the latest property edit; null means no pending
        /// property edit, though the Template getter may still create it from enviro or bar edits.
        /// </summary>
        private ConcreteSlabParameterBuilder mTemplate;

        /// <summary>
        /// Fixed for the lifetime of this object and passed to the reinforcement by the cover
        /// getters.
        /// </summary>
        private readonly double mThickness;
        /// <summary>
        /// Kept apart from the vector so a CUSTOM choice is held even while the committed vector
        /// still lies on a global axis.
        /// </summary>
        private ETRebarXDirection mXDirectionType;
        /// <summary>
        /// Bar editor created in the constructor; GetReinf reads its Bars and ClearTemplate
        /// replaces them.
        /// </summary>
        private readonly UISlabBars mBars;
        private UIEnviroParameters mEnviro;

        /// <summary>
        /// Sort key for BrowsableProperties, which places whole categories in this order.
        /// </summary>
        private static readonly System.Collections.Immutable.ImmutableList<string> mCategoryOrder = 
            System.Collections.Immutable.ImmutableList<string>.Empty
                  .Add("Concrete")
                  .Add("Minimum Steel")
                  .Add("Reinforcement (General)")
                  .Add("Reinforcement (Top Mat)")
                  .Add("Reinforcement (Bottom Mat)")
                  .Add("Reinforcement (Single Mat)")
                  .Add("Environmental Structures");


        /// <summary>
        /// Display-name to enum maps built by MakeLazyMap on first use and shared by all instances;
        /// EnumConverter hands them to the grid.
        /// </summary>
        private static readonly Lazy<IReadOnlyDictionary<string, System.Enum>> mCodeTypeMap = MakeLazyMap(
            ConcreteCodes.SlabSpecifications, ConcreteCodes.Name);

        private static readonly Lazy<IReadOnlyDictionary<string, System.Enum>> mMinimumSteelPlacementDictionary =
            MakeLazyMap(ConcreteSlabUtility.MinSteelPlacementTypes, ConcreteSlabUtility.Description);

        private static readonly Lazy<IReadOnlyDictionary<string, System.Enum>> mMinimumSteelOptionDictionary =
            MakeLazyMap(ConcreteSlabUtility.MinSteelOptionTypes, ConcreteSlabUtility.Description);


        /// <summary>
        /// Fixed display labels for the spacing options; unlike the Lazy maps these are built when
        /// the class is initialized.
        /// </summary>
        private static readonly Dictionary<string, System.Enum> mSpacingCheckDictionary =
                        new Dictionary<string, System.Enum>()
                        {
                            { "One-Way Slab", SpacingCheckOption.ONEWAYSLAB },
                            { "Two-Way Slab", SpacingCheckOption.TWOWAYSLAB },
                            { "Wall", SpacingCheckOption.WALL },
                            { "None", SpacingCheckOption.NONE }
                        };

        private static readonly Dictionary<string, System.Enum> mReinforcementLayoutDictionary =
            new Dictionary<string, System.Enum>()
            {
                { "Global X", ETRebarXDirection.GLOBAL_X},
                { "Global Y", ETRebarXDirection.GLOBAL_Y },
                { "Global Z", ETRebarXDirection.GLOBAL_Z },
                { "Custom Direction", ETRebarXDirection.CUSTOM }
            };

        [Browsable(false)]
        public ConcreteSlabParameterBuilder Original
        {
            get { return mOriginal; }
        }

        [Browsable(false)]
        public ConcreteSlabParameterBuilder Template
        {
            // Reading Template can create it. When no property edit is pending, an environmental
            // template that differs from the committed one takes precedence; only when it matches
            // is the reinforcement rebuilt from the bar editor and compared with the committed
            // one. If neither differs the result stays null. Once created, later reads return the
            // same object until a setter or ClearTemplate clears it.
            get
            {
                // update to template
                if (mTemplate == null)
                {
                    if (mEnviro.Template != null && mEnviro.Template != mOriginal.EnviroParameters)
                    {
                        UpdateTemplate();
                        mTemplate.EnviroParameters = mEnviro.Template;
                    }
                    else
                    {
                        ISlabReinforcement reinf = GetReinf();
                        if (reinf != null && !reinf.Equals(mOriginal.Reinforcement))
                        {
                            UpdateTemplate();
                            mTemplate.Reinforcement = reinf;
                        }
                    }
                }

                return mTemplate;
            }
        }

        /// <summary>
        /// Re-syncs with a newly committed builder and returns true when the rebuilt bar set
        /// compares equal with == to the previous one. mOriginal must be replaced before
        /// GetSlabBars runs, since GetSlabBars reads it.
        /// </summary>
        public bool ClearTemplate(ConcreteSlabParameterBuilder original)
        {
            // A CUSTOM choice that has no vector yet is kept while the vector is unchanged.
            if (original.RebarXVector != mOriginal.RebarXVector)
                mXDirectionType = SetRebarXDirection(original.RebarXVector);
            mOriginal = original;
            mTemplate = null;

            // The environmental editor is reset against the new committed values and code type.
            mEnviro.ResetTemplate(mOriginal.EnviroParameters, mOriginal.CodeType);

            SlabBars oldBars = mBars.Bars;
            mBars.Bars = GetSlabBars();
            mBars.UseOneLayer = mOriginal.UseOneLayer;
            mBars.UseMetric = mOriginal.UseMetricBars;

            return mBars.Bars == oldBars;
        }

        /// <summary>
        /// Starts a fresh pending copy from mOriginal, replacing any earlier template; callers
        /// write one change into it right after.
        /// </summary>
        public void UpdateTemplate()
        {
            mTemplate = new ConcreteSlabParameterBuilder(mOriginal);
        }

        /// <summary>
        /// Unlike the Delta setters, this leaves mXDirectionType as it is.
        /// </summary>
        public void SetCustomRebarXVector(ImmutableVector barX)
        {
            UpdateTemplate();
            mTemplate.RebarXVector = barX;
        }

        /// <summary>
        /// parameters goes through a debug object assertion. mOriginal must be assigned first
        /// because the enviro editor, the bar editor and the direction type are all derived from
        /// it.
        /// </summary>
        public UISlabParameters(ConcreteSlabParameterBuilder parameters, double thickness)
        {
            Debugging.AssertObject(parameters, "parameters sent to UISlabParameters");

            mOriginal = parameters;
            EnviroParameters = new UIEnviroParameters(mOriginal.EnviroParameters, mOriginal.CodeType);
            mBars = new UISlabBars(parameters.UseOneLayer, GetSlabBars(), parameters.UseMetricBars);
            mTemplate = null;

            mThickness = thickness;
            // The direction type is derived from the original's vector. Later vector edits go into
            // mTemplate and do not change it.
            mXDirectionType = SetRebarXDirection(mOriginal.RebarXVector);
        }

        /// <summary>
        /// Tests global X, then Y, then Z, and returns the first axis the vector is aligned with; a
        /// diagonal vector such as (1, 1, 0) yields CUSTOM. It only returns the value and leaves
        /// assignment to the caller.
        /// </summary>
        private ETRebarXDirection SetRebarXDirection(ImmutableVector rebarXVector)
        {
            if (rebarXVector.IsAligned(Cartesian.X, true))
            {
                return ETRebarXDirection.GLOBAL_X;
            }
            else if (rebarXVector.IsAligned(Cartesian.Y, true))
            {
                return ETRebarXDirection.GLOBAL_Y;
            }
            else if (rebarXVector.IsAligned(Cartesian.Z, true))
            {
                return ETRebarXDirection.GLOBAL_Z;
            }

            return ETRebarXDirection.CUSTOM;
        }

        #region Properties

        #region Concrete

        /// <summary>
        /// Read-only; the value comes from the constructor.
        /// </summary>
        [Category("Concrete"), DisplayName("Thickness")]
        [Description("Concrete slab thickness.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Thickness
        {
            get { return mThickness; }
        }

        [Category("Concrete"), DisplayName("Specification")]
        [Description("The specification used for code checks and design.")]
        public ConcreteCodes.Specification CodeType
        {
            get { return mOriginal.CodeType; }
            // Changing the code also calls InvalidateCategories, since Visible, DisplayName and
            // Description depend on the code type for the enviro, high seismic and flexural AsMin
            // rows.
            set
            {
                mTemplate = null;
                if (mOriginal.CodeType != value)
                {
                    UpdateTemplate();
                    mTemplate.CodeType = value;                    
                    InvalidateCategories();
                }
            }
        }

        [Category("Concrete"), DisplayName("High Seismic?"), BooleanText("Yes", "No")]
        [Description("When this box is checked, lower capacity reduction factors (phi) will be used. See ACI 21.2.4")]
        public bool HighSeismic
        {
            get { return mOriginal.HighSeismic; }
            // Like each setter here, this first drops any pending template, then compares with the
            // committed value, and only on a difference clones mOriginal and writes the new value.
            // Setting a value back to the committed one leaves mTemplate null, so Template falls
            // back to enviro or bar edits.
            set
            {
                mTemplate = null;
                if (HighSeismic != value)
                {
                    UpdateTemplate();
                    mTemplate.HighSeismic = value;                   
                }
            }
        }

        [Category("Concrete"), DisplayName("Overstrength?"), BooleanText("Yes", "No")]
        [Description("Should the elements use the seismic overstrength load combinations for design?")]
        public bool UseSeismicOverstrength
        {
            get { return mOriginal.UseSeismicOverstrength; }
            set
            {
                mTemplate = null;
                if (UseSeismicOverstrength != value)
                {
                    UpdateTemplate();
                    mTemplate.UseSeismicOverstrength = value;                   
                }
            }
        }

        /// <summary>
        /// Inverted view of Enabled: setting this to true stores Enabled = false in the template.
        /// </summary>
        [Category("Concrete"), DisplayName("Disable Checks?"), BooleanText("Yes", "No")]
        [Description("When turned on, plates in this mesh will not be checked.")]
        public bool DisableChecks
        {
            get { return !mOriginal.Enabled; }
            set
            {
                mTemplate = null;
                if (DisableChecks != value)
                {
                    UpdateTemplate();
                    mTemplate.Enabled = !value;
                }
            }
        }

        #endregion
        #region Minimum Steel

        /// <summary>
        /// This choice drives the visibility of the wall direction, placement and custom ratio rows
        /// in Visible.
        /// </summary>
        [Category("Minimum Steel"), DisplayName("Min. Steel Ratio")]
        [Description("Select the method used to calculate the minimum reinforcement ratio for design checks.")]
        public MinimumSteelOption MinimumSteelOption
        {
            get { return mOriginal.MinimumSteelOption; }
            set
            {
                mTemplate = null;
                if (MinimumSteelOption != value)
                {
                    UpdateTemplate();
                    mTemplate.MinimumSteelOption = value;
                }
            }
        }

        [Category("Minimum Steel"), DisplayName("Check Flexural AsMin Provision?"), BooleanText("Yes", "No")]
        [Description("Should the flexural AsMin provisions be included in checking the minimum required area of flexural reinforcement?")]
        public bool CheckFlexuralAsMin
        {
            get { return mOriginal.CheckFlexuralAsMin; }
            set
            {
                mTemplate = null;
                if (CheckFlexuralAsMin != value)
                {
                    UpdateTemplate();
                    mTemplate.CheckFlexuralAsMin = value;                   
                }
            }
        }

        [Category("Minimum Steel"), DisplayName("Max Spacing Limits")]
        [Description("Select the method used to check the maximum bar spacing limits.\r\nMinimum spacing limits are always checked.")]
        public SpacingCheckOption SpacingCheckOption
        {
            get { return mOriginal.SpacingCheckOption; }
            set
            {
                mTemplate = null;
                if (SpacingCheckOption != value)
                {
                    UpdateTemplate();
                    mTemplate.SpacingCheckOption = value;
                }
            }
        }
        
        [Category("Minimum Steel"), DisplayName("Min. Steel Placement")]
        [Description("Select where the minimum steel should be placed in the cross section during desing checks.")]
        public MinimumSteelPlacement MinimumSteelPlacement
        {
            get { return mOriginal.MinimumSteelPlacement; }
            set
            {
                mTemplate = null;
                if (MinimumSteelPlacement != value)
                {
                    UpdateTemplate();
                    mTemplate.MinimumSteelPlacement = value;
                }
            }
        }

        [Category("Minimum Steel"), DisplayName("Are x-bars Vertical?"), BooleanText("Yes", "No")]
        [Description("Are the x-direction bars oriented vertically? Used for wall minimum steel calculations.")]
        public bool IsXVerticalDirection
        {
            get { return mOriginal.IsXVerticalDirection; }
            set
            {
                mTemplate = null;
                if (IsXVerticalDirection != value)
                {
                    UpdateTemplate();
                    mTemplate.IsXVerticalDirection = value;                   
                }
            }
        }

        /// <summary>
        /// Limited to 0..1 by the Units attribute; whether the value changed is decided by
        /// DoubleUtility.Equals.
        /// </summary>
        [Category("Minimum Steel")]
        [DisplayName("As/Ag (x-dir)")]
        [Description("Minimum reinforcement ratio to be used for the x-direction bars during design checks.")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.SPECIFIED_RANGE, 0, 1)]
        public double CustomXRhoMin
        {
            get { return mOriginal.XdirectionRhoMin; }
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(CustomXRhoMin, value))
                {
                    UpdateTemplate();
                    mTemplate.XdirectionRhoMin = value;
                }
            }
        }
        
        [Category("Minimum Steel")]
        [DisplayName("As/Ag (y-dir)")]
        [Description("Minimum reinforcement ratio to be used for the y-direction bars during design checks.")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.SPECIFIED_RANGE, 0, 1)]
        public double CustomYRhoMin
        {
            get { return mOriginal.YdirectionRhoMin; }
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(CustomYRhoMin, value))
                {
                    UpdateTemplate();
                    mTemplate.YdirectionRhoMin = value;
                }
            }
        }


        #endregion
        #region Reinforcemnet (General)

        /// <summary>
        /// Committed reinforcement; setters derive the template's reinforcement from this, not from
        /// mTemplate.
        /// </summary>
        private ISlabReinforcement Reinf
        {
            get { return mOriginal.Reinforcement; }
        }

        [Category("Reinforcement (General)"), DisplayName("Use Metric Bars?"), BooleanText("Yes", "No")]
        [Description("Use metric rebar sizes during design checks?  \r\nAlso causes design results to be reported on a per meter basis.\r\nUnits for spacing and yield stress are set globally in the Project Units Dialog.")]
        public bool UseMetricBars
        {
            get { return mOriginal.UseMetricBars; }
            set
            {
                mTemplate = null;
                if (UseMetricBars != value)
                {
                    UpdateTemplate();
                    mTemplate.UseMetricBars = value;
                }
            }
        }

        [Category("Reinforcement (General)"), DisplayName("Steel Fy")]
        [Description("Yield stress of the main longitudinal steel reinforcement in the wall/slab.")]
        [Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double SteelFy
        {
            get { return Reinf.Fy; }
            // The template's reinforcement is replaced by the result of Reinf.WithFy, so only
            // yield stress differs from the committed one.
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(SteelFy, value))
                {
                    UpdateTemplate();
                    mTemplate.Reinforcement = Reinf.WithFy(value);
                }
            }
        }

        [Category("Reinforcement (General)")]
        [DisplayName("Direction of x-bars")]
        [Description("Choose the global direction for the x-reinforcement.")]
        public ETRebarXDirection RebarXDirection
        {
            // Returns the stored choice; it is not recomputed from the vector.
            get { return mXDirectionType; }
            set
            {
                mTemplate = null;
                if (RebarXDirection != value)
                {
                    // The choice is stored right away, outside the template. CUSTOM matches no
                    // case below, so no template is created and the vector stays as committed
                    // until DeltaX, DeltaY or DeltaZ is edited.
                    mXDirectionType = value;
                    switch (value)
                    {
                        case ETRebarXDirection.GLOBAL_Y:
                            UpdateTemplate();
                            mTemplate.RebarXVector = ImmutableVector.GlobalY;
                            break;
                        case ETRebarXDirection.GLOBAL_Z:
                            UpdateTemplate();
                            mTemplate.RebarXVector = ImmutableVector.GlobalZ;
                            break;
                        case ETRebarXDirection.GLOBAL_X:
                            UpdateTemplate();
                            mTemplate.RebarXVector = ImmutableVector.GlobalX;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Read-only text of the committed vector, rendered by PrintVector in NICE_UNIT format with
        /// no unit label; Visible shows it only for CUSTOM.
        /// </summary>
        [Category("Reinforcement (General)")]
        [DisplayName("  X-Bar Vector")]
        [DialogControl]
        public string CustomXVector
        {
            get
            {
                return mOriginal.RebarXVector.PrintVector(ETUnitFormat.NICE_UNIT, 1, ETShowUnit.NO_UNIT);
            }
        }


        /// <summary>
        /// Hidden components of the committed vector. Each Delta setter rebuilds the whole vector
        /// from the new value plus the two committed components: with a committed vector (1, 0, 0),
        /// setting DeltaY to 0.5 stores (1, 0.5, 0).
        /// </summary>
        [Browsable(false)]
        public double DeltaX
        {
            get { return mOriginal.RebarXVector.X; }
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(DeltaX, value))
                {
                    UpdateTemplate();
                    mTemplate.SetCustomRebarXVector(value, DeltaY, DeltaZ);
                }
            }
        }

        [Browsable(false)]
        public double DeltaY
        {
            get { return mOriginal.RebarXVector.Y; }
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(DeltaY, value))
                {
                    UpdateTemplate();
                    mTemplate.SetCustomRebarXVector(DeltaX, value, DeltaZ);
                }
            }
        }

        [Browsable(false)]
        public double DeltaZ
        {
            get { return mOriginal.RebarXVector.Z; }
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(DeltaZ, value))
                {
                    UpdateTemplate();
                    mTemplate.SetCustomRebarXVector(DeltaX, DeltaY, value);
                }
            }
        }

        /// <summary>
        /// Any value other than exactly "Single Mat" yields two mats; the dropdown offers only
        /// "Double Mat" and "Single Mat".
        /// </summary>
        [Category("Reinforcement (General)"), DisplayName("Bar Configuration")]
        [Description("Configuration of the reinforcement in the wall/slab."), StringComboBox]
        public string BarConfiguration
        {
            get { return mOriginal.UseOneLayer ? "Single Mat" : "Double Mat"; }
            set
            {
                mTemplate = null;
                if (BarConfiguration != value)
                {
                    UpdateTemplate();
                    mTemplate.UseOneLayer = value == "Single Mat";
                }
            }
        }

        /// <summary>
        /// The reinforcement derives the cover from mThickness.
        /// </summary>
        [Category("Reinforcement (General)"), DisplayName("Top Cover")]
        [Description("Clear distance between the outter reinforcing mat and the top of the wall/slab.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double TopCover
        {
            get { return Reinf.GetTopCover(mThickness); }
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(TopCover, value))
                {
                    UpdateTemplate();
                    // For a single mat the template is still created but keeps the committed
                    // reinforcement; IsPropertyReadOnly locks this row in that case.
                    if (Reinf is TwoMatReinforcement tmr)
                        mTemplate.Reinforcement = tmr.WithTopCover(value);
                }
            }
        }

        [Category("Reinforcement (General)"), DisplayName("Bottom Cover")]
        [Description("Clear distance between the outter reinforcing mat and the bottom of the wall/slab.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double BottomCover
        {
            get { return Reinf.GetBottomCover(mThickness); }
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(BottomCover, value))
                {
                    UpdateTemplate();

                    // Both mat layouts take a bottom cover; any other ISlabReinforcement keeps the
                    // copied value.
                    if (Reinf is TwoMatReinforcement tmr)
                        mTemplate.Reinforcement = tmr.WithBottomCover(value);
                    else if(Reinf is SingleMatReinforcement smr)
                        mTemplate.Reinforcement = smr.WithBottomCover(value);
                }
            }
        }

        public UISlabBars Bars
        {
            get { return mBars; }
        }
        #endregion
        #region Reinforcment (Double Mat)

        [Category("Reinforcement (Top Mat)")]
        [DisplayName("Are x-bars Top Layer?")]
        [Description("Are the x-direction bars the top layer (local +z side) of the mat?")]
        [BooleanText("Yes", "No")]
        public bool AreTopMatXBarsTopLayer
        {
            // Reports false when the committed layout is not two-mat; Visible hides this category
            // then.
            get { return GetDoubleMatOrientation(isTop: true); }
            set
            {
                mTemplate = null;
                if (AreTopMatXBarsTopLayer != value)
                {
                    UpdateTemplate();
                    SetDoubleMatOrientation(value, isTopMat: true);
                }
            }
        }

        [Category("Reinforcement (Bottom Mat)")]
        [DisplayName("Are x-bars Top Layer?")]
        [Description("Are the x-direction bars the top layer (local +z side) of the mat?")]
        [BooleanText("Yes", "No")]
        public bool AreBottomMatXBarsTopLayer
        {
            get { return GetDoubleMatOrientation(isTop: false); }
            set
            {
                mTemplate = null;
                if (AreBottomMatXBarsTopLayer != value)
                {
                    UpdateTemplate();
                    SetDoubleMatOrientation(value, isTopMat: false);
                }
            }
        }

        #endregion
        #region Single Mat

        [Category("Reinforcement (Single Mat)")]
        [DisplayName("Are x-bars Top Layer?")]
        [Description("Are the x-direction bars the top layer (local +z side) of the mat?")]
        [BooleanText("Yes", "No")]
        public bool AreSingleMatXBarsTopLayer
        {
            // Reports false when the committed layout is not single mat; Visible hides this
            // category then.
            get { return GetSingleMatOrientation(); }
            set
            {
                mTemplate = null;
                if (AreSingleMatXBarsTopLayer != value)
                {
                    UpdateTemplate();
                    SetSingleMatOrientation(value);
                }
            }
        }

        #endregion

        /// <summary>
        /// The private setter is used only by the constructor.
        /// </summary>
        public UIEnviroParameters EnviroParameters
        {
            get { return mEnviro; }
            private set { mEnviro = value; }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Property rules return false to hide a row and otherwise fall through. The category
        /// checks and the EnviroParameters and HighSeismic rules return their own answer, so
        /// base.Visible is not consulted for those. For example, MinimumSteelPlacement is hidden
        /// when the option is None or a single mat is used.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            #region ConcreteSlabPropertyBuilder

            if (propertyName == "IsXVerticalDirection")
            {
                if(MinimumSteelOption != MinimumSteelOption.Wall)
                    return false;
            }

            if (propertyName == "MinimumSteelPlacement")
            {
                if (MinimumSteelOption == MinimumSteelOption.None || mOriginal.UseOneLayer)
                    return false;
            }

            if (propertyName == "CustomXRhoMin")
            {
                if (MinimumSteelOption != MinimumSteelOption.UserSpecifiedRatio)
                    return false;
            }

            if (propertyName == "CustomYRhoMin")
            {
                if (MinimumSteelOption != MinimumSteelOption.UserSpecifiedRatio)
                    return false;
            }

            if (propertyName == "CustomXVector")
            {
                if (RebarXDirection != ETRebarXDirection.CUSTOM)
                    return false;
            }

            if (categoryName == "Reinforcement (Top Mat)" || categoryName == "Reinforcement (Bottom Mat)")
            {
                return !mOriginal.UseOneLayer;
            }

            if (categoryName == "Reinforcement (Single Mat)")
            {
                return mOriginal.UseOneLayer;
            }

            if (propertyName == "EnviroParameters")
            {
                // Environmental rows apply only to ACI 350 codes, while HighSeismic shows for ACI
                // 318 or ACI 350.
                return ConcreteCodes.IsACI350Spec(mOriginal.CodeType);            
            }

            if (propertyName == "HighSeismic")
            {
                return ConcreteCodes.IsACI318Spec(mOriginal.CodeType) || ConcreteCodes.IsACI350Spec(mOriginal.CodeType);
            }

            #endregion

            return base.Visible(propertyName, categoryName);
        }

        public override bool IsPropertyReadOnly(string propertyName)
        {
            // TopCover is locked for a single mat because its setter changes only two-mat
            // reinforcement.
            if (propertyName == "TopCover")
            {
                return mOriginal.UseOneLayer;
            }

            return base.IsPropertyReadOnly(propertyName);
        }

        public override IEnumerable<IXRARIXPropertyInfo> BrowsableProperties()
        {
            // Groups rows by category and orders the groups by position in mCategoryOrder; a
            // category not in the list gets IndexOf -1 and sorts ahead of all listed ones. OrderBy
            // is stable, so rows inside a group keep the base order.
            return from @group in base.BrowsableProperties().GroupBy(p => p.Category).OrderBy(category => mCategoryOrder.IndexOf(category.Key))
                   from groupMember in @group
                   select groupMember;
        }

        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            // These labels match the strings that the BarConfiguration getter and setter use.
            if (propertyName == "BarConfiguration")
            {
                return new List<string>()
                {
                    "Double Mat",
                    "Single Mat"
                };
            }
            return new List<string>()
            {
                "work needed"
            };

        }

        public override IReadOnlyDictionary<string, System.Enum> EnumConverter(string propertyName)
        {
            // Exact property names are checked first. After them, any property whose name contains
            // "size" in any letter case gets the metric or imperial rebar size map, chosen by the
            // committed UseMetricBars.
            if (propertyName == "MinimumSteelOption")
                return mMinimumSteelOptionDictionary.Value;
            else if (propertyName == "MinimumSteelPlacement")
                return mMinimumSteelPlacementDictionary.Value;
            else if (propertyName == "SpacingCheckOption")
                return mSpacingCheckDictionary;
            else if (propertyName == "RebarXDirection")
                return mReinforcementLayoutDictionary;
            else if (propertyName == "CodeType")
                return mCodeTypeMap.Value;
            else if (propertyName.ToLower().Contains("size"))
            {
                if (UseMetricBars)
                {
                    return Rebar.MetricSizeMap;
                }
                else
                {
                    return Rebar.ImperialSizeMap;
                }
            }
            return base.EnumConverter(propertyName);
        }

        public override string DisplayName(string propertyName)
        {
            // The label follows the code: the reference text from ConcreteCodes for the current
            // code type, followed by " Min Steel".
            if (propertyName == "CheckFlexuralAsMin")
            {
                return FlexuralAsMinReference() + " Min Steel";
            }
            return base.DisplayName(propertyName);
        }

        public override string Description(string propertyName)
        {
            if (propertyName == "CheckFlexuralAsMin")
            {
                return "Should the minimum steel requirements of " + FlexuralAsMinReference() + " be checked for flexural bars in tension?";
            }

            return base.Description(propertyName);
        }
        #endregion\

        private string FlexuralAsMinReference()
        {
            return ConcreteCodes.FlexuralAsMinReference(mOriginal.CodeType);
        }

        /// <summary>
        /// Reads the x-on-top flag of the top or bottom mat of the committed two-mat layout.
        /// </summary>
        private bool GetDoubleMatOrientation(bool isTop)
        {
            if (Reinf is TwoMatReinforcement tmr)
                return isTop ? tmr.Top.IsXOnTop : tmr.Bottom.IsXOnTop;

            return false;
        }

        /// <summary>
        /// mTemplate must already exist, so callers run UpdateTemplate first. This picks the top or
        /// bottom mat, sets which bar set lies on top, and writes the two-mat reinforcement holding
        /// that mat into the template.
        /// </summary>
        private void SetDoubleMatOrientation(bool isXTopLayer, bool isTopMat)
        {
            if (Reinf is TwoMatReinforcement tmr)
            {
                ReinforcingMat? newMat = isXTopLayer ?
                    isTopMat ? tmr.Top.WithXOnTop() : tmr.Bottom.WithXOnTop() :
                    isTopMat ? tmr.Top.WithYOnTop() : tmr.Bottom.WithYOnTop();
                mTemplate.Reinforcement = isTopMat ? tmr.WithTopMat(newMat) : tmr.WithBottomMat(newMat);
            }
        }

        private bool GetSingleMatOrientation()
        {
            if (Reinf is SingleMatReinforcement smr)
                return smr.Mat.IsXOnTop;

            return false;
        }

        /// <summary>
        /// Same steps for the single mat; it also needs UpdateTemplate to have run.
        /// </summary>
        private void SetSingleMatOrientation(bool isXTopLayer)
        {
            if (Reinf is SingleMatReinforcement smr)
            {
                ReinforcingMat? newMat = isXTopLayer ?
                        smr.Mat.WithXOnTop() : smr.Mat.WithYOnTop();
                mTemplate.Reinforcement = smr.WithMat(newMat);
            }
        }

        /// <summary>
        /// Packs the committed bars into SlabBars slots: a single mat fills the two single slots
        /// and leaves the four two-mat slots null. Any other layout is read as two-mat, leaving the
        /// single slots null.
        /// </summary>
        private SlabBars GetSlabBars()
        {
            if (mOriginal.Reinforcement is SingleMatReinforcement smr)
                return new SlabBars(smr.Mat.XBars, smr.Mat.YBars, null, null, null, null);
            else
            {
                var tmr = mOriginal.Reinforcement as TwoMatReinforcement;
                return new SlabBars(null, null, tmr.Top.XBars, tmr.Top.YBars, tmr.Bottom.XBars, tmr.Bottom.YBars);
            }
        }

        /// <summary>
        /// Inverse of GetSlabBars: puts the edited bars from the bar editor into the committed
        /// mats, slot for slot. Template compares the result with the committed reinforcement to
        /// decide whether a bar edit is pending.
        /// </summary>
        private ISlabReinforcement GetReinf()
        {
            SlabBars bars = mBars.Bars;

            if (mOriginal.Reinforcement is SingleMatReinforcement smr)
            {
                ReinforcingMat mat = smr.Mat.WithXBars(bars.SingleX).WithYBars(bars.SingleY);
                return smr.WithMat(mat);
            }
            else
            {
                var tmr = mOriginal.Reinforcement as TwoMatReinforcement;
                ReinforcingMat top = tmr.Top.WithXBars(bars.TopX).WithYBars(bars.TopY);
                ReinforcingMat bottom = tmr.Bottom.WithXBars(bars.BottomX).WithYBars(bars.BottomY);
                return tmr.WithTopMat(top).WithBottomMat(bottom);
            }
        }
    }
}
