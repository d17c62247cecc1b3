/*
 * Shows the inputs of one standard mesh type, picked by the mesh number given to the constructor,
 * as property-grid rows and builds a new model from them. Setup must run before any property,
 * Visible or Generate call: it loads paramInfo and gradeInfo from the shared StandardGenerater,
 * builds the origin node list and records whether the mesh has members or plates. Setters write
 * straight into those structures, into the origin point, or into static fields that carry template
 * choices over to later instances. The overrides near the end tell the grid which rows to show,
 * how to label them and which options to offer. Generate checks the inputs and passes them all to
 * umGenerate, and Persist stores the edited data as the generator's defaults.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.VisualAnalysis.Data;
using Util = IXRARIX.VisualAnalysis.Data.SelectionExtensions;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Data.Shapes;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.Data.Shapes.Parametric;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Utility;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.Data.Materials;
using IXRARIX.Core.Units;
using IXRARIX.Core.Licensing;

namespace IXRARIX.VisualAnalysis.Dialogs
{
    public class UIGenerateStandardClass : UIGenerateBase
    {
        /// <summary>
        /// Display strings for the origin-node dropdown, filled by Setup. Origin uses mNode as an
        /// index into Model.Nodes, so an entry matches the node at the same index only when Setup
        /// listed one entry per node.
        /// </summary>
        private List<string> nodeList;
        /// <summary>
        /// Index of the chosen entry in nodeList, and through Origin an index into the model's
        /// nodes. Setup resets it to 0.
        /// </summary>
        private int mNode;

        /// <summary>
        /// Mesh number passed to every StandardGenerater call. It selects which parameter set,
        /// gradation set, counts and bitmap this instance works with.
        /// </summary>
        private int iMesh;

        // these fields are the formal definition of the displayed UI properties
        private StandardGenerater.MeshGradationInfo gradeInfo;
        private StandardGenerater.MeshParameterInfo paramInfo;

        /// <summary>
        /// Set by Setup from the primitive counts; Visible uses these to hide member or plate
        /// template rows that would have no effect.
        /// </summary>
        private bool bHaveMembers;
        private bool bHavePlates;

        /// <summary>
        /// Static, so the constructor assigns the template defaults only for the first instance in
        /// the process; later instances keep whatever the user edited.
        /// </summary>
        private static bool firstTime = true;

        // these fields are non-obvious defaults that must persist
        private static Material beamMaterial = null;
        private static Material plateMaterial = null;
        /// <summary>
        /// Holds -1 until the first constructor sets it; Generate refuses any value of zero or
        /// less.
        /// </summary>
        private static double plateThickness = -1;
        private static MemberSection memberSection = null;
        private static bool mConnectCrossings = true;

        /// <summary>
        /// Set once when the type is initialised, from the license flag that also controls whether
        /// the UseAreas row is visible.
        /// </summary>
        private static bool mUseAreas = LicenseeInformation.VAHasAdvanced;

        /// <summary>
        /// Mutable origin that X, Y, Z, R, Theta and Phi read and write. Each new instance starts
        /// at (0,0,0), while the origin type and rotation axis are static and carry over.
        /// </summary>
        Point3D origin;
        /// <summary>
        /// Rotation angle exposed as Angle; it is separate from the Theta property, which is a
        /// polar coordinate of the origin.
        /// </summary>
        double theta;
        private static ETOriginType mOriginType;
        private static ETRotationAxis mRotationAxis;

        /// <summary>
        /// Maps the labels shown in the grid to enum values; EnumConverter returns it for
        /// OriginType.
        /// </summary>
        private static readonly Dictionary<string, Enum> mOriginTypeMap = new Dictionary<string, Enum>
            {
                {"Existing Node", ETOriginType.MODEL_NODE},
                {"User Location", ETOriginType.USER_LOCATION}
            };

        /// <summary>
        /// Labels for RotationAxis, returned by EnumConverter.
        /// </summary>
        private static readonly Dictionary<string, Enum> mAxisMap = new Dictionary<string, Enum>
            {
                {"X", ETRotationAxis.XAxis},
                {"Y", ETRotationAxis.YAxis},
                {"Z", ETRotationAxis.ZAxis}
            };

        /// <summary>
        /// Labels for the System property. Picking one changes the project's coordinate system
        /// through the System setter.
        /// </summary>
        private static readonly Dictionary<string, Enum> mActionMap =
                new Dictionary<string, Enum>
                    {
                        {"Cartesian", DefaultCoordinateSystem.Cartesian},
                        {"Polar X", DefaultCoordinateSystem.PolarX},
                        {"Polar Y", DefaultCoordinateSystem.PolarY},
                        {"Polar Z", DefaultCoordinateSystem.PolarZ},
                        {"Spherical", DefaultCoordinateSystem.Spherical}
                    };

        public enum ETOriginType
        {
            MODEL_NODE,
            USER_LOCATION
        }

        public enum ETRotationAxis
        {
            XAxis = 0,
            YAxis = 1,
            ZAxis = 2
        }

        // instantiate this class according to grid shape type
        public UIGenerateStandardClass(int _iMesh)
        {
            // Instance state is set on every construction; the static template defaults below are
            // set only the first time.
            nodeList = new List<string>();
            origin = new Point3D(0, 0, 0);
            iMesh = _iMesh;

            if (firstTime)
            {
                // The static origin type and axis start as a user location rotated about Z.
                mOriginType = ETOriginType.USER_LOCATION;
                mRotationAxis = ETRotationAxis.ZAxis;

                // set client defaults, read from db or whatever
                plateThickness = 6;
                // Members get the default steel and plates the default concrete unless the user
                // picks other materials.
                beamMaterial = Steel.Default;
                plateMaterial = Concrete.Default;
                // get default shape from database. if that were changed to never
                // be missing this would not be necessary.
                memberSection = new MemberSection(ShapeDatabase.DB.FindShape(
                                                      "W16X31", true, true));

                // Cleared so that later instances keep the user's edits to the static fields
                // rather than resetting them.
                firstTime = false;
            }
        }

        public override void Persist()
        {
            // Hands the current parameter and gradation values to the generator as its defaults.
            StandardGenerater.UpdateDefaults(paramInfo, gradeInfo);
        }

        // acquire or *tickle* initial values into the currently displayed grid
        // return false to indicate problem
        public override bool Setup()
        {
            // get parameters based on mesh number
            if (StandardGenerater.theStandardGenerator.umGetParameterData(iMesh, out paramInfo)
                != StandardGenerater.ETMeshError.GENERATION_OK)
                return false;

            // The gradation lookup takes paramInfo.number, so it must follow the parameter lookup.
            // Either failure returns false before the node list is built.
            if (StandardGenerater.theStandardGenerator.umGetGradationData(
                iMesh, out gradeInfo, paramInfo.number)
                != StandardGenerater.ETMeshError.GENERATION_OK)
                return false;

            // Used only for the count shown when the model has one node or none.
            IEnumerable<BaseData> theSelectedNodes = Util.SelectedNodes(VA.Controller.Project);

            // With two or more nodes every node gets an entry such as "name (x, y, z)", with
            // coordinates in the large length unit and no unit text.
            if (VA.Controller.Project.Model.Nodes.Count() > 1)
            {
                foreach (Node n in VA.Controller.Project.Model.Nodes)
                {
                    string nodeName = n.Name + " ("
                        + Unit.show(ETUnit.LENGTH_LARGE_UNIT, n.X, ETUnitFormat.NICE_UNIT, -1,
                        ETShowUnit.NO_UNIT)
                       + ", "
                       + Unit.show(ETUnit.LENGTH_LARGE_UNIT, n.Y, ETUnitFormat.NICE_UNIT, -1,
                        ETShowUnit.NO_UNIT);

                    // Plane structures leave out Z, giving "name (x, y)".
                    if (VA.Controller.Project.Criteria.IsPlaneStructure)
                        nodeName += ")";
                    else
                        nodeName += ", "
                        + Unit.show(ETUnit.LENGTH_LARGE_UNIT, n.Z, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT)
                        + ")";

                    nodeList.Add(nodeName);
                }
            }
            else
            {
                // With one node or none, the list holds a single entry counting the selected nodes
                // rather than naming a node.
                nodeList.Add(theSelectedNodes.Count().ToString() + " Selected Node(s)");
            }

            // Each Setup selects the first entry again.
            mNode = 0;

            // set the object geometry flags
            int iNumMembers, iNumPlates;
            // The member and plate counts decide which template rows Visible shows. A failure here
            // returns false even though the node list is already filled.
            if (StandardGenerater.theStandardGenerator.umGetPrimitiveCounts(iMesh, out iNumMembers, out iNumPlates) !=
                    StandardGenerater.ETMeshError.GENERATION_OK)
                return false;

            bHaveMembers = iNumMembers > 0;
            bHavePlates = iNumPlates > 0;

            return true;
        }

        // generate a grid; set properties not managed by UI
        public override GenerateStdResult Generate()
        {
            // first, check properties for validity
            string msg = StandardGenerater.theStandardGenerator.umCheckParameterData(iMesh, paramInfo, gradeInfo);
            // A non-null message means the data is invalid; the result then carries the message
            // instead of a model.
            if (msg != null) return new GenerateStdResult(msg);

            msg = StandardGenerater.theStandardGenerator.umCheckGradationData(iMesh, gradeInfo, paramInfo.number);
            if (msg != null) return new GenerateStdResult(msg);

            // build property templates
            Plate platePattern = new Plate();
            // Checks run in a fixed order: plate thickness, plate material, beam material, then
            // beam section. The first failure is returned, and these checks run even when the mesh
            // has no plates or no members.
            if (TemplatePlateThickness <= 0)
                return new GenerateStdResult("Plate thickness must be greater than zero.");

            // Values are copied onto new Plate and Member objects that serve as property templates
            // for the generator.
            platePattern.Thickness = TemplatePlateThickness;

            if (TemplatePlateMaterial == null)
                return new GenerateStdResult("Plate material must be defined.");
            platePattern.Material = TemplatePlateMaterial;

            Member memberPattern = new Member();
            if (TemplateBeamMaterial == null)
                return new GenerateStdResult("Beam material must be defined.");
            memberPattern.Material = TemplateBeamMaterial;
            if (TemplateBeamSection == null)
                return new GenerateStdResult("Beam section must be defined.");
            memberPattern.Section = TemplateBeamSection;
            // The crossing choice travels to the generator on the member template, not as its own
            // argument.
            memberPattern.ConnectCrossings = mConnectCrossings;

            VAModel newModel;
            // Origin, RotationAxisVector and Angle are read at this point, so the origin reflects
            // the current origin type and node choice.
            if (StandardGenerater.theStandardGenerator.umGenerate(iMesh, paramInfo, gradeInfo, Origin, RotationAxisVector, Angle,
                platePattern, memberPattern, out newModel, UseAreas) == StandardGenerater.ETMeshError.GENERATION_OK)
                return new GenerateStdResult(newModel);

            // Any non-OK code from umGenerate gives this one message.
            return new GenerateStdResult("Generation failed");
        }

        #region Origin, Orientation, and Rotation

        [Browsable(false)]
        public IPoint3D Origin
        {
            get
            {
                // A user location returns the origin field. A model node returns the node at mNode
                // when mNode is in range, and otherwise falls back to the origin field.
                if (OriginType == ETOriginType.USER_LOCATION)
                    return origin;
                else if (mNode >= 0
                         && mNode < VA.Controller.Project.Model.Nodes.Count())
                    return VA.Controller.Project.Model.Nodes.ElementAt(mNode);
                else
                    return origin;
            }
        }

        [Browsable(false)]
        public IVector3D RotationAxisVector
        {
            get
            {
                // Starts as the X unit vector, so any axis that is neither Y nor Z rotates about
                // X.
                IVector3D rotationAxisVector = new Vector3D(1, 0, 0);

                if (RotationAxis == ETRotationAxis.YAxis)
                    rotationAxisVector = new Vector3D(0, 1, 0);

                if (RotationAxis == ETRotationAxis.ZAxis)
                    rotationAxisVector = new Vector3D(0, 0, 1);

                return rotationAxisVector;
            }
        }

        [Description("What should be used for the origin location?")]
        [DisplayName("Origin:")]
        [Category("Location")]
        public ETOriginType OriginType
        {
            get
            {
                return mOriginType;
            }
            set
            {
                mOriginType = value;
            }
        }

        [Category("Location")]
        [Description("Exsting structure node for model's origin")]
        [StringComboBox]
        [DisplayName("Node")]
        public string OriginNodeList
        {
            get
            {
                // An out-of-range index shows an empty string.
                if (mNode >= 0
                    && mNode < nodeList.Count())
                    return nodeList[mNode];
                else
                    return "";
            }
            set
            {
                // Text not in the list is ignored and mNode stays the same. With duplicate
                // entries, IndexOf picks the first.
                if (nodeList.Contains(value))
                    mNode = nodeList.IndexOf(value);
            }
        }

        [Category("Location")]
        [DisplayName("System")]
        [Description("Choose the coordinate system to use for your data.")]
        public DefaultCoordinateSystem System
        {
            // The coordinate system belongs to the project criteria, not to this dialog.
            get { return VA.Controller.Project.Criteria.CoordinateSystem; }
            set
            {
                // Only a real change builds a new criteria object from the current one and submits
                // it through ModifyCriteria, so changing System here changes it for the whole
                // project.
                if (System != value)
                {
                    VACriteria c = new VACriteria(VA.Controller.Project.Criteria);
                    c.CoordinateSystem = value;
                    VA.Controller.ModifyCriteria(c);
                }
            }
        }

        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
        [Category("Location")]
        [DisplayName("X")]
        [Description("The X coordinate of the model's origin")]
        public double X
        {
            // X, Y and Z edit the origin point directly. Visible shows each one only for Cartesian
            // or for the polar system about that axis, where it is the axial coordinate.
            get { return origin.X; }
            set { origin.X = value; }
        }

        [DisplayName("Y")]
        [Category("Location")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
        [Description("The Y coordinate of the  model's origin")]
        public double Y
        {
            get { return origin.Y; }
            set { origin.Y = value; }
        }

        [DisplayName("Z")]
        [Category("Location")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE)]
        [Description("The Z coordinate of the  model's origin")]
        public double Z
        {
            get { return origin.Z; }
            set { origin.Z = value; }
        }

        private Cartesian CylindricalAxis
        {
            get
            {
                // Gives the axis of the current polar system. Cartesian and Spherical both fall to
                // X, and R and Theta only use the axis when the system is not spherical.
                switch (System)
                {
                    case DefaultCoordinateSystem.PolarX: return Cartesian.X;
                    case DefaultCoordinateSystem.PolarY: return Cartesian.Y;
                    case DefaultCoordinateSystem.PolarZ: return Cartesian.Z;
                    default: return Cartesian.X;
                }
            }
        }

        [Category("Location")]
        [Description("The radial coordinate of the node.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.ANY_VALUE)]
        [DisplayName("R")]
        public double R
        {
            get
            {
                // Spherical uses rho, the distance from the point to (0,0,0); the polar systems
                // use the radius measured from the chosen axis.
                if (System == DefaultCoordinateSystem.Spherical)
                    return origin.SphericalRho();
                else
                    return origin.CylindricalRadius(CylindricalAxis);
            }
            set
            {
                // Values equal to the current radius within DoubleUtility's tolerance are ignored.
                // Otherwise the point is rebuilt from the new radius and the current angles, and
                // for polar systems from the coordinate along the axis, which stays the same.
                if (!DoubleUtility.Equals(value, R))
                {
                    IPoint3D p;
                    if (System != DefaultCoordinateSystem.Spherical)
                    {
                        switch (CylindricalAxis)
                        {
                            // For the polar system about X, the rebuilt point takes the new
                            // radius, the current Theta and the unchanged X; the Y and Z cases
                            // match this.
                            case Cartesian.X: p = CylindricalAxis.SetCylindrical(value, Theta, X); break;
                            case Cartesian.Y: p = CylindricalAxis.SetCylindrical(value, Theta, Y); break;
                            default: p = CylindricalAxis.SetCylindrical(value, Theta, Z); break;
                        }
                    }
                    else
                        p = value.SetSpherical(Theta, Phi);

                    // The components are copied into the existing origin object rather than
                    // replacing it.
                    origin.X = p.X;
                    origin.Y = p.Y;
                    origin.Z = p.Z;
                }
            }
        }

        [Category("Location")]
        [Units(ETUnit.ANGLE_UNIT, ETUnitRange.ANY_VALUE)]
        [Description("The theta coordinate of the node.")]
        [DisplayName("Theta")]
        public double Theta
        {
            get
            {
                if (System == DefaultCoordinateSystem.Spherical)
                    return origin.SphericalTheta();
                else
                    return origin.CylindricalTheta(CylindricalAxis);
            }
            set
            {
                // Same pattern as R: keep the radius, and Phi or the axial coordinate, and rebuild
                // the point with the new angle.
                if (!DoubleUtility.Equals(value, Theta))
                {
                    IPoint3D p;
                    if (System != DefaultCoordinateSystem.Spherical)
                    {
                        switch (CylindricalAxis)
                        {
                            case Cartesian.X: p = CylindricalAxis.SetCylindrical(R, value, X); break;
                            case Cartesian.Y: p = CylindricalAxis.SetCylindrical(R, value, Y); break;
                            default: p = CylindricalAxis.SetCylindrical(R, value, Z); break;
                        }
                    }
                    else
                        p = R.SetSpherical(value, Phi);

                    origin.X = p.X;
                    origin.Y = p.Y;
                    origin.Z = p.Z;
                }
            }
        }

        [Category("Location")]
        [Units(ETUnit.ANGLE_UNIT, ETUnitRange.ANY_VALUE)]
        [Description("The spherical phi coordinate of the node.")]
        [DisplayName("Phi")]
        public double Phi
        {
            get
            {
                // Outside spherical mode Phi reads as zero, and its setter does nothing.
                if (System == DefaultCoordinateSystem.Spherical)
                    return origin.SphericalPhi();
                else
                    return 0;
            }
            set
            {
                // Changes count only in spherical mode; R and Theta keep their values while Phi
                // moves the point.
                if (!DoubleUtility.Equals(value, Phi) && System == DefaultCoordinateSystem.Spherical)
                {
                    IPoint3D p = R.SetSpherical(Theta, value);
                    origin.X = p.X;
                    origin.Y = p.Y;
                    origin.Z = p.Z;
                }
            }
        }

        [Category("Location")]
        [Description("Rotate the model generated about this axis.")]
        [DisplayName("Rotation Axis")]
        public ETRotationAxis RotationAxis
        {
            get
            {
                // Static, so the chosen axis carries over to later instances, while Angle does
                // not.
                return mRotationAxis;
            }
            set
            {
                mRotationAxis = value;
            }
        }

        [DisplayName("Angle")]
        [Category("Location")]
        [Units(ETUnit.ANGLE_UNIT, ETUnitRange.ANY_VALUE)]
        [Description("The angle of rotation for the generated model.")]
        public double Angle
        {
            get
            {
                // Stored per instance, so each new instance starts with a zero angle.
                return theta;
            }
            set
            {
                theta = value;
            }
        }
        #endregion

        #region Generation Properties

        [DisplayName("P1")]
        [Category("Size")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Description("Size or dimension parameter.")]
        public double P0
        {
            // Each Pn reads and writes slot n of paramInfo.value. Visible shows the row only when
            // n is below paramInfo.number, and DisplayName and UnitsAttribute replace the static
            // label and units at run time.
            get { return paramInfo.value[0]; }
            set { paramInfo.value[0] = value; }
        }

        [DisplayName("P1")]
        [Category("Size")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Description("Size or dimension parameter.")]
        public double P1
        {
            get { return paramInfo.value[1]; }
            set { paramInfo.value[1] = value; }
        }

        [DisplayName("P2")]
        [Category("Size")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Description("Size or dimension parameter.")]
        public double P2
        {
            get { return paramInfo.value[2]; }
            set { paramInfo.value[2] = value; }
        }

        [DisplayName("P3")]
        [Category("Size")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Description("Size or dimension parameter.")]
        public double P3
        {
            get { return paramInfo.value[3]; }
            set { paramInfo.value[3] = value; }
        }

        [DisplayName("P1")]
        [Category("Size")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Description("Size or dimension parameter.")]
        public double P4
        {
            get { return paramInfo.value[4]; }
            set { paramInfo.value[4] = value; }
        }

        [DisplayName("P5")]
        [Category("Size")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Description("Size or dimension parameter.")]
        public double P5
        {
            get { return paramInfo.value[5]; }
            set { paramInfo.value[5] = value; }
        }

        [DisplayName("P6")]
        [Category("Size")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Description("Size or dimension parameter.")]
        public double P6
        {
            get { return paramInfo.value[6]; }
            set { paramInfo.value[6] = value; }
        }

        [DisplayName("P7")]
        [Category("Size")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Description("Size or dimension parameter.")]
        public double P7
        {
            get { return paramInfo.value[7]; }
            set { paramInfo.value[7] = value; }
        }

        [DisplayName("P8")]
        [Category("Size")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Description("Size or dimension parameter.")]
        public double P8
        {
            get { return paramInfo.value[8]; }
            set { paramInfo.value[8] = value; }
        }

        [DisplayName("G0")]
        [Category("Counts")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Description("Number or count parameter.")]
        public double G0
        {
            // Gradation slots are integers; the double from the grid is cast, which truncates
            // toward zero, so 3.7 is stored as 3. Rows are shown only below gradeInfo.number.
            get { return gradeInfo.value[0]; }
            set { gradeInfo.value[0] = (int)value; }
        }

        [DisplayName("G1")]
        [Category("Counts")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Description("Number or count parameter.")]
        public double G1
        {
            get { return gradeInfo.value[1]; }
            set { gradeInfo.value[1] = (int)value; }
        }

        [DisplayName("G2")]
        [Category("Counts")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Description("Number or count parameter.")]
        public double G2
        {
            get { return gradeInfo.value[2]; }
            set { gradeInfo.value[2] = (int)value; }
        }

        [DisplayName("G3")]
        [Category("Counts")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Description("Number or count parameter.")]
        public double G3
        {
            get { return gradeInfo.value[3]; }
            set { gradeInfo.value[3] = (int)value; }
        }

        [DisplayName("G4")]
        [Category("Counts")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Description("Number or count parameter.")]
        public double G4
        {
            get { return gradeInfo.value[4]; }
            set { gradeInfo.value[4] = (int)value; }
        }

        [DisplayName("G5")]
        [Category("Counts")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Description("Number or count parameter.")]
        public double G5
        {
            get { return gradeInfo.value[5]; }
            set { gradeInfo.value[5] = (int)value; }
        }

        [DisplayName("G6")]
        [Category("Counts")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Description("Number or count parameter.")]
        public double G6
        {
            get { return gradeInfo.value[6]; }
            set { gradeInfo.value[6] = (int)value; }
        }

        [DisplayName("G7")]
        [Category("Counts")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Description("Number or count parameter.")]
        public double G7
        {
            get { return gradeInfo.value[7]; }
            set { gradeInfo.value[7] = (int)value; }
        }

        [DisplayName("G8")]
        [Category("Counts")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Description("Number or count parameter.")]
        public double G8
        {
            get { return gradeInfo.value[8]; }
            set { gradeInfo.value[8] = (int)value; }
        }

        #endregion

        #region Template Beam defaults

        [DisplayName("Member Material")]
        [Category("Template Properties")]
        [DialogControl]
        [Description(@"Select a predefined material from the material database 
that will be used for all the generated members.")]
        public string BeamMaterial
        {
            // Read-only in the grid; the value changes only through ShowDialog or SetBeamMaterial.
            get { return beamMaterial.ShortName; }
        }

        public void SetBeamMaterial(IMaterial mat)
        {
            // The cast requires a Material; any other IMaterial throws InvalidCastException.
            beamMaterial = (Material)mat;
        }

        // Property Type
        [DisplayName("Source")]
        [Category("Template Properties")]
        [StringComboBox]
        [Description(@"Selects either database or parametric type.  Database categories are derived from industry-standard
tables.  Parametric types are standard geometric shapes common in the construction industry.")]
        public string Source
        {
            get
            {
                // A custom-blob section shows its own name; every other section shows the name of
                // its source.
                ShapeSource source = memberSection.Source;
                if (source == ShapeSource.CustomBlob)
                    return memberSection.SectionName;

                return source.Name();
            }
            set
            {
                string val = value;
                // Setting the text already shown does nothing. The dropdown mixes source names and
                // section names, so a value that parses as a source is handled as a source, and
                // anything else as a section name.
                if (Source != val)
                {
                    ShapeSource? s = ShapeSourceExtensions.Parse(val);
                    if (s != null)
                    {
                        // Uses the first section in the model from that source; if there is none,
                        // a default section is created for it.
                        MemberSection mSection
                            = VA.Controller.Project.Model.MemberSections.FirstOrDefault(sec => sec.Source == s);
                        if (mSection == null)
                        {
                            mSection = MemberSection.CreateDefault(s.Value);
                            // Checks that a default is never created for the custom-blob source.
                            Debugging.CheckCondition(s != ShapeSource.CustomBlob);
                        }
                        // The template gets its own MemberSection built from the section that was
                        // found.
                        memberSection = new MemberSection(mSection);
                    }
                    else
                    {
                        // A section-name match takes the first model section with that name; an
                        // unknown name leaves the current section in place.
                        MemberSection mSection
                                       = VA.Controller.Project.Model.MemberSections.FirstOrDefault(sec => sec.SectionName == val);
                        if (mSection != null)
                            memberSection = new MemberSection(mSection);
                    }
                }
            }
        }

        // Property Type
        [Description(@"Should generated members be connected to any other member or plate it crosses?  
If you select no there will be no force transfer between crosing objects.
Rigid link members, tapered members and one-way action members cannot be 
connected at crossings.")]
        [DisplayName("Connect Crossings?")]
        [BooleanText("Yes", "No")]
        [Category("Template Properties")]
        public bool ConnectCrossings
        {
            get
            {
                return mConnectCrossings;
            }
            set
            {
                mConnectCrossings = value;
            }
        }

        /// <summary>
        /// These read-only accessors are hidden from the grid; Generate reads them to fill the
        /// plate and member templates.
        /// </summary>
        [Browsable(false)]
        public Material TemplateBeamMaterial
        {
            get { return beamMaterial; }
        }

        [Browsable(false)]
        public Material TemplatePlateMaterial
        {
            get { return plateMaterial; }
        }

        [Browsable(false)]
        public double TemplatePlateThickness
        {
            get { return plateThickness; }
        }

        [Browsable(false)]
        public MemberSection TemplateBeamSection
        {
            get { return memberSection; }
        }

        // Property Type
        [DialogControl]
        [Category("Template Properties")]
        [DisplayName("Parametric Shape")]
        [Description("The modify ")]
        public string ParametricShape
        {
            // Shows the same section name as DatabaseShape; Visible picks which of the two rows
            // appears from the section's source, and each row opens a different dialog.
            get { return memberSection.SectionName; }
        }

        // Property Type
        [Description("The modify ")]
        [Category("Template Properties")]
        [DialogControl]
        [DisplayName("Section Name")]
        public string DatabaseShape
        {
            get { return memberSection.SectionName; }
        }

        #endregion

        #region Template plate defaults

        [DialogControl]
        [Category("Template Properties")]
        [DisplayName("Plate Material")]
        [Description(@"Select a predefined material from the material database 
that will be used for the generated plates.")]
        public string PlateMaterial
        {
            // Read-only in the grid; changed through ShowDialog or SetPlateMaterial.
            get { return plateMaterial.ShortName; }
        }

        public void SetPlateMaterial(IMaterial mat)
        {
            // Like SetBeamMaterial, this throws InvalidCastException for an IMaterial that is not
            // a Material.
            plateMaterial = (Material)mat;
        }

        [Category("Template Properties")]
        [Description("Thickness of the generated plates")]
        [DisplayName("Plate Thickness")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double PlateThickness
        {
            get { return plateThickness; }
            // The setter accepts any value; Generate rejects a thickness of zero or less.
            set { plateThickness = value; }
        }

        [Category("Mesh Options")]
        [Description(@"Create area elements and mesh them rather than
creating plate elements.  This is recommended because
areas are more easily supported and loaded.")]
        [BooleanText("Yes", "No")]
        [DisplayName("Use Areas?")]
        public bool UseAreas
        {
            get
            {
                // Static, so the choice carries over to later instances; the row is shown only
                // when the license flag allows it.
                return mUseAreas;
            }
            set
            {
                mUseAreas = value;
            }
        }

        #endregion

        [Browsable(false)]
        public override string ImageName
        {
            get
            {
                string imageName;
                // The image name is the generator's bitmap name with every ".bmp" removed. It is
                // null when the generator reports an error.
                if (StandardGenerater.theStandardGenerator.umGetMeshBitmap(iMesh, out imageName) == StandardGenerater.ETMeshError.GENERATION_OK)
                {
                    imageName = imageName.Replace(".bmp", "");
                    return imageName;
                }
                return null;
            }
        }

        public override bool Visible(string propertyName, string categoryName)
        {
            // With no plates, the whole Mesh Options category is hidden before any
            // property-specific rule applies.
            if ("Mesh Options" == categoryName && !bHavePlates) return false;

            switch (propertyName)
            {
                case "OriginType":
                    // Both origin rows need at least one node in the model; the node list appears
                    // only in model-node mode.
                    return VA.Controller.Project.Model.Nodes.Count() > 0;

                case "OriginNodeList":
                    return VA.Controller.Project.Model.Nodes.Count() > 0
                        && mOriginType == ETOriginType.MODEL_NODE;

                case "X":
                    // Each Cartesian row appears for the Cartesian system or for the polar system
                    // about that axis, and only in user-location mode; with Polar Z, for example,
                    // the rows shown are Z, R and Theta.
                    return (System == DefaultCoordinateSystem.Cartesian
                            || System == DefaultCoordinateSystem.PolarX)
                        && mOriginType == ETOriginType.USER_LOCATION;

                case "Y":
                    return (System == DefaultCoordinateSystem.Cartesian
                            || System == DefaultCoordinateSystem.PolarY)
                        && mOriginType == ETOriginType.USER_LOCATION;

                case "Z":
                    // Z also stays hidden for plane structures.
                    return (System == DefaultCoordinateSystem.Cartesian
                            || System == DefaultCoordinateSystem.PolarZ)
                        && !VA.Controller.Project.Criteria.IsPlaneStructure
                        && mOriginType == ETOriginType.USER_LOCATION;

                case "R":
                    // R is hidden for Cartesian and for plane structures; Theta only checks for
                    // Cartesian.
                    return (System != DefaultCoordinateSystem.Cartesian
                        && !VA.Controller.Project.Criteria.IsPlaneStructure)
                        && mOriginType == ETOriginType.USER_LOCATION;

                case "Phi":
                    return System == DefaultCoordinateSystem.Spherical
                        && mOriginType == ETOriginType.USER_LOCATION;

                case "Theta":
                    return System != DefaultCoordinateSystem.Cartesian
                        && mOriginType == ETOriginType.USER_LOCATION;

                case "P0":
                    // Parameter rows appear while their index is below the count: with
                    // paramInfo.number of 3, only P0 to P2 are shown.
                    return paramInfo.number > 0;

                case "P1":
                    return paramInfo.number > 1;

                case "P2":
                    return paramInfo.number > 2;

                case "P3":
                    return paramInfo.number > 3;

                case "P4":
                    return paramInfo.number > 4;

                case "P5":
                    return paramInfo.number > 5;

                case "P6":
                    return paramInfo.number > 6;

                case "P7":
                    return paramInfo.number > 7;

                case "P8":
                    return paramInfo.number > 8;

                case "G0":
                    // Gradation rows follow the same rule as the parameter rows, using
                    // gradeInfo.number.
                    return gradeInfo.number > 0;

                case "G1":
                    return gradeInfo.number > 1;

                case "G2":
                    return gradeInfo.number > 2;

                case "G3":
                    return gradeInfo.number > 3;

                case "G4":
                    return gradeInfo.number > 4;

                case "G5":
                    return gradeInfo.number > 5;

                case "G6":
                    return gradeInfo.number > 6;

                case "G7":
                    return gradeInfo.number > 7;

                case "G8":
                    return gradeInfo.number > 8;

                case "PlateMaterial":
                case "PlateThickness":
                    // Plate template rows appear only when Setup found plates in the mesh.
                    return bHavePlates;

                case "Source":
                case "BeamMaterial":
                case "ConnectCrossings":
                    return bHaveMembers;

                case "ParametricShape":
                    // Which shape row appears depends on the current section's source; a
                    // custom-blob section shows neither.
                    return bHaveMembers && memberSection.Source == ShapeSource.StandardParametric;

                case "DatabaseShape":
                    return bHaveMembers && memberSection.Source == ShapeSource.DatabaseShape;

                case "UseAreas":
                    return LicenseeInformation.VAHasAdvanced;
            }
            // Any other property, or a case not handled above, goes to the base class.
            return base.Visible(propertyName, categoryName);
        }

        public override string DisplayName(string propertyName)
        {
            switch (propertyName)
            {
                // Parameter and gradation labels come from the loaded generator data, replacing
                // the DisplayName attributes on the properties.
                case "P0": return paramInfo.paramTitles[0];
                case "P1": return paramInfo.paramTitles[1];
                case "P2": return paramInfo.paramTitles[2];
                case "P3": return paramInfo.paramTitles[3];
                case "P4": return paramInfo.paramTitles[4];
                case "P5": return paramInfo.paramTitles[5];
                case "P6": return paramInfo.paramTitles[6];
                case "P7": return paramInfo.paramTitles[7];
                case "P8": return paramInfo.paramTitles[8];

                case "G0": return gradeInfo.gradeTitles[0];
                case "G1": return gradeInfo.gradeTitles[1];
                case "G2": return gradeInfo.gradeTitles[2];
                case "G3": return gradeInfo.gradeTitles[3];
                case "G4": return gradeInfo.gradeTitles[4];
                case "G5": return gradeInfo.gradeTitles[5];
                case "G6": return gradeInfo.gradeTitles[6];
                case "G7": return gradeInfo.gradeTitles[7];
                case "G8": return gradeInfo.gradeTitles[8];
            }
            return base.DisplayName(propertyName);
        }

        public override UnitsAttribute UnitsAttribute(string propertyName)
        {
            switch (propertyName)
            {
                // Parameter units are decided at run time, so a parameter can show either an angle
                // or a length.
                case "P0": return Units(0);
                case "P1": return Units(1);
                case "P2": return Units(2);
                case "P3": return Units(3);
                case "P4": return Units(4);
                case "P5": return Units(5);
                case "P6": return Units(6);
                case "P7": return Units(7);
                case "P8": return Units(8);
            }
            return base.UnitsAttribute(propertyName);
        }

        private UnitsAttribute Units(int parNumber)
        {
            // A parameter whose name the generator treats as an angle gets angle units; all
            // others, and any index outside 0 to 8, get large length units. Both ranges allow no
            // negative values.
            if (parNumber >= 0 && parNumber < 9)
            {
                if (StandardGenerater.theStandardGenerator.umAngleParameter(paramInfo.paramName[parNumber]))
                    return new UnitsAttribute(ETUnit.ANGLE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE);
                else
                    return new UnitsAttribute(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE);
            }
            else
                return new UnitsAttribute(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE);
        }

        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            // Returns the label map for the three enum-like properties. Any other property gets
            // null rather than the base result.
            if (propertyName == "OriginType")
            {
                return mOriginTypeMap;
            }
            else if (propertyName == "RotationAxis")
            {
                return mAxisMap;
            }
            else if (propertyName == "System")
            {
                return mActionMap;
            }

            return null;
        }

        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            // Returns the live nodeList built by Setup.
            if (propertyName == "OriginNodeList")
                return nodeList;
            else if (propertyName == "Source")
            {
                // The two source names come first, followed by the names of model sections from
                // those two sources. The Source setter tells them apart by trying to parse the
                // text as a source first.
                List<string> s = new List<string>();
                s.Add(ShapeSource.DatabaseShape.Name());
                s.Add(ShapeSource.StandardParametric.Name());

                foreach (MemberSection sec in VA.Controller.Project.Model
                                               .MemberSections.Where(m => m.Source == ShapeSource.DatabaseShape
                                                                          || m.Source == ShapeSource.StandardParametric))
                    s.Add(sec.SectionName);

                return s;
            }

            return base.StringDropDownOptions(propertyName);
        }

        public override void ShowDialog(string propertyName)
        {
            if (propertyName == "BeamMaterial")
            {
                // A null result leaves the current material unchanged.
                Material m = IXRARIX.UI.Dialogs.Materials.MaterialDialog.Show(beamMaterial);
                if (m != null)
                    SetBeamMaterial(m);
            }

            if (propertyName == "PlateMaterial")
            {
                Material m = IXRARIX.UI.Dialogs.Materials.MaterialDialog.Show(plateMaterial);
                if (m != null)
                    SetPlateMaterial(m);
            }

            else if (propertyName == "ParametricShape")
            {
                // The dialog receives the result of ParametricClone; only a non-null result
                // replaces memberSection.
                BaseParametricShape shape = IXRARIX.UI.Controls.ParametricDialog.ShowShapeDialog(
                                                    (BaseParametricShape)(memberSection.ParametricClone()));

                if (shape != null)
                    memberSection = new MemberSection(shape);
            }

            else if (propertyName == "DatabaseShape")
            {
                // Database shapes follow the same pattern: a clone goes in, and only a non-null
                // result replaces the template section.
                DB_Base shape = IXRARIX.UI.Dialogs.Shapes.ShapeDialog.Show((DB_Base)memberSection.DatabaseClone());

                if (shape != null)
                    memberSection = new MemberSection(shape);
            }

            // The base handler runs for every property, after any handling above.
            base.ShowDialog(propertyName);
        }
    }
}
