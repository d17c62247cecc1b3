/*
 * Draws one structural plate as a 3D visual and keeps that drawing in step with the plate's data
 * and the current display filters. Update compares the cached corner nodes and thickness with the
 * plate. When they differ it re-reads them, optionally shrinks them toward the centroid, and
 * clears both model groups. RefreshGeometry then rebuilds whatever is missing. SetupVisuals makes
 * a flat two-sided face plus outline for the line view and a solid slab of the plate's thickness
 * plus outlines for the picture view. Shared static meshes, brushes and preferences serve every
 * plate, while release markers and local-axis triads are created on demand and attached to the two
 * model groups.
 */
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Ab3d.Visuals;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;
using Point3D = System.Windows.Media.Media3D.Point3D;
using Vector3D = System.Windows.Media.Media3D.Vector3D;

namespace IXRARIX.VisualAnalysis.Graphics
{
    public class PlateVisual : VABaseVisual3D
    {
        // public items
        public static int plateSize;
        /// <summary>
        /// Plate colour read from the colour preference in UpdateStaticObjects, used by Preferences
        /// whenever the view is not the plain line view.
        /// </summary>
        public static Color plateColor;
        /// <summary>
        /// Opacity given to every brush that Preferences caches, so plates stay very slightly
        /// see-through.
        /// </summary>
        public static double plateOpacity = 0.99;

        // internal objects
        protected static PreferenceData platePreferences;
        /// <summary>
        /// Staying null until UpdateStaticObjects runs, this field is the check InitializeClass and
        /// Preferences use to build the shared static objects on first use.
        /// </summary>
        protected static DiffuseMaterial lineMaterial = null;
        protected static DiffuseMaterial hazyLineMaterial = null;

        /// <summary>
        /// Triad at the plate centroid, attached to the line-view group only.
        /// </summary>
        protected CoordinateAxisSystem mLocalAxis;
        /// <summary>
        /// Triads placed above and below the plate along its local Z, attached to the picture-view
        /// group so they stay outside the slab.
        /// </summary>
        protected CoordinateAxisSystem mLocalAxisTop;
        protected CoordinateAxisSystem mLocalAxisBottom;

        /// <summary>
        /// Rebuilds every shared static object whenever the global graphics preferences change, so
        /// all plates pick up the new size and colour on their next draw.
        /// </summary>
        private static void OnPreferencesChange(object sender, System.EventArgs args)
        {
            UpdateStaticObjects();
        }

        // static members

        private static List<SolidColorBrush> plateMaterials = new List<SolidColorBrush>();

        /// <summary>
        /// Index-only templates: each is cloned in SetupVisuals and given its own positions, so all
        /// plates share the frozen index lists.
        /// </summary>
        private static MeshGeometry3D triangleMesh = null;
        private static MeshGeometry3D quadrilateralMesh = null;
        private static MeshGeometry3D trianglePlaneMesh = null;
        private static MeshGeometry3D quadrilateralPlaneMesh = null;
        private static MeshGeometry3D boxLineMesh = null;
        /// <summary>
        /// Frozen unit-length line from the origin along +Z, sized from the plate pixel size;
        /// rebuilt with the other statics on each preference change.
        /// </summary>
        protected static MeshGeometry3D PlateUnitLine = null;

        /// <summary>
        /// Subscribes once per process, before any plate is made, so preference edits always reach
        /// UpdateStaticObjects.
        /// </summary>
        static PlateVisual()
        { 
            BaseGraphics.PreferencesChangedEvent += OnPreferencesChange;
        }

        /// <summary>
        /// Rebuilds the shared size, colour, preference set and line materials from the current
        /// preferences. Each result is frozen so it can be shared across all plate visuals without
        /// being changed. The preference set is replaced outright, which drops any brush
        /// Preferences had swapped into the old one.
        /// </summary>
        public static void UpdateStaticObjects()
        {

            plateSize = VAGraphicSizes.PlateThickness;
            plateColor = VAColors.PlateColorPreference.ColorValue.ToMediaColor();
            platePreferences = new PreferenceData(plateSize, new SolidColorBrush(plateColor) { Opacity = 1.0 },
                new SolidColorBrush(plateColor), plateOpacity);
            lineMaterial = new DiffuseMaterial(Brushes.Black);
            lineMaterial.Freeze();
            hazyLineMaterial = new DiffuseMaterial(new SolidColorBrush(Colors.Black) { Opacity = 0.25 });
            hazyLineMaterial.Freeze();
          
            // Freezing positions and indices before the mesh itself keeps the whole shared line
            // geometry immutable.
            PlateUnitLine = Line(new Point3D(0, 0, 0), new Point3D(0, 0, 1), platePreferences.PixelSize, 4);
            PlateUnitLine.Positions.Freeze();
            PlateUnitLine.TriangleIndices.Freeze();
            PlateUnitLine.Freeze();
        }

