/*
 * Three property-grid view models wrap mesh settings, project-wide wind criteria and load-case
 * wind parameters, and their attributes set each row's category, label, unit kind and Yes/No text.
 * UIMeshSettings and UIWindLoadCriteria handle an edit by replacing their wrapped object with the
 * result of the matching With method. UIWindLoadParameters never alters the object it reads from.
 * Each of its setters instead records at most one pending change in Template, as a copy of Orginal
 * with a single field changed. Visible overrides hide dependent rows until the boolean that gates
 * them is on.
 */
using System.ComponentModel;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Data.Materials;
using IXRARIX.VisualAnalysis.Data;

namespace IXRARIX.VisualAnalysis.Management.ViewModels
{
    /// <summary>
    /// Every setter reassigns Settings to whatever the With method returns, so callers should read
    /// the edited result from Settings rather than rely on the reference passed to the constructor.
    /// </summary>
    public class UIMeshSettings : UIObject
    {
        #region Constructor(s)

        public UIMeshSettings(MeshSettings orig)
        {
            // The reference is stored as given. Every property reads through Settings, so it must
            // be set before the grid queries any row.
            Settings = orig;
        }

        #endregion
        #region Public Properties

        [Description("Specifies that meshed plates carry only in-plane \r\nforce or stress, with no out-of-plane bending.")]
        [BooleanText("Yes", "No")]
        [Category("Meshing")]
        [DisplayName("Membrane Only")]
        public bool MembraneOnly
        {
            get => Settings.MembraneOnly;
            set
            {
                Settings = Settings.WithMembraneOnly(value);
            }
        }


        [Description("Specify the thickness used for the plate elements generated during meshing of this area.")]
        [Category("Meshing")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName("Mesh Thickness")]
        public double MeshThickness
        {
            get => Settings.Thickness;
            set
            {
                Settings = Settings.WithThickness(value);
            }
        }


        [Description("Specify the material used for the plate elements generated during meshing of this area.")]
        [Category("Meshing")]
        [DialogControl]
        [DisplayName("Mesh Material")]
        public string MeshMaterial =>  Settings.Material.ShortName;
        public void SetMaterial(Material mat)
        {
            Settings = Settings.WithMaterial(mat);
        }


        [Description("Select to exlude the weight of the generated plates from the analysis.")]
        [Category("Meshing")]
        [DisplayName("Weightless?")]
        public bool Weightless
        {
            get => Settings.Weightless;
            set
            {
                Settings = Settings.WithWeightless(value);
            }
        }


