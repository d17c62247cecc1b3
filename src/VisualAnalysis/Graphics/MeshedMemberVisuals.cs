/*
 * Builds 3D markers at the mesh crossings recorded for each visible member, and rebuilds them
 * whenever the filter, geometry or transformation changes. Each member's crossing ratios are read
 * from the project's member mesh results and sorted. In line views each crossing gets a copy of
 * one shared sphere placed at that point. In other views it gets a short extruded box around the
 * member section, laid along the centre line. The sphere, colour, size and preferences are static
 * and shared by every instance; they are rebuilt when preferences change, and lazily while the
 * sphere is still null.
 */
using Ab3d.Common.Cameras;
using Ab3d.Meshes;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Point3D = System.Windows.Media.Media3D.Point3D;

namespace IXRARIX.VisualAnalysis.Graphics
{
    public partial class MeshedMemberVisuals : VABaseVisual3D
    {
        /// <summary>
        /// Shared by all instances and refreshed only by UpdateStaticObjects, so a preference
        /// change reaches every visual at once.
        /// </summary>
        public static int intersectionSize;
        public static Color intersectionColor;
        public static double sphereSize;
        static private PreferenceData meshPreferences;
        /// <summary>
        /// Frozen sphere mesh that every line-view marker reuses; while it is null, the static
        /// values have not been loaded yet.
        /// </summary>
        static private Geometry3D mSphere;

        private static void OnPreferencesChange(object sender, EventArgs args)
        {
            UpdateStaticObjects();
        }

        static MeshedMemberVisuals()
        {
            // Runs before any preferences are read, so the brushes use whatever intersectionColor
            // holds at this point; mSphere stays null so that first use calls UpdateStaticObjects.
            meshPreferences = new PreferenceData(2, new SolidColorBrush(intersectionColor), new SolidColorBrush(intersectionColor), 0.15);
            mSphere = null;
            BaseGraphics.PreferencesChangedEvent += OnPreferencesChange;
        }

        public static void UpdateStaticObjects()
        {
            // Reloads sizes and colour from the current preferences, then rebuilds the shared
            // sphere.
            intersectionSize = VAGraphicSizes.MemberIntersectionSize;
            intersectionColor = VAColors.MemberConnectCrossingsColorPreference.ColorValue.ToMediaColor();
            meshPreferences = new PreferenceData(2, new SolidColorBrush(intersectionColor), new SolidColorBrush(intersectionColor), 0.75);
            sphereSize = VAGraphicSizes.NodeRadius * 2;
            // Centred at the origin so a per-marker transform can move it, using sphereSize (twice
            // the node radius) and 5 segments.
            SphereMesh3D new_sphere = new SphereMesh3D(new Point3D(0, 0, 0), sphereSize, 5);
            mSphere = new_sphere.Geometry;
            // A frozen WPF geometry can be shared by many GeometryModel3D instances without being
            // copied.
            mSphere.Freeze();
        }

        protected override void InitializeClass()
        {
            if (mSphere == null)
                UpdateStaticObjects();
        }

        protected override PreferenceData Preferences
        {
            get
            {
                // Same lazy load as InitializeClass, so Preferences is valid even if it is read
                // before the class was initialised.
                if (mSphere == null)
                    UpdateStaticObjects();
                return meshPreferences;
            }
        }

        public override bool CanHaveFlyBy
        {
            get { return false; }
        }

        /// <summary>
        /// After the base sets Material, walks Content, then its first child group, and assigns the
        /// material to every model in it; the early returns skip content that does not have that
        /// shape, such as after DeleteMesh.
        /// </summary>
        public override void SetMaterial(bool highlight = false)
        {
            base.SetMaterial(highlight);
            if (Content == null)
                return;
            if (!(Content is Model3DGroup))
                return;
            if (((Model3DGroup)Content).Children.Count() < 1)
                return;
            if (!(((Model3DGroup)Content).Children[0] is Model3DGroup))
                return;
            foreach (var item in ((Model3DGroup)((Model3DGroup)Content).Children[0]).Children)
            {
                ((GeometryModel3D)item).Material = Material;
            }
            
        }

        public override bool FilterVisible
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// The set of visible members may have changed, so all markers are rebuilt rather than
        /// hidden one by one.
        /// </summary>
        public override void UpdateFilterVisibility()
        {
            DrawMeshedMembers();
        }

        public void DrawMeshedMembers()
        {

            CreateMeshedMembers();
        }