        /// <summary>
        /// Sets up empty wireframes and model groups; the corner nodes stay null until the first
        /// Update finds them dirty and reads them from the plate.
        /// </summary>
        public PlateVisual(Plate p, VisualObjectType type, GraphicObjectLayer myLayer) : base(p, type, myLayer)
        {
            mLineViewWireFrame = new MultiLineVisual3D();
            mPictureViewWireFrame = new MultiLineVisual3D();
            mPlate = p;
            mLayer = myLayer;
            mReleases = null;
            lineViewVisuals = new Model3DGroup();
            pictureViewVisuals = new Model3DGroup();

            // Line view and picture view share one transform object, so any change to one, such as
            // the centroid set in SetTransformation, is seen by both.
            lineViewTransform = new VisualTransform(VisualTransform.ETTransformType.OFFSET_TRANSFORM |
                VisualTransform.ETTransformType.SELECTION_SHRINK_TRANSFORM);
            pictureViewTransform = lineViewTransform;

            mAssignBackMaterial = true;
        }

        /// <summary>
        /// Builds the shared static data lazily; each mesh is created only while its field is still
        /// null, so the work happens once per process whatever the number of plates.
        /// </summary>
        protected override void InitializeClass()
        {
            if (lineMaterial == null)
                UpdateStaticObjects();

            if (triangleMesh == null)
            {
                triangleMesh = new MeshGeometry3D();
                // Matches the 24 positions SetupVisuals gives a triangular slab (P5,P6,P7,P1,P2,P3
                // repeated four times). Tracing them, 0,1,2 is the offset face P5,P6,P7 and 3,5,4
                // is P1,P3,P2, the opposite face in reverse order. The remaining three pairs of
                // triangles close the sides n1-n2, n2-n3 and n3-n1.
                triangleMesh.TriangleIndices = new Int32Collection(new int[] {
                    0, 1, 2,
                    7, 6, 9,
                    9, 10, 7,
                    14, 13, 16,
                    16, 17, 14,
                    18, 20, 23,
                    23, 21, 18,
                    3, 5, 4 });
                triangleMesh.TriangleIndices.Freeze();
            }

            if (quadrilateralMesh == null)
            {
                quadrilateralMesh = new MeshGeometry3D();
                // Matches the 24 positions of a quadrilateral slab (P5..P8 then P1..P4, repeated
                // three times). The first two triangles give the face P5,P6,P7,P8 and the last two
                // give P1..P4 in reverse order. The middle eight triangles close the four sides,
                // for example 9,8,12 and 12,13,9 give P6,P5,P1 and P1,P2,P6 for side n1-n2.
                quadrilateralMesh.TriangleIndices = new Int32Collection(new int[] {
                    0,  1,  3,  1,  2,  3,  // top
                    9,  8,  12, 12, 13, 9,  // top
                    18, 17, 21, 21, 22, 18, // front
                    11, 10, 14, 14, 15, 11, // front
                    16, 19, 23, 23, 20, 16, // back
                    5,  4,  7,  6,  5,  7   // back
                });
                quadrilateralMesh.TriangleIndices.Freeze();
            }

            if (trianglePlaneMesh == null)
            {
                trianglePlaneMesh = new MeshGeometry3D();
                // Positions are p1,p2,p3 given twice, so 3,5,4 is p1,p3,p2, the same triangle
                // wound the other way, which makes the flat face visible from both sides.
                trianglePlaneMesh.TriangleIndices = new Int32Collection(new int[] {
                    0,1,2,
                    3, 5,4
                });
                trianglePlaneMesh.TriangleIndices.Freeze();
            }

            if (quadrilateralPlaneMesh == null)
            {
                quadrilateralPlaneMesh = new MeshGeometry3D();
                // As with the triangle, positions 4 to 7 repeat p1 to p4, and 5,4,7 plus 6,5,7
                // give p2,p1,p4 and p3,p2,p4, the back-facing copy of the two front triangles.
                quadrilateralPlaneMesh.TriangleIndices = new Int32Collection(new[] {
                    0, 1, 3,
                    1, 2, 3,
                    5, 4, 7,
                    6, 5, 7,
                });
                quadrilateralPlaneMesh.TriangleIndices.Freeze();
            }

            if (boxLineMesh == null)
            {
                boxLineMesh = new MeshGeometry3D();
                boxLineMesh.TriangleIndices = new Int32Collection(new[] {
                    1,0,5,
                    0,4,5,
                    10,9,14,
                    9,13,14,
                    3,2,7,
                    2,6,7,
                    8,11,12,
                    11,15,12,
                });
                boxLineMesh.TriangleIndices.Freeze();
            }
        }

        /// <summary>
        /// Returns the one static preference set that all plates share, recolouring its brushes in
        /// place for this plate before handing it back.
        /// </summary>
        protected override PreferenceData Preferences
        {
            get
            {
                if (lineMaterial == null)
                    UpdateStaticObjects();

                if ( mPlate != null )
                {
                    // Uses the preference colour by default. In LINE_VIEW_QUALITY each plate is
                    // tinted by its material colour, so plates of different materials can be told
                    // apart.
                    Color color = plateColor;

                    if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.LINE_VIEW_QUALITY)
                        color = mPlate.Material.Color.ToMediaColor(); // override default

                    // Brushes are swapped only when the colour differs, so consecutive plates of
                    // one material reuse the current brushes without a search.
                    if (platePreferences.NormalBrush.Color != color || platePreferences.LineBrush.Color != color)
                    {
                        // Brushes are cached per colour and only ever added to this list, so each
                        // distinct colour is created once; all three brush slots then point at
                        // that one brush.
                        SolidColorBrush brush = plateMaterials.Find(m => m.Color == color);

                        if (brush == null)
                        {
                            brush = new SolidColorBrush(color);
                            brush.Opacity = plateOpacity;
                            plateMaterials.Add(brush);
                        }

                        platePreferences.NormalBrush = brush;
                        platePreferences.MaterialBrush = platePreferences.NormalBrush;
                        platePreferences.LineBrush = platePreferences.MaterialBrush;
                    }
                }
                
                return platePreferences;

            }
        }

