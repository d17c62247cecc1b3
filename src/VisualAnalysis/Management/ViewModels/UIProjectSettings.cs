/*
 * Shows a project's analysis criteria as an editable set of named, categorized properties, sorted
 * by Category attributes into Project, Analysis, Advanced Analysis, IBC Seismic Loading, Design
 * Checks, Miscellaneous and License sections. Each getter reads one value from the VACriteria
 * passed to the constructor, and no setter writes to that stored object. A setter first checks
 * that the new value differs from the current one, then builds a new VACriteria from the stored
 * one, changes one field (or one part of SeismicCriteria), and passes it to
 * VA.Controller.ModifyCriteria. The overrides at the end serve the editor: string-to-enum maps for
 * drop-downs, visibility rules tied to the license and to other settings, string drop-down lists,
 * categories that start collapsed, and one read-only rule. The license values come from static
 * LicenseeInformation members, not from the criteria.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Licensing;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Data.Load;
using IXRARIX.Data.UI;
using IXRARIX.FEA;
using IXRARIX.VisualAnalysis.Data;
using RiskCategory = IXRARIX.Data.Load.RiskCategory;

namespace IXRARIX.VisualAnalysis.Management.ViewModels
{
    /// <summary>
    /// Every getter reads mOriginal, the criteria given at construction. Nothing in this class
    /// reassigns or writes to that field, so all displayed values come from that one object.
    /// </summary>
    [DisplayName("Project Settings")]
    public class UIProjectSettings : UIObject
    {
        /// <summary>
        /// Debugging.AssertObject checks that criteria is present before it is stored, because
        /// every getter and setter dereferences mOriginal.
        /// </summary>
        public UIProjectSettings(VACriteria criteria)
        {
            Debugging.AssertObject(criteria, "criteria sent to UIProjectSettings");
            this.mOriginal = criteria;
        }

        // Mapping Structure Types
        private static readonly Dictionary<string, Enum> mProjectStructureTypeMap = new Dictionary<string, Enum>()
        {
           { "Plane Frame", Data.StructureType.PlaneFrame },
           { "Space Frame", Data.StructureType.SpaceFrame },
        };

        // Mapping for vertical axis
        private static readonly Dictionary<string, Enum> mProjectVerticalAxisMap = new Dictionary<string, Enum>()
        {
            { "X", Cartesian.X },
            { "Y", Cartesian.Y },
            { "Z", Cartesian.Z },
        };

        // Mapping for North Axis name
        private static readonly Dictionary<string, NorthAxis> mNorthAxisMap = new Dictionary<string, NorthAxis>()
        {
            { "+X", NorthAxis.PlusX },
            { "-X", NorthAxis.MinusX },
            { "+Y", NorthAxis.PlusY },
            { "-Y", NorthAxis.MinusY },
            { "+Z", NorthAxis.PlusZ },
            { "-Z", NorthAxis.MinusZ },
        };

        // Mapping for North axis to its name
        private static readonly Dictionary<NorthAxis, string> mNorthAxisDisplay = new Dictionary<NorthAxis, string>()
        {
            { NorthAxis.PlusX, "+X" },
            { NorthAxis.MinusX, "-X" },
            { NorthAxis.PlusY, "+Y" },
            { NorthAxis.MinusY, "-Y" },
            { NorthAxis.PlusZ, "+Z" },
            { NorthAxis.MinusZ, "-Z" },
        }; 

        // Risk categories
        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mProjectRiskCategoryMap
            = MakeLazyMap<RiskCategory>(LoadUtilities.Risks, i => i.ToString());

        // IBC / ASCE Seismic Design Category
        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mIBCSeismicCategoryMap
            = MakeLazyMap<SeismicDesignCategory>(LoadUtilities.SeismicDesignCategories, i => i.GetNiceName());

        // Design Check Exports
        private static readonly Dictionary<string, Enum> mDesignChecksExportResultsTypeMap
            = new Dictionary<string, Enum>()
            {
                { "Service Results", DesignResultsExportType.ServiceResults },
                { "Combination Results", DesignResultsExportType.CombinationResults },
            };

        // Coordinate Actions
        private static readonly Dictionary<string, Enum> mCoordinateActionMapSpaceStructure = new Dictionary<string, Enum>()
        {
            { "Cartesian", DefaultCoordinateSystem.Cartesian },
            { "Polar X", DefaultCoordinateSystem.PolarX },
            { "Polar Y", DefaultCoordinateSystem.PolarY },
            { "Polar Z", DefaultCoordinateSystem.PolarZ },
            { "Spherical", DefaultCoordinateSystem.Spherical }
        };

        // Coordinate Actions
        private static readonly Dictionary<string, Enum> mCoordinateActionMapPlanStructure = new Dictionary<string, Enum>()
        {
            { "Cartesian", DefaultCoordinateSystem.Cartesian },
            { "Polar Z", DefaultCoordinateSystem.PolarZ },
        };

        /// <summary>
        /// Holds the criteria this object displays. It is readonly and never assigned to after the
        /// constructor. Each setter works on a new VACriteria built from it, so edits never reach
        /// this field directly.
        /// </summary>
        private readonly VACriteria mOriginal;
       
        /// <summary>
        /// The drop-down choices come from the two-entry structure-type map in EnumConverter.
        /// IsPropertyReadOnly locks this property when the product level is TwoDDesign.
        /// </summary>
        [Description("Select whether you would like a Space Frame Model (3D-capable with six degrees of freedom at each node)\r\nor a Plane Frame Model.  Plane Frame Models are limited to the XY-Plane and are helpful for modeling 2D problems.")]
        [DisplayName("Structure Type")]
        [Category("Project")]
        public StructureType StructureType
        {
            get
            {
               return mOriginal.StructureType;
            }
            set
            {
                // Choosing the current type again creates no copy and makes no ModifyCriteria
                // call.
                if (mOriginal.StructureType != value)
                {
                    VACriteria modified = new VACriteria(mOriginal);
                    modified.StructureType = value;
                    var currentCS = modified.CoordinateSystem; // PolarX/Y are not supported in plane frame so just switch to cartesian
                    // Only a switch to PlaneFrame can rewrite the coordinate system. Cartesian and
                    // PolarZ are kept, and every other system, Spherical included, falls back to
                    // Cartesian. Example: a SpaceFrame project using PolarY switched to PlaneFrame
                    // is submitted as PlaneFrame with Cartesian, while one using PolarZ keeps
                    // PolarZ. A switch to SpaceFrame leaves the system unchanged.
                    if (value == StructureType.PlaneFrame && currentCS != DefaultCoordinateSystem.Cartesian &&
                        currentCS != DefaultCoordinateSystem.PolarZ)
                    {
                        modified.CoordinateSystem = DefaultCoordinateSystem.Cartesian;
                    }

                    // The new structure type and any coordinate-system correction travel in the
                    // same modified copy, so one ModifyCriteria call carries both.
                    VA.Controller.ModifyCriteria(modified);
                }
            }
        }

        /// <summary>
        /// The choices come from the X/Y/Z map in EnumConverter. This value also decides which
        /// signed axes StringDropDownOptions offers for NorthAxisName.
        /// </summary>
        [DisplayName("Vertical Axis")]
        [Description("Vertical axis for the model, Y is default.  This is useful when \r\nimporting from or exporting to another product.  The choice affects \r\nmember local directions and self weight.  Cable elements require Y vertical!")]
        [Category("Project")]
        public Cartesian VerticalAxis
        {
            get
            {
                return mOriginal.VerticalDirection;
            }
            set
            {
                // This follows the same guard-copy-submit pattern as the other setters: skip when
                // equal, otherwise copy mOriginal, change one field, and hand the copy over.
                if (mOriginal.VerticalDirection != value)
                {
                    VACriteria modified = new VACriteria(mOriginal);
                    modified.VerticalDirection = value;
                    VA.Controller.ModifyCriteria(modified);
                }
            }
        }

        /// <summary>
        /// EnumConverter offers the choices according to whether the project is a plane structure.
        /// A plane structure gets only Cartesian and Polar Z, and a space structure gets all five
        /// systems.
        /// </summary>
        [Category("Project")]
        [Description("Choose the coordinate system to use for your data.")]
        [DisplayName("Coordinate System")]
        public DefaultCoordinateSystem System
        {
            get
            {
                return mOriginal.CoordinateSystem;
            }
            set
            {
                // This compares through the System getter, which reads mOriginal.CoordinateSystem,
                // so the result matches the direct field checks used by the other setters.
                if (System != value)
                {
                    VACriteria modified = new VACriteria(mOriginal);
                    modified.CoordinateSystem = value;
                    VA.Controller.ModifyCriteria(modified);
                }
            }
        }

        // Risk cateogry
        [DisplayName("Risk Category")]
        [Category("Project")]
        [Description("Specify the structure's Risk category as defined in Table 1604.5 of the IBC.")]
        public RiskCategory Risk
        {
            get
            {
                // The Risk drop-down uses the lazily built map in EnumConverter, keyed by each
                // RiskCategory value's ToString text.
                return mOriginal.RiskCategory;
            }
            set
            {
                if (mOriginal.RiskCategory != value)
                {
                    VACriteria modified = new VACriteria(mOriginal);
                    modified.RiskCategory = value;
                    VA.Controller.ModifyCriteria(modified);
                }
            }
        }

        /// <summary>
        /// This setting is edited as a string. The getter turns the stored StaticAnalysisMethod
        /// into its display name, and the setter turns a chosen name back into the enum with
        /// VACriteria.AnalysisMethod. StringDropDownOptions lists the three names this setter is
        /// expected to receive.
        /// </summary>
        [DisplayName("Static Method")]
        [Category("Analysis")]
        [Description("First Order: Linear; P-Delta: Second Order effects; AISC Direct: notional loads and reduced \r\nstiffness for K=1 design")]
        [StringComboBox]
        public string StaticMethod
        {
            get
            {
                return VACriteria.AnalysisMethodName(mOriginal.StaticAnalysisMethod);
            }
            set
            {
                // The comparison uses display strings, so choosing the name already shown skips
                // both the conversion and the update.
                if (StaticMethod != value)
                {
                    // The name is converted before the copy is made, and the resulting method is
                    // stored without further checks.
                    StaticAnalysisMethod method = VACriteria.AnalysisMethod(value);
                    VACriteria modified = new VACriteria(mOriginal);
                    modified.StaticAnalysisMethod = method;
                    VA.Controller.ModifyCriteria(modified);
                }
            }
        }

        /// <summary>
        /// The Units attribute marks this value as a small-area quantity limited to positive
        /// values. The setter itself does no range check.
        /// </summary>
        [Category("Analysis")]
        [Description("Use for mesh refinement: Specify the maximum element size for\r\nmeshing auto-meshed areas. This has accuracy and performance implications. The actual number of elements generated will appear below after meshing.")]
        [Units(ETUnit.AREA_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName("Mesh Element Area")]
        public double MeshMaximumElementArea
        {
            get
            {
                return mOriginal.MaximumElementArea;
            }
            set
            {
                // The doubles are compared with DoubleUtility.Equals rather than ==. The update is
                // skipped whenever that helper treats the old and new area as equal.
                if (!DoubleUtility.Equals(MeshMaximumElementArea, value))
                {
                    VACriteria modified = new VACriteria(mOriginal);
                    modified.MaximumElementArea = value;
                    VA.Controller.ModifyCriteria(modified);
                }
            }
        }

        /// <summary>
        /// This is a read-only count taken from the open project's mesh, not from mOriginal. It has
        /// no setter, so it only reports what meshing produced.
        /// </summary>
        [DisplayName("Meshed Plates")]
        [Description("The number of generated plate elements created during meshing of auto-meshed areas.")]
        [Category("Analysis")]
        public int MeshedPlates
        {
            get
            {
                int plateCount = 0;
                // When no project is open the count stays 0, and VA.Controller.Project is never
                // read.
                if (VA.Controller.IsProjectOpen)
                {
                    Data.MeshData mesh = VA.Controller.Project.Mesh;
                    // A null mesh or a null DataPlates list also gives 0. Otherwise the plates in
                    // DataPlates are counted with LINQ Count().
                    plateCount = (mesh != null && mesh.DataPlates != null ? mesh.DataPlates.Count() : 0);
                }

                return plateCount;
            }
        }

        /// <summary>
        /// This is read-only text. mOriginal.Performance serves as the lookup key into
        /// AnalysisCriteria.PerformanceOptionNames. It carries DialogControl, as CalcSeismic and
        /// ProjectNotes do.
        /// </summary>
        [Description("This entry controls sections to be used for calculating internal beam results.\r\nIt also sets the number of beam sections for numerical integration of beam deflections.")]
        [Category("Analysis")]
        [DisplayName("Performance")]
        [DialogControl]
        public string BeamAccuracy
        {
            get
            {
                return AnalysisCriteria.PerformanceOptionNames[mOriginal.Performance];
            }
        }

        /// <summary>
        /// Besides its own value, this flag controls NonlinearIterationLimit: Visible hides that
        /// limit while this is true.
        /// </summary>
        [BooleanText("Yes", "No")]
        [DisplayName("Neglect Nonlinear?")]
        [Description("Ignore one-way effects, semi-rigid ends, and other nonlinear element features.  Allows quick \r\nmode shape calculation, or static analysis of models that are unstable with one-way elements.")]
        [Category("Advanced Analysis")]
        public bool NeglectNonlinear
        {
            get
            {
                return mOriginal.NeglectNonLinear;
            }
            set
            {
                if (NeglectNonlinear != value)
                {
                    // Only the NeglectNonLinear field of the copy changes; every other setting
                    // stays as the copy constructor produced it.
                    VACriteria modified = new VACriteria(mOriginal);
                    modified.NeglectNonLinear = value;
                    VA.Controller.ModifyCriteria(modified);
                }
            }
        }

        /// <summary>
        /// Visible shows this only when LicenseeInformation.VAHasAdvanced is true.
        /// </summary>
        [DisplayName("Lock Zero Stiffness?")]
        [Category("Advanced Analysis")]
        [BooleanText("Yes", "No")]
        [Description("Should an infinite spring be placed at degrees of freedom which have zero stiffness?  Please use this option carefully\r\nand note that if you have zero stiffness at a degree of freedom it could be resulting from more serious modeling errors.\r\nThe most common cause of zero stiffness is having too many member releases.")]
        public bool LockZeroStiffness
        {
            get
            {
                return mOriginal.LockZeroStiffness;
            }
            set
            {
                if (LockZeroStiffness != value)
                {
                    VACriteria modified = new VACriteria(mOriginal);
                    modified.LockZeroStiffness = value;
                    VA.Controller.ModifyCriteria(modified);
                }
            }
        }

        /// <summary>
        /// Visible does not list this property, so it is always shown, unlike most other Advanced
        /// Analysis entries, which depend on the license or on NeglectNonlinear.
        /// </summary>
        [Category("Advanced Analysis")]
        [BooleanText("Yes", "No")]
        [Description("Select \"Yes\" if you would like to display partially converged Second Order results within the analysis results.\r\nIf a Second Order analysis is unable to converge, it is possible that a partial solution (i.e. reduced loads) is able to\r\nconverge, for which results can be displayed. Note that partially converged results may be a sign of structure instability.")]
        [DisplayName("Return Unconverged Results?")]
        public bool ReportPartiallyConverged
        {
            get
            {
                return mOriginal.ReportPartiallyConverged;
            }
            set
            {
                if (ReportPartiallyConverged != value)
                {
                    VACriteria modified = new VACriteria(mOriginal);
                    modified.ReportPartiallyConverged = value;
                    VA.Controller.ModifyCriteria(modified);
                }
            }
        }

        /// <summary>
        /// The setter skips only on exact equality (!=). Any difference in the double, however
        /// small, produces a ModifyCriteria call. Visible ties this property to the advanced
        /// license.
        /// </summary>
        [Category("Advanced Analysis")]
        [Description("Limit for unbalanced force vector norm divided by load vector norm in nonlinear anlysis. CAUTION: Change this only if you really know what you are doing!")]
        [DisplayName("Force Tolerance")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double ForceTolerance
        {
            get
            {
                return mOriginal.ForceTolerance;
            }
            set
            {
                if (ForceTolerance != value)
                {
                    VACriteria modified = new VACriteria(mOriginal);
                    modified.ForceTolerance = value;
                    VA.Controller.ModifyCriteria(modified);
                }
            }
        }

        /// <summary>
        /// Visible always returns false for this property, so it is never shown, though it can
        /// still be read and set in code.
        /// </summary>
        [Category("Advanced Analysis")]
        [Units(ETUnit.FORCE_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("Limit for unbalanced force vector norm in nonlinear anlysis. CAUTION: Change this only if you really know what you are doing!")]
        [DisplayName("Absolute Force Tolerance")]
        public double AbsoluteForceTolerance
        {
            get
            {
                return mOriginal.AbsoluteForceTolerance;
            }
            set
            {
                if (AbsoluteForceTolerance != value)
                {
                    VACriteria modified = new VACriteria(mOriginal);
                    modified.AbsoluteForceTolerance = value;
                    VA.Controller.ModifyCriteria(modified);
                }
            }
        }

        /// <summary>
        /// This is a ratio of two norms, so it is unitless and marked positive. Visible shows it
        /// only with the advanced license.
        /// </summary>
        [Category("Advanced Analysis")]
        [DisplayName("Displacement Tolerance")]
        [Description("Limit for unbalanced displacement vector norm divided by total displacement vector norm in nonlinear analysis. CAUTION: Change this only if you really know what you are doing!")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double DisplacementTolerance
        {
            get
            {
                return mOriginal.DisplacementTolerance;
            }
            set
            {
                if (DisplacementTolerance != value)
                {
                    VACriteria modified = new VACriteria(mOriginal);
                    modified.DisplacementTolerance = value;
                    VA.Controller.ModifyCriteria(modified);
                }
            }
        } 

        /// <summary>
        /// Visible shows this only while NeglectNonlinear is false. The setter itself does no range
        /// check beyond what the IntValueRange attribute carries.
        /// </summary>
        [IntValueRange(1, false)]
        [Description("Maximum number of convergance iterations to try during a nonlinear analysis.")]
        [Category("Advanced Analysis")]
        [DisplayName("Nonlinear Iteration Limit")]
        public int NonlinearIterationLimit
        {
            get
            {
                return mOriginal.NonlinearIterationLimit;
            }
            set
            {
                if (NonlinearIterationLimit != value)
                {
                    VACriteria modified = new VACriteria(mOriginal);
                    modified.NonlinearIterationLimit = value;
                    VA.Controller.ModifyCriteria(modified);
                }
            }
        }

        /// <summary>
        /// There is no units or range attribute and no check in the setter. Visible ties it to the
        /// advanced license.
        /// </summary>
        [DisplayName("Load Stepping Points")]
        [Category("Advanced Analysis")]
        [Description("Performance vs. accuracy setting. Number of stepping points per member for moving load truck placement.")]
        public int LoadSteppingPoints
        {
            get
            {
                return mOriginal.LoadSteppingPoints;
            }
            set
            {
                if (LoadSteppingPoints != value)
                {
                    VACriteria modified = new VACriteria(mOriginal);
                    modified.LoadSteppingPoints = value;
                    VA.Controller.ModifyCriteria(modified);
                }
            }
        }

        /// <summary>
        /// The seismic values live in mOriginal.SeismicCriteria. The setter replaces that whole
        /// part of the copy with the result of WithSDS and leaves the rest of the copy as built.
        /// </summary>
        [DisplayName("SDs")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Category("IBC Seismic Loading")]
        [Description("The design spectral response acceleration at short periods as defined by the ASCE 7-16.")]
        public double SDS
        {
            get
            {
                return mOriginal.SDS;
            }
            set
            {
                if (!DoubleUtility.Equals(SDS, value))
                {
                    // The object initializer runs after the copy constructor, so the
                    // SeismicCriteria returned by WithSDS replaces the copied one before the
                    // submit.
                    VACriteria modified = new VACriteria(mOriginal) { SeismicCriteria = mOriginal.SeismicCriteria.WithSDS(value) };
                    VA.Controller.ModifyCriteria(modified);
                }
            }
        }

        // Seismic Design Category
        [Description("The Seismic Design Category as defined by the ASCE 7-16.")]
        [Category("IBC Seismic Loading")]
        [DisplayName("Seismic Design Category")]
        public SeismicDesignCategory ECategory
        {
            get
            {
                // The choices come from the lazily built map in EnumConverter, keyed by each
                // category's GetNiceName text.
                return mOriginal.SeismicDesignCategory;
            }
            set
            {
                // This value also controls Type5Irreg, which Visible shows only while the category
                // is C.
                if (mOriginal.SeismicDesignCategory != value)
                {
                    VACriteria modified = new VACriteria(mOriginal) { SeismicCriteria = mOriginal.SeismicCriteria.WithSDC(value) };
                    VA.Controller.ModifyCriteria(modified);
                }
            }
        }

        /// <summary>
        /// Visible shows this only while ECategory is C. A change goes through
        /// WithType5Irregularity on SeismicCriteria, just as SDS and ECategory use their own With
        /// methods.
        /// </summary>
        [BooleanText("Yes", "No")]
        [DisplayName("Type 5 Irreg.")]
        [Description("Horizontal structural irregularity as defined in Table 12.3-1.  ASCE-7 \r\northogonal procedure section 12.5.3 will be required for type 5 irregularities.  \r\nMany more autogenerated load cases will be created for the type 5 irregularity.")]
        [Category("IBC Seismic Loading")]
        public bool Type5Irreg
        {
            get
            {
                return mOriginal.Type5Irregularity;
            }
            set
            {
                if (mOriginal.Type5Irregularity != value)
                {
                    VACriteria modified = new VACriteria(mOriginal)
                    {
                        SeismicCriteria = mOriginal.SeismicCriteria.WithType5Irregularity(value)
                    };
                    VA.Controller.ModifyCriteria(modified);
                }
            }
        }

        /// <summary>
        /// This returns the fixed text "Calculate" and has no setter. Nothing in the criteria is
        /// read or written here.
        /// </summary>
        [Description("Enter site specific information to calculate the short period design spectral \r\nresponse acceleration, SDs, and the Seismic Design Category for the structure,\r\nper ASCE 7-16.")]
        [DialogControl]
        [Category("IBC Seismic Loading")]
        [DisplayName("Calculate SDs & SDC")]
        public string CalcSeismic
        {
            get
            {
                return "Calculate";
            }
        }

        /// <summary>
        /// The three overstrength values are submitted together. Each setter rebuilds the full X,
        /// Y, Z array, putting the new value in its own slot and filling the other two from their
        /// current getters. Example: with X 2.5, Y 2.0 and Z 3.0, setting X to 2.0 passes {2.0,
        /// 2.0, 3.0} to WithOmega.
        /// </summary>
        [Description("Parameter for systems and members requiring overstrength factors as defined by the ASCE 7-16.")]
        [DisplayName("Overstrenth X")]
        [Category("IBC Seismic Loading")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double OverstrengthX
        {
            get
            {
                return mOriginal.OmegaX;
            }
            set
            {
                if (!DoubleUtility.Equals(OverstrengthX, value))
                {
                    // The array order X, Y, Z is the same in all three Overstrength setters.
                    // Reordering it in one setter would place that value in another axis's slot.
                    VACriteria modified = new VACriteria(mOriginal)
                        {SeismicCriteria = mOriginal.SeismicCriteria.WithOmega(new double[] { value, this.OverstrengthY, this.OverstrengthZ })};
                    VA.Controller.ModifyCriteria(modified);
                }
            }
        }

        [Description("Parameter for systems and members requiring overstrength factors as defined by the ASCE 7-16.")]
        [Category("IBC Seismic Loading")]
        [DisplayName("Overstrenth Y")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double OverstrengthY
        {
            get
            {
                return mOriginal.OmegaY;
            }
            set
            {
                if (!DoubleUtility.Equals(OverstrengthY, value))
                {
                    // Example: with X 2.5, Y 2.0 and Z 3.0, setting Y to 2.2 passes {2.5, 2.2,
                    // 3.0}.
                    VACriteria modified = new VACriteria(mOriginal)
                        {SeismicCriteria = mOriginal.SeismicCriteria.WithOmega(new double[] { this.OverstrengthX, value, this.OverstrengthZ })};
                    VA.Controller.ModifyCriteria(modified);
                }
            }
        }

        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("Parameter for systems and members requiring overstrength factors as defined by the ASCE 7-16.")]
        [Category("IBC Seismic Loading")]
        [DisplayName("Overstrenth Z")]
        public double OverstrengthZ
        {
            get
            {
                return mOriginal.OmegaZ;
            }
            set
            {
                if (!DoubleUtility.Equals(OverstrengthZ, value))
                {
                    // Example: with X 2.5, Y 2.0 and Z 3.0, setting Z to 2.8 passes {2.5, 2.0,
                    // 2.8}.
                    VACriteria modified = new VACriteria(mOriginal)
                        {SeismicCriteria = mOriginal.SeismicCriteria.WithOmega(new double[] { this.OverstrengthX, this.OverstrengthY, value })};
                    VA.Controller.ModifyCriteria(modified);
                }
            }
        }

        /// <summary>
        /// The redundancy factors follow the same whole-array pattern through WithRho. Each setter
        /// keeps the other two axes at their current getter values.
        /// </summary>
        [Category("IBC Seismic Loading")]
        [Description("Factor for structures exhibiting redundant features as defined by the ASCE 7-16.")]
        [DisplayName("X Redundancy")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double RedundancyX
        {
            get
            {
                return mOriginal.RhoX;
            }
            set
            {
                if (!DoubleUtility.Equals(RedundancyX, value))
                {
                    // Example: with X 1.0, Y 1.3 and Z 1.0, setting X to 1.3 passes {1.3, 1.3,
                    // 1.0} to WithRho.
                    VACriteria modified = new VACriteria(mOriginal)
                        {SeismicCriteria = mOriginal.SeismicCriteria.WithRho(new double[] { value, this.RedundancyY, this.RedundancyZ })};
                    VA.Controller.ModifyCriteria(modified);
                }
            }
        }

        [DisplayName("Y Redundancy")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("Factor for structures exhibiting redundant features as defined by the ASCE 7-16.")]
        [Category("IBC Seismic Loading")]
        public double RedundancyY
        {
            get
            {
                return mOriginal.RhoY;
            }
            set
            {
                if (!DoubleUtility.Equals(RedundancyY, value))
                {
                    // The new value goes in the middle slot. With X 1.0, Y 1.3 and Z 1.0, setting
                    // Y to 1.0 passes {1.0, 1.0, 1.0}.
                    VACriteria modified = new VACriteria(mOriginal)
                        { SeismicCriteria = mOriginal.SeismicCriteria.WithRho(new double[] { this.RedundancyX, value, this.RedundancyZ }) };
                    VA.Controller.ModifyCriteria(modified);
                }
            }
        }

        [Description("Factor for structures exhibiting redundant features as defined by the ASCE 7-16.")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Category("IBC Seismic Loading")]
        [DisplayName("Z Redundancy")]
        public double RedundancyZ
        {
            get
            {
                return mOriginal.RhoZ;
            }
            set
            {
                if (!DoubleUtility.Equals(RedundancyZ, value))
                {
                    // The new value goes in the last slot, and the X and Y values are read fresh
                    // from mOriginal through their getters.
                    VACriteria modified = new VACriteria(mOriginal)
                        {SeismicCriteria = mOriginal.SeismicCriteria.WithRho(new double[] { this.RedundancyX, this.RedundancyY, value })};
                    VA.Controller.ModifyCriteria(modified);
                }
            }
        }

        [DisplayName("Auto-Group Members?")]
        [BooleanText("Yes", "No")]
        [Category("Design Checks")]
        [Description("VisualAnalysis automatically creates groups for members based on material, orientation, length and/or cross section for design checks.")]
        public bool AutoGroups
        {
            get
            {
                return mOriginal.AutoGroupMembers;
            }
            set
            {
                if (AutoGroups != value)
                {
                    // Only AutoGroupMembers changes on the copy.
                    VACriteria modified = new VACriteria(mOriginal);
                    modified.AutoGroupMembers = value;
                    VA.Controller.ModifyCriteria(modified);
                }
            }
        }

        [DisplayName("Auto-Mesh Plates?")]
        [Category("Design Checks")]
        [Description("VisualAnalysis automatically creates meshes (groups) for plates based on material, orientation, and/or thickness for design checks.")]
        [BooleanText("Yes", "No")]
        public bool AutoGroupPlates
        {
            get
            {
                return mOriginal.AutoGroupPlates;
            }
            set
            {
                // Same pattern: compare with the getter, then copy, set and submit.
                if (AutoGroupPlates != value)
                {
                    VACriteria modified = new VACriteria(mOriginal);
                    modified.AutoGroupPlates = value;
                    VA.Controller.ModifyCriteria(modified);
                }
            }
        }

        [Category("Design Checks")]
        [Description("Stress-check design groups are created automatically for ungrouped members, such as those with custom shapes, tapers, or materials not supported by built-in design checks.")]
        [BooleanText("Yes", "No")]
        [DisplayName("Auto-Stress Checks")]
        public bool AutoStressChecks
        {
            get
            {
                return mOriginal.AutoStressChecks;
            }
            set
            {
                if (AutoStressChecks != value)
                {
                    VACriteria modified = new VACriteria(mOriginal);
                    modified.AutoStressChecks = value;
                    VA.Controller.ModifyCriteria(modified);
                }

            }
        }

        /// <summary>
        /// This also controls AutoConnections, which Visible shows only while this is true.
        /// </summary>
        [Description("Enable connection design in the Design View?  Disabling will delete all existing connections.")]
        [Category("Design Checks")]
        [DisplayName("Enable Connection Design")]
        [BooleanText("Yes","No")]
        public bool EnableConnectionDesign
        {
            get
            {
                return mOriginal.EnableConnectionDesign;
            }
            set
            {
                if (EnableConnectionDesign != value)
                {
                    VACriteria modified = new VACriteria(mOriginal);
                    modified.EnableConnectionDesign = value;
                    VA.Controller.ModifyCriteria(modified);
                }
            }
        }

        /// <summary>
        /// The label begins with spaces, as the Ignore Beam Offsets label does. Visible ties each
        /// of these two properties to the setting declared just before it.
        /// </summary>
        [DisplayName("    Auto Group Cxns")]
        [Category("Design Checks")]
        [BooleanText("Yes", "No")]
        [Description("Connection groups are automatically created for export and design in IXRARIX VAConnect.")]
        public bool AutoConnections
        {
            get
            {
                return mOriginal.AutoConnections;
            }
            set
            {
                if (AutoConnections != value)
                {
                    VACriteria modified = new VACriteria(mOriginal);
                    modified.AutoConnections = value;
                    VA.Controller.ModifyCriteria(modified);
                }
            }
        }

        [DisplayName("Metric Rebar Sizes")]
        [Description("Use metric rebar sizes (e.g. 10M) instead of USA traditional sizes (e.g. #3).")]
        [BooleanText("Yes", "No")]
        [Category("Design Checks")]
        public bool MetricRebarSizes
        {
            get
            {
                return mOriginal.MetricRebarSizes;
            }
            set
            {

                // The update is skipped when the flag already matches.
                if (MetricRebarSizes != value)
                {
                    VACriteria modified = new VACriteria(mOriginal);
                    modified.MetricRebarSizes = value;
                    VA.Controller.ModifyCriteria(modified);
                }
            }
        }

        /// <summary>
        /// The choices come from the two-entry map in EnumConverter: Service Results and
        /// Combination Results.
        /// </summary>
        [DisplayName("Export Results Type")]
        [Category("Design Checks")]
        [Description("Specify what type of results are exported to the design tools. Service results require all service \r\ncases to be analyzed, which can lead to stability problems.  Load Combination Results may be desired  \r\nwhen there are P-Delta or nonlinear element types in the model.  Not used with VisualFoundation.")]
        public DesignResultsExportType ResultsType
        {
            get
            {
                return mOriginal.DesignExportType;
            }
            set
            {
                if (ResultsType != value)
                {
                    VACriteria modified = new VACriteria(mOriginal);
                    modified.DesignExportType = value;
                    VA.Controller.ModifyCriteria(modified);
                }
            }
        }

        /// <summary>
        /// The strings are compared with !=, which in C# compares string contents, so assigning the
        /// same text again submits nothing.
        /// </summary>
        [DisplayName("Title")]
        [Category("Miscellaneous")]
        [Description("Optional descriptive title for your project, if blank the file name is used. This is shown in report headers.")]
        public string Title
        {
            get
            {
                return mOriginal.ProjectTitle;
            }
            set
            {
                if (value != this.Title)
                {
                    VACriteria modified = new VACriteria(mOriginal);
                    modified.ProjectTitle = value;
                    VA.Controller.ModifyCriteria(modified);
                }
            }
        }

        [Description("Optional billing or other reference information to report to help you stay organized. This is shown in report headers.")]
        [Category("Miscellaneous")]
        [DisplayName("Billing Reference")]
        public string BillingReference
        {
            get
            {
                return mOriginal.BillingInformation;
            }
            set
            {
                // This uses the same content comparison as Title. Only a different text creates a
                // modified copy.
                if (value != this.BillingReference)
                {
                    VACriteria modified = new VACriteria(mOriginal);
                    modified.BillingInformation = value;
                    VA.Controller.ModifyCriteria(modified);
                }
            }
        }

        /// <summary>
        /// The getter returns a one-line summary rather than the stored notes: a prompt when the
        /// notes are empty, the full text when they hold a single line, and otherwise the first
        /// line followed by "...".
        /// </summary>
        [Category("Miscellaneous")]
        [Description("Lets you add text that is stored with your project file.  These are reported with Project Settings.")]
        [DisplayName("Project Notes")]
        [DialogControl]
        public string ProjectNotes
        {
            get
            {
                // Empty notes show the prompt "Add a note" instead of a blank value.
                if (mOriginal.ProjectNotes.Length == 0)
                {
                    return "Add a note";
                }
                else
                {
                    // The text is split on both '\n' and '\r', so "A\r\nB" yields three pieces,
                    // "A", "" and "B". Any note containing a line break therefore counts as more
                    // than one line.
                    string [] lines = mOriginal.ProjectNotes.Split(new char[] { '\n', '\r' });
                    if (lines.Length == 1)
                    {
                        return mOriginal.ProjectNotes;
                    }
                    else
                    {
                        // Only the first piece is kept, so "A\r\nB" is shown as "A...". Notes that
                        // begin with a line break are shown as just "...".
                        return lines[0] + "...";
                    }
                }
            }
            set
            {
                // The new value is compared with the displayed summary, not with the stored notes.
                // An empty note compares against "Add a note", and a multi-line note against its
                // first line plus "...". A value equal to that summary is not submitted.
                if (value != this.ProjectNotes)
                {
                    VACriteria modified = new VACriteria(mOriginal);
                    modified.ProjectNotes = value;
                    VA.Controller.ModifyCriteria(modified);
                }
            }
        }

        /// <summary>
        /// The Units attribute specifies small-length units and a range of 0.001 to 36. The setter
        /// itself compares only through DoubleUtility.Equals and does not check the range.
        /// </summary>
        [Category("Miscellaneous")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.SPECIFIED_RANGE, 0.001, 36)]
        [DisplayName("Nodal Tolerance")]
        [Description("A setting specifying how close nodes may be placed before VisualAnalysis combines them.")]
        public double NodalTolerance
        {
            get
            {
                return mOriginal.NodalTolerance;
            }
            set
            {
                if (!DoubleUtility.Equals(NodalTolerance, value))
                {
                    VACriteria modified = new VACriteria(mOriginal);
                    modified.NodalTolerance = value;
                    VA.Controller.ModifyCriteria(modified);
                }
            }
        }

        /// <summary>
        /// This also controls IgnoreOffsets, which Visible shows only while this is true.
        /// </summary>
        [Description("Set beams to have an automatic offset in the vertical direction equal to half of their depth \r\n(nodes are at the 'top' of the member).  You may still use additional manual centerline offsets.\r\nOnly applies to members with a framing type of 'beam'.")]
        [Category("Miscellaneous")]
        [DisplayName("Beam Top @ Nodes")]
        [BooleanText("Yes", "No")]
        public bool BeamTopAtNodes
        {
            get
            {
                return mOriginal.BeamTopAtNodes;
            }
            set
            {
                if (BeamTopAtNodes != value)
                {
                    VACriteria modified = new VACriteria(mOriginal);
                    modified.BeamTopAtNodes = value;
                    VA.Controller.ModifyCriteria(modified);
                }
            }
        }

        [BooleanText("Yes", "No")]
        [DisplayName("  Ignore Beam Offsets")]
        [Description("When beams are aligned at tops, ignore manually specified y-direction beam offsets.")]
        [Category("Miscellaneous")]
        public bool IgnoreOffsets
        {
            get
            {
                return mOriginal.IgnoreOffsets;
            }
            set
            {
                if (IgnoreOffsets != value)
                {
                    // Only IgnoreOffsets changes on the copy.
                    VACriteria modified = new VACriteria(mOriginal);
                    modified.IgnoreOffsets = value;
                    VA.Controller.ModifyCriteria(modified);
                }
            }
        }

        [DisplayName("Offsets Add Stiffness?")]
        [BooleanText("Yes", "No")]
        [Category("Miscellaneous")]
        [Description("Yes: Member offsets add stiffness by using rigid links at the member ends.\r\nNo: Member offsets only affect the graphic view.")]
        public bool OffsetsAddStiffness
        {
            get
            {
                return mOriginal.OffsetsAddStiffness;
            }
            set
            {
                // Here the field is set in an object initializer on the copy. This has the same
                // effect as the assign-then-submit form used elsewhere.
                if (this.OffsetsAddStiffness != value)
                {
                    VACriteria modified = new VACriteria(mOriginal) { OffsetsAddStiffness = value };
                    VA.Controller.ModifyCriteria(modified);
                }
            }
        }

        /// <summary>
        /// The license properties have no setters and read static LicenseeInformation members, so
        /// they do not change with mOriginal.
        /// </summary>
        [Category("License")]
        [DisplayName("Licensed To")]
        public string LicensedTo
        {
            get
            {
                return LicenseeInformation.Engineer;
            }
        }

        [Category("License")]
        [DisplayName("Company")]
        public string Company
        {
            get
            {
                return LicenseeInformation.Company;
            }
        }

        [DisplayName("License Type")]
        [Category("License")]
        public string LicenseType
        {
            get
            {
                // The stored license value is turned into text by LicenseText.
                return LicenseeInformation.LicenseText(LicenseeInformation.License);
            }
        }

        /// <summary>
        /// This formats the same VALevel that IsPropertyReadOnly compares with TwoDDesign.
        /// </summary>
        [Category("License")]
        [DisplayName("Product Level")]
        public string VALevel
        {
            get
            {
                return LicenseeInformation.LevelText(LicenseeInformation.VALevel);
            }
        }

        /// <summary>
        /// Returns the map from display text to enum value for a property's drop-down. It returns
        /// null for properties that have no such map.
        /// </summary>
        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            if (propertyName == nameof(this.StructureType))
                return mProjectStructureTypeMap;
            if (propertyName == nameof(this.VerticalAxis))
                return mProjectVerticalAxisMap;
            // The risk and seismic-category maps are wrapped in Lazy, so MakeLazyMap builds each
            // one from its LoadUtilities list the first time Value is read and reuses it
            // afterwards.
            if (propertyName == nameof(this.Risk))
                return mProjectRiskCategoryMap.Value;
            if (propertyName == nameof(this.ECategory))
                return mIBCSeismicCategoryMap.Value;
            if (propertyName == nameof(this.ResultsType))
                return mDesignChecksExportResultsTypeMap;
            // Unlike the other branches, this one reads VA.Controller.Project.Criteria rather than
            // mOriginal to choose between the plane and space maps. The plane map holds only
            // Cartesian and Polar Z, the same two systems the StructureType setter keeps for plane
            // frames.
            if (propertyName == nameof(this.System))
                return VA.Controller.Project.Criteria.IsPlaneStructure ? mCoordinateActionMapPlanStructure : mCoordinateActionMapSpaceStructure;
            // Every other property name gets null, not an empty map.
            return null;
        }

        /// <summary>
        /// Only propertyName decides the result; categoryName is not used.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            switch (propertyName)
            {
                // These five properties appear only when LicenseeInformation.VAHasAdvanced is
                // true.
                case nameof(this.NeglectNonlinear):
                case nameof(this.LockZeroStiffness):
                case nameof(this.ForceTolerance):
                case nameof(this.DisplacementTolerance):
                case nameof(this.LoadSteppingPoints):
                    return LicenseeInformation.VAHasAdvanced;

                // This property is always hidden.
                case nameof(this.AbsoluteForceTolerance):
                    return false;
                case nameof(this.NonlinearIterationLimit):
                    return !NeglectNonlinear;

                // The remaining cases depend on other properties of this object, so their
                // visibility changes with the criteria: IgnoreOffsets with BeamTopAtNodes,
                // Type5Irreg with category C, and AutoConnections with EnableConnectionDesign.
                case nameof(this.IgnoreOffsets):
                    return this.BeamTopAtNodes;
                case nameof(this.Type5Irreg):
                    return ECategory == SeismicDesignCategory.C;
                case nameof(this.AutoConnections):
                    return this.EnableConnectionDesign;
            }

            // Any property not named above is shown.
            return true;
        }

        /// <summary>
        /// Returns the string choices for a property. Only NorthAxisName and StaticMethod get
        /// entries; every other property gets an empty list.
        /// </summary>
        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            List<string> options = new List<string>();
            // NorthAxisName gets the four signed axes that are not vertical, in X, Y, Z order.
            // Example: with VerticalAxis Y the list is +X, -X, +Z, -Z.
            if (propertyName == "NorthAxisName")
            {
                options.Clear();
                if (VerticalAxis != Cartesian.X)
                {
                    options.Add("+X");
                    options.Add("-X");
                }
                if (VerticalAxis != Cartesian.Y)
                {
                    options.Add("+Y");
                    options.Add("-Y");
                }
                if (VerticalAxis != Cartesian.Z)
                {
                    options.Add("+Z");
                    options.Add("-Z");
                }
                return options;
            }
            else if (propertyName == "StaticMethod")
            {
                // The order is fixed: first order, P-Delta, AISC direct. The names come from the
                // same AnalysisMethodName that the StaticMethod getter uses, so the displayed
                // value matches one of these entries.
                return new List<string>() { 
                    VACriteria.AnalysisMethodName(StaticAnalysisMethod.FirstOrder), 
                    VACriteria.AnalysisMethodName(StaticAnalysisMethod.PDelta), 
                    VACriteria.AnalysisMethodName(StaticAnalysisMethod.AISCDirect) };
            }
            else
            {
                // Every other property gets a new empty list rather than null.
                return new List<string>();
            }
        }

        /// <summary>
        /// The four named categories start collapsed. The names are matched as exact strings, so a
        /// category whose attribute text changes falls back to the base rule.
        /// </summary>
        public override bool CategoryStartsExpanded(string categoryName)
        {
            if (categoryName == "Advanced Analysis" || categoryName == "Moving Load Analysis" || categoryName == "IBC Seismic Loading" || categoryName == "IBC Wind (Project Wide)")
            {
                return false;
            }
            else
            {
                return base.CategoryStartsExpanded(categoryName);
            }
        }

        /// <summary>
        /// StructureType is read-only when LicenseeInformation.VALevel is TwoDDesign. Every other
        /// property follows the base class rule.
        /// </summary>
        public override bool IsPropertyReadOnly(string propertyName)
        {
            if (propertyName == nameof(this.StructureType))
            {
                return LicenseeInformation.VALevel == ProductLevel.TwoDDesign;
            }
            else
                return base.IsPropertyReadOnly(propertyName);
        }
    }
}
