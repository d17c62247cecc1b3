/*
 * Draws 3D markers for the bracing assigned to a design member: top lateral, bottom lateral and
 * strong-axis. The marker meshes are built once into static, frozen geometry by
 * UpdateStaticObjects, and every instance shares them; a preferences-changed event rebuilds them.
 * On each refresh the instance finds the member's design group, reads the bracing type and
 * positions for each of the three locations, and calls AddBrace for each marker. AddBrace places a
 * shared mesh through CreateBraceTransform and adds it to the line-view or picture-view model
 * group, depending on the current drawing quality.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;
using IXRARIX.Data.Shapes;
using IXRARIX.Data.Shapes.Parametric;
using IXRARIX.Design.Members;
using IXRARIX.Design.Members.Model;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Management;

namespace IXRARIX.VisualAnalysis.Graphics
{
    /// <summary>
    /// Visual for one design member. The static region holds geometry shared by every brace marker,
    /// and each instance only adds transformed GeometryModel3D references to that geometry.
    /// </summary>
    public class MemberBraceVisual : VABaseVisual3D
    {
        #region Definitions
        /// <summary>
        /// Marker size and colour copied from the preferences by UpdateStaticObjects and used to
        /// build bracingPreferences.
        /// </summary>
        public static int braceLength;
        public static Color braceColor;
        #endregion

        #region Private Data Members
        /// <summary>
        /// The member whose brace markers are drawn. mDesignGroup is looked up from it again on
        /// each refresh and may be null.
        /// </summary>
        private DesignMember mDesignMember;
        private DesignGroup mDesignGroup;
        #endregion

        #region Public Static Members for Sharing
        public static BaseVisual3D.PreferenceData bracingPreferences;
        /// <summary>
        /// Shared unit meshes, left null until UpdateStaticObjects runs. InitializeClass and
        /// Preferences test UnitPyramid for null to decide whether to build them.
        /// </summary>
        public static MeshGeometry3D UnitPyramid;
        public static MeshGeometry3D UnitTriangle;
        public static MeshGeometry3D UnitArrows;
        #endregion


        #region Constructor and Static Creator
        /// <summary>
        /// Rebuilds the shared meshes when graphics preferences change. Models built earlier keep
        /// references to the old frozen meshes until their visual is refreshed.
        /// </summary>
        private static void OnPreferencesChange(object sender, EventArgs args)
        {
            UpdateStaticObjects();
        }

        static MemberBraceVisual()
        {
            // Runs before any preference has been read, so it uses the field defaults. The real
            // values are set later by UpdateStaticObjects.
            bracingPreferences = new BaseVisual3D.PreferenceData(braceLength, new SolidColorBrush(braceColor), new SolidColorBrush(braceColor));
            UnitPyramid = null;
            UnitTriangle = null;
            UnitArrows = null;
            BaseGraphics.PreferencesChangedEvent += new EventHandler(OnPreferencesChange);
        }

        /// <summary>
        /// Builds the shared marker geometry from the current preferences. Each mesh is frozen so
        /// that one instance can be referenced from many models and cannot be changed afterwards.
        /// </summary>
        public static void UpdateStaticObjects()
        {
            // Reads a setting from the VAColors.cs class: for some reason the setting is static
            braceLength = VAGraphicSizes.BraceLength;
            braceColor = VAColors.BraceColorPreference.ColorValue.ToMediaColor();
            bracingPreferences = new BaseVisual3D.PreferenceData(braceLength, new SolidColorBrush(braceColor), new SolidColorBrush(braceColor));

            // Pyramid marker whose base centre sits one PixelSize below the origin, so its tip
            // points toward +Y at the origin. CreateBraceTransform depends on this +Y orientation.
            UnitPyramid = new Ab3d.Meshes.PyramidMesh3D(new Point3D(0, -bracingPreferences.PixelSize, 0),
                    new Size3D(bracingPreferences.PixelSize, 0.75 * bracingPreferences.PixelSize, bracingPreferences.PixelSize / 3.0)).Geometry;
            UnitPyramid.Freeze();
            UnitTriangle = new MeshGeometry3D();
            UnitTriangle.TriangleIndices = new Int32Collection { 0, 1, 2 };
            // Triangle with its apex at the origin and its base PixelSize wide at height
            // -PixelSize*sqrt(2/3). For example, with PixelSize = 6 the base corners are (-3,
            // -4.9, 0) and (3, -4.9, 0).
            UnitTriangle.Positions = new Point3DCollection
                {
                    new Point3D(-bracingPreferences.PixelSize / 2, -bracingPreferences.PixelSize * Math.Sqrt(2.0 / 3.0), 0),
                    new Point3D(bracingPreferences.PixelSize / 2, -bracingPreferences.PixelSize * Math.Sqrt(2.0 / 3.0), 0),
                    new Point3D(0, 0, 0)
                };
            UnitTriangle.Normals = new Vector3DCollection
                {
                    new Vector3D(0, 0, 1),
                    new Vector3D(0, 0, 1),
                    new Vector3D(0, 0, 1)
                };
            // Every vertex gets the same texture coordinate, so the material shows a single
            // uniform sample.
            UnitTriangle.TextureCoordinates = new PointCollection
                {
                    new System.Windows.Point(1.0, 1.0),
                    new System.Windows.Point(1.0, 1.0),
                    new System.Windows.Point(1.0, 1.0)
                };
            UnitTriangle.Freeze();
            UnitArrows = new MeshGeometry3D();
            // Right-pointing arrow, moved PixelSize to the right and down by half the triangle
            // height, so it sits level with the middle of the marker.
            MeshGeometry3D arrowA = BaseVisual3D.Arrow(new Vector3D(1.0, 0.0, 0.0), bracingPreferences.PixelSize, bracingPreferences.PixelSize / 8, false, 3);
            List<Point3D> posA = new List<Point3D>();
            foreach (Point3D p in arrowA.Positions)
            {
                // Y shift is -PixelSize*sqrt(2/3)/2. With PixelSize = 6 this is about -2.45.
                posA.Add(new Point3D(p.X + bracingPreferences.PixelSize, p.Y - bracingPreferences.PixelSize * Math.Sqrt(2.0 / 3.0) / 2, p.Z));
            }
            UnitArrows.Positions = new Point3DCollection(posA);
            UnitArrows.TriangleIndices = new Int32Collection(arrowA.TriangleIndices);
            UnitArrows.Normals = arrowA.Normals;
            // Mirror of arrow A, pointing -X and moved PixelSize to the left. The two arrows
            // together mark continuous bracing.
            MeshGeometry3D arrowB = BaseVisual3D.Arrow(new Vector3D(-1.0, 0.0, 0.0), bracingPreferences.PixelSize, bracingPreferences.PixelSize / 8, false, 3);
            MeshGeometry3D arrowCopy = new MeshGeometry3D();
            arrowCopy.Positions = new Point3DCollection(arrowB.Positions.Count);
            foreach (Point3D p in arrowB.Positions)
            {
                arrowCopy.Positions.Add(new Point3D(p.X - bracingPreferences.PixelSize, p.Y - bracingPreferences.PixelSize * Math.Sqrt(2.0 / 3.0) / 2, p.Z));
            }
            arrowCopy.TriangleIndices = arrowB.TriangleIndices;
            arrowCopy.Normals = arrowB.Normals;
            // Appends the left arrow to UnitArrows, which already holds the right arrow.
            BaseVisual3D.MergeMeshGeometries(arrowCopy, ref UnitArrows);
            // Adds one texture coordinate per merged position, so the coordinate count matches the
            // position count.
            for (int i = 0; i < UnitArrows.Positions.Count(); i++)
            {
                UnitArrows.TextureCoordinates.Add(new System.Windows.Point(1.0, 1.0));
            }
            UnitArrows.Freeze();   
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Both view modes share one pixel-scaled transform object.
        /// </summary>
        public MemberBraceVisual(DesignMember m, GraphicObjectLayer myLayer) : 
            base(m, VisualObjectType.DESIGN_OBJECT, myLayer)
        {
            mDesignMember = m;
            mDesignGroup = VA.Controller.Project.Design.FindGroup(mDesignMember);
            lineViewTransform = new VisualTransform(VisualTransform.ETTransformType.PIXEL_ALL_TRANFORM);
            pictureViewTransform = lineViewTransform;
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Builds the shared meshes lazily the first time any instance is initialised.
        /// </summary>
        protected override void InitializeClass()
        {
            if (UnitPyramid == null)
            {
                UpdateStaticObjects();
            }
        }

        /// <summary>
        /// Also initialises the statics lazily, because this getter can run before InitializeClass
        /// has built them.
        /// </summary>
        protected override PreferenceData Preferences
        {
            get
            {
                if (UnitPyramid == null)
                    UpdateStaticObjects();
                return MemberBraceVisual.bracingPreferences;
            }
        }

        /// <summary>
        /// Rebuilds every marker from the current bracing data. Only the model group for the active
        /// drawing quality is cleared and refilled; the group for the other quality keeps its
        /// contents.
        /// </summary>
        protected override void RefreshGeometry()
        {
            // Clear existing brace markers
            if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY)
            {
                if (pictureViewVisuals == null)
                {
                    pictureViewVisuals = new Model3DGroup();
                }
                pictureViewVisuals.Children.Clear();
            }
            else
            {
                if (lineViewVisuals == null)
                {
                    lineViewVisuals = new Model3DGroup();
                }
                lineViewVisuals.Children.Clear();
            }

            // Looked up again on each refresh, so a change of group assignment shows up without
            // building a new visual.
            mDesignGroup = VA.Controller.Project.Design.FindGroup(mDesignMember);

            ClearPixelTransformations();

            // Default distance of lateral markers from the member axis, in pixel-scaled units. In
            // picture view with a known section it becomes 0.55 × the section depth, which puts
            // the marker just past the section's edge.
            double memberDepth = VAGraphicSizes.MemberThickness * BaseGraphics.PixelSize * 1.5;
            ICrossSectionProperties section = mDesignMember.Section as ICrossSectionProperties;
            if(section != null && DrawingQuality == GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY)
            {
               memberDepth = (section as ICrossSectionProperties).Depth * 0.55; 
            }

            if (mDesignGroup != null)
            {
                var p = mDesignGroup.Parameters;

                // Add lateral brace visuals
                IReadOnlyList<double> tlFractions = DrawingFractions(BraceLocation.TopLateral, p);

                // Continuous bracing draws a single marker at midspan (0.5), with arrows.
                // Otherwise one plain marker is drawn per fraction returned, and a null or empty
                // list draws nothing.
                if (p.Bracing.Type(BraceLocation.TopLateral) == BraceType.Continuous)
                {
                    // Top and bottom lateral markers differ only in the sign of the offset, which
                    // places them on opposite sides of the member axis.
                    AddBrace(mDesignMember.Member.LocalZ, -memberDepth, 0.5, true);
                }
                else if (tlFractions != null && tlFractions.Count > 0)
                {
                    foreach (double loc in tlFractions)
                    {
                        AddBrace(mDesignMember.Member.LocalZ, -memberDepth, loc);
                    }
                }
                IReadOnlyList<double> blFractions = DrawingFractions(BraceLocation.BottomLateral, p);
                if (p.Bracing.Type(BraceLocation.BottomLateral) == BraceType.Continuous)
                {
                    AddBrace(mDesignMember.Member.LocalZ, memberDepth, 0.5, true);
                }
                else if (blFractions != null && blFractions.Count > 0)
                {
                    foreach (double loc in blFractions)
                    {
                        AddBrace(mDesignMember.Member.LocalZ, memberDepth, loc);
                    }
                }
                IReadOnlyList<double> strongFractions = DrawingFractions(BraceLocation.Strong, p);
                if (p.Bracing.Type(BraceLocation.Strong) == BraceType.Continuous)
                {
                    // Strong-axis markers point along LocalY with no offset, and they use the
                    // strong-axis twist in CreateBraceTransform.
                    AddBrace(mDesignMember.Member.LocalY, 0, 0.5, true, true);
                }
                else if (strongFractions != null && strongFractions.Count > 0)
                {
                    foreach (double loc in strongFractions)
                    {
                        AddBrace(mDesignMember.Member.LocalY, 0, loc, false, true);
                    }
                }
            }

            base.RefreshGeometry();
        }

        /// <summary>
        /// Passes the member's mesh result positions to the parameters when mesh results exist.
        /// Otherwise it passes an empty sequence, and the parameters alone decide where the markers
        /// go.
        /// </summary>
        private IReadOnlyList<double> DrawingFractions(BraceLocation location, ParametersBuilder parameters)
        {
            var memberMeshPositions = VA.Controller.Project.MemberMeshResults?.Results(mDesignMember.Member.ID) ?? Enumerable.Empty<double>();
            return parameters.DrawingFractions(location, mDesignMember.Length, memberMeshPositions);
        }

        /// <summary>
        /// fractionLocation is a ratio along the member, where 0.5 is midspan. The point is found
        /// with the project's offset and vertical-direction criteria, so markers follow the member
        /// as it is drawn.
        /// </summary>
        private void AddBrace(IVector3D direction, double depthOffset, double fractionLocation, bool isContinuous = false, bool usePerpendicularArrows = false)
        {
            IXRARIX.Core.Geometry.Point3D p1 = mDesignMember.Member.OffsetPointAtRatio(fractionLocation,
                VA.Controller.Project.Criteria.BeamTopAtNodes,
                VA.Controller.Project.Criteria.IgnoreOffsets,
                VA.Controller.Project.Criteria.VerticalDirection);
            Point3D p = new Point3D(p1.X, p1.Y, p1.Z);

            // The depth offset runs along LocalX × direction, which is perpendicular to both the
            // member axis and the brace direction.
            IXRARIX.Core.Geometry.Vector3D x = mDesignMember.Member.LocalX.Cross(direction);
            x.Normalize();
            Vector3D perpDepthOffset = new Vector3D(depthOffset * x.X, depthOffset * x.Y, depthOffset * x.Z);

            GeometryModel3D model = new GeometryModel3D();

            if (isContinuous == false)
            {
                model.Geometry = UnitPyramid;
            }
            else
            {
                // Continuous markers get a new mesh that merges the pyramid and the arrows. The
                // shared meshes stay frozen and unchanged.
                MeshGeometry3D mesh = new MeshGeometry3D();
                BaseVisual3D.MergeMeshGeometries(UnitPyramid, ref mesh);
                BaseVisual3D.MergeMeshGeometries(UnitArrows, ref mesh);
                model.Geometry = mesh;
            }
            CreateBraceTransform(model, p, perpDepthOffset, direction, usePerpendicularArrows);

            // The same material goes on both faces, so the marker shows from either side.
            model.Material = this.Material;
            model.BackMaterial = this.Material;

            if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY)
            {
                pictureViewVisuals.Children.Add(model);
            }
            else
            {
                lineViewVisuals.Children.Add(model);
            }

        }

        /// <summary>
        /// Creates a Transform3DGroup with the given relative location p and direction,
        /// assuming a default location of p = (0,0,0) and direction = +X.
        /// </summary>
        /// <param name="model">The model to be transformed.</param>
        /// <param name="p">The location of the new brace location.</param>
        /// <param name="direction">The angular/rotational transform for the new brace location.</param>
        private void CreateBraceTransform(GeometryModel3D model, Point3D p, Vector3D offset, IVector3D direction, bool isStrong = false)
        {
            Transform3DGroup group = new Transform3DGroup();

            //Resize the object from its original size to the pixel size required
            ScaleTransform3D sizeTransform = new ScaleTransform3D(BaseGraphics.PixelSize, BaseGraphics.PixelSize, BaseGraphics.PixelSize);
            sizeTransform.Freeze();
            group.Children.Add(sizeTransform);

            // Start with an immutable group
            Transform3DGroup transform = new Transform3DGroup();

            transform.Children.Add(BaseVisual3D.IdentityScaleTransform);

            // Prepare the base vector and the desired direction
            Vector3D fromVector = new Vector3D(0, 1, 0); // Original brace points straight up.
            fromVector.Normalize();

            Vector3D toVector = new Vector3D(direction.X, direction.Y, direction.Z);
            toVector.Normalize();

            // Calculate the axis of rotation
            double angle = Vector3D.DotProduct(fromVector, toVector);
            Vector3D axis = new Vector3D();
            QuaternionRotation3D rotation;

            // The directions are almost opposite, so the cross product gives no usable axis. A
            // half-turn quaternion about (1,0,0)×(0,1,0) = (0,0,1) is used instead.
            if (angle < -0.999)
            {
                axis = Vector3D.CrossProduct(new Vector3D(1, 0, 0), fromVector);
                rotation = new QuaternionRotation3D(new Quaternion(axis.X, axis.Y, axis.Z, 0));
            }
            else
            {
                // Shortest-arc quaternion with s = sqrt(2(1+cos)). For example, +Y to +X gives cos
                // = 0, s = √2 and axis (0,0,-1), so q = (0,0,-0.707,0.707): -90° about Z.
                axis = Vector3D.CrossProduct(fromVector, toVector);
                double s = Math.Sqrt((1 + angle) * 2);
                double invs = 1 / s;

                rotation = new QuaternionRotation3D(new Quaternion(axis.X * invs, axis.Y * invs, axis.Z * invs, s / 2.0));
            }

            transform.Children.Add(new RotateTransform3D(rotation));

            // determine the flat portion of the rotated shape and it's offest from the parent member's axis
            Vector3D xf = transform.Transform(new Vector3D(1, 0, 0));
            xf.Normalize();
            IVector3D x = mDesignMember.Member.LocalX;
            double xfDotX = xf.X * x.X + xf.Y * x.Y + xf.Z * x.Z;
            // because the pyramid is directional in the 'Y' for start/end, it's treated like a vector
            double xfDotY = xf.X * mDesignMember.Member.LocalY.X + xf.Y * mDesignMember.Member.LocalY.Y + xf.Z * mDesignMember.Member.LocalY.Z;
            if (isStrong)
                xfDotY = xf.X * mDesignMember.Member.LocalZ.X + xf.Y * mDesignMember.Member.LocalZ.Y + xf.Z * mDesignMember.Member.LocalZ.Z;
            // Rotating by minus that angle turns the marker's flat side to follow the member axis.
            // Strong bracing adds a further quarter turn.
            double rot = -Math.Atan2(xfDotY, xfDotX);
            if (isStrong)
                rot += Math.PI / 2;

            // rotate the piece about the brace axis by the calculated local rotation of the flat portion
            AxisAngleRotation3D rotLocal = new AxisAngleRotation3D(
                new Vector3D(toVector.X, toVector.Y, toVector.Z),
                rot * 180 / Math.PI);

            transform.Children.Add(new RotateTransform3D(rotLocal));

            transform.Children.Add(new TranslateTransform3D(p.X + offset.X, p.Y + offset.Y, p.Z + offset.Z));
            transform.Freeze();

            group.Children.Add(transform);

            // Passes the model to the base class's pixel transformation handling before the
            // transform is set.
            RegisterAllTransformation(model);

            model.Transform = group;

        }

        /// <summary>
        /// Does nothing for any change type, so brace models keep the transforms set in
        /// CreateBraceTransform.
        /// </summary>
        protected override void SetTransformation(ETGraphicChangeType type)
        {
        }

        #endregion

        #region Public Properties
        public Model3DGroup LineViewVisuals => lineViewVisuals;
        #endregion

        #region Public Methods
        /// <summary>
        /// Rebuilds the geometry before applying the material, so that the material is set after
        /// the new models exist.
        /// </summary>
        public override void Update()
        {
            RefreshGeometry();
            SetMaterial(false);
        }
        #endregion

        #region IBaseGraphic >> Read-Only Properties
        public override bool FilterVisible
        {
            get
            {
                // A selected member stays visible whatever the design filter says.
                if (this.dataObject.IsSelected)
                    return true;
                return VADesignFilter.Filter.Visible((IBaseData)this.dataObject);
            }
        }

        public override string FlyOverText
        {
            get
            {
                // Returns null when the member belongs to no design group. Otherwise it lists the
                // member name and the bracing type at each of the three locations, one per line.
                if (mDesignGroup != null)
                {
                    var p = mDesignGroup.Parameters;

                    string s = "Brace Member: " + mDesignMember.Name;

                    string t = BraceEnums.DisplayName(p.Bracing.Type(BraceLocation.TopLateral));
                    s += "\n Top Lateral Bracing: " + t;
                    t = BraceEnums.DisplayName(p.Bracing.Type(BraceLocation.BottomLateral));
                    s += "\n Bottom Lateral Bracing: " + t;
                    t = BraceEnums.DisplayName(p.Bracing.Type(BraceLocation.Strong));
                    s += "\n Strong Direction Bracing: " + t;
                    return s;
                }
                return null;
            }
        }
        #endregion
    }
}