        /// <summary>
        /// Creates the release visual lazily, only for a plate with releases when releases are
        /// shown globally or the plate is selected. It then refreshes whatever release visual
        /// exists.
        /// </summary>
        public void UpdateReleases()
        {
            // Once created, the release visual is kept, so later calls only update it.
            if (mReleases == null && mPlate.HasReleases)
            {
                if (VAModelFilter.Filter.ShowPlateReleases || mPlate.IsSelected)
                {
                    if (mLayer is PlateLayer)
                    {
                        mReleases = new PlateReleaseVisual(mPlate, ((PlateLayer)myLayer).ReleaseGroup);
                        VisualChildren.Add(mReleases);
                    }
                }
            }

            if (mReleases != null)
                mReleases.Update();
        }

        /// <summary>
        /// Rebuilds the line-view and picture-view geometry when their model is absent from its
        /// group. Update and SetTransformation clear the groups on purpose so that this rebuild
        /// happens. It then applies boundary visibility and recreates the local axes.
        /// </summary>
        protected void SetupVisuals()
        {
            // A quadrilateral whose fourth node is the same object as the first is drawn as a
            // triangle; n4 is null after Update when the plate has no fourth referenced node.
            bool isTri = n4 == null || n4 == n1;

            if ( lineViewPlane == null || !lineViewVisuals.Children.Contains(lineViewPlane))
            {
                // creat the mesh
                Point3D p1 = new Point3D(n1.X, n1.Y, n1.Z);
                Point3D p2 = new Point3D(n2.X, n2.Y, n2.Z);
                Point3D p3 = new Point3D(n3.X, n3.Y, n3.Z);
                Point3D p4 = default;
                if (!isTri)
                    p4 = new Point3D(n4.X, n4.Y, n4.Z);

                // Draws the same outline on both sides of the flat face, shifted along the plate
                // normal.
                CreateLines(p1, p2, p3, p4, isTri, ref mLineViewWireFrame, new Vector3D(mPlate.Normal.X, mPlate.Normal.Y, mPlate.Normal.Z));

                MeshGeometry3D mesh = new MeshGeometry3D();
                if (!isTri)
                {
                    // The template mesh is cloned so the shared frozen index list is never
                    // changed; only the new positions belong to this plate.
                    mesh = quadrilateralPlaneMesh.Clone();
                    mesh.Positions =
                    new Point3DCollection(new[] {
                        p1,
                        p2,
                        p3,
                        p4,
                        p1,
                        p2,
                        p3,
                        p4
                    });
                    mesh.Positions.Freeze();
                }
                else
                {
                    mesh = trianglePlaneMesh.Clone();
                    mesh.Positions =
                    new Point3DCollection(new[] {
                        p1,
                        p2,
                        p3,
                        p1,
                        p2,
                        p3
                    });
                    mesh.Positions.Freeze();
                }

                // One GeometryModel3D holds the flat face; replacing the group contents rather
                // than adding keeps at most one face per plate in the line view.
                lineViewPlane = new GeometryModel3D();
                lineViewPlane.Geometry = mesh;
                lineViewPlane.Material = this.Material;

                // create an object based on the mesh and the material
                ClearPixelTransformations();

                lineViewVisuals.Children.Clear();
                lineViewVisuals.Children.Add(lineViewPlane);
                lineViewVisuals.Transform = this.lineViewTransform.Transform;
                // The wireframe object is kept across rebuilds and only its positions change, so
                // it is added to the children just once.
                if (!this.Children.Contains(mLineViewWireFrame))
                    this.Children.Add(mLineViewWireFrame);
                Debugging.AssertCondition(CurrentTransform.HasBeenSet, "Bad Transform");

            }

            // Picture view
            if (pictureViewObject == null || !pictureViewVisuals.Children.Contains(pictureViewObject))
            {
                // Builds the plate normal from the first three corners, then offsets each corner
                // by half the thickness along it to get the two faces of the slab.
                IXRARIX.Core.Geometry.Vector3D vec1 = new IXRARIX.Core.Geometry.Vector3D(n2, n1, true);
                IXRARIX.Core.Geometry.Vector3D vec2 = new IXRARIX.Core.Geometry.Vector3D(n3, n1, true);
                IXRARIX.Core.Geometry.Vector3D normal = vec1.Cross(vec2);

                normal.Normalize();
                normal.Cross(vec1);
                // Example: thickness 0.5 with a unit normal (0,0,1) gives sizes (0,0,0.25), so P1
                // is n1 moved down 0.25 and P5 is n1 moved up 0.25.
                double xSize = this.mThickness / 2.0 * normal.X;
                double ySize = this.mThickness / 2.0 * normal.Y;
                double zSize = this.mThickness / 2.0 * normal.Z;

                Point3D P1 = new Point3D(n1.X - xSize, n1.Y - ySize, n1.Z - zSize);
                Point3D P2 = new Point3D(n2.X - xSize, n2.Y - ySize, n2.Z - zSize);
                Point3D P3 = new Point3D(n3.X - xSize, n3.Y - ySize, n3.Z - zSize);
                Point3D P4 = default;
                if (!isTri)
                    P4 = new Point3D(n4.X - xSize, n4.Y - ySize, n4.Z - zSize);
                // P5 to P8 form the face on the +normal side and P1 to P4 the face on the −normal
                // side; for a triangle P4 and P8 keep their default value.
                Point3D P5 = new Point3D(n1.X + xSize, n1.Y + ySize, n1.Z + zSize);
                Point3D P6 = new Point3D(n2.X + xSize, n2.Y + ySize, n2.Z + zSize);
                Point3D P7 = new Point3D(n3.X + xSize, n3.Y + ySize, n3.Z + zSize);
                Point3D P8 = default;
                if (!isTri)
                    P8 = new Point3D(n4.X + xSize, n4.Y + ySize, n4.Z + zSize);

                MeshGeometry3D mesh2 = new MeshGeometry3D();
                if (!isTri)
                {
                    // Positions repeat in the order the quadrilateralMesh indices expect, giving
                    // each face its own vertices.
                    mesh2 = quadrilateralMesh.Clone();
                    mesh2.Positions =
                    new Point3DCollection(new[] {
                    P5,
                    P6,
                    P7,
                    P8,
                    P1,
                    P2,
                    P3,
                    P4,
                    P5,
                    P6,
                    P7,
                    P8,
                    P1,
                    P2,
                    P3,
                    P4,
                    P5,
                    P6,
                    P7,
                    P8,
                    P1,
                    P2,
                    P3,
                    P4
                    });
                    mesh2.Positions.Freeze();

                    // Outlines both faces of the slab, pushed a little further out along the
                    // normal.
                    CreateLines(P5, P6, P7, P8, P1, P2, P3, P4, isTri, ref mPictureViewWireFrame, new Vector3D(normal.X, normal.Y, normal.Z));
                }
                else
                {
                    // Uses the triangleMesh index order; P4 and P8 stay at default and are never
                    // added to the lines because isTri drops them.
                    mesh2 = triangleMesh.Clone();
                    mesh2.Positions =
                    new Point3DCollection(new[] {
                    P5,
                    P6,
                    P7,
                    P1,
                    P2,
                    P3,
                    P5,
                    P6,
                    P7,
                    P1,
                    P2,
                    P3,
                    P5,
                    P6,
                    P7,                    
                    P1,
                    P2,
                    P3,
                    P5,
                    P6,
                    P7,                    
                    P1,
                    P2,
                    P3,
                    });
                    mesh2.Positions.Freeze();

                    CreateLines(P5, P6, P7, P8, P1, P2, P3, P4, isTri, ref mPictureViewWireFrame, new Vector3D(normal.X, normal.Y, normal.Z));
                }

                // The slab uses the same material as the flat face; AssignMaterials and the base
                // class decide what that material is.
                pictureViewObject = new GeometryModel3D();
                pictureViewObject.Geometry = mesh2;
                pictureViewObject.Material = this.Material;

                // create an object based on the mesh and the material
                ClearPixelTransformations();
                pictureViewVisuals.Children.Clear();
                pictureViewVisuals.Children.Add(pictureViewObject);
                if (!this.Children.Contains(mPictureViewWireFrame))
                    this.Children.Add(mPictureViewWireFrame);
                Debugging.AssertCondition(CurrentTransform.HasBeenSet, "Bad Transform");

                // transforms
                pictureViewVisuals.Transform = this.pictureViewTransform.Transform;
            }

            // lines
            if (this is PlateResultVisual)
            {
                // Result views follow the result filter and model views the model filter. The
                // flat-face outline is shown only when picture view is off and the slab outlines
                // only when it is on, so at most one wireframe is visible.
                setVisibility(
                    VAResultFilter.Filter.ShowPlateBoundaries && !VAResultFilter.Filter.PictureView,
                    mLineViewWireFrame);
                setVisibility(
                    VAResultFilter.Filter.ShowPlateBoundaries && VAResultFilter.Filter.PictureView,
                    mPictureViewWireFrame);
            }
            else
            {
                setVisibility(
                    VAModelFilter.Filter.ShowPlateBoundaries && !VAModelFilter.Filter.PictureView,
                    mLineViewWireFrame);
                setVisibility(
                    VAModelFilter.Filter.ShowPlateBoundaries && VAModelFilter.Filter.PictureView,
                    mPictureViewWireFrame);
            }

            // Axes are always recreated here so they sit at the plate's current centroid and
            // thickness.
            RemoveLocalAxes();
            UpdateLocalAxes();
        }