        private void CreateMeshedMembers()
        {
            // Without an open project with crossings, the visual is emptied instead.
            if (ProjectHasMesh)
            {
                AddIfNotInLayer();

                List<List<GeometryModel3D>> eachMemberGeometries = new List<List<GeometryModel3D>>();

                // smallestArrowLengthScale for line view, 0.4 for transparent line view, otherwise
                // 1; the factor is applied only where the section box is sized.
                double arrowLengthScale = DrawingQuality == GraphicObjectLayer.DrawingQualityType.LINE_VIEW_QUALITY ?
                        smallestArrowLengthScale :
                        DrawingQuality == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_LINE_VIEW_QUALITY ? 0.4 : 1;
                var meshedMemberResults = VA.Controller.Project.MemberMeshResults;
                foreach (var member in VA.Controller.Project.Model.Members.Where(m => VAModelFilter.Filter.Visible(m)))
                {
                    // Ascending order is required, because each crossing's gaps are measured to
                    // its neighbours in the list.
                    List<double> coarseCrossingList = meshedMemberResults.Results(member.ID).OrderBy(r => r).ToList();

                    if (coarseCrossingList != null && coarseCrossingList.Count > 0)
                    {
                        MeshGeometry3D geometry = SectionGeometry(member);
                        geometry.Freeze();

                        List<GeometryModel3D> memberVisualModelGroup = new List<GeometryModel3D>();

                        ILine3D line = MemberCenterLine(member);
                        for (int i = 0; i < coarseCrossingList.Count; ++i)
                        {
                            double distX = coarseCrossingList[i];
                            double prevlength = 0;
                            double nextLength = 0;
                            // prevlength is half the distance back to the previous crossing, or to
                            // the member start; nextLength is half the distance to the next
                            // crossing, or to the end. For a member of length 10 with crossings
                            // 0.2 and 0.6: i=0 gives prev 1 and next 2, and i=1 gives prev 2 and
                            // next 2.
                            if (i == 0)
                                prevlength = distX * member.Length / 2;
                            else
                                prevlength = (distX - coarseCrossingList[i - 1]) * member.Length / 2;
                            if (i < coarseCrossingList.Count - 1)
                            {
                                nextLength = (coarseCrossingList[i + 1] - distX) * member.Length / 2;
                            }
                            else
                                nextLength = (1 - distX) * member.Length / 2;

                            // Ratio along the centre line, converted to a global point.
                            var intersectionPointGlobal = line.PointAtRatio(distX);
                            // move the sphere to the global point
                            if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.LINE_VIEW_QUALITY || DrawingQuality == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_LINE_VIEW_QUALITY)
                            {
                                // Line views use the shared sphere at the crossing point; its
                                // transform is also kept in additionalVisualTransforms.
                                VisualTransform visualTransform = new VisualTransform(VisualTransform.ETTransformType.PIXEL_ALL_TRANFORM |
                                                                                    VisualTransform.ETTransformType.OFFSET_TRANSFORM);
                                additionalVisualTransforms.Add(visualTransform);
                                visualTransform.UpdatePosition(intersectionPointGlobal.X, intersectionPointGlobal.Y, intersectionPointGlobal.Z);

                                Transform3DGroup final_transform = new Transform3DGroup();
                                final_transform.Children.Add(visualTransform.Transform);

                                GeometryModel3D intersectionGeometry = new GeometryModel3D(mSphere, Material);
                                intersectionGeometry.Transform = final_transform;
                                memberVisualModelGroup.Add(intersectionGeometry);
                            }
                            else
                            {
                                // update the size of the cross section
                                GeometryModel3D rectangleGeometry = new GeometryModel3D(geometry, Material);
                                // Other views draw the section box, mapped between two points on
                                // either side of the crossing.
                                VisualTransform visualTransform = new VisualTransform(VisualTransform.ETTransformType.SHAPE_LINE_TRANSFORM |
                                                                                    VisualTransform.ETTransformType.OFFSET_TRANSFORM);
                                additionalVisualTransforms.Add(visualTransform);

                                // The box half-length starts as the longest side of the section's
                                // first outline and is capped at a sixth of prevlength plus
                                // nextLength, so neighbouring boxes cannot meet. With prev+next =
                                // 3 and a longest side of 0.8, the cap gives 0.5.
                                double lengthScale = member.Section.DrawingGeometry.OutlinePolygon(0).LongestSide;
                                if (lengthScale > (nextLength + prevlength) / 6)
                                    lengthScale = (nextLength + prevlength) / 6;
                                // Half-length as a ratio of the member: 0.5 / 10 × 1 = 0.05, so a
                                // crossing at 0.2 spans ratios 0.15 to 0.25.
                                var sacleFraction = lengthScale / member.Length * arrowLengthScale;
                                var prevIntersectionPointGlobal = line.PointAtRatio(distX - sacleFraction);
                                var nextIntersectionPointGlobal = line.PointAtRatio(distX + sacleFraction);
                                visualTransform.UpdateLineLocation(
                                    new Point3D(prevIntersectionPointGlobal.X, prevIntersectionPointGlobal.Y, prevIntersectionPointGlobal.Z),
                                    new Point3D(nextIntersectionPointGlobal.X, nextIntersectionPointGlobal.Y, nextIntersectionPointGlobal.Z),
                                    MemberVisual.SectionToMemberLocalY(member), false, false, 1);
                                rectangleGeometry.Transform = visualTransform.Transform;
                                memberVisualModelGroup.Add(rectangleGeometry);
                            }

                        }
                        // save result for a single member
                        eachMemberGeometries.Add(memberVisualModelGroup);

                    }
                }
                // All members' markers are flattened into one group; SetMaterial relies on this
                // group being the first child of Content.
                Model3DGroup group = new Model3DGroup();
                //save all the stuff to the Content
                foreach (var geom in eachMemberGeometries.SelectMany(m => m))
                {
                    group.Children.Add(geom);
                }
                // Clearing first stops the markers of earlier rebuilds from piling up.
                pictureViewVisuals.Children.Clear();
                pictureViewVisuals.Children.Add(group);
                Content = pictureViewVisuals;
                // Paints every new model with the current, non-highlighted material.
                SetMaterial(highlight: false);
            }
            else
                DeleteMesh();
        }