        [DisplayName("Stiffness %")]
        [Category("Meshing")]
        [Description("The percentage of the plate's stiffness (bending and membrane) to use. This is a crude way to analyze with\r\ncracked concerete or reduced stiffness in steel due to residual stress.")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double StiffnessFactor
        {
            // The stored factor is a fraction and the grid shows a percentage. A stored 0.75
            // displays as 75, and typing 50 stores 0.5 through the setter.
            get => Settings.StiffnessFactor * 100.0;
            set
            {
                Settings = Settings.WithStiffnessFactor(value / 100.0);
            }
        }


        [BooleanText("Yes", "No")]
        [DisplayName("Create Soil Springs")]
        [Category("Meshing")]
        [Description("Specify whether you would like to apply springs beneath the mesh nodes \r\nto represent soil springs.")]
        public bool CreateSoilSprings
        {
            get => Settings.CreateSoilSprings;
            set
            {
                Settings = Settings.WithCreateSoilSprings(value);
            }
        }

        [Category("Meshing")]
        [BooleanText("Yes", "No")]
        [Description("Specify whether you would like to apply springs representing soil\r\nin contact with area bottom-Z face otherwise soil springs will be\r\napplied represnting soil in contact with the top+Z face.")]
        [DisplayName("Soil On Bottom")]
        public bool SoilSpringOnBottomFace
        {
            get => Settings.SoilSpringBottomFace;
            set
            {
                Settings = Settings.WithSoilSpringsBottomFace(value);
            }
        }


        [Units(ETUnit.DENSITY_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Category("Meshing")]
        [DisplayName("Subgrade Modulus")]
        [Description("Specifies the stiffness of the soil supporting the area.  You may get this number \r\nfrom the soil field report or from a textbook listing common values.")]
        public double SoilSubgrade
        {
            get => Settings.SoilSubgrade;
            set
            {
                // This is the only mesh setter that skips the With call when the value is
                // unchanged. The comparison is an exact double equality, so any difference,
                // however small, still produces a new Settings.
                if (Settings.SoilSubgrade != value) Settings = Settings.WithSoilSubgrade(value);
            }
        }
        
        [BooleanText("Yes", "No")]
        [Category("Meshing")]
        [DisplayName("Override Mesh Size")]
        [Description("Specify whether you would like to override the plate element count \r\nfor this area.  Use this to control the size of plates in your model.")]
        public bool OverrideCount
        {
            // The UI name OverrideCount maps onto OverrideSize and WithOverrideSize. Visible uses
            // this UI name to decide whether ElementArea is shown.
            get => Settings.OverrideSize;
            set
            {
                Settings = Settings.WithOverrideSize(value);
            }
        }


        [Units(ETUnit.AREA_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Category("Meshing")]
        [Description("Specify a desired plate element area for this area.  This is useful \r\nfor controlling where plates are small or large in your model.")]
        [DisplayName("  Element Area")]
        public double ElementArea
        {
            // Reads MaxElementArea. The unit range is NOT_NEGATIVE_VALUE, so zero is accepted
            // here, unlike the POSITIVE_VALUE rows above.
            get => Settings.MaxElementArea;
            set
            {
                Settings = Settings.WithElementArea(value);
            }
        }


        /// <summary>
        /// Hidden from the grid but publicly settable, so the owner can both read back the edited
        /// settings and swap in a different object.
        /// </summary>
        [Browsable(false)]
        public MeshSettings Settings { get; set; }

        #endregion
        #region Public Methods

        /// <summary>
        /// ElementArea follows OverrideCount, and both soil spring detail rows follow
        /// CreateSoilSprings. Hiding a row does not clear its value, which stays in Settings. Every
        /// other property falls through to the base rule.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            if (propertyName == nameof(ElementArea)) return OverrideCount;
            if (propertyName == nameof(SoilSubgrade) || propertyName == nameof(SoilSpringOnBottomFace)) return CreateSoilSprings;
            return base.Visible(propertyName, categoryName);
        }

        #endregion

    }

}

namespace IXRARIX.VisualAnalysis.Management.ViewModels
{
    #region Using Directives

    using System.ComponentModel;

    using IXRARIX.Data;
    using IXRARIX.Core.Units;
    using IXRARIX.Core.Utility.Reflection;

    using IXRARIX.VisualAnalysis.Data;
    using IXRARIX.Core.Utility;

    #endregion

    /// <summary>
    /// Edits the project-wide wind criteria using the same replace-on-set pattern as the mesh
    /// settings, with the edited object exposed through Criteria.
    /// </summary>
    [DisplayName("Wind Load Information (All Wind Service Cases)")]
    public class UIWindLoadCriteria : UIObject
    {
        #region Constructor(s)

        public UIWindLoadCriteria(WindCriteria criteria)
        {
            // The argument is checked with Debugging.AssertObject before it becomes the value
            // every property reads.
            Debugging.AssertObject(criteria, "criteria sent to UIWindLoadCriteria ctor");

            Criteria = criteria;
        }

        #endregion
        #region Public Properties

        /// <summary>
        /// The private setter means the four wind properties below are the only way this class
        /// changes Criteria. The owner reads this property after edits to pick up the replacement.
        /// </summary>
        [Browsable(false)]
        public WindCriteria Criteria { get; private set; }


