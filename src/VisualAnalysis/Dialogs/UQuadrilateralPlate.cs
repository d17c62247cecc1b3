/*
 * Two property-grid dialog models collect mesh settings and generate plate elements into a new
 * VAModel. The first lays out a four-corner plate mesh, and the second lays out a disk, ring or
 * sector. Each keeps its last-used settings in static fields: Persist copies the instance values
 * out, and the constructor copies them back in, so the next dialog opens with the previous values.
 * Generate validates the settings first, then builds a model from the project criteria and passes
 * coordinates, counts and the base template to the standard generator, wrapping either the model
 * or an error message in a GenerateStdResult. Visible, EnumConverter and StringDropDownOptions
 * tell the grid which properties to show and how to label choices.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.ComponentModel;
using IXRARIX.Core.Units;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Dialogs
{
    /// <summary>
    /// Builds a plate mesh over four corner points, taken either from a rectangle sized by L and W
    /// or from four node properties the user enters.
    /// </summary>
    public class UIQuadrilateralPlateClass : UIGeneratePlatesClass
    {
        /// <summary>
        /// Rectangular derives the corners from Origin, L, W and the perpendicular axis;
        /// Quadrilateral uses Node1 to Node4 as the corners unchanged.
        /// </summary>
        public enum ETMeshType
        {
            Rectangular,
            Quadrilateral
        }

        /// <summary>
        /// Copies the current settings into the static fields read by the constructor. Without this
        /// call, the next dialog reopens with the older values. The four corner nodes are not
        /// saved, so they return to their defaults on every construction.
        /// </summary>
        public override void Persist()
        {
            mTypeSave = mType;
            mWidthSave = mWidth;
            mLengthSave = mLength;
            mAxisSave = mAxis;
            nSave = n;
            mSave = m;
        }
        /// <summary>
        /// Restores the saved settings. It fills corners with four existing points because the
        /// rectangular path of setupCorners writes into the fields of these points rather than
        /// replacing them. The default nodes form a 120 by 120 square in the XY plane with one
        /// corner at 0,0,0.
        /// </summary>
        public UIQuadrilateralPlateClass()
        {
            mType = mTypeSave;
            mLength = mLengthSave;
            mWidth = mWidthSave;
            n = nSave;
            m = mSave;
            mAxis = mAxisSave;

            corners = new Point3D[4];
            corners[0] = new Point3D();
            corners[1] = new Point3D();
            corners[2] = new Point3D();
            corners[3] = new Point3D();

            mNode1 = new NodeProperty("Node 1", 0, 0, 0);
            mNode2 = new NodeProperty("Node 2", 120, 0, 0);
            mNode3 = new NodeProperty("Node 3", 120, 120, 0);
            mNode4 = new NodeProperty("Node 4", 0, 120, 0);

        }
        /// <summary>
        /// Rejects the settings before touching the generator if the four corners do not form a
        /// polygon, so a failure here comes with its own message.
        /// </summary>
        public override GenerateStdResult Generate()
        {
            if(!CornersAreWellDefined())
            {
                return new GenerateStdResult("Corner points are not well defined. Check your mesh data.");
            }

            Data.Structure.VAModel theModel = new Data.Structure.VAModel(Management.VA.Controller.Project.Criteria);

            // Each of x(), y() and z() rebuilds and rotates the corners again, so all three arrays
            // describe the same rotated corners as long as no property changes between the calls.
            // The counts go to the generator in the order m, then n.
            if (StandardGenerater.theStandardGenerator.umMakePlane(x(), y(), z(), m, n, CreateTemplate(), theModel, this.UseAreas))
            {
                return new GenerateStdResult(theModel);
            }

            return new GenerateStdResult("Failed to generate plates. Check you mesh data");
        }

        /// <summary>
        /// These static fields are shared by every instance. Until some dialog calls Persist, they
        /// hold zero sizes and zero counts.
        /// </summary>
        private static ETMeshType mTypeSave = ETMeshType.Rectangular;
        private static double mLengthSave = 0.0, mWidthSave = 0.0;
        private static ETRotationAxis mAxisSave = ETRotationAxis.ZAxis;
        private static int nSave = 0, mSave = 0;

        private ETMeshType mType;
        private double mLength, mWidth;
        private int n, m;

        /// <summary>
        /// Holds the unrotated corners in the order 0 to 3 around the plate. Each call to x(), y(),
        /// z() or CornersAreWellDefined rewrites them.
        /// </summary>
        private Point3D[] corners;

        private ETRotationAxis mAxis;

        NodeProperty mNode1, mNode2, mNode3, mNode4;

        /// <summary>
        /// Switching this value changes which properties Visible shows and which branch
        /// setupCorners takes.
        /// </summary>
        [Category("Mesh Information"), DisplayName("MeshType"), Description("Mesh will be generated in a plane perpendicular to this axis.")]
        public ETMeshType MeshType
        {
            get
            {
                return mType;
            }
            set
            {
                mType = value;
            }
        }

        [Category("Mesh Information"),DisplayName("Perp. Axis"),Description("Mesh will be generated in a plane perpendicular to this axis.")]
        public ETRotationAxis NormalAxis
        {
            get
            {
                return mAxis;
            }
            set
            {
                mAxis = value;
            }
        }

        [Category("Mesh Information")]
        [DisplayName("Length L")]
        [Description("The Length (L) of the mesh")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double L
        {
            get
            {
                return mLength;
            }
            set
            {
                mLength = value;
            }
        }

        [Category("Mesh Information")]
        [DisplayName("Width W")]
        [Description("The Height (W) of the mesh")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double W
        {
            get
            {
                return mWidth;
            }
            set
            {
                mWidth = value;
            }
        }

        /// <summary>
        /// The setter truncates the double to an int, so 4.7 becomes 4. The setter itself rejects
        /// neither zero nor negative values.
        /// </summary>
        [Category("Mesh Information")]
        [DisplayName("M")]
        [Description("Number of elements to generate (M) in the Length direction.")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double M
        {
            get
            {
                return m;
            }
            set
            {
                m = (int)value;
            }
        }

        /// <summary>
        /// Truncated the same way as M, and passed to the generator after m.
        /// </summary>
        [Category("Mesh Information")]
        [DisplayName("N")]
        [Description("Number of elements to generate (N) in the Width direction.")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double N
        {
            get
            {
                return n;
            }
            set
            {
                n = (int)value;
            }
        }

        [Category("Quadrilateral Nodes")]
        [DisplayName("Node 1")]
        [Description("Mesh will be generated using these corner points.")]
        public NodeProperty Node1
        {
            get
            {
                return mNode1;
            }
            set
            {
                mNode1 = value;
            }
        }

        [Category("Quadrilateral Nodes")]
        [DisplayName("Node 2")]
        [Description("Mesh will be generated using these corner points.")]
        public NodeProperty Node2
        {
            get
            {
                return mNode2;
            }
            set { mNode2 = value; }
        }

        [Category("Quadrilateral Nodes")]
        [DisplayName("Node 3")]
        [Description("Mesh will be generated using these corner points.")]
        public NodeProperty Node3
        {
            get { return mNode3; }
            set { mNode3 = value; }
        }

        [Category("Quadrilateral Nodes")]
        [DisplayName("Node 4")]
        [Description("Mesh will be generated using these corner points.")]
        public NodeProperty Node4
        {
            get { return mNode4; }
            set { mNode4 = value; }
        }

        /// <summary>
        /// A fixed image key for the dialog, hidden from the property grid.
        /// </summary>
        [Browsable(false)]
        public override string ImageName
        {
            get { return "elemgrid"; }
        }

        #region enum and string to display representation of enum

        /// <summary>
        /// Maps the display text shown in the grid to each mesh type value.
        /// </summary>
        static Dictionary<string, Enum> mMeshTypeMap = new Dictionary<string, Enum>
        { { "Rectangular Mesh", ETMeshType.Rectangular }, { "Quadrilateral Mesh", ETMeshType.Quadrilateral } };
        /// <summary>
        /// Returns the display-text map for an enum property by its property name. NormalAxis uses
        /// the axis map from the base class, and unknown names fall through to the base.
        /// </summary>
        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            switch (propertyName)
            {
                case "MeshType":        return mMeshTypeMap;
                case "NormalAxis":      return mAxisMap;
                default:                return base.EnumConverter(propertyName);
            }
        }
        #endregion // enum and string to display representation of enum

        #region structure generation

        /// <summary>
        /// Returns the X coordinates of the four rotated corners. For example, a rectangular ZAxis
        /// mesh at the origin with L = 10, W = 5 and a zero rotation Angle gives 0, 10, 10, 0. y()
        /// and z() follow the same steps for their own coordinates.
        /// </summary>
        public double[] x()
        {
            double[] x = new double[4];
            setupCorners();
            Point3D[] rotatedCorners = RotatedCorners();

            x[0] = rotatedCorners[0].X;
            x[1] = rotatedCorners[1].X;
            x[2] = rotatedCorners[2].X;
            x[3] = rotatedCorners[3].X;

            return x;
        }
        public double[] y()
        {
            double[] y = new double[4];
            setupCorners();
            Point3D[] rotatedCorners = RotatedCorners();

            y[0] = rotatedCorners[0].Y;
            y[1] = rotatedCorners[1].Y;
            y[2] = rotatedCorners[2].Y;
            y[3] = rotatedCorners[3].Y;

            return y;
        }
        public double[] z()
        {
            double[] z = new double[4];
            setupCorners();
            Point3D[] rotatedCorners = RotatedCorners();

            z[0] = rotatedCorners[0].Z;
            z[1] = rotatedCorners[1].Z;
            z[2] = rotatedCorners[2].Z;
            z[3] = rotatedCorners[3].Z;

            return z;
        }

        /// <summary>
        /// Rotates a new Point3D built from each corner, not the corner itself, about the global
        /// origin by Angle around RotationAxisVector. The rotation therefore pivots on 0,0,0 and
        /// not on Origin.
        /// </summary>
        private Point3D[] RotatedCorners()
        {
            var rotatedCorners = new Point3D[4];
            for (int i = 0; i < rotatedCorners.Length; i++)
            {
                rotatedCorners[i] = new Point3D(corners[i]);
                rotatedCorners[i].RotateAbout(new Point3D(0, 0, 0), Angle, this.RotationAxisVector);
            }
            return rotatedCorners;
        }

        /// <summary>
        /// In Quadrilateral mode, this replaces all four corners with the node coordinates and
        /// returns early, ignoring Origin, L, W and the axis.
        /// </summary>
        private void setupCorners()
        {
            if (MeshType == ETMeshType.Quadrilateral)
            {
                corners[0] = new Point3D(mNode1.X, mNode1.Y, mNode1.Z);
                corners[1] = new Point3D(mNode2.X, mNode2.Y, mNode2.Z);
                corners[2] = new Point3D(mNode3.X, mNode3.Y, mNode3.Z);
                corners[3] = new Point3D(mNode4.X, mNode4.Y, mNode4.Z);
                return;
            }

            // Rectangular mode starts corner 0 at Origin. Corners 1 and 2 step L along the first
            // in-plane direction, and corners 2 and 3 step W along the second.
            double ox = Origin.X, oy = Origin.Y, oz = Origin.Z;
            double L = this.L, W = this.W;
            corners[0].X = ox;
            corners[0].Y = oy;

            // When the project criteria report a plane structure, this local is false and the base
            // Z is forced to 0. Otherwise the base Z takes Origin.Z.
            bool planeStructure = !Management.VA.Controller.Project.Criteria.IsPlaneStructure;
            if (!planeStructure)
            {
                corners[0].Z = 0;
            }
            else
            {
                corners[0].Z = oz;
            }

            // With the Z axis, the rectangle lies in an XY plane: L runs along X and W along Y.
            // For example, origin 2,3 with L = 10 and W = 5 gives corners 2,3 then 12,3 then 12,8
            // then 2,8.
            if (mAxis == ETRotationAxis.ZAxis)
            {
                corners[1].X = corners[0].X + L;
                corners[1].Y = corners[0].Y;     
                corners[2].X = corners[1].X;
                corners[2].Y = corners[1].Y + W;      
                corners[3].X = corners[0].X;
                corners[3].Y = corners[2].Y;

                // Z of corners 1-3 follows corner 0, so none keeps a Z left from a previous call
                // in the shared corners array.
                if (planeStructure)
                {
                    corners[1].Z = oz;
                    corners[2].Z = oz;
                    corners[3].Z = oz;
                }
                else
                {
                    corners[1].Z = 0;
                    corners[2].Z = 0;
                    corners[3].Z = 0;
                }
            }
            else if (mAxis == ETRotationAxis.XAxis)
            {
                // With the X axis, L runs along Y and W along Z from corner 0's Z, and every X is
                // set to Origin.X. For example, origin Y = 0, base Z = 0, L = 10 and W = 5 gives
                // Y,Z pairs 0,0 then 10,0 then 10,5 then 0,5.
                corners[1].Y = corners[0].Y + L;
                corners[1].Z = corners[0].Z;
                corners[2].Y = corners[1].Y;         
                corners[2].Z = corners[1].Z + W;         
                corners[3].Y = corners[0].Y;
                corners[3].Z = corners[2].Z;

                corners[1].X = ox;
                corners[2].X = ox;
                corners[3].X = ox;
            }
            else
            {
                // Any other axis builds the rectangle in an XZ plane, with L along Z and W along
                // X, and sets every Y to Origin.Y.
                corners[1].Z = corners[0].Z + L;
                corners[1].X = corners[0].X;   
                corners[2].Z = corners[1].Z;
                corners[2].X = corners[1].X + W;
                corners[3].Z = corners[0].Z;
                corners[3].X = corners[2].X;

                corners[1].Y = oy;
                corners[2].Y = oy;
                corners[3].Y = oy;
            }
        }

        /// <summary>
        /// Rebuilds the corners and accepts them only when Polygon3D can construct a polygon from
        /// them. It tests the unrotated corners; rotation is applied later, in x(), y() and z().
        /// </summary>
        public bool CornersAreWellDefined()
        {
            setupCorners();

            return Polygon3D.TryConstructPolygon3D(new List<Point3D>() { corners[0], corners[1], corners[2], corners[3] }) != null;
        }
        #endregion // structure generation

        #region disabling visibility for irrelavent elements

        /// <summary>
        /// Shows the corner nodes only for a Quadrilateral mesh, and shows L, W and the
        /// perpendicular axis only for a Rectangular mesh. Every other property, including M, N and
        /// MeshType, is left to the base class.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            switch (propertyName)
            {
                case "Node1":
                case "Node2":
                case "Node3":
                case "Node4":       return MeshType == ETMeshType.Quadrilateral;
                case "W":
                case "L":
                case "NormalAxis":  return MeshType == ETMeshType.Rectangular;
            }
            return base.Visible(propertyName, categoryName);
        }
        #endregion // disabling visibility for irrelavent elements
    }

    /// <summary>
    /// Builds a disk, ring or sector mesh around Origin, with inner and outer radii, an interior
    /// angle, and normal and start axes. Each axis can be fixed or defined by two existing model
    /// nodes.
    /// </summary>
    public class UICircularDiskPlateClass : UIGeneratePlatesClass
    {
        /// <summary>
        /// Saves the axes, radii, angle and counts for the next dialog. The chosen node indices are
        /// not saved.
        /// </summary>
        public override void Persist()
        {
            mAxisSave = mAxis;
            mStartAxisSave = mStartAxis;
            mInnerRadiusSave = mInnerRadius;
            mOuterRadiusSave = mOuterRadius;
            mAngleSave = mAngle;
            nSave = n;
            mSave = m;
        }
        /// <summary>
        /// Restores the saved settings. The node indices reset to 0 and 1 for the start axis and to
        /// 0 and 0 for the normal axis, so a node-defined normal axis fails IsWellDeinfed until two
        /// different nodes are picked.
        /// </summary>
        public UICircularDiskPlateClass()
        {
            mAxis = mAxisSave;
            mStartAxis = mStartAxisSave;
            mInnerRadius = mInnerRadiusSave;
            mOuterRadius = mOuterRadiusSave;
            mAngle = mAngleSave;
            n = nSave;
            m = mSave;
            // Checked once per dialog: a model with fewer than two nodes cannot supply a
            // node-defined axis, and the result does not update if nodes are added later.
            mHaveNodes = IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Model.Nodes.Count() > 1;
            mStartAxisNode1 = 0;
            mStartAxisNode2 = 1;
            mNormalAxisNode1 = 0;
            mNormalAxisNode2 = 0;
        }

        /// <summary>
        /// Validates radii, counts and any node choices before building the model, then passes the
        /// rotation Angle and axis to the generator instead of rotating points here.
        /// </summary>
        public override GenerateStdResult Generate()
        {
            if(!IsWellDeinfed())
            {
                return new GenerateStdResult("Mesh information is not well defined. Check your mesh data.");
            }

            Data.Structure.VAModel theModel = new Data.Structure.VAModel(Management.VA.Controller.Project.Criteria);

            // The counts go to the generator in the order n, then m, which is the reverse of the
            // plate class.
            if (StandardGenerater.theStandardGenerator.umMakeDisk(this.Origin, this.NormalAxisDirection, this.StartAxisDirection,
                                                                this.InnerRadius, this.OuterRadius, this.InteriorAngle, n, m,
                                                                this.CreateTemplate(), Angle, this.RotationAxisVector, theModel, this.UseAreas))
            {
                return new GenerateStdResult(theModel);
            }

            return new GenerateStdResult("Failed to generate plates. Check you mesh data");
        }

        /// <summary>
        /// Defaults give a Z normal axis, an X start axis and a full 2π sweep with counts of 10 and
        /// 5. The radii start at zero, so the mesh is not valid until OuterRadius is set.
        /// </summary>
        private static ETAxis mAxisSave = ETAxis.ZAxis,mStartAxisSave = ETAxis.XAxis;
        private static double mInnerRadiusSave = 0.0, mOuterRadiusSave = 0.0, mAngleSave = 2 * Math.PI;
        private static int nSave = 10, mSave = 5;

        private ETAxis mAxis;
        private ETAxis mStartAxis;
        private double mInnerRadius, mOuterRadius, mAngle;
        private int m,n;

        /// <summary>
        /// These are positions in nodeList, the list the base class provides. The direction getters
        /// use them directly as positions in the project's Nodes sequence, so both lists must share
        /// the same order.
        /// </summary>
        private int mNormalAxisNode1, mNormalAxisNode2;
        private int mStartAxisNode1, mStartAxisNode2;

        private bool mHaveNodes;

        /// <summary>
        /// Shared by NormalAxis and StartAxis to label the three fixed axes and the node-defined
        /// choice.
        /// </summary>
        protected static Dictionary<string, Enum> mMap = new Dictionary<string, Enum> { { "X", ETAxis.XAxis }, { "Y", ETAxis.YAxis }, { "Z", ETAxis.ZAxis },
                                                                                        { "Between Nodes", ETAxis.NodeDefined } };

        /// <summary>
        /// Chooses the normal of the disk plane. A fixed choice may not equal StartAxis, although
        /// both axes may be NodeDefined at once.
        /// </summary>
        [Category("Mesh Information"),DisplayName("Perp. Axis"),Description("Mesh will be generated in a plane perpendicular to this axis.")]
        public ETAxis NormalAxis
        {
            get
            {
                return mAxis;
            }
            set
            {
                // NodeDefined is refused while the model has fewer than two nodes, so the setter
                // silently keeps the previous axis. The inner test refuses a fixed axis equal to
                // the start axis.
                if (value != ETAxis.NodeDefined || mHaveNodes)
                {
                    if (value == ETAxis.NodeDefined || value != mStartAxis)
                    {
                        mAxis = value;
                    }
                }
            }
        }

        /// <summary>
        /// The getter returns an empty string when the index falls outside nodeList. The setter
        /// ignores any text not in the list, so the stored index always refers to an entry that was
        /// in nodeList when it was set.
        /// </summary>
        [Category("Mesh Information"),DisplayName("Perp. Axis Node 1"),Description("Exsting structure node for normal axis first node."), StringComboBox]
        public string NormalNode1List
        {
            get
            {
                if (mNormalAxisNode1 >= 0 && mNormalAxisNode1 < this.nodeList.Count())
                {
                    return this.nodeList[mNormalAxisNode1];
                }
                return "";
            }
            set
            {
                if (this.nodeList.Contains(value))
                {
                    mNormalAxisNode1 = this.nodeList.IndexOf(value);
                }
            }
        }

        /// <summary>
        /// Works like NormalNode1List for the second node of the normal axis. Choosing the same
        /// node as the first makes the axis invalid.
        /// </summary>
        [Category("Mesh Information"), DisplayName("Perp. Axis Node 2"), Description("Exsting structure node for normal axis second node"), StringComboBox]
        public string NormalNode2List
        {
            get
            {
                if (mNormalAxisNode2 >= 0 && mNormalAxisNode2 < this.nodeList.Count())
                {
                    return this.nodeList[mNormalAxisNode2];
                }
                return "";
            }
            set
            {
                if (this.nodeList.Contains(value))
                {
                    mNormalAxisNode2 = this.nodeList.IndexOf(value);
                }
            }
        }

        /// <summary>
        /// Turns NormalAxis into a unit vector. A node-defined axis with a missing or repeated node
        /// index falls back to 0,0,1.
        /// </summary>
        [Browsable(false)]
        public Point3D NormalAxisDirection
        {
            get
            {
                switch (this.NormalAxis)
                {
                    case ETAxis.XAxis:
                        return new Point3D(1, 0, 0);
                    case ETAxis.YAxis:
                        return new Point3D(0, 1, 0);
                    case ETAxis.ZAxis:
                        return new Point3D(0, 0, 1);
                    default:
                        if(mNormalAxisNode1 < 0 || mNormalAxisNode1 >= nodeList.Count ||
                            mNormalAxisNode2 < 0 || mNormalAxisNode2 >= nodeList.Count ||
                            mNormalAxisNode1 == mNormalAxisNode2)
                        {
                            return new Point3D(0, 0, 1);
                        }

                        // ElementAt walks the Nodes sequence to the position chosen in nodeList.
                        Node n1 = IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Model.Nodes.ElementAt(mNormalAxisNode1);
                        Node n2 = IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Model.Nodes.ElementAt(mNormalAxisNode2);

                        // Points from node 1 to node 2 and is scaled to length 1. For example,
                        // nodes at 0,0,0 and 0,0,5 give 0,0,1.
                        Vector3D direction = new Vector3D(n2.X - n1.X, n2.Y - n1.Y, n2.Z - n1.Z);
                        direction.Normalize();

                        return new Point3D(direction.X, direction.Y, direction.Z);
                }
            }
        }

        /// <summary>
        /// Chooses the direction along which the mesh starts sweeping. Its setter mirrors
        /// NormalAxis with the roles swapped.
        /// </summary>
        [Category("Mesh Information"),DisplayName("Start Axis"),Description("Mesh will be generated starting along this axis.")]
        public ETAxis StartAxis
        {
            get
            {
                return mStartAxis;
            }
            set
            {
                // This check refuses NodeDefined without at least two model nodes, and refuses a
                // fixed axis equal to the current normal axis, keeping the old value without
                // notice.
                if(value != ETAxis.NodeDefined || mHaveNodes)
                {
                    if(value == ETAxis.NodeDefined || value != mAxis)
                    {
                        mStartAxis = value;
                    }
                }
            }
        }

        /// <summary>
        /// Works like NormalNode1List, but for the first node of the start axis.
        /// </summary>
        [Category("Mesh Information"),DisplayName("Start Axis Node 1"),Description("Exsting structure node for normal axis first node.")]
        [StringComboBox]
        public string StartNode1List
        {
            get
            {
                if (mStartAxisNode1 >= 0 && mStartAxisNode1 < this.nodeList.Count())
                {
                    return this.nodeList[mStartAxisNode1];
                }
                return "";
            }
            set
            {
                if (this.nodeList.Contains(value))
                {
                    mStartAxisNode1 = this.nodeList.IndexOf(value);
                }
            }
        }

        /// <summary>
        /// Works like NormalNode2List, but for the second node of the start axis.
        /// </summary>
        [Category("Mesh Information"), DisplayName("Start Axis Node 2"), Description("Exsting structure node for normal axis second node"), StringComboBox]
        public string StartNode2List
        {
            get
            {
                if (mStartAxisNode2 >= 0 && mStartAxisNode2 < this.nodeList.Count())
                {
                    return this.nodeList[mStartAxisNode2];
                }
                return "";
            }
            set
            {
                if (this.nodeList.Contains(value))
                {
                    mStartAxisNode2 = this.nodeList.IndexOf(value);
                }
            }
        }

        /// <summary>
        /// Same rules as NormalAxisDirection, but applied to StartAxis and its node indices.
        /// </summary>
        [Browsable(false)]
        public Point3D StartAxisDirection
        {
            get
            {
                switch (this.StartAxis)
                {
                    case ETAxis.XAxis:
                        return new Point3D(1, 0, 0);
                    case ETAxis.YAxis:
                        return new Point3D(0, 1, 0);
                    case ETAxis.ZAxis:
                        return new Point3D(0, 0, 1);
                    default:
                        if (mStartAxisNode1 < 0 || mStartAxisNode1 >= nodeList.Count ||
                            mStartAxisNode2 < 0 || mStartAxisNode2 >= nodeList.Count ||
                            mStartAxisNode1 == mStartAxisNode2)
                        {
                            return new Point3D(0, 0, 1);
                        }

                        Node n1 = IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Model.Nodes.ElementAt(mStartAxisNode1);
                        Node n2 = IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Model.Nodes.ElementAt(mStartAxisNode2);

                        Vector3D direction = new Vector3D(n2.X - n1.X, n2.Y - n1.Y, n2.Z - n1.Z);
                        direction.Normalize();

                        return new Point3D(direction.X, direction.Y, direction.Z);
                }
            }
        }

        /// <summary>
        /// Accepts only values larger than the current inner radius and otherwise keeps the old
        /// value.
        /// </summary>
        [Category("Mesh Information"),DisplayName("Outer Radius"),Description("The outer radius of the mesh."),Units(ETUnit.LENGTH_LARGE_UNIT,ETUnitRange.POSITIVE_VALUE)]
        public double OuterRadius
        {
            get
            {
                return mOuterRadius;
            }
            set
            {
                if(value > mInnerRadius)
                {
                    mOuterRadius = value;
                }
            }
        }

        /// <summary>
        /// Accepts only values smaller than the current outer radius. With both radii at 0, setting
        /// InnerRadius = 2 is refused, but setting OuterRadius = 10 first and then InnerRadius = 2
        /// works.
        /// </summary>
        [Category("Mesh Information"),DisplayName("Inner Radius"),Description("The inner radius of the mesh."),Units(ETUnit.LENGTH_LARGE_UNIT,ETUnitRange.NOT_NEGATIVE_VALUE)]
        public double InnerRadius
        {
            get
            {
                return mInnerRadius;
            }
            set
            {
                if(value < mOuterRadius)
                {
                    mInnerRadius = value;
                }
            }
        }

        /// <summary>
        /// The setter stores any value. Only the Units attribute states the 0.01 to 2π range, and
        /// IsWellDeinfed does not check it.
        /// </summary>
        [Category("Mesh Information"),DisplayName("Interior Angle"),Description("The interior angle of rotation or the mesh generated."), Units(ETUnit.ANGLE_UNIT,ETUnitRange.SPECIFIED_RANGE,0.01,2*Math.PI)]
        public double InteriorAngle
        {
            get
            {
                return mAngle;
            }
            set
            {
                mAngle = value;
            }
        }

        /// <summary>
        /// Truncated to an int, so 5.9 becomes 5. IsWellDeinfed rejects zero or negative counts.
        /// </summary>
        [Category("Mesh Information"),DisplayName("M"),Description("Number of elements to generate (M) in the radial direction."), Units(ETUnit.UNITLESS_UNIT,ETUnitRange.POSITIVE_VALUE)]
        public double M
        {
            get
            {
                return m;
            }
            set
            {
                m = (int)value;
            }
        }

        /// <summary>
        /// Truncated like M, and passed to the generator before m.
        /// </summary>
        [Category("Mesh Information"),DisplayName("N"),Description("Number of elements to generate (N) around the circumference."), Units(ETUnit.UNITLESS_UNIT,ETUnitRange.POSITIVE_VALUE)]
        public double N
        {
            get
            {
                return n;
            }
            set
            {
                n = (int)value;
            }
        }

        [Browsable(false)]
        public override string ImageName
        {
            get
            {
                return "elemdisk";
            }
        }

        /// <summary>
        /// Hides the node pickers when the model has too few nodes, and otherwise shows each pair
        /// only while its axis is NodeDefined.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            switch (propertyName)
            {
                case "NormalNode1List":
                case "NormalNode2List":        
                    if(!mHaveNodes)
                    {
                        return false;
                    }
                    return this.mAxis == ETAxis.NodeDefined;
                case "StartNode1List":
                case "StartNode2List":        
                    if (!mHaveNodes)
                    {
                        return false;
                    }
                    return this.mStartAxis == ETAxis.NodeDefined;
                default:
                    return base.Visible(propertyName, categoryName);
            }
        }

        /// <summary>
        /// Returns false when the outer radius does not exceed the inner one, when either count is
        /// below 1, or when a node-defined axis has an out-of-range or repeated node index. It does
        /// not check whether the two axes end up parallel.
        /// </summary>
        public bool IsWellDeinfed()
        {
            if(mOuterRadius <= mInnerRadius)
            {
                return false;
            }

            if(n <= 0 || m <= 0)
            {
                return false;
            }

            if(this.mStartAxis == ETAxis.NodeDefined)
            {
                if(mStartAxisNode1 < 0 || mStartAxisNode1 >= this.nodeList.Count ||
                    mStartAxisNode2 < 0 || mStartAxisNode2 >= this.nodeList.Count ||
                    mStartAxisNode1 == mStartAxisNode2)
                {
                    return false;
                }
            }

            if (this.mAxis == ETAxis.NodeDefined)
            {
                if (mNormalAxisNode1 < 0 || mNormalAxisNode1 >= this.nodeList.Count ||
                    mNormalAxisNode2 < 0 || mNormalAxisNode2 >= this.nodeList.Count ||
                    mNormalAxisNode1 == mNormalAxisNode2)
                {
                    return false;
                }
            }

            return true;

        }

        #region enum and string to display representation of enum

        /// <summary>
        /// NodeDefined means the axis direction comes from two existing model nodes instead of a
        /// global axis.
        /// </summary>
        public enum ETAxis
        {
            XAxis, YAxis, ZAxis,
            NodeDefined
        }

        /// <summary>
        /// All four node pickers offer the same nodeList entries.
        /// </summary>
        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            switch (propertyName)
            {
                case "NormalNode1List":
                case "NormalNode2List":
                case "StartNode1List":
                case "StartNode2List":      return nodeList;
            }
            return base.StringDropDownOptions(propertyName);
        }

        /// <summary>
        /// Both axis properties use the shared mMap labels, and other names are left to the base
        /// class.
        /// </summary>
        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            switch (propertyName)
            {
                case "NormalAxis":          return mMap;
                case "StartAxis":           return mMap;
                default:                    return base.EnumConverter(propertyName);
            }
        }
        #endregion // enum and string to display representation of enum

    }
}