        /// <summary>
        /// Puts an empty model carrying the current material into the collection that matches the
        /// drawing quality, and sets Content to an empty group.
        /// </summary>
        public void DeleteMesh()
        {
            if (this.DrawingQuality == GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY)
            {
                pictureViewObject = new GeometryModel3D();
                pictureViewObject.Material = this.Material;
                pictureViewVisuals.Children.Clear();
                pictureViewVisuals.Children.Add(pictureViewObject);
            }
            else
            {
                lineViewPlane = new GeometryModel3D();
                lineViewPlane.Material = this.Material;
                lineViewVisuals.Children.Clear();
                lineViewVisuals.Children.Add(lineViewPlane);
            }
            Content = new Model3DGroup();
        }
        private bool ProjectHasMesh
        {
            get
            {
                // The checks are ordered so that Project and MemberMeshResults are dereferenced
                // only once the earlier conditions hold.
                return VA.Controller.IsProjectOpen && VA.Controller.Project.MemberMeshResults != null && VA.Controller.Project.MemberMeshResults.HasCrossings;
            }
        }
        #region protected methodsss
        /// <summary>
        /// Recalculates the geometry is affected objects changed size (incompatible).
        /// </summary>
        protected override void RefreshGeometry()
        {
            // Every geometry refresh rebuilds all crossing markers from the current results before
            // the base refresh runs.
            CreateMeshedMembers();
            base.RefreshGeometry();
        }

        /// <summary>
        /// Sets the transform from the model to the parent layer.
        /// </summary>
        /// <param name="type"> The kind of graphic change, caused the transformation to occur </param>
        protected override void SetTransformation(ETGraphicChangeType type)
        {
            // A transformation change also triggers a full rebuild before the base transformation
            // is applied.
            CreateMeshedMembers();
            base.SetTransformation(type);
        }
        #endregion

        #region Member section geometry
        /// <summary>
        /// Get visual3d geometry from projec member
        /// </summary>
        static private MeshGeometry3D SectionGeometry(Member member)
        {
            MemberSection section = member.Section;
            List<List<System.Windows.Point>> outlinePointsCollection = new List<List<System.Windows.Point>>();

            // Start at the opposite extremes so the first corner point sets each bound; if the
            // section has no outline points, these starting values remain.
            double Xmax = Double.MinValue;
            double Xmin = Double.MaxValue;
            double Ymax = Double.MinValue;
            double Ymin = Double.MaxValue;
            double ratio = 1.2;
            for (int i = 0; i < section.DrawingGeometry.Outlines; i++)
            {
                var oringinalPointCollection = section.DrawingGeometry.OutlinePolygon(i).CornerPoints;
                foreach (IXRARIX.Core.Geometry.Point3D point in oringinalPointCollection)
                {
                    var visualPoint = new Point3D(point.X * ratio, point.Y * ratio, point.Z);
                    if (visualPoint.X > Xmax)
                        Xmax = visualPoint.X;
                    if (visualPoint.X < Xmin)
                        Xmin = visualPoint.X;
                    if (visualPoint.Y > Ymax)
                        Ymax = visualPoint.Y;
                    if (visualPoint.Y < Ymin)
                        Ymin = visualPoint.Y;
                }
            }
            List<List<System.Windows.Point>> holePointsCollection = new List<List<System.Windows.Point>>();
            outlinePointsCollection = new List<List<System.Windows.Point>>();
            outlinePointsCollection.Add(new List<System.Windows.Point>(new System.Windows.Point[] {
                            new System.Windows.Point(Xmax, Ymax),
                            new System.Windows.Point(Xmin, Ymax),
                            new System.Windows.Point(Xmin, Ymin),
                            new System.Windows.Point(Xmax, Ymin)}));
            // No holes are passed, so the box is solid.
            holePointsCollection = new List<List<System.Windows.Point>>();

            // The front cover is left off; the orientation is reversed and there is no Z offset.
            MeshGeometry3D meshGeometry = CreateExtrudedMeshGeometry(outlinePointsCollection, holePointsCollection,
                                                                     reverseOrientation: true, length: member.Length, addFrontCover: false, offsetZ: 0);
            // Positions and indices are frozen here; the caller freezes the whole geometry after
            // it is returned.
            meshGeometry.Positions.Freeze();
            meshGeometry.TriangleIndices.Freeze();

            return meshGeometry;

        }
        #endregion
    }
}