        /// <summary>
        /// ANY_VALUE allows negative elevations, unlike the other three criteria, which are limited
        /// to positive values.
        /// </summary>
        [Category("IBC Wind (Project Wide)")]
        [DisplayName("Ground Elevation")]
        [Description("The structures vertical coordinate that represents the ground.\r\nThis dimension is measured in the project vertical direction.\r\nThis quantity is used for all wind loads in the project.")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
        public double GroundElevation
        {
            get => Criteria.GroundElevation;
            set
            {
                Criteria = Criteria.WithGroundElevation(value);
            }
        }


        [Category("IBC Wind (Project Wide)")]
        [DisplayName("Mean Roof Height")]
        [Description("The structures mean roof height.  See ASCE 7 for the\r\ndefinition of mean roof height.\r\nThis quantity is used for all wind loads in the project.")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double MeanRoofHeight
        {
            get => Criteria.MeanRoofHeight;
            set
            {
                Criteria = Criteria.WithMeanRoofHeight(value);
            }
        }


        /// <summary>
        /// Tagged UNITLESS_UNIT rather than a length or speed unit, so the miles-per-hour unit is
        /// carried only by the display name.
        /// </summary>
        [Category("IBC Wind (Project Wide)")]
        [DisplayName("Wind Speed (mph)")]
        [Description("This entry specifies the design wind speed in miles/hour.\r\nThis quantity is used for all wind loads in the project.")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double WindSpeed
        {
            get => Criteria.WindSpeed;
            set
            {
                Criteria = Criteria.WithWindSpeed(value);
            }
        }


        [Category("IBC Wind (Project Wide)")]
        [DisplayName("Gust Factor")]
        [Description("This entry specifies the gust factor to use in wind calculations.\r\nThis quantity is used for all wind loads in the project.")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double GustFactor
        {
            get => Criteria.GustFactor;
            set
            {
                Criteria = Criteria.WithGustFactor(value);
            }
        }

        #endregion
    }
}


namespace IXRARIX.VisualAnalysis.Management.ViewModels
{
    #region Using Directives

    using IXRARIX.Core.Units;
    using IXRARIX.Core.Utility;
    using IXRARIX.Core.Utility.Reflection;

    using IXRARIX.VisualAnalysis.Data.Loads;

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    using WindParameters = IXRARIX.VisualAnalysis.Data.Loads.WindLoadParameters;

    #endregion

    /// <summary>
    /// Reads every value from mOrginal and never writes to it. Each setter first clears mTemplate.
    /// If the new value differs from mOrginal's, it then builds a copy of mOrginal with that one
    /// field changed. So at most one change is pending, and a second edit discards the first. For
    /// example, with Kd at 0.85, setting 0.9 leaves Kd still reading 0.85 and puts 0.9 in
    /// Template.Kd. The owner must take Template and replace Orginal before the grid shows the new
    /// value.
    /// </summary>
    [DisplayName("Wind Parameters (Load Case Wide)")]
    public class UIWindLoadParameters : UIObject
    {
        #region Constructor(s)
        public UIWindLoadParameters(WindParameters v)
        {
            Debugging.AssertObject(v, "v sent to UIWindLoadParameters ctor");

            // A null template means nothing is pending.
            mOrginal = v;
            mTemplate = null;
        }


        #endregion
        #region Private Fields

        /// <summary>
        /// The values every getter, computed factor and visibility rule read. The public Orginal
        /// property is the only way to replace it.
        /// </summary>
        private WindParameters mOrginal;
        /// <summary>
        /// The single pending edit, rebuilt by each setter through the copy constructor. It is left
        /// null when the entered value equals the current one.
        /// </summary>
        private WindParameters mTemplate;

        #endregion
        #region Public Properties

        [Browsable(false)]
        public WindParameters Orginal
        {
            get => mOrginal;
            set => mOrginal = value;
        }


        /// <summary>
        /// Owners check this after a grid edit: non-null means a new parameters object differs from
        /// Orginal in exactly one field.
        /// </summary>
        [Browsable(false)]
        public WindParameters Template
        {
            get => mTemplate;
            set => mTemplate = value;
        }


        [Description("The wind load exposure category based the definition of exposure in ASCE 7-22.\r\nThis choice is used for all wind loads in this service case.")]
        [Category("Wind Parameters (Load Case Wide)")]
        [DisplayName("Exposure Category")]
        public WindParameters.WindExposure Exposure
        {
            get => mOrginal.ExposureCategory;
            set
            {
                mTemplate = null;
                // The comparison is against the getter, which reads mOrginal, so entering the
                // original value again leaves Template null even if an earlier edit was pending.
                if (value != Exposure) mTemplate = new WindParameters(mOrginal) { ExposureCategory = value };
            }
        }


        [Category("Wind Parameters (Load Case Wide)")]
        [Description("The wind load enclosure category based the definition of enclosure in ASCE 7-22.\r\nThis choice is used for all wind loads in this service case.")]
        [DisplayName("Enclosure Category")]
        public WindParameters.WindEnclosure Enclosure
        {
            get => mOrginal.EnclosureCategory;
            set
            {
                mTemplate = null;
                if (value != Enclosure) mTemplate = new WindParameters(mOrginal) { EnclosureCategory = value };
            }
        }


        [Description("The structures wind area projected width.\r\nThis dimension is measured perpendicular to the wind direction.\r\nThis quantity is used for all wind loads in this service case.")]
        [Category("Wind Parameters (Load Case Wide)")]
        [DisplayName("Projected Width")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
        public double W
        {
            get => mOrginal.ProjectedWidth;
            set
            {
                mTemplate = null;
                // Doubles are compared through DoubleUtility.Equals, while the enum and bool
                // setters use !=.
                if (!DoubleUtility.Equals(value, W)) mTemplate = new WindParameters(mOrginal) { ProjectedWidth = value };
            }
        }


        [Description("The structures wind area length.  \r\nThis dimension is measured parallel to the wind direction.\r\nThis quantity is used for all wind loads in this service case.")]
        [Category("Wind Parameters (Load Case Wide)")]
        [DisplayName("Side Length")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
        public double L
        {
            get => mOrginal.SideLength;
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(value, L)) mTemplate = new WindParameters(mOrginal) { SideLength = value };
            }
        }


        [Description("The wind load internal pressure direction to be used in this case.\r\nThis choice is used for all wind loads in this service case.")]
        [Category("Wind Parameters (Load Case Wide)")]
        [DisplayName("Internal Pressure")]
        public WindParameters.WindInternalPressure InternalPressure
        {
            get => mOrginal.InternalPressure;
            set
            {
                mTemplate = null;
                if (value != InternalPressure) mTemplate = new WindParameters(mOrginal) { InternalPressure = value };
            }
        }


        [Description("Figure 27.4-1 lists two roof pressure values.\r\nThis specifies which coefficient to use for roof loads in this case.\r\nThis choice is used for all wind loads in this service case.")]
        [Category("Wind Parameters (Load Case Wide)")]
        [DisplayName("Roof Pressure")]
        public WindParameters.WindRoofValue RoofPressure
        {
            get => mOrginal.RoofValue;
            set
            {
                mTemplate = null;
                if (value != RoofPressure) mTemplate = new WindParameters(mOrginal) { RoofValue = value };
            }
        }


        [Description("This entry specifies the wind load directionality factor Kd.  0.85 is the default\r\nThis quantity is used for all wind loads in this service case.")]
        [Category("Wind Parameters (Load Case Wide)")]
        [DisplayName("Kd")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Kd
        {
            get => mOrginal.Kd;
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(value, Kd)) mTemplate = new WindParameters(mOrginal) { Kd = value };
            }
        }

        [BooleanText("Yes", "No")]
        [Description("Are special topographic effects applicable for this load case?\r\nThis option is used for all wind loads in this service case.")]
        [Category("Wind Parameters (Load Case Wide)")]
        [DisplayName("Topographic Effects")]
        public bool TopoEffects
        {
            get => mOrginal.TopoEffects;
            set
            {
                mTemplate = null;
                // Turning this on only records a template. Visible reads mOrginal.TopoEffects, so
                // the topographic rows appear only after Orginal is replaced with the edited
                // parameters.
                if (value != TopoEffects) mTemplate = new WindParameters(mOrginal) { TopoEffects = value };
            }
        }


        [Description("The type of hill causing topographic effect.  See ASCE 7-22 Figure 26.8-1.\r\nThis choice is used for all wind loads in this service case.")]
        [Category("Wind Parameters (Load Case Wide)")]
        [DisplayName("  Hill Type")]
        public WindParameters.WindHillShape TopoHillShape
        {
            get => mOrginal.TopoHillShape;
            set
            {
                mTemplate = null;
                if (value != TopoHillShape) mTemplate = new WindParameters(mOrginal) { TopoHillShape = value };
            }
        }


        [Description("The topographic dimension H per ASCE 7-22 Figure 26.8-1.\r\nThis value is only needed if special topographic effects are considered.\r\nThis quantity is used for all wind loads in this service case.")]
        [Category("Wind Parameters (Load Case Wide)")]
        [DisplayName("  Topo H Dimension")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double TopoH
        {
            get => mOrginal.TopoH;
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(value, TopoH)) mTemplate = new WindParameters(mOrginal) { TopoH = value };
            }
        }


        [Description("The topographic dimension Lh per ASCE 7-22 Figure 26.8-1.\r\nThis value is only needed if special topographic effects are considered.\r\nThis quantity is used for all wind loads in this service case.")]
        [Category("Wind Parameters (Load Case Wide)")]
        [DisplayName("  Topo Lh Dimension")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double TopoLh
        {
            get => mOrginal.TopoLh;
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(value, TopoLh)) mTemplate = new WindParameters(mOrginal) { TopoLh = value };
            }
        }


        [Description("The topographic dimension 'x' per ASCE 7-22 Figure 26.8-1.\r\nUse a positive value for downwind of crest and a negative value for upwind of crest. \r\nThis value is only needed if special topographic effects are considered.\r\nThis quantity is used for all wind loads in this service case.")]
        [Category("Wind Parameters (Load Case Wide)")]
        [DisplayName("  Topo 'x' Dimension")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
        public double TopoX
        {
            get => mOrginal.TopoX;
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(value, TopoX)) mTemplate = new WindParameters(mOrginal) { TopoX = value };
            }
        }