        public override List<GraphicText> Text
        {
            get
            {
                // Returns an empty list when no label items are enabled, so no text object is made
                // for the plate.
                List<GraphicText> textList = new List<GraphicText>();

                string buf1;
                string buf2;
                // The two buffers become up to two lines of one label placed at the centroid and
                // aligned with the plate's local X axis.
                GetPlatePropertyBuffers(out buf1, out buf2);
                // if there text to the the buffers???
                if (buf1.Length > 0 || buf2.Length > 0)
                {
                    // create the text object
                    GraphicText gt = new GraphicText();

                    // set the data
                    gt.Vector = mPlate.LocalX;


                    // set the location
                    Point3D p3d = new Point3D(this.mPlate.Centroid.X, this.mPlate.Centroid.Y, this.mPlate.Centroid.Z);
                    // The paragraph gets one entry per non-empty buffer, so an empty first buffer
                    // does not leave a blank first line.
                    gt.LineSpacing = 0;
                    gt.Location3D = p3d;

                    if (buf1.Length > 0 && buf2.Length > 0)
                    {
                        gt.Paragraph = new string[2];
                        gt.Paragraph[0] = buf1;
                        gt.Paragraph[1] = buf2;
                        textList.Add(gt);
                    }
                    else if (buf1.Length > 0)
                    {
                        gt.Paragraph = new string[1];
                        gt.Paragraph[0] = buf1;
                        textList.Add(gt);
                    }
                    else if (buf2.Length > 0)
                    {
                        gt.Paragraph = new string[1];
                        gt.Paragraph[0] = buf2;
                        textList.Add(gt);
                    }
                }

                return textList;
            }
        }

