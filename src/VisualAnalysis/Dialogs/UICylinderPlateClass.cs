/*
 * Holds the editable parameters for generating a cylindrical plate mesh and turns them into a new
 * model. An inspector reads and writes the public properties, calling Visible,
 * StringDropDownOptions and EnumConverter to decide which node pickers appear and how the axis
 * choices are labelled. Each axis is either a fixed X, Y or Z or a direction between two existing
 * nodes, stored as indices into nodeList. Generate first checks IsWellDeinfed, then passes the
 * derived unit directions, sizes and element counts to the standard generator and returns either
 * the filled model or an error message.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.VisualAnalysis.Data.Structure;
using VA = IXRARIX.VisualAnalysis.Management.VA; using static IXRARIX.VisualAnalysis.Management.VA;

namespace IXRARIX.VisualAnalysis.Dialogs
{
    public class UICylinderPlateClass : UIGeneratePlatesClass
    { 
        static IXRARIX.VisualAnalysis.Data.IReadOnlyVAProject Project => VA.Controller.Project;
        /// <summary>
        /// Shared by the rotation axis and the start axis; NodeDefined means the direction runs
        /// from the first chosen node to the second.
        /// </summary>
        public enum ETAxis
        {
            [StringValue("X")]
            XAxis,
            [StringValue("Y")]
            YAxis,

            [StringValue("Z")]
            ZAxis,

            [DesignerIgnore]
            [StringValue("Between Nodes")]
            NodeDefined,
        }

        /// <summary>
        /// The constructor copies these into the working fields. They are instance fields with
        /// initializers, so a new instance starts with a Z rotation axis, an X start axis, length
        /// 24, radius 120, a full turn of 2π and a 10 by 10 mesh, while Persist writes back into
        /// this same instance.
        /// </summary>
        private ETAxis mAxisSave = ETAxis.ZAxis;
        private ETAxis mStartAxisSave = ETAxis.XAxis;
        private double mLengthSave = 24;
        private double mRadiusSave = 120;
        private double mAngleSave = 2 * global::System.Math.PI;
        private int mSave = 10;
        private int nSave = 10;

        private ETAxis mAxis;
        private ETAxis mStartAxis;
        private double mLength;
        private double mRadius;
        private double mAngle;
        private int m;
        private int n;
        private int mRotationAxisNode1;
        private int mRotationAxisNode2;
        private int mStartAxisNode1;
        private int mStartAxisNode2;
        /// <summary>
        /// Set once in the constructor to true when the project has at least two nodes, the minimum
        /// needed for a direction between nodes; it gates NodeDefined in both axis setters and the
        /// visibility of the node pickers.
        /// </summary>
        private bool mHaveNodes;

        /// <summary>
        /// Copies the working axis, size and count values into the save fields; the node index
        /// selections are not saved, and the constructor always resets them.
        /// </summary>
        public override void Persist()
        {
            mAxisSave = mAxis;
            mStartAxisSave = mStartAxis;
            mLengthSave = mLength;
            mRadiusSave = mRadius;
            mAngleSave = mAngle;
            mSave = m;
            nSave = n;
        }

        public UICylinderPlateClass() : base()
        {
            mAxis = mAxisSave;
            mStartAxis = mStartAxisSave;
            mLength = mLengthSave;
            mRadius = mRadiusSave;
            mAngle = mAngleSave;
            n = nSave;
            m = mSave;
            mHaveNodes = Project.Model.Nodes.Count() > 1;
            // The start axis nodes default to the first two positions, which are distinct and
            // valid once two nodes exist. Both rotation axis nodes default to 0, so a NodeDefined
            // rotation axis fails IsWellDeinfed until a different second node is picked.
            mStartAxisNode1 = 0;
            mStartAxisNode2 = 1;
            mRotationAxisNode1 = 0;
            mRotationAxisNode2 = 0;
        }

        public override GenerateStdResult Generate()
        {
            // Validation runs first, so the generator is not called with non-positive sizes or
            // counts or with unusable node indices.
            if (!IsWellDeinfed() )
            {
                return new GenerateStdResult("Mesh information is not well defined. Check your mesh data.");
            }

            // The mesh goes into a fresh model that shares the project's criteria rather than into
            // the project model itself; the caller receives that model inside the result.
            VAModel aModel = new VAModel(Project.Criteria);
            if (StandardGenerater.theStandardGenerator.umMakeCylinder(Origin, LengthAxisDirection, StartAxisDirection, Radius, Length, InteriorAngle, m, n, CreateTemplate(), Angle, RotationAxisVector, aModel, mUseAreas))
            {
                return new GenerateStdResult(aModel);
            }
            else
            {
                return new GenerateStdResult("Failed to generate plates. Check you mesh data");
            }

            
        }

        [Browsable(false)]
        public override string ImageName => "elempipe";

        /// <summary>
        /// Returns false when the radius or length is zero or negative, when either element count
        /// is zero or negative, or when an axis set to NodeDefined has a node index outside
        /// nodeList or the same index twice. A length of 0 passes the Length units range but fails
        /// here.
        /// </summary>
        public bool IsWellDeinfed()
        {
            if (mRadius <= 0 || mLength <= 0)
            {
                return false;
            }
            if (n <= 0 || m <= 0)
            {
                return false;
            }
            if (mStartAxis == ETAxis.NodeDefined)
            {
                if (mStartAxisNode1 < 0 || mStartAxisNode1 >= nodeList.Count || mStartAxisNode2 < 0 || mStartAxisNode2 >= nodeList.Count || mStartAxisNode1 == mStartAxisNode2)
                {
                    return false;
                }
            }
            if (mAxis == ETAxis.NodeDefined)
            {
                if (mRotationAxisNode1 < 0 || mRotationAxisNode1 >= nodeList.Count ||mRotationAxisNode2 < 0 || mRotationAxisNode2 >= nodeList.Count || mRotationAxisNode1 == mRotationAxisNode2)
                {
                    return false;
                }
            }
            return true;

        }

        [Browsable(false)]
        public Point3D LengthAxisDirection
        {
            get
            {
                // Fixed axes map to unit vectors. For NodeDefined, invalid or identical indices
                // fall back to +Z; otherwise the vector from node 1 to node 2 is normalised, e.g.
                // nodes at (0,0,0) and (0,3,4) give (0, 0.6, 0.8), returned packed into a Point3D.
                if (LengthAxis == ETAxis.XAxis)
                {
                    return new Point3D(1, 0, 0);
                }
                if (LengthAxis == ETAxis.YAxis)
                {
                    return new Point3D(0, 1, 0);
                }
                if(LengthAxis == ETAxis.ZAxis)
                {
                    return new Point3D(0, 0, 1);
                }
                if (mRotationAxisNode1 < 0 || mRotationAxisNode1 >= nodeList.Count || mRotationAxisNode2 < 0 || mRotationAxisNode2 >= nodeList.Count || mRotationAxisNode1 == mRotationAxisNode2)
                {
                    return new Point3D(0, 0, 1);
                }
                // Indices picked from nodeList are used directly as positions in
                // Project.Model.Nodes, so both must list the nodes in the same order.
                Node nd1 = Project.Model.Nodes.ElementAt(mRotationAxisNode1);
                Node nd2 = Project.Model.Nodes.ElementAt(mRotationAxisNode2);
                Vector3D x = new Vector3D(nd2.X - nd1.X, nd2.Y - nd1.Y, nd2.Z - nd1.Z);
                x.Normalize();
                return new Point3D(x.X,x.Y,x.Z);
            }
            
        }

        [Category("Mesh Information")]
        [Description("Cylinder will be generated in the direction of this axis (rotation axis).")]
        [DisplayName("Rotation Axis")]
        public ETAxis LengthAxis
        {
            get { return mAxis; }
            set
            {
                // NodeDefined is ignored if fewer than two nodes existed at construction, and the
                // previous axis stays in place.
                if (value == ETAxis.NodeDefined && !mHaveNodes)
                {
                    return;
                }

                // This compares against the start axis, so a fixed axis equal to the start axis is
                // rejected. NodeDefined is always accepted when nodes exist.
                if (value == ETAxis.NodeDefined || value != mStartAxis)
                {
                    mAxis = value;
                }
            }
        }

        [DisplayName("Rotation Axis Node 1")]
        [Description("Exsting structure node for rotation axis first node.")]
        [StringComboBox]
        [Category("Mesh Information")]
        public string RotationAxisNode1List
        {
            get
            {
                // An index out of range shows as an empty string. The setter ignores any text not
                // in nodeList, and IndexOf takes the first match if two entries read the same.
                if(mRotationAxisNode1 >= 0 && mRotationAxisNode1 < nodeList.Count())
                {
                    return nodeList[mRotationAxisNode1];
                }
                return "";
            }

            set
            {
                if(nodeList.Contains(value))
                {
                    mRotationAxisNode1 = nodeList.IndexOf(value);
                }
            }
        }

        [DisplayName("Rotation Axis Node 2")]
        [Category("Mesh Information")]
        [Description("Exsting structure node for rotation axis second node")]
        [StringComboBox]
        public string RotationAxisNode2List
        {
            get
            {
                if (mRotationAxisNode2 >= 0 && mRotationAxisNode2 < nodeList.Count())
                {
                    return nodeList[mRotationAxisNode2];
                }
                return "";
            }

            set
            {
                if (nodeList.Contains(value))
                {
                    mRotationAxisNode2 = nodeList.IndexOf(value);
                }
            }
        }

        [Browsable(false)]
        public Point3D StartAxisDirection
        {
            get
            {
                // Uses the same mapping and the same +Z fallback as LengthAxisDirection, but with
                // the start axis node pair.
                if (StartAxis == ETAxis.XAxis)
                {
                    return new Point3D(1, 0, 0);
                }
                if (StartAxis == ETAxis.YAxis)
                {
                    return new Point3D(0, 1, 0);
                }
                if (StartAxis == ETAxis.ZAxis)
                {
                    return new Point3D(0, 0, 1);
                }
                if (mStartAxisNode1 < 0 || mStartAxisNode1 >= nodeList.Count || mStartAxisNode2 < 0 || mStartAxisNode2 >= nodeList.Count || mStartAxisNode1 == mStartAxisNode2)
                {
                    return new Point3D(0, 0, 1);
                }
                Node nd1 = Project.Model.Nodes.ElementAt(mStartAxisNode1);
                Node nd2 = Project.Model.Nodes.ElementAt(mStartAxisNode2);
                Vector3D x = new Vector3D(nd2.X - nd1.X, nd2.Y - nd1.Y, nd2.Z - nd1.Z);
                x.Normalize();
                return new Point3D(x.X, x.Y, x.Z);
            }
        }


        [Category("Mesh Information")]
        [Description("Mesh will be generated starting along this axis.")]
        [DisplayName("Start Axis")]
        public ETAxis StartAxis
        {
            get { return mStartAxis; }
            set
            {
                if (value == ETAxis.NodeDefined && !mHaveNodes)
                {
                    return;
                }

                // Mirrors LengthAxis: a fixed start axis equal to the current rotation axis is
                // ignored, e.g. with rotation axis Z, choosing Z here keeps the old start axis, so
                // two fixed axes never coincide.
                if (value == ETAxis.NodeDefined || value != mAxis)
                {
                    mStartAxis = value;
                }
            }
        }

        [Category("Mesh Information")]
        [DisplayName("Start Axis Node 1")]
        [StringComboBox]
        [Description("Exsting structure node for normal axis first node.")]
        public string StartNode1List
        {
            get
            {
                if (mStartAxisNode1 >= 0 && mStartAxisNode1 < nodeList.Count())
                {
                    return nodeList[mStartAxisNode1];
                }
                return "";
            }

            set
            {
                if (nodeList.Contains(value))
                {
                    mStartAxisNode1 = nodeList.IndexOf(value);
                }
            }
        }

        [Description("Exsting structure node for normal axis second node")]
        [StringComboBox]
        [DisplayName("Start Axis Node 2")]
        [Category("Mesh Information")]
        public string StartNode2List
        {
            get
            {
                if (mStartAxisNode2 >= 0 && mStartAxisNode2 < nodeList.Count())
                {
                    return nodeList[mStartAxisNode2];
                }
                return "";
            }

            set
            {
                if (nodeList.Contains(value))
                {
                    mStartAxisNode2 = nodeList.IndexOf(value);
                }
            }
        }

        [Category("Mesh Information")]
        [DisplayName("Outer Radius")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("The radius R of the cylinder.")]
        public double Radius
        {
            get { return mRadius; }
            set { mRadius = value; }
        }
        [DisplayName("Length")]
        [Category("Mesh Information")]
        [Description("The length L of the cylinder.")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        public double Length
        {
            get { return mLength; }
            set { mLength = value; }
        }
        /// <summary>
        /// The default of 2π is one full revolution; the inspector limits the value to between 0.01
        /// and 2π.
        /// </summary>
        [DisplayName("Interior Angle")]
        [Category("Mesh Information")]
        [Description("The interior angle of rotation for the mesh generated.")]
        [Units(ETUnit.ANGLE_UNIT, ETUnitRange.SPECIFIED_RANGE, 0.01, 2 * global::System.Math.PI)]
        public double InteriorAngle
        {
            get { return mAngle; }
            set { mAngle = value; }
        }
        /// <summary>
        /// Exposed as a double for the unit-aware inspector but stored as an int, so the cast
        /// truncates: 10.7 becomes 10 and 0.5 becomes 0, which IsWellDeinfed then rejects.
        /// </summary>
        [Category("Mesh Information")]
        [Description("Number of elements to generate (M) in the length direction.")]
        [DisplayName("M")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double M
        {
            get { return m; }
            set { m = (int)value; }
        }

        [DisplayName("N")]
        [Category("Mesh Information")]
        [Description("Number of elements to generate (N) around the circumference.")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double N
        {
            get { return n; }
            set { n = (int)value; }
        }

        /// <summary>
        /// The node pickers appear only when at least two nodes existed at construction and their
        /// own axis is NodeDefined; every other property defers to the base class.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            switch (propertyName)
            {
                case "RotationAxisNode1List":
                case "RotationAxisNode2List":
                    if(!mHaveNodes)
                    {
                        return false;
                    }
                    return mAxis == ETAxis.NodeDefined;
                case "StartNode1List":
                case "StartNode2List":
                    if (!mHaveNodes)
                    {
                        return false;
                    }
                    return mStartAxis == ETAxis.NodeDefined;
                default:
                    return base.Visible(propertyName, categoryName);
            }
        }

        /// <summary>
        /// All four node pickers offer the same nodeList entries, so a chosen string maps back to
        /// the same index in any of them.
        /// </summary>
        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            if (propertyName == "RotationAxisNode1List" || propertyName == "RotationAxisNode2List" || propertyName == "StartNode1List" || propertyName == "StartNode2List")
            {
                return nodeList;
            }
            return base.StringDropDownOptions(propertyName);
        }

        /// <summary>
        /// Maps the display text to the enum value for both axis properties, including the Between
        /// Nodes label for NodeDefined; because it is static, every instance returns the same
        /// dictionary.
        /// </summary>
        [DesignerIgnore]
        protected static Dictionary<string, System.Enum> mMap = new Dictionary<string, System.Enum>()
        {
            { "X", ETAxis.XAxis },
            { "Y", ETAxis.YAxis },
            { "Z", ETAxis.ZAxis },
            { "Between Nodes", ETAxis.NodeDefined},
        };

        public override IReadOnlyDictionary<string, System.Enum> EnumConverter(string propertyName)
        {
            if (propertyName == "LengthAxis" || propertyName == "StartAxis")
            {
                return mMap;
            }
            return base.EnumConverter(propertyName);
        }
    }
}
