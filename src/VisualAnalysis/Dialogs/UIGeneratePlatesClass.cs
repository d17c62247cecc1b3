/*
 * Backs a property-grid dialog that sets where and how generated plates are placed: an origin
 * taken from a typed location or a chosen model node, a rotation axis and angle, and template
 * plate material, thickness and an area-meshing flag. The grid reads and writes the properties,
 * and the overrides near the end decide which rows are shown, how enum values are labelled, what
 * the node drop-down lists and what happens when the material button is pressed. Origin type,
 * rotation axis, material and thickness are static, so they carry over to the next dialog of any
 * subclass. The origin point, angle and node index belong to each instance. Subclasses read
 * Origin, RotationAxisVector and Angle, and call CreateTemplate for a plate preloaded with the
 * template settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Licensing;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data.Materials;
using IXRARIX.UI.Dialogs.Materials;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Data;
using System.Windows;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.Core.Utility;
namespace IXRARIX.VisualAnalysis.Dialogs
{
    public abstract class UIGeneratePlatesClass : UIGenerateBase
    {
        /// <summary>
        /// Drop-down labels for OriginNodeList; with more than one model node they follow
        /// Model.Nodes order, so an index here is also used as an index into Model.Nodes by Origin.
        /// </summary>
        protected List<string> nodeList;

        /// <summary>
        /// Static guard so the defaults below are applied only for the first instance in the
        /// process; later instances keep whatever the user last chose.
        /// </summary>
        static bool firstTime = true;

        /// <summary>
        /// Index of the selected entry, shared by nodeList and Model.Nodes.
        /// </summary>
        int mNode;
        /// <summary>
        /// Typed origin, kept per instance and reset to the zero point in every constructor call.
        /// </summary>
        Point3D origin;
        /// <summary>
        /// Rotation angle behind Angle; unrelated to the Theta coordinate of the origin.
        /// </summary>
        double theta;
        static ETOriginType mOriginType;
        static ETRotationAxis mRotationAxis;
        static Material plateMaterial = null;
        /// <summary>
        /// -1 marks "not set yet"; the first constructor call replaces it, and CreateTemplate
        /// ignores any value that is not positive.
        /// </summary>
        static double plateThickness = -1;
        protected bool mUseAreas;

        public UIGeneratePlatesClass()
        {
            nodeList = new List<string>();
            // The area option defaults to on only when the licence includes the advanced feature
            // set.
            mUseAreas = LicenseeInformation.VAHasAdvanced;

            origin = new Point3D(0d, 0d, 0d);

            if (firstTime)
            {
                mOriginType     = UIGeneratePlatesClass.ETOriginType.USER_LOCATION;
                mRotationAxis   = UIGeneratePlatesClass.ETRotationAxis.ZAxis;
                // Default thickness in the program's internal length units.
                plateThickness  = 6 ;
                plateMaterial   = Concrete.Default;
                firstTime = false;

            }


            // The selection is used only for the single-entry label in the else branch below.
            var selNodes = VA.Controller.Project.SelectedNodes();
            // With two or more nodes, one label per node is built: its name and then its
            // coordinates in brackets, X and Y only for a plane structure and X, Y, Z otherwise.
            if (VA.Controller.Project.Model.Nodes.Count() > 1)
            {
                foreach (Node N in VA.Controller.Project.Model.Nodes)
                {
                    string strName = N.Name + " (" + 
                        Core.Units.Unit.show(Core.Units.ETUnit.LENGTH_LARGE_UNIT, N.X, Core.Units.ETUnitFormat.NICE_UNIT, -1, Core.Units.ETShowUnit.NO_UNIT) + ", " +
                        Core.Units.Unit.show(Core.Units.ETUnit.LENGTH_LARGE_UNIT, N.Y, Core.Units.ETUnitFormat.NICE_UNIT, -1, Core.Units.ETShowUnit.NO_UNIT);

                    if (VA.Controller.Project.Criteria.IsPlaneStructure)
                    {
                        strName += ")";
                    }
                    else
                    {
                        strName += ", " + Core.Units.Unit.show(Core.Units.ETUnit.LENGTH_LARGE_UNIT, N.Z, Core.Units.ETUnitFormat.NICE_UNIT, -1, Core.Units.ETShowUnit.NO_UNIT) + ")"; 
                    }

                    nodeList.Add(strName);
                }
            }
            else
            {
                // With one node or none there is no per-node list, only a single entry that counts
                // the selected nodes.
                nodeList.Add(selNodes.Count().ToString() + " Selected Node(s)");
            }

            // Starts on the first drop-down entry, which for a multi-node model is the first node.
            mNode = 0;
        }

        /// <summary>
        /// Builds a new Plate and overrides only what has been set: thickness when it is positive
        /// and material when it is not null, so otherwise the Plate's own defaults remain.
        /// </summary>
        protected Plate CreateTemplate()
        {
            Plate returnPlate = new Plate();

            if (TemplatePlateThickness > 0)
            {
                returnPlate.Thickness = TemplatePlateThickness;
            }

            if (TemplatePlateMaterial != null)
            {
                returnPlate.Material = TemplatePlateMaterial;
            }

            return returnPlate;
        }


        #region Properties

        [Browsable(false)]
        public Point3D Origin //For Internal Use Only.  Not for UI
        {
            get
            {
                // With a typed location the stored point is returned; otherwise the node at mNode
                // is looked up by position each time the property is read.
                if (OriginType == ETOriginType.USER_LOCATION)
                {
                    return origin;
                }
                else
                {
                    if (mNode >= 0 && mNode < VA.Controller.Project.Model.Nodes.Count())
                    {
                        Node n = VA.Controller.Project.Model.Nodes.ElementAt(mNode);
                        return new Point3D(n.X, n.Y, n.Z);
                    }
                    else
                    {
                        // An index that is out of range for the current model falls back to the
                        // global zero point.
                        return new Point3D(0.0, 0.0, 0.0);
                    }
                }
            }
        }

        [Browsable(false)]
        public Vector3D RotationAxisVector //For Internal Use Only.  Not for UI
        {
            get
            {
                // Starts as the X unit vector, so XAxis needs no branch and only Y and Z replace
                // it.
                var r = new Vector3D(1, 0, 0);

                if (RotationAxis == ETRotationAxis.YAxis)
                {
                    r = new Vector3D(0, 1, 0);
                }
                else if (RotationAxis == ETRotationAxis.ZAxis)
                {
                    r = new Vector3D(0, 0, 1);
                }

                return r;
            }
        }

        [DisplayName("Origin At:")]
        [Description("What should be used for the origin location?")]
        [Category("Location")]
        public ETOriginType OriginType
        {
            get { return mOriginType; }
            set { mOriginType = value; }
        }

        [StringComboBox]
        [DisplayName("Node")]
        [Category("Location")]
        [Description("Exsting structure node for model's origin")]
        public string OriginNodeList
        {
            get
            {
                // An index outside the list yields an empty string rather than an exception.
                if (mNode >= 0 && mNode < nodeList.Count())
                {
                    return nodeList[mNode];
                }
                else
                {
                    return "";
                }
            }
            set
            {
                // A string not in the list is ignored and the previous choice stays; with
                // duplicate labels IndexOf picks the first match.
                if (nodeList.Contains(value))
                {
                    mNode = nodeList.IndexOf(value);
                }
            }
        }

        [Category("Location")]
        [DisplayName("System")]
        [Description("Choose the coordinate system to use for your data.")]
        public DefaultCoordinateSystem System
        {
            get
            {
                return VA.Controller.Project.Criteria.CoordinateSystem;
            }
            set
            {
                // A change edits the project's criteria through the controller, so it alters the
                // whole project's coordinate system, not just this dialog; a copy is built,
                // changed and handed over, and equal values skip the call.
                if (System != value)
                {
                    VACriteria criteria = new VACriteria(VA.Controller.Project.Criteria);
                    criteria.CoordinateSystem = value;
                    VA.Controller.ModifyCriteria(criteria);
                }
            }
        }

        [Category("Location")]
        [DisplayName("X")]
        [Units(Core.Units.ETUnit.LENGTH_LARGE_UNIT)]
        [Description("The X coordinate of the model's origin")]
        public double X
        {
            // X, Y and Z read and write the Cartesian components of the typed origin directly; R,
            // Theta and Phi are derived from the same point.
            get { return origin.X; }
            set { origin.X = value; }
        }

        [Category("Location")]
        [DisplayName("Y")]
        [Units(Core.Units.ETUnit.LENGTH_LARGE_UNIT)]
        [Description("The Y coordinate of the  model's origin")]
        public double Y
        {
            get { return origin.Y; }
            set { origin.Y = value; }
        }

        [Category("Location")]
        [DisplayName("Z")]
        [Units(Core.Units.ETUnit.LENGTH_LARGE_UNIT)]
        [Description("The Z coordinate of the  model's origin")]
        public double Z
        {
            get { return origin.Z; }
            set { origin.Z = value; }
        }

        /// <summary>
        /// Axis that the cylindrical coordinates revolve around; Cartesian and Spherical fall
        /// through to X, which only matters for R and Theta when no polar system is active.
        /// </summary>
        private Cartesian CylindricalAxis
        {
            get
            {
                switch (System)
                {
                    case DefaultCoordinateSystem.PolarX:
                        return Cartesian.X;
                    case DefaultCoordinateSystem.PolarY:
                        return Cartesian.Y;
                    case DefaultCoordinateSystem.PolarZ:
                        return Cartesian.Z;
                }

                return Cartesian.X;
            }
        }


        [Category("Location")]
        [DisplayName("R")]
        [Units(Core.Units.ETUnit.LENGTH_SMALL_UNIT)]
        [Description("The radial coordinate of the node.")]
        public double R
        {
            get
            {
                // Spherical uses the distance from the zero point; a polar system uses the radius
                // measured from its axis.
                if (System == DefaultCoordinateSystem.Spherical)
                {
                    return origin.SphericalRho();
                }
                else
                {
                    return origin.CylindricalRadius(CylindricalAxis);
                }
            }
            set
            {
                // An unchanged value does nothing, which avoids rebuilding the point from its own
                // rounded coordinates.
                if (!DoubleUtility.Equals(value, R))
                {
                    IPoint3D point;

                    if (System == DefaultCoordinateSystem.Spherical)
                    {
                        // The new radius is combined with the current Theta and Phi, so setting R
                        // keeps both angles.
                        point = CoordinateExtensions.SetSpherical(value, Theta, Phi);
                    }
                    else
                    {
                        // The coordinate along the cylinder axis is kept from the current point;
                        // for example under PolarZ the existing Z is reused and only the position
                        // around Z changes.
                        if (CylindricalAxis == Cartesian.X)
                        {
                        point = CoordinateExtensions.SetCylindrical(CylindricalAxis, value, Theta, X);
                        }
                        else if (CylindricalAxis == Cartesian.Y)
                        {
                            point = CoordinateExtensions.SetCylindrical(CylindricalAxis, value, Theta, Y);
                        }
                        else
                        {
                            point = CoordinateExtensions.SetCylindrical(CylindricalAxis, value, Theta, Z);
                        }
                    }

                    // The rebuilt point is copied back component by component so X, Y and Z stay
                    // in step with R, Theta and Phi.
                    origin.X = point.X;
                    origin.Y = point.Y;
                    origin.Z = point.Z;
                }
            }
        }

        [Category("Location")]
        [DisplayName("Theta")]
        [Units(Core.Units.ETUnit.ANGLE_UNIT)]
        [Description("The theta coordinate of the node.")]
        public double Theta
        {
            get
            {
                if (System == DefaultCoordinateSystem.Spherical)
                {
                    return origin.SphericalTheta();
                }
                else
                {
                    return origin.CylindricalTheta(CylindricalAxis);
                }
            }
            set
            {
                if (!DoubleUtility.Equals(value, Theta))
                {
                    IPoint3D point;

                    if (System == DefaultCoordinateSystem.Spherical)
                    {
                        // Mirrors the R setter: the new angle is combined with the current R and
                        // Phi.
                        point = CoordinateExtensions.SetSpherical(R, value, Phi);
                    }
                    else
                    {
                        if (CylindricalAxis == Cartesian.X)
                        {
                            // As in the R setter, the axial coordinate is taken from the current
                            // Cartesian component along the cylinder axis.
                            point = CoordinateExtensions.SetCylindrical(CylindricalAxis, R, value, X);
                        }
                        else if (CylindricalAxis == Cartesian.Y)
                        {
                            point = CoordinateExtensions.SetCylindrical(CylindricalAxis, R, value, Y);
                        }
                        else
                        {
                            point = CoordinateExtensions.SetCylindrical(CylindricalAxis, R, value, Z);
                        }
                    }

                    origin.X = point.X;
                    origin.Y = point.Y;
                    origin.Z = point.Z;
                }
            }
        }

        [Category("Location")]
        [DisplayName("Phi")]
        [Units(Core.Units.ETUnit.ANGLE_UNIT)]
        [Description("The spherical phi coordinate of the node.")]
        public double Phi
        {
            get
            {
                if (System == DefaultCoordinateSystem.Spherical)
                {
                    return origin.SphericalPhi();
                }
                else
                {
                    // Phi exists only for spherical coordinates; other systems report 0.
                    return 0;
                }
            }
            set
            {
                if (!DoubleUtility.Equals(value, Phi))
                {
                    IPoint3D point;

                    // Outside the spherical system a Phi value has no meaning, so it is dropped
                    // and the origin stays the same.
                    if (System == DefaultCoordinateSystem.Spherical)
                    {
                        point = CoordinateExtensions.SetSpherical(R, Theta, value);
                        origin.X = point.X;
                        origin.Y = point.Y;
                        origin.Z = point.Z;
                    }
                }
            }
        }

        [Category("Location")]
        [DisplayName("Rotation Axis")]
        [Description("Rotate the model generated about this axis.")]
        public ETRotationAxis RotationAxis
        {
            get { return mRotationAxis; }
            set { mRotationAxis = value; }
        }

        [Category("Location")]
        [DisplayName("Angle")]
        [Units(Core.Units.ETUnit.ANGLE_UNIT)]
        [Description("The angle of rotation for the generated model.")]
        public double Angle
        {
            // Angle is stored unchanged; subclasses apply it about RotationAxisVector.
            get { return theta; }
            set { theta = value; }
        }

        #endregion

        #region Template and Dialog Functions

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

        [DialogControl]
        [DisplayName("Plate Material")]
        [Category("Template Properties")]
        [Description("Select a predefined material from the material database \r\nthat will be used for the generated plates.")]
        public string PlateMaterial
        {
            get
            {
                // The grid shows only the material's short name; it is changed through ShowDialog
                // and SetPlateMaterial, not a setter.
                return plateMaterial.ShortName;
            }
        }

        public void SetPlateMaterial(IMaterial mat)
        {
            // The value is stored in the static field, so the chosen material also applies to
            // later dialogs.
            plateMaterial = (Material)mat;
        }

        [Category("Template Properties")]
        [DisplayName("Plate Thickness")]
        [Description("Thickness of the generated plates")]
        [Units(Core.Units.ETUnit.LENGTH_SMALL_UNIT, Core.Units.ETUnitRange.POSITIVE_VALUE)]
        public double PlateThickness
        {
            get { return plateThickness; }
            // Written to the static field with no check here; the grid's unit attribute limits
            // entry to positive values.
            set { plateThickness = value; }
        }

        [BooleanText("Yes", "No")]
        [DisplayName("Use Areas?")]
        [Category("Mesh Information")]
        [Description("Create area elements and mesh them rather than\r\ncreating plate elements.  This is recommended because\r\nareas are more easily supported and loaded.")]
        public bool UseAreas
        {
            get { return mUseAreas; }
            set { mUseAreas = value; }
        }

        /// <summary>
        /// Maps grid labels to enum values for EnumConverter; the key order sets the order shown in
        /// the drop-down.
        /// </summary>
        public static Dictionary<string, Enum> mOriginTypeMap = new Dictionary<string, Enum>() {
            { "Existing Node", ETOriginType.MODEL_NODE },
            { "User Location", ETOriginType.USER_LOCATION } 
        };

        protected static Dictionary<string, Enum> mAxisMap = new Dictionary<string, Enum>() { 
            { "X", ETRotationAxis.XAxis },
            { "Y", ETRotationAxis.YAxis },
            { "Z", ETRotationAxis.ZAxis }
        };

        /// <summary>
        /// Labels for the System property; the values match the coordinate systems handled by
        /// CylindricalAxis and the R, Theta and Phi accessors.
        /// </summary>
        static Dictionary<string, Enum> mActionMap = new Dictionary<string, Enum>() {
            { "Cartesian", DefaultCoordinateSystem.Cartesian },
            { "Polar X", DefaultCoordinateSystem.PolarX },
            { "Polar Y", DefaultCoordinateSystem.PolarY },
            { "Polar Z", DefaultCoordinateSystem.PolarZ },
            { "Spherical", DefaultCoordinateSystem.Spherical }
        };

        public enum ETOriginType
        {
            MODEL_NODE,
            USER_LOCATION
        }

        public enum ETRotationAxis
        {
            XAxis,
            YAxis,
            ZAxis
        }


        /// <summary>
        /// Shows only the location rows that fit the current choices; for example a 3D model under
        /// PolarZ with a typed origin shows Z, R and Theta but hides X, Y and Phi.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            switch (propertyName)
            {
                case "OriginType":
                    // Choosing a node as origin makes sense only when the model has nodes.
                    return (VA.Controller.Project.Model.Nodes.Count() > 0);


                case "OriginNodeList":
                    // The node list appears only when nodes exist and the node origin type is
                    // selected.
                    if (VA.Controller.Project.Model.Nodes.Count() > 0)
                    {
                        return OriginType == ETOriginType.MODEL_NODE;
                    }

                    return (false);

                case "X":
                    return (System == DefaultCoordinateSystem.Cartesian || System == DefaultCoordinateSystem.PolarX) &&
                        OriginType == ETOriginType.USER_LOCATION;
                
                case "Y":
                    return (System == DefaultCoordinateSystem.Cartesian || System == DefaultCoordinateSystem.PolarY) &&
                        OriginType == ETOriginType.USER_LOCATION;

                case "Z":
                    // Z is hidden for plane structures, where only X and Y are edited.
                    return (System == DefaultCoordinateSystem.Cartesian || System == DefaultCoordinateSystem.PolarZ) &&
                        !VA.Controller.Project.Criteria.IsPlaneStructure && OriginType == ETOriginType.USER_LOCATION;

                case "R":
                    // R is hidden for Cartesian systems and for plane structures.
                    return !(System == DefaultCoordinateSystem.Cartesian || VA.Controller.Project.Criteria.IsPlaneStructure) &&
                        OriginType == ETOriginType.USER_LOCATION;

                case "Phi":
                    return (System == DefaultCoordinateSystem.Spherical && OriginType == ETOriginType.USER_LOCATION);

                case "Theta":
                    // Theta is shown for every non-Cartesian system, so unlike R it stays visible
                    // for plane structures.
                    return (System != DefaultCoordinateSystem.Cartesian && OriginType == ETOriginType.USER_LOCATION);

                case "PlateMaterial":
                case "PlateThickness":
                    return true;

                case "UseAreas":
                    // The area option is shown only to licensees with the advanced feature set,
                    // the same flag that sets its default.
                    return LicenseeInformation.VAHasAdvanced;
                      
                default:
                    return base.Visible(propertyName, categoryName);
            }
        }

        public override string DisplayName(string propertyName)
        {
            return base.DisplayName(propertyName);
        }

        /// <summary>
        /// Supplies label-to-value maps for the three enum-typed properties; all others fall back
        /// to the base class.
        /// </summary>
        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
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

            return base.EnumConverter(propertyName);
        }

        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            if (propertyName == "OriginNodeList")
            {
                // The same list whose index OriginNodeList stores, so the labels and mNode stay in
                // step.
                return (nodeList);
            }

            return base.StringDropDownOptions(propertyName);
        }

        public override void ShowDialog(string propertyName)
        {
            // Opens the material picker seeded with the current material; a null result, as when
            // the dialog is cancelled, leaves the material unchanged.
            if (propertyName == "PlateMaterial")
            {
                var mat = MaterialDialog.Show(plateMaterial);
                if (mat != null)
                {
                    SetPlateMaterial(mat);
                }
            }

            // Called for every property, including PlateMaterial, after any handling above.
            base.ShowDialog(propertyName);
        }
        #endregion
    }
}
