/*
 * Draws a marker for each released degree of freedom at each node of one plate. Translational
 * releases get a bar and rotational releases get a ring, each turned along the plate's local axis
 * for that freedom and moved from the node toward the plate centroid. The shared unit meshes, size
 * and colour are static. UpdateStaticObjects rebuilds them when preferences change, or the first
 * time InitializeClass or Preferences finds UnitCircle still null. RefreshGeometry walks the
 * nodes, InsertVisual builds one model per release, and CreateReleaseTransform gives that model a
 * pixel-scaled, rotated and translated transform.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Quaternion = System.Windows.Media.Media3D.Quaternion;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.Core.Geometry;
using Vector3D = System.Windows.Media.Media3D.Vector3D;
using Point3D = System.Windows.Media.Media3D.Point3D;

namespace IXRARIX.VisualAnalysis.Graphics
{
    public class PlateReleaseVisual : VABaseVisual3D
    {
        /// <summary>
        /// Size and colour are read from preferences by UpdateStaticObjects; until that runs they
        /// hold their type defaults.
        /// </summary>
        static int releaseRadiusPixelLength;
        static int releasePixelLineThickness;
        static Color releaseColor;
        Plate mPlate;

        static PreferenceData supportPreferences;

        /// <summary>
        /// Unit meshes shared by every instance; a null UnitCircle means UpdateStaticObjects has
        /// not run yet, and both meshes are built together there.
        /// </summary>
        public static MeshGeometry3D UnitCircle;
        public static MeshGeometry3D UnitBar;

        static void OnPreferencesChange(object sender, EventArgs args)
        {
            UpdateStaticObjects();
        }

        /// <summary>
        /// The preference handler is registered once for the type, so one change rebuilds the
        /// shared meshes and brushes for all instances. The preferences built here use releaseColor
        /// before it has been read and are replaced by the first UpdateStaticObjects call.
        /// </summary>
        static PlateReleaseVisual()
        {
            
            supportPreferences = new PreferenceData(2.5, new SolidColorBrush(releaseColor), new SolidColorBrush(releaseColor), new SolidColorBrush(releaseColor), new SolidColorBrush(releaseColor));
            UnitCircle = null;
            UnitBar = null;
            BaseGraphics.PreferencesChangedEvent += OnPreferencesChange;
        }

        public static void UpdateStaticObjects()
        {
            releaseRadiusPixelLength = VAGraphicSizes.PlateReleaseRadius;
            releasePixelLineThickness = VAGraphicSizes.PlateReleaseThickness;
            releaseColor = VAColors.PlateReleaseColorPreference.ColorValue.ToMediaColor();
            supportPreferences = new PreferenceData(2.5, new SolidColorBrush(releaseColor), new SolidColorBrush(releaseColor), new SolidColorBrush(releaseColor), new SolidColorBrush(releaseColor));
            // Ring of radius releaseRadiusPixelLength and line thickness
            // releasePixelLineThickness, sized in pixels; the pixel scale in
            // CreateReleaseTransform turns it into world size.
            UnitCircle = BaseVisual3D.Circle(new Point3D(0, 0, 0), new Vector3D(0, 0, 1), new Vector3D(0, 1, 0), releaseRadiusPixelLength, releasePixelLineThickness, 8);
            // The bar is long along local Z so that the later rotation points it along the
            // released axis; for example, radius 10 and thickness 2 give a 4 by 4 by 25 box.
            UnitBar = BaseVisual3D.Box(new Point3D(0, 0, 0), new Size3D(releasePixelLineThickness * 2, releasePixelLineThickness*2,releaseRadiusPixelLength * 2.5), releasePixelLineThickness);
        }

        public PlateReleaseVisual(Plate p, GraphicObjectLayer layer)
            : base(p, VisualObjectType.MODEL_OBJECT, layer)
        {
            mPlate = p;
            // Line and picture views share one pixel-based transform object, which matches
            // RefreshGeometry pointing both views at the same visuals.
            this.lineViewTransform = new VisualTransform(VisualTransform.ETTransformType.PIXEL_ALL_TRANFORM);
            this.pictureViewTransform = this.lineViewTransform;
        }

        /// <summary>
        /// Builds the shared meshes on first use if no preference change has built them yet.
        /// </summary>
        protected override void InitializeClass()
        {
            if (PlateReleaseVisual.UnitCircle == null) {
           	PlateReleaseVisual.UpdateStaticObjects();
            }
        }
        
        protected override PreferenceData Preferences
        {
            // Same lazy build as InitializeClass, so reading Preferences first still returns the
            // real brushes rather than the placeholders.
            get { if (PlateReleaseVisual.UnitCircle == null) {
                	PlateReleaseVisual.UpdateStaticObjects();
            		}
                return PlateReleaseVisual.supportPreferences; }
        }

        protected override void RefreshGeometry()
        {
            // Pixel transformations registered by the previous refresh are dropped before the new
            // models register theirs in CreateReleaseTransform.
            ClearPixelTransformations();

            LineViewVisuals.Children.Clear();
            // Each node can get up to six markers, one per released global DOF; each GlobalDOF is
            // mapped to the SupportDOFs value that InsertVisual uses to pick the shape and axis.
            for (int i = 0; i < mPlate.NodeCount; i++)
            {
                if (mPlate.IsReleased(i, GlobalDOF.DX))
                {
                    InsertVisual(i, SupportDOFs.DX);
                }
                if (mPlate.IsReleased(i, GlobalDOF.DY))
                {
                    InsertVisual(i, SupportDOFs.DY);
                }
                if (mPlate.IsReleased(i, GlobalDOF.DZ))
                {
                    InsertVisual(i, SupportDOFs.DZ);
                }
                if (mPlate.IsReleased(i, GlobalDOF.RX))
                {
                    InsertVisual(i, SupportDOFs.RX);
                }
                if (mPlate.IsReleased(i, GlobalDOF.RY))
                {
                    InsertVisual(i, SupportDOFs.RY);
                }
                if (mPlate.IsReleased(i, GlobalDOF.RZ))
                {
                    InsertVisual(i, SupportDOFs.RZ);
                }
            }
            // The picture view reuses the line-view group rather than a separate copy.
            pictureViewVisuals = LineViewVisuals;
            base.RefreshGeometry();
        }

        void InsertVisual(int zeroBasedEnd, SupportDOFs direction)
        {
            GeometryModel3D model = new GeometryModel3D();

            Vector3D dir;
            Point3D point = new Point3D(mPlate.ReferencedNode(zeroBasedEnd).X, mPlate.ReferencedNode(zeroBasedEnd).Y, mPlate.ReferencedNode(zeroBasedEnd).Z);
            // Unit vector from the node toward the centroid, later scaled to 2 ×
            // releaseRadiusPixelLength so the marker sits inside the plate; with radius 10 the
            // marker is moved 20 pixel units.
            Vector3D offsetVec = new Vector3D(mPlate.Centroid.X - point.X, mPlate.Centroid.Y - point.Y, mPlate.Centroid.Z - point.Z);
            offsetVec.Normalize();

            // DX and RX use local X, DY and RY use local Y, and DZ and RZ fall through to local Z.
            if (direction == SupportDOFs.DX || direction == SupportDOFs.RX)
            {
                dir = new Vector3D(mPlate.LocalX.X, mPlate.LocalX.Y, mPlate.LocalX.Z);
            }
            else if (direction == SupportDOFs.DY || direction==SupportDOFs.RY)
            {
                dir = new Vector3D(mPlate.LocalY.X, mPlate.LocalY.Y, mPlate.LocalY.Z);
            }
            else
            {
                dir = new Vector3D(mPlate.LocalZ.X, mPlate.LocalZ.Y, mPlate.LocalZ.Z);
            }
            offsetVec = offsetVec * (releaseRadiusPixelLength * 2);

            // Translations get the bar and rotations get the ring.
            if (direction == SupportDOFs.DX || direction == SupportDOFs.DY || direction == SupportDOFs.DZ)
            {
                model.Geometry = PlateReleaseVisual.UnitBar;
            }
            else
            {
                model.Geometry = PlateReleaseVisual.UnitCircle;
            }

            CreateReleaseTransform(model, point, offsetVec, dir);
            // Material is taken at creation time; Update calls SetMaterial afterwards.
            model.Material = this.Material;

            this.LineViewVisuals.Children.Add(model);
        }

        /// <summary>
        /// Transforms apply in this order: optional offset translation, pixel scale, then the
        /// frozen transform (identity scale, rotation, move to node). The offset and the mesh are
        /// therefore sized in pixels, while the final move is in model coordinates.
        /// </summary>
        void CreateReleaseTransform(GeometryModel3D model, Point3D p, Vector3D offset, Vector3D direction)
        {
            Transform3DGroup group = new Transform3DGroup();
            ScaleTransform3D pixelScale = new ScaleTransform3D(BaseGraphics.PixelSize, BaseGraphics.PixelSize, BaseGraphics.PixelSize);
            pixelScale.Freeze();
            group.Children.Add(pixelScale);

            Transform3DGroup transform = new Transform3DGroup();
            transform.Children.Add(BaseVisual3D.IdentityScaleTransform);

            //rotate
            IXRARIX.Core.Geometry.Vector3D directionVec1 = new IXRARIX.Core.Geometry.Vector3D(0, 0, 1);
            IXRARIX.Core.Geometry.Vector3D directionVec2 = new IXRARIX.Core.Geometry.Vector3D(direction.X, direction.Y, direction.Z);
            directionVec2.Normalize();
            double dot = directionVec1.Dot(directionVec2);
            IXRARIX.Core.Geometry.Vector3D axis = new IXRARIX.Core.Geometry.Vector3D();
            QuaternionRotation3D rot3d;
            // The rotation takes local +Z onto direction. When the two are nearly opposite the
            // cross product is near zero, so a fixed 180° turn about Y is used instead, which maps
            // +Z to −Z.
            if (dot < -0.999)
            {
                axis = new IXRARIX.Core.Geometry.Vector3D(1, 0, 0).Cross(directionVec1);
                rot3d = new QuaternionRotation3D(new Quaternion(axis.X, axis.Y, axis.Z, 0));
            }
            else
            {
                axis = directionVec1.Cross(directionVec2);
                // Shortest-arc quaternion: with s = √(2(1+dot)), the vector part is cross/s and
                // the scalar part is s/2. For direction +X, dot = 0, s = √2 and cross = (0,1,0),
                // giving a 90° turn about Y.
                double s = Math.Sqrt((1 + dot) * 2);
                double invs = 1 / s;
                rot3d = new QuaternionRotation3D(new Quaternion(axis.X * invs, axis.Y * invs, axis.Z * invs, s / 2));
            }
            RotateTransform3D rotT = new RotateTransform3D(rot3d);

            transform.Children.Add(rotT);

            //translate;
            if (offset.X.NotZero() || offset.Y.NotZero() || offset.Z.NotZero())
            {
                Point3D inOffset = transform.Inverse.Transform(new Point3D(offset.X, offset.Y, offset.Z));
                group.Children.Insert(0, new TranslateTransform3D(inOffset.X, inOffset.Y, inOffset.Z));
                // The value passed is 1 when the offset translation sits ahead of the pixel scale
                // and 0 when it does not.
                RegisterAllTransformation(model, 1);
            }
            else
            {
                RegisterAllTransformation(model, 0);
            }
            // The move to the node is added after the inverse was taken, so it does not distort
            // the offset.
            transform.Children.Add(new TranslateTransform3D(p.X, p.Y, p.Z));

            // Frozen only after all children are in, since a frozen group cannot be changed.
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
            // Rebuilds every model, then calls the base SetMaterial on the new set.
            base.SetMaterial(false);
        }

        public override bool FilterVisible
        {
            get
            {
                // Selected plates are shown whatever the model filter says.
                if (dataObject.IsSelected)
                    return true;

                return VAModelFilter.Filter.Visible(dataObject);
            }
        }

        public override string FlyOverText
        {
            get
            {
                string retStr = "Release For Plate: " + mPlate.Name;
                for (int i = 0; i < mPlate.NodeCount; i++)
                {
                    if (mPlate.IsReleased(i, GlobalDOF.DX))
                    {
                        retStr = retStr + "\n Node " + (i + 1).ToString() + " In-Plane Shear x";
                    }
                    if (mPlate.IsReleased(i, GlobalDOF.DY))
                    {
                        retStr = retStr + "\n Node " + (i + 1).ToString() + " In-Plane Shear y";
                    }
                    if (mPlate.IsReleased(i, GlobalDOF.DZ))
                    {
                        retStr = retStr + "\n Node " + (i + 1).ToString() + " Flexural Shear";
                    }
                    // RY is reported as "Moment x" and RX as "Moment y"; node numbers are shown
                    // one-based.
                    if (mPlate.IsReleased(i, GlobalDOF.RY))
                    {
                        retStr = retStr + "\n Node " + (i + 1).ToString() + " Moment x";
                    }
                    if (mPlate.IsReleased(i, GlobalDOF.RX))
                    {
                        retStr = retStr + "\n Node " + (i + 1).ToString() + " Moment y";
                    }
                    if (mPlate.IsReleased(i, GlobalDOF.RZ))
                    {
                        retStr = retStr + "\n Node " + (i + 1).ToString() + " Drilling Moment";
                    }
                }
                return retStr;
            }
        }

    }
}