        private void GetPlatePropertyBuffers(out string buf1, out string buf2)
        {
            // Gathers the enabled label items in a fixed order (name, material, area, weight,
            // thickness). addToBuffers decides which buffer each item goes into, using the shared
            // lineCount.
            buf1 = "";
            buf2 = "";
            int lineCount = 1;
            VAModelFilter vaModelFilter = VAModelFilter.Filter;
            VAResultFilter vaResultFilter = VAResultFilter.Filter;
            ETShowUnit sunit = ETShowUnit.SHOW_UNIT;

            string tmp;
            // Area, weight and thickness are formatted with their units and prefixed A=, W= and
            // T=.
            if (vaModelFilter.ShowPlateName)
            {
                tmp = mPlate.Name;
                addToBuffers(ref buf1, ref buf2, 256, ref lineCount, tmp);
            }

            if (vaModelFilter.ShowPlateMaterial)
            {
                addToBuffers(ref buf1, ref buf2, 256, ref lineCount, mPlate.Material.ShortName);
            }

            if (vaModelFilter.ShowPlateArea)
            {
                tmp = "A=" + Unit.show(ETUnit.AREA_LARGE_UNIT, mPlate.Area, ETUnitFormat.NICE_UNIT, -1, sunit);
                addToBuffers(ref buf1, ref buf2, 256, ref lineCount, tmp);
            }
            if (vaModelFilter.ShowPlateWeight)
            {
                tmp = "W=" + Unit.show(ETUnit.FORCE_UNIT, mPlate.Weight, ETUnitFormat.NICE_UNIT, -1, sunit);
                addToBuffers(ref buf1, ref buf2, 256, ref lineCount, tmp);
            }

            if (vaModelFilter.ShowPlateThickness)
            {
                tmp = "T=" + Unit.show(ETUnit.LENGTH_SMALL_UNIT, mPlate.Thickness, ETUnitFormat.NICE_UNIT, -1, sunit);
                addToBuffers(ref buf1, ref buf2, 256, ref lineCount, tmp);
            }
        }

        /// <summary>
        /// Single-face overload: the corners are passed twice, so the outline is drawn once on each
        /// side of the flat face.
        /// </summary>
        private void CreateLines(Point3D p1, Point3D p2, Point3D p3, Point3D p4, bool isTri, ref MultiLineVisual3D lineVisual, Vector3D n)
        {
            CreateLines(p1, p2, p3, p4, p1, p2, p3, p4, isTri, ref lineVisual, n);
        }

        private void CreateLines(Point3D p1, Point3D p2, Point3D p3, Point3D p4, Point3D p5, Point3D p6, Point3D p7, Point3D p8, bool isTri, ref MultiLineVisual3D lineVisual, Vector3D n)
        {
            // The first four corners move 0.05 along n and the last four move 0.05 against it, so
            // each outline sits just off its face rather than on it.
            p1 += n * 0.05;
            p2 += n * 0.05;
            p3 += n * 0.05;
            p4 += n * 0.05;
            p5 -= n * 0.05;
            p6 -= n * 0.05;
            p7 -= n * 0.05;
            p8 -= n * 0.05;

            // Positions are a list of segments, each consecutive pair one line. A triangle gives
            // three segments per loop (12 points in total) and a quadrilateral four (16 points).
            Point3DCollection pC = new Point3DCollection();

            pC.Add(p1);
            pC.Add(p2);


            pC.Add(p2);
            pC.Add(p3);

            pC.Add(p3);
            // For a triangle the loop closes from p3 straight back to p1, and p4 is never used.
            if (!isTri)
            {
                pC.Add(p4);

                pC.Add(p4);
                pC.Add(p1);
            }
            else
            {
                pC.Add(p1);
            }

            // Second loop, around the other face, built the same way.
            pC.Add(p5);
            pC.Add(p6);


            pC.Add(p6);
            pC.Add(p7);


            pC.Add(p7);

            if (!isTri)
            {
                pC.Add(p8);

                pC.Add(p8);
                pC.Add(p5);
            }
            else
            {
                pC.Add(p5);
            }

            // Frozen before assignment, so the outline's point list cannot be changed after it is
            // handed to the line visual.
            pC.Freeze();
            lineVisual.Positions = pC;
            lineVisual.IsVisible = true;
        }

