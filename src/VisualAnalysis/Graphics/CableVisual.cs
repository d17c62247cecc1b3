/*
 * Draws one structural cable in a WPF 3D scene as a chain of straight pieces that follow its
 * sagging catenary curve. SetupGeometry samples the cable at nDivisions+1 evenly spaced points and
 * builds a round cross-section. RefreshGeometry then turns each pair of neighboring samples into a
 * segment placed by CreateLineTransform: an extruded tube in high quality, a thin line mesh in
 * wireframe. Thickness, color, preference brushes and two unit line meshes are static and shared
 * by every cable; UpdateStaticObjects builds them and must run before the first refresh. Optional
 * local axes, labels and fly-over text come from the same cable data.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Media3D;
using System.Windows.Media;

using IXRARIX.Core.Interfaces;
using IXRARIX.UI.Graphics;
using IXRARIX.Core.Geometry;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.UI.Utilities;

using Point3D = System.Windows.Media.Media3D.Point3D;
using Vector3D = System.Windows.Media.Media3D.Vector3D;


namespace IXRARIX.VisualAnalysis.Graphics
{
	#region Cable visual

	/// <summary>
	/// Visual for a cable model
	/// </summary>
	public class CableVisual : VABaseVisual3D
	{
        static int cableSize; // pixel size
        /// <summary>
        /// Number of straight segments used to draw every cable, since it is static. It must stay
        /// positive: SetupGeometry divides by it and UpdateStaticObjects asserts it.
        /// </summary>
        public static int nDivisions = 11; // default
        public static Color cableColor;
        protected IXRARIX.VisualAnalysis.Data.Structure.Cable mCable;
        /// <summary>
        /// This initializer runs before UpdateStaticObjects, while cableSize and cableColor still
        /// hold their default values. The object is replaced once UpdateStaticObjects runs.
        /// </summary>
        public static BaseVisual3D.PreferenceData cablePreferences = new BaseVisual3D.PreferenceData(cableSize, new SolidColorBrush(cableColor), new SolidColorBrush(cableColor));

        /// <summary>
        /// Event-handler signature that only rebuilds the shared static state, so new thickness and
        /// color settings reach cables on their next refresh.
        /// </summary>
        private static void OnPreferencesChange(object sender, System.EventArgs args)
        {
            UpdateStaticObjects();
        }

        /// <summary>
        /// Reads the thickness and color preferences into the shared static fields and rebuilds
        /// both unit line meshes. Cables already on screen keep the meshes they hold until they are
        /// refreshed.
        /// </summary>
        public static void UpdateStaticObjects()
        {
            cableSize = IXRARIX.VisualAnalysis.Management.VAGraphicSizes.CableThickness;
            IXRARIX.Core.Utility.Debugging.AssertCondition(nDivisions > 0, "oops!");
            cableColor = ColorUtility.ToMediaColor(IXRARIX.VisualAnalysis.Data.VAColors.CableColorPreference.ColorValue);
            cablePreferences = new BaseVisual3D.PreferenceData(cableSize,
                new SolidColorBrush(cableColor), new SolidColorBrush(cableColor));

            // Unit-length line from the origin to (0,0,1), stretched onto each segment by
            // CreateLineTransform. The selected version is 1.5 times as thick: a thickness of 4
            // pixels gives 3*4/2 = 6.
            SelectedUnitLine = BaseVisual3D.Line(new Point3D(0.0, 0.0, 0.0), new Point3D(0.0, 0.0, 1.0), 3.0 * cablePreferences.PixelSize / 2.0, 4, false, false);
            // Freezing the shared mesh data lets every selected cable reuse this one mesh in the
            // wireframe branch of RefreshGeometry.
            SelectedUnitLine.Positions.Freeze();
            SelectedUnitLine.TriangleIndices.Freeze();

            // Primary cable visuals
            CableLine = BaseVisual3D.Line(new Point3D(0.0, 0.0, 0.0), new Point3D(0.0, 0.0, 1.0), cablePreferences.PixelSize, 4, false, false);
            CableLine.Positions.Freeze();
            CableLine.TriangleIndices.Freeze();
        }

        /// <summary>
        /// Cross-section outlines for the extrusion; SetupGeometry stores exactly one outline, a
        /// 14-corner circle.
        /// </summary>
        protected List<List<System.Windows.Point>> positions;
        /// <summary>
        /// Hole outlines for the extrusion; SetupGeometry leaves this list empty.
        /// </summary>
        protected List<List<System.Windows.Point>> holes;
        /// <summary>
        /// Sampled catenary points from Node1 (first) to Node2 (last), nDivisions+1 entries, so
        /// segment i runs from entry i to entry i+1.
        /// </summary>
        protected List<Vector3D> sectionOffsets;
        // cache this when setting up geometry
        protected double mAxisRotationAngle;

        /// <summary>
        /// Selection state in force when the geometry was last built; UpdateSelection compares it
        /// with the cable to decide whether to rebuild.
        /// </summary>
        protected bool mHasSelectedTransfomation = false;
        /// <summary>
        /// Null until UpdateStaticObjects first runs, which is how InitializeClass and Preferences
        /// detect that the static state is missing.
        /// </summary>
        protected static MeshGeometry3D SelectedUnitLine = null;
        protected static MeshGeometry3D CableLine = null;

        /// <summary>
        /// Cached axis display; GetLocalAxes creates it on first use and Update discards it so it
        /// is rebuilt at the cable's new position.
        /// </summary>
        protected CoordinateAxisSystem mLocalAxis;
        /// <summary>
        /// Unit vector along the straight chord from Node1 to Node2, not along the sagging curve.
        /// </summary>
        protected IXRARIX.Core.Geometry.Vector3D mLocalX;

        /**********************************************************************/
        public CableVisual(Cable c, VisualObjectType type, GraphicObjectLayer myLayer)
            : base(c, type, myLayer)
		{
            mCable = c;
            // Direction is Node2 minus Node1, normalized below so only its orientation matters for
            // axes and labels.
            mLocalX = new IXRARIX.Core.Geometry.Vector3D(mCable.Node2.X - mCable.Node1.X, mCable.Node2.Y - mCable.Node1.Y,
                mCable.Node2.Z - mCable.Node1.Z);
            mLocalX.Normalize();
            lineViewTransform = new VisualTransform(VisualTransform.ETTransformType.LINE_TRANSFORM);
            // Both views share one transform object, so a change made through one is seen by the
            // other.
            pictureViewTransform = lineViewTransform;	

            ModelMesh = new MeshGeometry3D();

            cableMesh = new MeshGeometry3D();

            endMesh1 = new MeshGeometry3D();
            endMesh2 = new MeshGeometry3D();
        }
        /**********************************************************************/
        protected override void InitializeClass()
        {
            // Builds the shared static state the first time any cable is initialized.
            if
            (
                SelectedUnitLine == null
            )
                UpdateStaticObjects();
        }
        /**********************************************************************/
        protected override BaseVisual3D.PreferenceData Preferences
        {
            // Returns the shared preference object after matching its brushes to this cable's
            // material color.
            get
            {
                // update colors, if needed
                if
                (
                    SelectedUnitLine == null
                )
                    UpdateStaticObjects();

                if
                (
                    mCable != null
                )
                {
                    // A per-cable material color takes precedence over the global cable color
                    // preference.
                    Color col = ColorUtility.ToMediaColor(mCable.Material.Color);
                    // The brush is replaced only when the color differs. Because cablePreferences
                    // is static, the brush written here is the one every CableVisual returns until
                    // another cable's color replaces it.
                    if
                    (
                        cablePreferences.NormalBrush.Color != col
                    )
                    {
                        cablePreferences.NormalBrush =
                            new SolidColorBrush(col);
                        cablePreferences.MaterialBrush =
                            cablePreferences.NormalBrush;
                    }
                }

                return cablePreferences;
            }
        }


        /**********************************************************************/
        // This function sets up the section offsets, from node 1 to node 2
        protected virtual void SetupGeometry()
        {
            Vector3D offset;
            offset = new Vector3D();
            offset.X = mCable.Node1.X;
            offset.Y = mCable.Node1.Y;
            offset.Z = mCable.Node1.Z;

            sectionOffsets = new List<Vector3D>();
            // Inclusive bound: with nDivisions = 11 this takes 12 samples, at t = 0, 1/11, 2/11 …
            // 1, giving one more point than segments.
            for
            (
                int i = 0;
                i <= nDivisions;
                i++
            )
            {
                // evaluate the cable location
                double t = ((double)i) / nDivisions;

                double phi; // rotation angle
                double length; // the length downstream of t
                // Only the location is kept; the returned angle and length are not used here.
                IXRARIX.Core.Geometry.Point3D pt = mCable.CatenaryLocation(t, out phi, out length);

                Vector3D cur =  new Vector3D(pt.X ,pt.Y ,pt.Z);
                sectionOffsets.Add(cur);
            } // end of section offsets
            holes = new List<List<System.Windows.Point>>();
            positions = new List<List<System.Windows.Point>>();

            // Cross-section is a 14-sided polygon of radius SectionDiameter/2 centered at the
            // origin; only the X and Y of its corners are kept as the 2D outline to extrude.
            Core.Geometry.Polygon3D poly = new Polygon3D(
                mCable.SectionDiameter / 2.0, 14, IXRARIX.Core.Geometry.Point3D.Origin);
            List<System.Windows.Point> plist;
            plist = new List<System.Windows.Point>();
            foreach (IXRARIX.Core.Geometry.Point3D pt in ((IPolygon3D)poly).CornerPoints)
            {
                plist.Add(new System.Windows.Point(pt.X, pt.Y));
            }
            positions.Add(plist);

            // No extra roll about the cable axis is applied to the cross-section.
            mAxisRotationAngle = 0.0;

        } // end of SetupGeometry

        /**********************************************************************/
        protected override void RefreshGeometry()
		{
            // Geometry is resampled on every refresh, so changes to node positions or nDivisions
            // are picked up here.
            SetupGeometry();
            if
            (
                positions == null
            )
                return;

            //
            // Stretched Pyramid (quality == BaseGraphics.PipeQuality.HIGH)
            //
            Transform.Freeze();

            // The line view is cleared in both branches, so after a high-quality build it stays
            // empty and the picture view holds the tubes.
            lineViewVisuals.Children.Clear();
            if
            (
                DrawingQuality == GraphicObjectLayer.DrawingQualityType.HIGH_QUALITY
            )
            {
                Model3DGroup group = new Model3DGroup();

                // One model per segment, using sectionOffsets entries i and i+1; this needs the
                // nDivisions+1 points SetupGeometry produced.
                for
                (
                    int i = 0;
                    i < nDivisions;
                    i++
                )

                {
                    // Every segment extrudes the same outline to the full catenary length;
                    // CreateLineTransform later maps the mesh onto the short segment.
                    MeshGeometry3D mesh = CreateExtrudedMeshGeometry(
                        positions,
                        holes, // Not anything!
                        true,//closed
                       mCable.CatenaryLength,// make a long one, they'll be cut later
                false,
                0.0// no rotation here
                        );
                    GeometryModel3D model = new GeometryModel3D();

                    model.Geometry = mesh;
                    model.Material = Material;

                    // generate the model from the start to end model
                    Point3D begin = new Point3D(
                        sectionOffsets[i].X,
                        sectionOffsets[i].Y,
                        sectionOffsets[i].Z
                        );
                    Point3D end = new Point3D(
                         sectionOffsets[i + 1].X,
                        sectionOffsets[i + 1].Y,
                        sectionOffsets[i + 1].Z
                        );

                    Vector3D line = new Vector3D(end.X - begin.X,
                       end.Y - begin.Y, end.Z - begin.Z);
                    double len = line.Length;
                    line.Normalize();

                    // Each end of a segment is pushed outward along its direction so neighboring
                    // pieces overlap at the joints. Example: a factor of 0.2 and a segment length
                    // of 2.0 give extra = 0.2/4*2.0 = 0.1, so the piece spans 2.2.
                    double extra =  (VAResultFilter.Filter.ModelSizeBasedDisplacementFactor / 4)* len;

                    begin.X = begin.X - extra * line.X;
                    begin.Y = begin.Y - extra*line.Y;
                    begin.Z = begin.Z - extra*line.Z;
                    end.X = end.X + extra * line.X;
                    end.Y = end.Y + extra* line.Y;
                    end.Z = end.Z + extra*line.Z;
                    // Selected cables are drawn 1.3 times thicker.
                    CreateLineTransform(model, begin, end, mCable.IsSelected ? 1.3 : 1.0);
                    group.Children.Add(model);
                } // end of xform this piece

                pictureViewVisuals.Children.Clear();
                pictureViewVisuals.Children.Add(group);
                // Records the selection state these transforms were built for.
                mHasSelectedTransfomation = mCable.IsSelected;
                // The axes are added only while the filter asks for them and the cable is visible;
                // UpdateLocalAxes keeps them in step later.
                if (VAModelFilter.Filter.ShowCableLocalAxes && CurrentlyVisible)
                {
                    pictureViewVisuals.Children.Add(GetLocalAxes());
                }
            }
            else   // wireframe
            {
                //
                // Wire Frame (quality == BaseGraphics.PipeQuality.VLOW)
                //
                ClearPixelTransformations();
                // Wireframe segments run exactly between the sample points, without the overlap
                // used for the tubes.
                for
                (
                     int i = 0;
                     i < nDivisions;
                     i++
                   )
                {
                    Point3D begin = new Point3D(
                        sectionOffsets[i].X,
                        sectionOffsets[i].Y,
                        sectionOffsets[i].Z
                        );
                    Point3D end = new Point3D(
                         sectionOffsets[i + 1].X,
                        sectionOffsets[i + 1].Y,
                        sectionOffsets[i + 1].Z
                        );

                    GeometryModel3D line = new GeometryModel3D();
                    if
                    (
                        mCable.IsSelected
                    )
                    {
                        // The frozen selected mesh is shared by all selected cables, while the
                        // normal mesh is cloned for each segment.
                        line.Geometry = SelectedUnitLine;
                    }
                    else
                    {
                        line.Geometry = CableLine.Clone();
                    }

                    line.Material = Material;
                    CreateLineTransform(line, begin, end, mCable.IsSelected ? 1.3 : 1.0);
                    lineViewVisuals.Children.Add(line);
                } // end of creating cable visuals
                mHasSelectedTransfomation = mCable.IsSelected;
                if (VAModelFilter.Filter.ShowCableLocalAxes && CurrentlyVisible)
                {
                    lineViewVisuals.Children.Add(GetLocalAxes());
                }
            }

            // Runs after both views are filled, so the base class sees the finished children.
            base.RefreshGeometry();
		}
        /**************************************************************************/
        protected override void SetTransformation(BaseVisual3D.ETGraphicChangeType type)
        {
        }

        /**********************************************************************/
        public override void UpdateSelection()
        {
            // Rebuilds only when the selection differs from the state the transforms were built
            // for, because the segment thickness depends on it.
            if
            (
                this.mHasSelectedTransfomation != mCable.IsSelected
            )
                RefreshGeometry();// xforms have changed
            base.UpdateSelection();
        }
        /**************************************************************************/
        protected Model3D GetLocalAxes()
        {
            // Returns the cached axes so the same Model3D can be found and removed from the view
            // collections later.
            if
            (
                mLocalAxis != null
            )
                return mLocalAxis.Content;

            double t, phi;
            // center out in middle
            IXRARIX.Core.Geometry.Point3D loc = mCable.CatenaryLocation(0.5, out t, out phi);
            // X axis is the chord direction computed in the constructor, Y comes from the cable's
            // own LocalY, and the size is in screen pixels.
            mLocalAxis = new CoordinateAxisSystem(this, loc,
                    mLocalX,
                    mCable.LocalY,
                    BaseGraphics.PixelSize);
            return mLocalAxis.Content;
        }
        /**************************************************************************/
		public override void RemoveVisual()
		{
			// Axes are taken out of both views before the base class removes the rest of the
			// visual.
			RemoveLocalAxes();

			base.RemoveVisual();
		}
        /**************************************************************************/
        public void UpdateLocalAxes()
        {
            if
            (
                VAModelFilter.Filter.ShowCableLocalAxes && this.CurrentlyVisible
            )
            {
                // Adds the axes only to a view that already has geometry, and never twice, so only
                // the active drawing mode receives them.
                if
                (
                          !pictureViewVisuals.Children.Contains(GetLocalAxes()) && pictureViewVisuals.Children.Count > 0
                )
                    pictureViewVisuals.Children.Add(GetLocalAxes());
                if
                (
                    !lineViewVisuals.Children.Contains(GetLocalAxes()) && lineViewVisuals.Children.Count > 0
                )
                    lineViewVisuals.Children.Add(GetLocalAxes());
            }
            else
                RemoveLocalAxes(); // this must not be visible
        }

        /**************************************************************************/
        private void RemoveLocalAxes()
        {
            // Detaches the axes from both views but keeps the cached object, so they can be shown
            // again without being rebuilt.
            if
            (
                mLocalAxis != null
            )
            {
                if
                (
                    pictureViewVisuals.Children.Contains(mLocalAxis.Content)
                )
                    pictureViewVisuals.Children.Remove(mLocalAxis.Content);
                if
                (
                    lineViewVisuals.Children.Contains(mLocalAxis.Content)
                )
                    lineViewVisuals.Children.Remove(mLocalAxis.Content);
            }
        }
        /**************************************************************************/
        public void UpdateLocalAxisText(Ab3d.Cameras.TargetPositionCamera camera)
        {
            // Adds or removes the axes first, so the text is updated only for axes in their
            // current state.
            this.UpdateLocalAxes();
            if (mLocalAxis != null)
                mLocalAxis.UpdateText(camera);
        }
        /**************************************************************************/
        public override void Update()
        {
            // first remove the local axes,recreate it,
            // and put it back again
            RemoveLocalAxes();
            // Deletes the old axes and clears the cache so GetLocalAxes builds new ones at the
            // cable's current midpoint.
            if
            (
                mLocalAxis != null
            )
                mLocalAxis.Delete();
            mLocalAxis = null;
            this.UpdateLocalAxes();

            // Resamples the curve before the base update so the stored offsets match the current
            // node positions.
            SetupGeometry(); // updates current mAxis

            // add these back
            base.Update();

        }


        /**************************************************************************/
        public override List<IXRARIX.UI.Graphics.GraphicText> Text
        {
            get
            {
                List<IXRARIX.UI.Graphics.GraphicText> textList = new List<GraphicText>();
                string buf1, buf2;
                // Both buffers come back empty when every label option is off, and then no text is
                // produced.
                GetCablePropertyBuffers(out buf1, out buf2);
                if (buf1.Length > 0 || buf2.Length > 0)
                {
                    // Create a single text
                    IXRARIX.UI.Graphics.GraphicText text;
                    text = new IXRARIX.UI.Graphics.GraphicText();
                    // The label sits at the midpoint of the straight line between the nodes and is
                    // oriented along mLocalX.
                    Point3D point1 =
                        UI.Utilities.MediaPointExtensions.ToMediaPoint3D(mCable.Node1);
                    Point3D point2 =
                        UI.Utilities.MediaPointExtensions.ToMediaPoint3D(mCable.Node2);

                    text.Vector = mLocalX;

                    Point3D loc = new Point3D(
                        (point1.X + point2.X) / 2.0,
                        (point1.Y + point2.Y) / 2.0,
                        (point1.Z + point2.Z) / 2.0
                        );
                    text.Location3D = loc;

                    // One or two paragraph lines are used depending on which buffers have content,
                    // so no empty line is shown.
                    if (buf1.Length > 0 && buf2.Length > 0)
                    {
                        text.Paragraph = new string[2];

                        text.Paragraph[0] = buf1;
                        text.Paragraph[1] = buf2;

                        textList.Add(text);
                    }
                    else if (buf1.Length > 0)
                    {
                        text.Paragraph = new string[1];

                        text.Paragraph[0] = buf1;

                        textList.Add(text);
                    }
                    else if (buf2.Length > 0)
                    {
                        text.Paragraph = new string[1];

                        text.Paragraph[0] = buf2;

                        textList.Add(text);
                    }

                }

                return textList;
            }
        }

        /**************************************************************************/
        private void GetCablePropertyBuffers(
            out string buf1,
            out string buf2)
        {
            buf1 = "";
            buf2 = "";
            // Counter passed by reference to addToBuffers together with both buffers and a limit
            // of 256.
            int fieldCount = 1; // first field will be in buffer 1
            VAModelFilter mpref = VAModelFilter.Filter;
            VAResultFilter rpref = VAResultFilter.Filter;

            IXRARIX.Core.Units.ETShowUnit shUnit = IXRARIX.Core.Units.ETShowUnit.SHOW_UNIT;
            string str;

            // Fields are added in a fixed order: name, diameter, material, straight length,
            // catenary length, weight.
            if (mpref.ShowCableName)
            {
                string name = mCable.Name;
                addToBuffers(
                     ref buf1,
                    ref buf2,
                   256,
                    ref fieldCount,
                    name);
            }

            if (mpref.ShowCableShape)
            {
                // Diameter uses the small length unit, while the straight and catenary lengths
                // below use the large length unit.
                str = " Dia. = " +
                    Core.Units.Unit.show(Core.Units.ETUnit.LENGTH_SMALL_UNIT,
                    mCable.SectionDiameter,
                    Core.Units.ETUnitFormat.NICE_UNIT,
                    -1,
                    shUnit);
                addToBuffers(
                    ref buf1,
                    ref buf2,
                    256,
                    ref fieldCount,
                  str);
            }

            if (mpref.ShowCableMaterial)
                addToBuffers(
                    ref buf1,
                    ref buf2,
                    256,
                    ref fieldCount,
                    mCable.Material.ShortName);

            if (mpref.ShowCableStraightLength)
            {
                str = "Straight = " +
                    Core.Units.Unit.show(Core.Units.ETUnit.LENGTH_LARGE_UNIT,
                   mCable.StraightLength,
                    Core.Units.ETUnitFormat.NICE_UNIT,
                    -1,
                    shUnit);
                addToBuffers(
                   ref buf1,
                    ref buf2,
                    256,
                    ref fieldCount,
                    str);
            }

            if (mpref.ShowCableCatenaryLength)
            {
                str = "Catenary = " +
                    Core.Units.Unit.show(Core.Units.ETUnit.LENGTH_LARGE_UNIT,
                    mCable.CatenaryLength,
                    Core.Units.ETUnitFormat.NICE_UNIT,
                    -1,
                    shUnit);
                addToBuffers(
                   ref buf1,
                    ref buf2,
                    256,
                    ref fieldCount,
                   str);
            }

            if (mpref.ShowCableWeight)
            {
                str = "W = " +
                    Core.Units.Unit.show(Core.Units.ETUnit.FORCE_UNIT,
                    mCable.Weight,
                    Core.Units.ETUnitFormat.NICE_UNIT,
                    -1,
                    shUnit);
                addToBuffers(
                    ref buf1,
                    ref buf2,
                    256,
                    ref fieldCount,
                    str);
            }
        }

        /**************************************************************************/
        public override string FlyOverText
        {
            get
            {
                // Lists name, diameter, material, weight and catenary length regardless of the
                // label filter options, one per line.
                return "Cable: " + this.dataObject.Name + "\n" +
                    " Diameter: " + Core.Units.Unit.show(Core.Units.ETUnit.LENGTH_SMALL_UNIT,
                    mCable.SectionDiameter, Core.Units.ETUnitFormat.NICE_UNIT,
                    -1, Core.Units.ETShowUnit.SHOW_UNIT) + "\n" +
                    " Material: " + mCable.Material.ShortName + "\n" +
                    " Weight: " + Core.Units.Unit.show(Core.Units.ETUnit.FORCE_UNIT,
                    mCable.Weight, Core.Units.ETUnitFormat.NICE_UNIT,
                    -1, Core.Units.ETShowUnit.SHOW_UNIT) + "\n" +
                    " Catenary Length: " + Core.Units.Unit.show(Core.Units.ETUnit.LENGTH_LARGE_UNIT,
                    mCable.CatenaryLength, Core.Units.ETUnitFormat.NICE_UNIT,
                    -1, Core.Units.ETShowUnit.SHOW_UNIT);
            }
        }
	}

	#endregion // Cable visual
}