        /// <summary>
        /// Read-only computed row with no setter. It shows K1 from DetermineKzt at height zero for
        /// the original parameters.
        /// </summary>
        [Description("The topographic factor K1 coefficient evaluated a z = 0.  See ASCE 7-22 Figure 26.8-1.\r\nThis quantity is used for all wind loads in this service case.")]
        [Category("Wind Parameters (Load Case Wide)")]
        [DisplayName("  K1 (z=0)")]
        public double TopoK1
        {
            get
            {
                // DetermineKzt returns Kzt and hands back K1, K2 and K3 through out parameters.
                // Each of the four topographic rows makes its own call and keeps the value it
                // needs.
                mOrginal.DetermineKzt(0.0, out double K1, out double K2, out double K3);
                return K1;
            }
        }


        [Description("The topographic factor K2 coefficient evaluated a z = 0.  See ASCE 7-22 Figure 26.8-1.\r\nThis quantity is used for all wind loads in this service case.")]
        [Category("Wind Parameters (Load Case Wide)")]
        [DisplayName("  K2 (z=0)")]
        public double TopoK2
        {
            get
            {
                mOrginal.DetermineKzt(0.0, out double K1, out double K2, out double K3);
                return K2;
            }
        }


        [Description("The topographic factor K3 coefficient evaluated a z = 0.  See ASCE 7-22 Figure 26.8-1.\r\nThis quantity is used for all wind loads in this service case.")]
        [Category("Wind Parameters (Load Case Wide)")]
        [DisplayName("  K3 (z=0)")]
        public double TopoK3
        {
            get
            {
                mOrginal.DetermineKzt(0.0, out double K1, out double K2, out double K3);
                return K3;
            }
        }