        /// <summary>
        /// Order matters here. The transform must exist before SetupVisuals asserts it. Releases
        /// are created after the model groups are rebuilt. HandleReleasesOnSelection runs last so
        /// the release lines go into the freshly filled groups.
        /// </summary>
        protected override void RefreshGeometry()
        {
            if (!CurrentTransform.HasBeenSet)
                SetTransformation(ETGraphicChangeType.Everything);
            SetupVisuals();
            UpdateReleases();

            base.RefreshGeometry();

            UpdateSnapPoints();

            HandleReleasesOnSelection();
        }

        /// <summary>
        /// Refreshes the base selection and the release visual, then shows or hides release lines
        /// for the new selection state.
        /// </summary>
        public override void UpdateSelection()
        {
            base.UpdateSelection();

            if (mReleases != null)
                mReleases.UpdateSelection();

            HandleReleasesOnSelection();
        }

        /// <summary>
        /// Release lines are first removed from both groups, then added back only when the plate is
        /// selected and releases are not shown globally. This lets a selected plate show its
        /// releases on its own without duplicate entries in the groups.
        /// </summary>
        private void HandleReleasesOnSelection()
        {
            if (this is PlateResultVisual)
                return; // never show plate releases in results

            if (mReleases != null && mReleases.LineViewVisuals != null)
            {
                if (lineViewVisuals.Children.Contains(mReleases.LineViewVisuals))
                    lineViewVisuals.Children.Remove(mReleases.LineViewVisuals);

                if (pictureViewVisuals.Children.Contains(mReleases.LineViewVisuals))
                    pictureViewVisuals.Children.Remove(mReleases.LineViewVisuals);

                if (!VAModelFilter.Filter.ShowPlateReleases && mPlate.IsSelected)
                {
                    lineViewVisuals.Children.Add(mReleases.LineViewVisuals);
                    pictureViewVisuals.Children.Add(mReleases.LineViewVisuals);
                }
            }
            else if (mPlate.IsSelected && mPlate.HasReleases)
            {
                // Reached when no release visual exists yet but the selected plate has releases;
                // it is created, filled and attached to both groups at once.
                mReleases = new PlateReleaseVisual(mPlate, ((PlateLayer)myLayer).ReleaseGroup);
                VisualChildren.Add(mReleases);
                mReleases.Update(); // load it up with the correct data
                lineViewVisuals.Children.Add(mReleases.LineViewVisuals);
                pictureViewVisuals.Children.Add(mReleases.LineViewVisuals);
            }
        }

        /// <summary>
        /// Guards against re-entry, because base.SetTransformation may lead back into this method;
        /// a nested call returns at once.
        /// </summary>
        protected bool transforming = false;

        protected override void SetTransformation(ETGraphicChangeType type = ETGraphicChangeType.Everything)
        {
            if (transforming)
                return;
            transforming = true;

            // Freezing the transform before the base call means it cannot be changed while the
            // transform is being applied.
            Transform.Freeze();
            
            // Both branches set the centroid on the transform object that the constructor made
            // shared, which the shrink transform works around.
            if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.LINE_VIEW_QUALITY)
                pictureViewTransform.Centroid = new Vector3D(mPlate.Centroid.X, mPlate.Centroid.Y, mPlate.Centroid.Z);
            else
                lineViewTransform.Centroid = new Vector3D(mPlate.Centroid.X, mPlate.Centroid.Y, mPlate.Centroid.Z);

            base.SetTransformation(type);
            // These change types clear both groups, so the next SetupVisuals rebuilds the line and
            // picture models from scratch.
            if (type == ETGraphicChangeType.View ||
                type == ETGraphicChangeType.Transform ||
                type == ETGraphicChangeType.Selection)
            {
                lineViewVisuals.Children.Clear();
                pictureViewVisuals.Children.Clear();
            }

