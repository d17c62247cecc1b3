using System;
using System.Collections.Generic;
using System.IO;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data.Load;
using IXRARIX.Data.Load.ASCE7;
using IXRARIX.FEA;
using IXRARIX.VisualAnalysis.Data.Loads;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// The project settings: structure type and axes, meshing, analysis method and tolerances,
    /// seismic and wind criteria, design options and the project's title and notes.
    /// A mutable value: editors copy it (<see cref="VACriteria(VACriteria)"/>), change the copy
    /// and hand it to ModifyCriteria; <see cref="CriteriaChange"/> then compares the two by the
    /// groups ModelEqual, LoadEqual, AnalysisEqual and DesignEqual.
    /// </summary>
    public class VACriteria
    {
        private const int VERSION = 1;

        /// <summary>
        /// The structure types in the order their codes are written to the file.
        /// </summary>
        private static StructureType[] StructureTypes => new[] { StructureType.SpaceFrame, StructureType.PlaneFrame, StructureType.SpaceTruss, StructureType.Plane };

        /// <summary>
        /// The default settings of a new project.
        /// </summary>
        public VACriteria()
        {
            StructureType = StructureType.SpaceFrame;
            VerticalDirection = Cartesian.Y;
            CoordinateSystem = DefaultCoordinateSystem.Cartesian;
            RiskCategory = global::IXRARIX.Data.Load.RiskCategory.II;
            NodalTolerance = 0.01;
            MaximumElementArea = 576.0;
            BeamTopAtNodes = false;
            IgnoreOffsets = false;
            OffsetsAddStiffness = false;

            StaticAnalysisMethod = StaticAnalysisMethod.FirstOrder;
            Performance = PerformanceOption.Normal;
            CustomPerformance = AnalysisPerformance.Default;
            NeglectNonLinear = false;
            LockZeroStiffness = true;
            ReportPartiallyConverged = false;
            NonlinearIterationLimit = 100;
            ForceTolerance = 0.001;
            AbsoluteForceTolerance = 0.001;
            DisplacementTolerance = 0.001;
            LoadSteppingPoints = 20;

            SeismicCriteria = SeismicCriteria.Default;
            WindCriteria = WindCriteria.Default;

            EnableConnectionDesign = false;
            AutoConnections = true;
            AutoGroupMembers = true;
            AutoGroupPlates = true;
            AutoStressChecks = true;
            MetricRebarSizes = false;
            DesignExportType = default(DesignResultsExportType);

            ProjectTitle = string.Empty;
            BillingInformation = string.Empty;
            ProjectNotes = string.Empty;
        }

        /// <summary>
        /// A copy to edit.
        /// </summary>
        public VACriteria(VACriteria other)
        {
            CopyFrom(other);
        }

        /// <summary>
        /// Reads settings written by <see cref="Write"/>.
        /// </summary>
        public VACriteria(BinaryReader stream)
            : this()
        {
            int version = ReadFile.CheckVersion(stream, "VACriteria", VERSION);

            StructureType = StructureTypes[stream.ReadInt32()];
            VerticalDirection = (Cartesian)stream.ReadInt32();
            CoordinateSystem = (DefaultCoordinateSystem)stream.ReadInt32();
            RiskCategory = (global::IXRARIX.Data.Load.RiskCategory)stream.ReadInt32();
            NodalTolerance = stream.ReadDouble();
            MaximumElementArea = stream.ReadDouble();
            BeamTopAtNodes = stream.ReadBoolean();
            IgnoreOffsets = stream.ReadBoolean();
            OffsetsAddStiffness = stream.ReadBoolean();

            StaticAnalysisMethod = (StaticAnalysisMethod)stream.ReadInt32();
            Performance = (PerformanceOption)stream.ReadInt32();
            CustomPerformance = new AnalysisPerformance(stream);
            NeglectNonLinear = stream.ReadBoolean();
            LockZeroStiffness = stream.ReadBoolean();
            ReportPartiallyConverged = stream.ReadBoolean();
            NonlinearIterationLimit = stream.ReadInt32();
            ForceTolerance = stream.ReadDouble();
            AbsoluteForceTolerance = stream.ReadDouble();
            DisplacementTolerance = stream.ReadDouble();
            LoadSteppingPoints = stream.ReadInt32();

            var seismic = SeismicCriteria.Default.ToBuilder();
            seismic.Read(stream);
            SeismicCriteria = seismic.ToImmutable();
            WindCriteria = WindCriteria.Read(stream);

            EnableConnectionDesign = stream.ReadBoolean();
            AutoConnections = stream.ReadBoolean();
            AutoGroupMembers = stream.ReadBoolean();
            AutoGroupPlates = stream.ReadBoolean();
            AutoStressChecks = stream.ReadBoolean();
            MetricRebarSizes = stream.ReadBoolean();
            DesignExportType = (DesignResultsExportType)stream.ReadInt32();

            ProjectTitle = stream.ReadString();
            BillingInformation = stream.ReadString();
            ProjectNotes = stream.ReadString();

            ReadFile.DoubleCheckVersion(stream, version);
        }

        public void Write(BinaryWriter stream)
        {
            stream.Write(VERSION);

            stream.Write(Array.FindIndex(StructureTypes, t => t == StructureType));
            stream.Write((int)VerticalDirection);
            stream.Write((int)CoordinateSystem);
            stream.Write((int)RiskCategory);
            stream.Write(NodalTolerance);
            stream.Write(MaximumElementArea);
            stream.Write(BeamTopAtNodes);
            stream.Write(IgnoreOffsets);
            stream.Write(OffsetsAddStiffness);

            stream.Write((int)StaticAnalysisMethod);
            stream.Write((int)Performance);
            CustomPerformance.Write(stream);
            stream.Write(NeglectNonLinear);
            stream.Write(LockZeroStiffness);
            stream.Write(ReportPartiallyConverged);
            stream.Write(NonlinearIterationLimit);
            stream.Write(ForceTolerance);
            stream.Write(AbsoluteForceTolerance);
            stream.Write(DisplacementTolerance);
            stream.Write(LoadSteppingPoints);

            SeismicCriteria.ToBuilder().Write(stream);
            WindCriteria.Write(stream);

            stream.Write(EnableConnectionDesign);
            stream.Write(AutoConnections);
            stream.Write(AutoGroupMembers);
            stream.Write(AutoGroupPlates);
            stream.Write(AutoStressChecks);
            stream.Write(MetricRebarSizes);
            stream.Write((int)DesignExportType);

            stream.Write(ProjectTitle ?? string.Empty);
            stream.Write(BillingInformation ?? string.Empty);
            stream.Write(ProjectNotes ?? string.Empty);

            stream.Write(VERSION);
        }

        /// <summary>
        /// Takes every setting of the other criteria.
        /// </summary>
        public void CopyFrom(VACriteria other)
        {
            StructureType = other.StructureType;
            VerticalDirection = other.VerticalDirection;
            CoordinateSystem = other.CoordinateSystem;
            RiskCategory = other.RiskCategory;
            NodalTolerance = other.NodalTolerance;
            MaximumElementArea = other.MaximumElementArea;
            BeamTopAtNodes = other.BeamTopAtNodes;
            IgnoreOffsets = other.IgnoreOffsets;
            OffsetsAddStiffness = other.OffsetsAddStiffness;

            StaticAnalysisMethod = other.StaticAnalysisMethod;
            Performance = other.Performance;
            CustomPerformance = other.CustomPerformance;
            NeglectNonLinear = other.NeglectNonLinear;
            LockZeroStiffness = other.LockZeroStiffness;
            ReportPartiallyConverged = other.ReportPartiallyConverged;
            NonlinearIterationLimit = other.NonlinearIterationLimit;
            ForceTolerance = other.ForceTolerance;
            AbsoluteForceTolerance = other.AbsoluteForceTolerance;
            DisplacementTolerance = other.DisplacementTolerance;
            LoadSteppingPoints = other.LoadSteppingPoints;

            SeismicCriteria = other.SeismicCriteria;
            WindCriteria = other.WindCriteria;

            EnableConnectionDesign = other.EnableConnectionDesign;
            AutoConnections = other.AutoConnections;
            AutoGroupMembers = other.AutoGroupMembers;
            AutoGroupPlates = other.AutoGroupPlates;
            AutoStressChecks = other.AutoStressChecks;
            MetricRebarSizes = other.MetricRebarSizes;
            DesignExportType = other.DesignExportType;

            ProjectTitle = other.ProjectTitle;
            BillingInformation = other.BillingInformation;
            ProjectNotes = other.ProjectNotes;
        }

        #region Model

        /// <summary>
        /// Space frame, plane frame (XY plane) or space truss.
        /// </summary>
        public StructureType StructureType { get; set; }

        /// <summary>
        /// The global axis pointing up (self weight acts against it).
        /// </summary>
        public Cartesian VerticalDirection { get; set; }

        /// <summary>
        /// How coordinates are entered and shown.
        /// </summary>
        public DefaultCoordinateSystem CoordinateSystem { get; set; }

        /// <summary>
        /// Nodes closer than this are one node.
        /// </summary>
        public double NodalTolerance { get; set; }

        /// <summary>
        /// The largest element the area mesher makes.
        /// </summary>
        public double MaximumElementArea { get; set; }

        /// <summary>
        /// Beams are placed with their top at the nodes.
        /// </summary>
        public bool BeamTopAtNodes { get; set; }

        /// <summary>
        /// Member offsets are ignored in the analysis.
        /// </summary>
        public bool IgnoreOffsets { get; set; }

        /// <summary>
        /// Member offsets are modelled as rigid (adding stiffness).
        /// </summary>
        public bool OffsetsAddStiffness { get; set; }

        /// <summary>
        /// True for a structure in a plane (plane frame or plane).
        /// </summary>
        public bool IsPlaneStructure => StructureType == StructureType.PlaneFrame || StructureType == StructureType.Plane;

        /// <summary>
        /// True when members carry axial force only.
        /// </summary>
        public bool IsTrussStructure => StructureType == StructureType.SpaceTruss;

        /// <summary>
        /// Whether the structure type lets nodes move in this direction: a plane structure (in the
        /// XY plane) moves in X, Y and turns about Z; a truss only translates.
        /// </summary>
        public bool CanNodesDisplace(GlobalDOF dof)
        {
            if (IsPlaneStructure)
            {
                return dof == GlobalDOF.DX || dof == GlobalDOF.DY || dof == GlobalDOF.RZ;
            }
            if (IsTrussStructure)
            {
                return dof == GlobalDOF.DX || dof == GlobalDOF.DY || dof == GlobalDOF.DZ;
            }
            return true;
        }

        #endregion

        #region Loads

        public global::IXRARIX.Data.Load.RiskCategory RiskCategory { get; set; }

        public SeismicCriteria SeismicCriteria { get; set; }

        public WindCriteria WindCriteria { get; set; }

        public double SDS => SeismicCriteria.SDS;

        public SeismicDesignCategory SeismicDesignCategory => SeismicCriteria.SeismicDesignCategory;

        public bool Type5Irregularity => SeismicCriteria.SeismicForceSystem.Type5Irregularity;

        /// <summary>
        /// Overstrength factors along X, Y and Z.
        /// </summary>
        public double OmegaX => SeismicCriteria.SeismicForceSystem.Omega[0];
        public double OmegaY => SeismicCriteria.SeismicForceSystem.Omega[1];
        public double OmegaZ => SeismicCriteria.SeismicForceSystem.Omega[2];

        /// <summary>
        /// Redundancy factors along X, Y and Z.
        /// </summary>
        public double RhoX => SeismicCriteria.SeismicForceSystem.Rho[0];
        public double RhoY => SeismicCriteria.SeismicForceSystem.Rho[1];
        public double RhoZ => SeismicCriteria.SeismicForceSystem.Rho[2];

        #endregion

        #region Analysis

        public StaticAnalysisMethod StaticAnalysisMethod { get; set; }

        /// <summary>
        /// How many result sections members get.
        /// </summary>
        public PerformanceOption Performance { get; set; }

        /// <summary>
        /// The section counts used when <see cref="Performance"/> is Custom.
        /// </summary>
        public AnalysisPerformance CustomPerformance { get; set; }

        public bool NeglectNonLinear { get; set; }

        public bool LockZeroStiffness { get; set; }

        public bool ReportPartiallyConverged { get; set; }

        public int NonlinearIterationLimit { get; set; }

        public double ForceTolerance { get; set; }

        public double AbsoluteForceTolerance { get; set; }

        public double DisplacementTolerance { get; set; }

        /// <summary>
        /// The number of positions a moving load is stepped through.
        /// </summary>
        public int LoadSteppingPoints { get; set; }

        /// <summary>
        /// The name shown for an analysis method.
        /// </summary>
        public static string AnalysisMethodName(StaticAnalysisMethod method)
        {
            switch (method)
            {
                case StaticAnalysisMethod.PDelta:
                    return "P-Delta";
                case StaticAnalysisMethod.AISCDirect:
                    return "AISC Direct";
                default:
                    return "First Order";
            }
        }

        /// <summary>
        /// The method with this name (<see cref="AnalysisMethodName"/>); first order for an unknown name.
        /// </summary>
        public static StaticAnalysisMethod AnalysisMethod(string name)
        {
            foreach (StaticAnalysisMethod method in Enum.GetValues(typeof(StaticAnalysisMethod)))
            {
                if (AnalysisMethodName(method) == name)
                {
                    return method;
                }
            }
            return StaticAnalysisMethod.FirstOrder;
        }

        #endregion

        #region Design

        public bool EnableConnectionDesign { get; set; }

        public bool AutoConnections { get; set; }

        public bool AutoGroupMembers { get; set; }

        public bool AutoGroupPlates { get; set; }

        public bool AutoStressChecks { get; set; }

        public bool MetricRebarSizes { get; set; }

        public DesignResultsExportType DesignExportType { get; set; }

        #endregion

        #region Project

        public string ProjectTitle { get; set; }

        public string BillingInformation { get; set; }

        public string ProjectNotes { get; set; }

        #endregion

        #region Comparisons

        /// <summary>
        /// The settings that shape the analysis model (mesh, member positions) are equal.
        /// </summary>
        public bool ModelEqual(VACriteria other)
        {
            return StructureType == other.StructureType
                && VerticalDirection == other.VerticalDirection
                && NodalTolerance.Equals(other.NodalTolerance)
                && MaximumElementArea.Equals(other.MaximumElementArea)
                && BeamTopAtNodes == other.BeamTopAtNodes
                && IgnoreOffsets == other.IgnoreOffsets
                && OffsetsAddStiffness == other.OffsetsAddStiffness;
        }

        /// <summary>
        /// The settings that generate loads are equal.
        /// </summary>
        public bool LoadEqual(VACriteria other)
        {
            return RiskCategory == other.RiskCategory
                && SeismicCriteria == other.SeismicCriteria
                && Equals(WindCriteria, other.WindCriteria)
                && LoadSteppingPoints == other.LoadSteppingPoints;
        }

        /// <summary>
        /// The settings of the solver are equal.
        /// </summary>
        public bool AnalysisEqual(VACriteria other)
        {
            return StaticAnalysisMethod == other.StaticAnalysisMethod
                && Performance == other.Performance
                && Equals(CustomPerformance, other.CustomPerformance)
                && NeglectNonLinear == other.NeglectNonLinear
                && LockZeroStiffness == other.LockZeroStiffness
                && ReportPartiallyConverged == other.ReportPartiallyConverged
                && NonlinearIterationLimit == other.NonlinearIterationLimit
                && ForceTolerance.Equals(other.ForceTolerance)
                && AbsoluteForceTolerance.Equals(other.AbsoluteForceTolerance)
                && DisplacementTolerance.Equals(other.DisplacementTolerance);
        }

        /// <summary>
        /// The design settings are equal.
        /// </summary>
        public bool DesignEqual(VACriteria other)
        {
            return EnableConnectionDesign == other.EnableConnectionDesign
                && AutoConnections == other.AutoConnections
                && AutoGroupMembers == other.AutoGroupMembers
                && AutoGroupPlates == other.AutoGroupPlates
                && AutoStressChecks == other.AutoStressChecks
                && MetricRebarSizes == other.MetricRebarSizes
                && DesignExportType == other.DesignExportType;
        }

        /// <summary>
        /// Every setting is equal.
        /// </summary>
        public bool Equals(VACriteria other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            return ModelEqual(other) && LoadEqual(other) && AnalysisEqual(other) && DesignEqual(other)
                && CoordinateSystem == other.CoordinateSystem
                && ProjectTitle == other.ProjectTitle
                && BillingInformation == other.BillingInformation
                && ProjectNotes == other.ProjectNotes;
        }

        public override bool Equals(object obj) => Equals(obj as VACriteria);

        public override int GetHashCode() => HashCode.Combine(VerticalDirection, NodalTolerance, ProjectTitle);

        public static bool operator ==(VACriteria a, VACriteria b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (ReferenceEquals(a, null))
            {
                return false;
            }
            return a.Equals(b);
        }

        public static bool operator !=(VACriteria a, VACriteria b) => !(a == b);

        #endregion
    }
}