        [Description("The topographic factor Kzt coefficient evaluated a z = 0.  See ASCE 7-22 Figure 26.8-1.\r\nThis quantity is used for all wind loads in this service case.")]
        [Category("Wind Parameters (Load Case Wide)")]
        [DisplayName("  Kzt (z=0)")]
        public double TopoKzt
        {
            get
            {
                // Unlike the three rows above, this one keeps the return value rather than an out
                // parameter.
                double Kzt = mOrginal.DetermineKzt(0.0, out double K1, out double K2, out double K3);
                return Kzt;
            }
        }


        [BooleanText("Yes", "No")]
        [Description("Are large volume reductions applicable for this load case?\r\nThis option is used for all wind loads in this service case.")]
        [Category("Wind Parameters (Load Case Wide)")]
        [DisplayName("Large Volume Reduction")]
        public bool LargeVolume
        {
            get => mOrginal.LargeVolume;
            set
            {
                mTemplate = null;
                if (value != LargeVolume) mTemplate = new WindParameters(mOrginal) { LargeVolume = value };
            }
        }


        [Description("This entry specifies the total area of openings in the building envelope.\r\nIt is used in calculating the large volume reduction.\r\nThis quantity is used for all wind loads in this service case.")]
        [Category("Wind Parameters (Load Case Wide)")]
        [DisplayName("   Aog")]
        [Units(ETUnit.AREA_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double LargeVolumeAog
        {
            get => mOrginal.LargeVolumeAog;
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(value, LargeVolumeAog)) mTemplate = new WindParameters(mOrginal) { LargeVolumeAog = value };
            }
        }


        [Description("This entry specifies the unpartitioned internal volume.\r\nIt is used in calculating the large volume reduction.\r\nThis quantity is used for all wind loads in this service case.")]
        [Category("Wind Parameters (Load Case Wide)")]
        [DisplayName("   Vi")]
        [Units(ETUnit.VOLUME_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double LargeVolumeVi
        {
            get => mOrginal.LargeVolumeVi;
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(value, LargeVolumeVi)) mTemplate = new WindParameters(mOrginal) { LargeVolumeVi = value };
            }
        }


        [Description("The large volumne reduction factor calculated.\r\nThis quantity is used for all wind loads in this service case.")]
        [Category("Wind Parameters (Load Case Wide)")]
        [DisplayName("  Ri")]
        public double LargeVolumeRi => mOrginal.DetermineRi();


