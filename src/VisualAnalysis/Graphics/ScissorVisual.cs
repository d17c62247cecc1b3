/*
 * Draws rings at one scissor node, one ring for each global axis that is normal to a pair of
 * member directions found at the node. RefreshGeometry collects those member directions and
 * crosses every pair. It keeps each distinct global axis in mDirections and has InsertVisual place
 * a pixel-sized ring facing that axis. The shared mesh, size and colour are static, rebuilt on a
 * preference change or lazily while UnitCircle is still null. FlyOverText lists mDirections as the
 * last refresh left them.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.UI.Graphics;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualAnalysis.Management;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Quaternion = System.Windows.Media.Media3D.Quaternion;
using Vector3D = System.Windows.Media.Media3D.Vector3D;
using Point3D = System.Windows.Media.Media3D.Point3D;

namespace IXRARIX.VisualAnalysis.Graphics
{
    public class ScissorVisual : VABaseVisual3D
    {
        static int scissorRadiusPixelLength;
        static int scissorPixelLineThickness;
        static Color scissorColor;
        Node mNode;

        static PreferenceData scissorPreferences;

        /// <summary>
        /// Shared by every instance; null means UpdateStaticObjects has not run yet.
        /// </summary>
        public static MeshGeometry3D UnitCircle;

        /// <summary>
        /// Distinct global axes found by the last RefreshGeometry; FlyOverText reads them.
        /// </summary>
        List<Cartesian> mDirections = new List<Cartesian>();

        static void OnPreferencesChange(object sender, EventArgs args)
        {
            UpdateStaticObjects();
        }

        /// <summary>
        /// The preferences built here use the radius and colour before they are read and are
        /// replaced by the first UpdateStaticObjects call; the handler is registered once for the
        /// type.
        /// </summary>
        static ScissorVisual()
        {
            
            scissorPreferences = new PreferenceData(scissorRadiusPixelLength, new SolidColorBrush(scissorColor), new SolidColorBrush(scissorColor));
            UnitCircle = null;
            BaseGraphics.PreferencesChangedEvent += OnPreferencesChange;
        }

        public static void UpdateStaticObjects()
        {
            scissorRadiusPixelLength = VAGraphicSizes.ScissorRadius;
            scissorPixelLineThickness = VAGraphicSizes.ScissorThickness;
            scissorColor = VAColors.ScissorColorPreference.ColorValue.ToMediaColor();
            scissorPreferences = new PreferenceData(scissorRadiusPixelLength, new SolidColorBrush(scissorColor), new SolidColorBrush(scissorColor));
            // Ring built about local +Z in pixel units; CreateObjectTransform turns it onto each
            // axis and scales it by the pixel size.
            UnitCircle = BaseVisual3D.Circle(new Point3D(0, 0, 0), new Vector3D(0, 0, 1), new Vector3D(0, 1, 0), scissorRadiusPixelLength, scissorPixelLineThickness, 8);
        }

        public ScissorVisual(Node n, GraphicObjectLayer layer)
            : base(n, VisualObjectType.MODEL_OBJECT, layer)
        {
            mNode = n;
            this.lineViewTransform = new VisualTransform(VisualTransform.ETTransformType.PIXEL_ALL_TRANFORM);
            this.pictureViewTransform = this.lineViewTransform;

            // Gives RefreshGeometry a model to add before any ring has been inserted.
            this.lineViewLines = new GeometryModel3D();
        }

        protected override void InitializeClass()
        {
            if (ScissorVisual.UnitCircle == null) {
           	ScissorVisual.UpdateStaticObjects();
            }
        }

        protected override PreferenceData Preferences
        {
            get { if (ScissorVisual.UnitCircle == null) {
                	ScissorVisual.UpdateStaticObjects();
            		}
                  return ScissorVisual.scissorPreferences;}
        }
        
        protected override void RefreshGeometry()
        {
            // Nodes that are not scissors return without touching the existing geometry or
            // mDirections.
            if (!mNode.IsScissor) return;

            ClearPixelTransformations();

            List<IXRARIX.Core.Geometry.Vector3D> directions = new List<IXRARIX.Core.Geometry.Vector3D>();
            // Every member of the model is checked, not only those that end at this node.
            foreach (Member m in VA.Controller.Project.Model.Members)
            {
                if (m == null) continue;
                // When mesh results exist and list the node's ratio along the member, that
                // member's direction is added twice. The plane and end-node checks below are then
                // skipped.
                if (VA.Controller.Project.MemberMeshResults != null)
                {
                    if (m.IsOnSegment(mNode))
                    {
                        double ratio = m.RatioFromStart(mNode, true);
                        var results = VA.Controller.Project.MemberMeshResults.Results(m.ID);
                        // The ratio must match one of the member's result values as judged by
                        // DoubleUtility.Equals.
                        if (results != null && results.Count > 0 && results.Any(d => IXRARIX.Core.Utility.DoubleUtility.Equals(d, ratio)))
                        {
                            directions.Add(new IXRARIX.Core.Geometry.Vector3D(m.X, m.Y, m.Z));
                            directions.Add(new IXRARIX.Core.Geometry.Vector3D(m.X, m.Y, m.Z));
                            continue;
                        }
                    }
                }

                IXRARIX.Core.Geometry.Vector3D vec = new IXRARIX.Core.Geometry.Vector3D(m.X, m.Y, m.Z);
                vec.Normalize();
                // Otherwise the member counts once, and only if its normalized direction lies in a
                // global plane and one of its two end nodes is this node.
                if (vec.IsInGlobalPlane())
                {
                    if (m.Node1 == mNode || m.Node2 == mNode)
                    {
                        directions.Add(vec);
                    }
                }
            }
            mDirections = new List<Cartesian>();
            // Every unordered pair is crossed once. Members along X and Y give a cross along Z, so
            // a ring about Z is drawn; a cross that is not along a global axis adds nothing.
            for (int i = 0; i < directions.Count - 1; i++)
            {
                IXRARIX.Core.Geometry.Vector3D first = directions[i];
                for (int j = i + 1; j < directions.Count; j++)
                {
                    IXRARIX.Core.Geometry.Vector3D second = directions[j];

                    IXRARIX.Core.Geometry.Vector3D cross = first.Cross(second);
                    cross.Normalize();
                    if (cross.IsGlobalDirection())
                    {
                        bool positive;
                        // The sign is dropped, so +Z and −Z count as the same axis, and Contains
                        // keeps each axis once.
                        Cartesian currentDirection = cross.CartesianDirection(out positive);
                        if (!mDirections.Contains(currentDirection))
                        {
                            mDirections.Add(currentDirection);
                        }
                    }
                }
            }

            // Old rings are cleared only after the new directions are known.
            lineViewVisuals.Children.Clear();
            foreach (Cartesian dir in mDirections)
            {
                InsertVisual(dir);
            }

            // If rings were inserted, lineViewLines is the last of them and is already present; if
            // none were, the model it held before this refresh is added back.
            if (!lineViewVisuals.Children.Contains(lineViewLines))
                lineViewVisuals.Children.Add(lineViewLines);
            // The picture view shares the line-view group.
            pictureViewVisuals = lineViewVisuals;
            base.RefreshGeometry();
        }

        /// <summary>
        /// The ring sits at the node itself with no offset, its normal along the chosen global
        /// axis.
        /// </summary>
        void InsertVisual(Cartesian direction)
        {
            GeometryModel3D model = new GeometryModel3D();

            Vector3D dir;
            Point3D point = new Point3D(mNode.X, mNode.Y, mNode.Z);
            if (direction == Cartesian.X)
            {
                dir = new Vector3D(1, 0, 0);
            }
            else if (direction == Cartesian.Y)
            {
                dir = new Vector3D(0, 1, 0);
            }
            else
            {
                dir = new Vector3D(0, 0, 1);
            }

            model.Geometry = ScissorVisual.UnitCircle;
            CreateObjectTransform(model, point, dir);
            model.Material = this.Material;

            // Each ring is added to lineViewVisuals; lineViewLines refers to the last one added.
            lineViewVisuals.Children.Add(model);
            this.lineViewLines = model;
        }

        void CreateObjectTransform(GeometryModel3D model, Point3D p, Vector3D direction)
        {
            // Transforms apply in this order: pixel scale, identity scale, then the frozen
            // rotation and move to the node. The ring is therefore sized in pixels but placed in
            // model coordinates.
            Transform3DGroup group = new Transform3DGroup();
            ScaleTransform3D pixelScale = new ScaleTransform3D(BaseGraphics.PixelSize, BaseGraphics.PixelSize, BaseGraphics.PixelSize);
            pixelScale.Freeze();
            group.Children.Add(pixelScale);
            group.Children.Add(BaseVisual3D.IdentityScaleTransform);

            Transform3DGroup transform = new Transform3DGroup();

            //rotate
            IXRARIX.Core.Geometry.Vector3D directionVec1 = new IXRARIX.Core.Geometry.Vector3D(0, 0, 1);
            IXRARIX.Core.Geometry.Vector3D directionVec2 = new IXRARIX.Core.Geometry.Vector3D(direction.X, direction.Y, direction.Z);
            directionVec2.Normalize();
            double dot = directionVec1.Dot(directionVec2);
            IXRARIX.Core.Geometry.Vector3D axis = new IXRARIX.Core.Geometry.Vector3D();
            QuaternionRotation3D rot3d;
            // Same quaternion as for the plate releases: +Z onto direction, with a fixed 180° turn
            // about Y when nearly opposite. For axis Y, dot = 0 and cross = (−1,0,0), which gives
            // a 90° turn about −X.
            if (dot < -0.999)
            {
                axis = new IXRARIX.Core.Geometry.Vector3D(1, 0, 0).Cross(directionVec1);
                rot3d = new QuaternionRotation3D(new Quaternion(axis.X, axis.Y, axis.Z, 0));
            }
            else
            {
                axis = directionVec1.Cross(directionVec2);
                double s = Math.Sqrt((1 + dot) * 2);
                double invs = 1 / s;
                rot3d = new QuaternionRotation3D(new Quaternion(axis.X * invs, axis.Y * invs, axis.Z * invs, s / 2));
            }
            RotateTransform3D rotT = new RotateTransform3D(rot3d);

            //translate;
            transform.Children.Add(rotT);
            transform.Children.Add(new TranslateTransform3D(p.X, p.Y, p.Z));
            // Registered with 1 in every case, since this group never gets an offset translation.
            RegisterAllTransformation(model, 1);

            transform.Freeze();
            group.Children.Add(transform);

            model.Transform = group;
        }

        public Model3DGroup LineViewVisuals
        {
            get { return this.lineViewVisuals; }
        }

        public override void Update()
        {
            this.RefreshGeometry();
            base.SetMaterial(false);
        }

        public override bool FilterVisible
        {
            get
            {
                // Selected nodes are shown whatever the model filter says.
                if (dataObject.IsSelected)
                    return true;

                return VAModelFilter.Filter.Visible(dataObject);
            }
        }

        public override string FlyOverText
        {
            get
            {
                string retStr = "Scissor For Node: " + mNode.Name;
                retStr = retStr + "\n Directions: ";
                foreach (Cartesian dir in mDirections)
                {
                    retStr = retStr + " " + dir.ToString() + ",";
                }
                // Drops the last character: the trailing comma after the last axis, or, when there
                // are no axes, the space after "Directions:".
                retStr = retStr.Remove(retStr.Length - 1);
                return retStr;
            }
        }
    }
}