            transforming = false;
        }

        /// <summary>
        /// Dims outlines to a translucent grey (alpha 200 of 255, grey 100) in transparent views
        /// and for unselected plates in highlight mode; otherwise outlines are black.
        /// </summary>
        protected override void AssignMaterials()
        {
            UpdateLocalAxes();  // come first before we know what material to assign.

            if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_LINE_VIEW_QUALITY ||
                DrawingQuality == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_PICTURE_VIEW_QUALITY ||
                (VAModelFilter.Filter.HighlightMode && (!this.mPlate.IsSelected)))
            {
                mLineViewWireFrame.LineColor = Color.FromArgb(200, 100, 100, 100);
                mPictureViewWireFrame.LineColor = Color.FromArgb(200, 100, 100, 100);
            }
            else
            {
                mLineViewWireFrame.LineColor = Colors.Black;
                mPictureViewWireFrame.LineColor = Colors.Black;
            }

            base.AssignMaterials();
        }

        /// <summary>
        /// Detaches and deletes the local axes before the base class removes the visual.
        /// </summary>
        public override void RemoveVisual()
        {
            RemoveLocalAxes();
            base.RemoveVisual();
        }

        /// <summary>
        /// Detaches each triad from its group, deletes it and clears the field, so the next
        /// UpdateLocalAxes builds new triads at the current position.
        /// </summary>
        private void RemoveLocalAxes()
        {
            if(mLocalAxis != null)
            {
                if (lineViewVisuals.Children.Contains(mLocalAxis.Content))
                    lineViewVisuals.Children.Remove(mLocalAxis.Content);

                mLocalAxis.Delete();
            }

            if(mLocalAxisTop != null)
            {
                if (pictureViewVisuals.Children.Contains(mLocalAxisTop.Content))
                    pictureViewVisuals.Children.Remove(mLocalAxisTop.Content);

                mLocalAxisTop.Delete();
            }

            if(mLocalAxisBottom != null)
            {
                if (pictureViewVisuals.Children.Contains(mLocalAxisBottom.Content))
                    pictureViewVisuals.Children.Remove(mLocalAxisBottom.Content);

                mLocalAxisBottom.Delete();
            }

            // Nulling after Delete keeps a deleted triad from being reattached.
            mLocalAxis = null;
            mLocalAxisTop = null;
            mLocalAxisBottom = null;

        }

        /// <summary>
        /// Shows the triads when local axes are enabled and the plate is visible. In highlight view
        /// only a selected plate counts as visible. The triads are created on first need and
        /// attached once.
        /// </summary>
        public void UpdateLocalAxes()
        {
            bool visible = CurrentlyVisible;
            if (Filter.HighLightViewMode && !DataObject.IsSelected)
                visible = false;

            // Hidden axes are only detached, not deleted, so they can be reattached cheaply when
            // shown again.
            if (VAModelFilter.Filter.ShowPlateLocalAxes && visible)
            {
                if (mLocalAxis == null)
                {
                    if (mPlate == null)
                        return;

                    // With no plate there is nothing to position the triads from, so the method
                    // stops before creating any.
                    mLocalAxis = new CoordinateAxisSystem(this, mPlate.Centroid, mPlate.LocalX, mPlate.LocalY, BaseGraphics.PixelSize);
                }

                if (!lineViewVisuals.Children.Contains(mLocalAxis.Content))
                    lineViewVisuals.Children.Add(mLocalAxis.Content);

                // Example: a plate pixel size of 3, a global pixel size of 0.01 and a thickness of
                // 0.5 give 0.06 + 0.25 = 0.31. The top and bottom triads sit that far along local
                // Z on either side of the centroid, just outside the slab faces.
                double offsetDistance = platePreferences.PixelSize * BaseGraphics.PixelSize * 2.0 + mPlate.Thickness/2;
                    IXRARIX.Core.Geometry.Point3D offset = new IXRARIX.Core.Geometry.Point3D( mPlate.LocalZ.X * offsetDistance, 
                    mPlate.LocalZ.Y * offsetDistance, 
                    mPlate.LocalZ.Z * offsetDistance);
                if (mLocalAxisTop == null)
                {
                    mLocalAxisTop = new CoordinateAxisSystem(this, (IXRARIX.Core.Geometry.Point3D)mPlate.Centroid + offset, mPlate.LocalX, mPlate.LocalY, BaseGraphics.PixelSize);
                }

                if (!pictureViewVisuals.Children.Contains(mLocalAxisTop.Content))
                    pictureViewVisuals.Children.Add(mLocalAxisTop.Content);

                if (mLocalAxisBottom == null)
                {
                    mLocalAxisBottom = new CoordinateAxisSystem(this, (IXRARIX.Core.Geometry.Point3D)mPlate.Centroid - offset, mPlate.LocalX, mPlate.LocalY, BaseGraphics.PixelSize);
                }

                if (!pictureViewVisuals.Children.Contains(mLocalAxisBottom.Content))
                    pictureViewVisuals.Children.Add(mLocalAxisBottom.Content);

            }
            else
            {
                if (mLocalAxis != null)
                {
                    if (lineViewVisuals.Children.Contains(mLocalAxis.Content))
                        lineViewVisuals.Children.Remove(mLocalAxis.Content);
                }

                if (mLocalAxisTop != null)
                {
                    if (pictureViewVisuals.Children.Contains(mLocalAxisTop.Content))
                        pictureViewVisuals.Children.Remove(mLocalAxisTop.Content);
                }

                if (mLocalAxisBottom != null)
                {
                    if (pictureViewVisuals.Children.Contains(mLocalAxisBottom.Content))
                        pictureViewVisuals.Children.Remove(mLocalAxisBottom.Content);
                }
            }
        }

        /// <summary>
        /// Makes sure the triads exist or are hidden first, then updates the labels of each one
        /// present for the given camera.
        /// </summary>
        public void UpdateLocalAxisText(Ab3d.Cameras.TargetPositionCamera camera)
        {
            UpdateLocalAxes();
            if (mLocalAxis != null)
                mLocalAxis.UpdateText(camera);
            if (mLocalAxisBottom != null)
                mLocalAxisBottom.UpdateText(camera);
            if (mLocalAxisTop != null)
                mLocalAxisTop.UpdateText(camera);
        }

        /// <summary>
        /// Re-reads the corner nodes and thickness only when they have changed, so an unchanged
        /// plate is not rebuilt on every call. For PlateResultVisual the check is skipped, dirty
        /// stays false and the cached nodes are kept.
        /// </summary>
        public override void Update()
        {
            bool dirty = false;

            // this prevents the items from wiggling if the data is checked to 
            // often
            if (!(this is PlateResultVisual))
            {
                // A plate that switched between triangle and quadrilateral is always rebuilt,
                // because the mesh template and position count differ.
                if ((mPlate.IsATriangle && n4 != null) ||
                    (!mPlate.IsATriangle && n4 == null))
                {
                    dirty = true; // changing the element from rectangle to triangular or vice-versa.
                }
                else if (n1 == null || !DoubleUtility.IsZero(n1.DistanceSquaredTo(mPlate.ReferencedNode(0))) ||
                    n2 == null || !DoubleUtility.IsZero(n2.DistanceSquaredTo(mPlate.ReferencedNode(1))) ||
                    n3 == null || !DoubleUtility.IsZero(n3.DistanceSquaredTo(mPlate.ReferencedNode(2))) ||
                    (n4 != null && mPlate.ReferencedNode(3) != null && !DoubleUtility.IsZero(n4.DistanceSquaredTo(mPlate.ReferencedNode(3)))) ||
                    !DoubleUtility.Equals(mThickness, mPlate.Thickness))
                {
                    dirty = true;
                }
            }

            // A corner counts as moved when its squared distance to the referenced node is not
            // zero within tolerance; a null cached node, as left by ResetNodes, always counts as
            // dirty.
            if (dirty)
            {
                n1 = mPlate.ReferencedNode(0);
                n2 = mPlate.ReferencedNode(1);
                n3 = mPlate.ReferencedNode(2);
                n4 = mPlate.ReferencedNode(3);
                this.mThickness = mPlate.Thickness;

                // Shrink pulls each corner 20% toward the centroid. Example: n1 = (10,0,0) with
                // the centroid at (0,0,0) becomes (8,0,0), leaving gaps between neighbouring
                // plates.
                if(VAModelFilter.Filter.ShowPlateShrink)
                {
                    IPoint3D center = mPlate.Centroid;
                    n1 = new IXRARIX.Core.Geometry.Point3D(n1.X * 0.8 + center.X * 0.2, n1.Y * 0.8 + center.Y * 0.2, n1.Z * 0.8 + center.Z * 0.2);
                    n2 = new IXRARIX.Core.Geometry.Point3D(n2.X * 0.8 + center.X * 0.2, n2.Y * 0.8 + center.Y * 0.2, n2.Z * 0.8 + center.Z * 0.2);
                    n3 = new IXRARIX.Core.Geometry.Point3D(n3.X * 0.8 + center.X * 0.2, n3.Y * 0.8 + center.Y * 0.2, n3.Z * 0.8 + center.Z * 0.2);
                    if (n4 != null)
                        n4 = new IXRARIX.Core.Geometry.Point3D(n4.X * 0.8 + center.X * 0.2, n4.Y * 0.8 + center.Y * 0.2, n4.Z * 0.8 + center.Z * 0.2);
                }

                // Clearing both groups and the transform flag makes RefreshGeometry set the
                // transform again and SetupVisuals rebuild both models.
                pictureViewVisuals.Children.Clear();
                lineViewVisuals.Children.Clear();
                CurrentTransform.HasBeenSet = false;
            }

            // Axes built for the old geometry are deleted so UpdateLocalAxes recreates them at the
            // new centroid and thickness.
            if(dirty)
                RemoveLocalAxes();

            UpdateLocalAxes();
            base.Update();
        }

        /// <summary>
        /// Tooltip text listing name, thickness, material, weight and area, one per line, each
        /// number formatted with its unit.
        /// </summary>
        public override string FlyOverText
        {
            get
            {
                return ("Plate: " + dataObject.Name) +
                    "\n Thickness: " + Unit.show(ETUnit.LENGTH_SMALL_UNIT, mPlate.Thickness, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT) +
                    "\n Material: " + mPlate.Material.ShortName +
                    "\n Weight: " + Unit.show(ETUnit.FORCE_UNIT, mPlate.Weight, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT) +
                    "\n Area: " + Unit.show(ETUnit.AREA_LARGE_UNIT, mPlate.Area, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
            }
        }

        // object instance vars
        protected Ab3d.Visuals.MultiLineVisual3D mLineViewWireFrame;
        /// <summary>
        /// Outline visuals kept for the life of the plate visual; CreateLines replaces only their
        /// positions, and setVisibility adds or removes them as children.
        /// </summary>
        protected Ab3d.Visuals.MultiLineVisual3D mPictureViewWireFrame;

        private Plate mPlate = null;
        /// <summary>
        /// Cached corner positions, shrunk when plate shrink is on; n4 is null for a triangle.
        /// Update compares them with the plate to decide whether to rebuild.
        /// </summary>
        protected IPoint3D n1 = null;
        protected IPoint3D n2 = null;
        protected IPoint3D n3 = null;
        protected IPoint3D n4 = null;
        /// <summary>
        /// Thickness cached with the nodes; it sets the slab depth and a change in it marks the
        /// plate dirty.
        /// </summary>
        protected double mThickness;

        /// <summary>
        /// Created lazily by UpdateReleases or HandleReleasesOnSelection and kept afterwards.
        /// </summary>
        private PlateReleaseVisual mReleases;
        private GraphicObjectLayer mLayer;

        /// <summary>
        /// Clearing the cached nodes makes the next Update treat the plate as dirty and re-read
        /// every corner.
        /// </summary>
        public void ResetNodes()
        {
            n1 = null;
            n2 = null;
            n3 = null;
            n4 = null;
        }

        /// <summary>
        /// Adds the frame as a child only if absent and removes it otherwise, so repeated calls
        /// never duplicate it.
        /// </summary>
        private void setVisibility(bool vis, Visual3D frame)
        {
            if (vis)
            {
                if (!this.Children.Contains(frame))
                    this.Children.Add(frame);
            }
            else
            {
                this.Children.Remove(frame);
            }
        }
    }
}