        [BooleanText("Yes", "No")]
        [Description("Use the ground elevation factor to adjust for air density?")]
        [Category("Wind Parameters (Load Case Wide)")]
        [DisplayName("Ground Elevation Factor, Ke")]
        public bool AirDensityAdjustment
        {
            get => mOrginal.AirDensityAdjustment;
            set
            {
                mTemplate = null;
                if (value != AirDensityAdjustment) mTemplate = new WindParameters(mOrginal) { AirDensityAdjustment = value };
            }
        }


        [Description("The ground elevation used to adjust for air density.")]
        [Category("Wind Parameters (Load Case Wide)")]
        [DisplayName("Ground Elevation")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        public double GroundElevation
        {
            // Elevation is not stored. It is rebuilt from AirDensity with Ze, and the setter
            // converts back with GetAirDensity. At elevation 0, Ke is 1, so the density equals the
            // base constant, and Ze returns -331491.71 × ln(1) = 0.
            get => Ze(mOrginal.AirDensity);
            set
            {
                mTemplate = null;
                // The comparison runs in elevation terms against the value rebuilt from density.
                // The template then receives a new AirDensity, not an elevation field.
                if (!DoubleUtility.Equals(value, GroundElevation)) mTemplate = new WindParameters(mOrginal) { AirDensity = GetAirDensity(value) };
            }
        }


        [Description("The calcualted ground elevation factor.")]
        [Category("Wind Parameters (Load Case Wide)")]
        [DisplayName("Ke")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double GroundElevationFactor => Ke(GroundElevation); 

        #endregion
        #region Private Methods

        /// <summary>
        /// Exponential factor equal to 1 at elevation 0, falling below 1 for positive elevations
        /// and rising above 1 for negative ones.
        /// </summary>
        private static double Ke(double elev)
        {
            return Math.Exp(-0.0000362 * elev / 12.0);
        }


        /// <summary>
        /// Inverse of GetAirDensity. The multiplier 331491.71270718 equals 12 / 0.0000362, so
        /// Ze(GetAirDensity(e)) = 331491.71 × 0.0000362 × e / 12, which is e. An entered elevation
        /// therefore reads back unchanged, apart from floating-point rounding.
        /// </summary>
        private static double Ze(double airDensity)
        {
            return -331491.71270718 * Math.Log(airDensity / 4.435266203703704e-08);
        }


        /// <summary>
        /// The base constant scaled by Ke. The same constant appears in Ze, and the two must stay
        /// equal or the elevation round trip breaks.
        /// </summary>
        private static double GetAirDensity(double elev)
        {
            return 4.435266203703704e-08 * Ke(elev);
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Supplies the display mapping for each of the five enum-typed properties, keyed by nameof
        /// so renaming a property keeps the match. Any other property gets null.
        /// </summary>
        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            if (propertyName == nameof(Enclosure)) return WindParameters.EnclosureMap;
            if (propertyName == nameof(Exposure)) return WindParameters.ExposureMap;
            if (propertyName == nameof(RoofPressure)) return WindParameters.RoofMap;
            if (propertyName == nameof(InternalPressure)) return WindParameters.InternalMap;
            if (propertyName == nameof(TopoHillShape)) return WindParameters.HillMap;

            return null;
        }


        public override bool Visible(string propertyName, string categoryName)
        {
            // All eight topographic rows, both editable inputs and computed K factors, follow the
            // original TopoEffects flag, not any pending template.
            if (propertyName == nameof(TopoHillShape) || propertyName == nameof(TopoH) || propertyName == nameof(TopoLh) || propertyName == nameof(TopoX) || propertyName == nameof(TopoK1) || propertyName == nameof(TopoK2) || propertyName == nameof(TopoK3) || propertyName == nameof(TopoKzt)) return mOrginal.TopoEffects;
            
            // The elevation input and its Ke factor appear together, only while the original
            // parameters have air density adjustment on.
            if (propertyName == nameof(GroundElevationFactor) || propertyName == nameof(GroundElevation)) return mOrginal.AirDensityAdjustment;
            
            // Aog, Vi and the computed Ri are shown only while the original LargeVolume flag is
            // set.
            if (propertyName == nameof(LargeVolumeAog) || propertyName == nameof(LargeVolumeVi) || propertyName == nameof(LargeVolumeRi)) return mOrginal.LargeVolume;
            
            return base.Visible(propertyName, categoryName);
        }
        #endregion
    }
}
