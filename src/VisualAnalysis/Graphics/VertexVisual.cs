/*
 * Draws an area vertex as a small sphere and supplies its name label and hover coordinates. One
 * static sphere mesh, sized by the VertexRadius preference, is shared by all instances.
 * UpdateStaticObjects rebuilds it when BaseGraphics raises PreferencesChangedEvent, or lazily
 * while it is still null. Each visual positions the sphere through a transform that
 * SetTransformation updates from the vertex coordinates, and the line and picture views use the
 * same model group.
 */
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using Ab3d.Meshes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace IXRARIX.VisualAnalysis.Graphics {
    public class VertexVisual : VABaseVisual3D {
        /// <summary>
        /// Also used as the PreferenceData pixel size and hence the sphere radius; it stays zero
        /// until UpdateStaticObjects runs.
        /// </summary>
        public static Int32 vertexLength;
        public static Color vertexColor;

        private Vertex mVertex;

        // visual properties are read on a per visual basis.
        public static PreferenceData vertexPreferences = new PreferenceData(vertexLength, new SolidColorBrush(vertexColor), new SolidColorBrush(vertexColor));

        /// <summary>
        /// Frozen after each rebuild so one mesh can be shared by every vertex visual. Null means
        /// UpdateStaticObjects has not run yet.
        /// </summary>
        static Geometry3D mSphere = null;

        static void OnPreferencesChange(object sender, EventArgs args) {
			VertexVisual.UpdateStaticObjects();
		}

        /// <summary>
        /// The static subscription lasts for the process, so one preference change rebuilds the
        /// sphere and colors for every vertex visual.
        /// </summary>
        static VertexVisual() {
            BaseGraphics.PreferencesChangedEvent += OnPreferencesChange;
        }

        public static void UpdateStaticObjects() {
            vertexLength = VAGraphicSizes.VertexRadius;
            vertexColor = VAColors.VertexColorPreference.ColorValue.ToMediaColor();
            vertexPreferences = new PreferenceData(vertexLength, new SolidColorBrush(vertexColor), new SolidColorBrush(vertexColor));

            // Centered at the origin so the per-visual transform alone positions it. Its radius is
            // vertexPreferences.PixelSize and it uses a coarse subdivision of 3.
            SphereMesh3D sMesh = new SphereMesh3D(new Point3D(0, 0, 0), vertexPreferences.PixelSize, 3);
            mSphere = sMesh.Geometry;
            mSphere.Freeze();
        }

        /// <summary>
        /// The sphere model is placed in the picture-view group, which the line view then aliases.
        /// The group transform comes from the shared VisualTransform, so updating its position
        /// moves the vertex in both views.
        /// </summary>
        public VertexVisual(
            Vertex v,
            GraphicObjectLayer myLayer
        ): base(v, VisualObjectType.MODEL_OBJECT, myLayer) {
            mVertex = v;
                        
            //Both Line and Picture View have same transforms
            lineViewTransform = new VisualTransform(
                                                        VisualTransform.ETTransformType.PIXEL_ALL_TRANFORM | 
                                                        VisualTransform.ETTransformType.LINE_TRANSFORM | 
                                                        VisualTransform.ETTransformType.SELECTION_ALL_EXPANDER | 
                                                        VisualTransform.ETTransformType.OFFSET_TRANSFORM
                                                       );
            pictureViewTransform = lineViewTransform;

            // Only one model in picture view all others go empty
            pictureViewLines = new GeometryModel3D();
            pictureViewLines.Geometry = mSphere;
            pictureViewLines.Material = Material;
            pictureViewVisuals.Children.Add(pictureViewLines);

            lineViewVisuals = pictureViewVisuals;

            pictureViewVisuals.Transform = lineViewTransform.Transform;
        }

        /// <summary>
        /// Builds the shared sphere only on first use; later rebuilds come from the preference
        /// event.
        /// </summary>
        protected override void InitializeClass() {
            if (mSphere == null) {
                UpdateStaticObjects();
            }
        }

        public Vertex Vertex { get {return mVertex;}}

        protected override PreferenceData Preferences {
            get {
                if (mSphere == null) {
                    UpdateStaticObjects();
                }
                return vertexPreferences;
            }
        }

        /// <summary>
        /// The base call runs first. The position is refreshed from the vertex only for Position or
        /// Everything changes; other change types leave it in place.
        /// </summary>
        protected override void SetTransformation(IXRARIX.UI.Graphics.BaseVisual3D.ETGraphicChangeType type = IXRARIX.UI.Graphics.BaseVisual3D.ETGraphicChangeType.Everything) {
            base.SetTransformation(type);
            if (type == IXRARIX.UI.Graphics.BaseVisual3D.ETGraphicChangeType.Position || type == IXRARIX.UI.Graphics.BaseVisual3D.ETGraphicChangeType.Everything) {
                this.CurrentTransform.UpdatePosition(mVertex.X, mVertex.Y, mVertex.Z);
            }
        }

        public override List<GraphicText> Text {
            get {
                List<GraphicText> toReturn = new List<GraphicText>();
                // A label is produced only when both vertices and vertex names are shown in the
                // filter; otherwise the list is empty.
                if (VAModelFilter.Filter.ShowAreaVertices && VAModelFilter.Filter.ShowAreaVertexNames) {
                    GraphicText gh = new GraphicText();
                    gh.Paragraph = new string[1];
                    gh.Paragraph[0] = mVertex.Name;
                    gh.Location3D = new Point3D(mVertex.X, mVertex.Y, mVertex.Z);

                    // Scans every model node. If one sits exactly on this vertex, the label moves
                    // diagonally by PixelSize × BaseGraphics.PixelSize × 3 on each axis. For
                    // example, 4 × 0.01 × 3 = 0.12 is added to X, Y and Z.
                    if (VA.Controller.Project.Model.Nodes.Any(n => n.DistanceSquaredTo(mVertex).IsZero())) {
                        Double offset = this.Preferences.PixelSize * BaseGraphics.PixelSize * 3;
                        gh.Location3D = new Point3D(mVertex.X + offset, mVertex.Y + offset, mVertex.Z + offset);
                    }

                    toReturn.Add(gh);
                }
                return toReturn;
            }
        }
        /// <summary>
        /// Only the X value shows its unit suffix. Z is added only for space frame and space truss
        /// structures.
        /// </summary>
        public override string FlyOverText {
            get {
                String output = "Vertex: " + dataObject.Name + "\n";
                output += " X: " + Core.Units.Unit.show(Core.Units.ETUnit.LENGTH_LARGE_UNIT, Vertex.X, Core.Units.ETUnitFormat.NICE_UNIT, -1, Core.Units.ETShowUnit.SHOW_UNIT) + "\n";
                output += " Y: " + Core.Units.Unit.show(Core.Units.ETUnit.LENGTH_LARGE_UNIT, Vertex.Y, Core.Units.ETUnitFormat.NICE_UNIT, -1, Core.Units.ETShowUnit.NO_UNIT);
                if (VA.Controller.Project.Criteria.StructureType == VisualAnalysis.Data.StructureType.SpaceFrame || VA.Controller.Project.Criteria.StructureType == VisualAnalysis.Data.StructureType.SpaceTruss)
                    output += "\n Z: " + Core.Units.Unit.show(Core.Units.ETUnit.LENGTH_LARGE_UNIT, Vertex.Z, Core.Units.ETUnitFormat.NICE_UNIT, -1, Core.Units.ETShowUnit.NO_UNIT);

                return output;
            }
        }
    }
}
