/*
 * Draws one node's analysis result in a 3D view: a sphere for the node plus arrow meshes for its
 * nonzero support reactions, along with on-screen labels and hover text for reactions and
 * displacements. The arrow and sphere meshes are static and shared by all instances.
 * UpdateStaticObjects builds them on first use, detected by XReactionArrow being null, and
 * rebuilds them on every graphics-preference change. RefreshGeometry first calls
 * SetTransformation, which places the visual at the undisplaced location shifted by the amplified
 * displacement and records that point in mPosition. It then merges the meshes chosen by the result
 * filter into one model. Text and FlyOverText use mPosition as their anchor, so they rely on
 * SetTransformation having run.
 */
namespace IXRARIX.VisualAnalysis.Graphics
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Media;
    using System.Windows.Media.Media3D;
    using IXRARIX.Core.Engineering;
    using IXRARIX.Core.Geometry;
    using IXRARIX.Core.Interfaces;
    using IXRARIX.Core.Engineering.Results;
    using IXRARIX.Core.Utility;
    using IXRARIX.UI.Graphics;
    using IXRARIX.UI.Utilities;
    using IXRARIX.VisualAnalysis.Data;
    using IXRARIX.VisualAnalysis.Data.Results;
    using IXRARIX.VisualAnalysis.Data.Structure;
    using IXRARIX.VisualAnalysis.Management;
    using UColor = IXRARIX.UI.Utilities.ColorUtility;
    using System.Windows;
    using Point3D = System.Windows.Media.Media3D.Point3D;
    using Vector3D = System.Windows.Media.Media3D.Vector3D;

    /// <summary>
    /// One instance per node result. Its picture-view and line-view content is the same collection
    /// under one transform, so the node and its reaction arrows look the same in both view modes.
    /// </summary>
    public class NodalResultVisual : VABaseVisual3D
    {
        #region Static Members

        /// <summary>
        /// Unit sphere geometry for the node, built at the node pixel radius and frozen so every
        /// instance's sphere model can share it.
        /// </summary>
        static Geometry3D mSphere;
        /// <summary>
        /// Node-colored material applied to the sphere in the normal material state. It is frozen
        /// once it is built.
        /// </summary>
        static DiffuseMaterial mSphereMaterial;

        /// <summary>
        /// Arrow length and line thickness in pixels. The mesh builders use them, and Text reuses
        /// the length to offset labels from the node.
        /// </summary>
        static int reactionArrowPixelLength;
        static int reactionArrowPixelLineThickness;
        static Color reactionColor;
        static Color nodeColor;
        static int nodePixelRadius;
        
        /// <summary>
        /// Chooses the arrow style. When true, the arrow for a positive reaction is built along the
        /// positive axis. When false, it is built along the negative axis with the Arrow flag set
        /// to true, and Text negates values so the labels follow the arrows.
        /// </summary>
        public static bool drawReactionAway;

        #endregion

        #region Members

        private NodeResult mResult;
        private GeometryModel3D mSphereModel;
        /// <summary>
        /// When this initializer runs, reactionColor still holds its default value. The brushes
        /// used for drawing come from the replacement made in UpdateStaticObjects.
        /// </summary>
        private static BaseVisual3D.PreferenceData reactionPreferences = new BaseVisual3D.PreferenceData(2.5, new SolidColorBrush(reactionColor), new SolidColorBrush(reactionColor));

        /// <summary>
        /// Shared meshes for positive reaction values, one per axis: straight arrows for forces and
        /// arc arrows for moments. They stay null until UpdateStaticObjects runs, and a null
        /// XReactionArrow is the "not built yet" test.
        /// </summary>
        public static MeshGeometry3D XReactionArrow = null;
        public static MeshGeometry3D YReactionArrow = null;
        public static MeshGeometry3D ZReactionArrow = null;
        public static MeshGeometry3D XReactionArcArrow = null;
        public static MeshGeometry3D YReactionArcArrow = null;
        public static MeshGeometry3D ZReactionArcArrow = null;

        /// <summary>
        /// Counterparts used when the reaction value is negative. GetArrow picks between these and
        /// the positive set by sign.
        /// </summary>
        public static MeshGeometry3D NegXReactionArrow = null;
        public static MeshGeometry3D NegYReactionArrow = null;
        public static MeshGeometry3D NegZReactionArrow = null;
        public static MeshGeometry3D NegXReactionArcArrow = null;
        public static MeshGeometry3D NegYReactionArcArrow = null;
        public static MeshGeometry3D NegZReactionArcArrow = null;

        /// <summary>
        /// Point where the node is drawn, in view coordinates, including any amplified
        /// displacement. It is set only by SetTransformation and anchors all labels.
        /// </summary>
        private Point3D mPosition;

        #endregion

        /// <summary>
        /// Rebuilds the shared meshes and colors whenever the graphics preferences change.
        /// </summary>
        static void OnPreferencesChange(object sender, EventArgs args)
        {
            UpdateStaticObjects();
        }

        /// <summary>
        /// The subscription is static, so each preference change rebuilds the shared objects once
        /// for the whole class, not once per instance.
        /// </summary>
        static NodalResultVisual()
        {
            BaseGraphics.PreferencesChangedEvent += (OnPreferencesChange);
        }

        /// <summary>
        /// Reads the size, color and arrow-style preferences and rebuilds every shared mesh and
        /// material from them. The fields are reassigned, not mutated. Instances pick up new arrow
        /// meshes on their next RefreshGeometry, but an existing sphere model keeps the geometry it
        /// was given in its constructor.
        /// </summary>
        public static void UpdateStaticObjects()
        {
            reactionArrowPixelLength = VAGraphicSizes.NodalReactionLength;
            reactionArrowPixelLineThickness = VAGraphicSizes.NodalReactionThickness;
            reactionColor = VAColors.NodalReactionColorPreference.ColorValue.ToMediaColor();
            reactionPreferences = new BaseVisual3D.PreferenceData(2.5, new SolidColorBrush(reactionColor), new SolidColorBrush(reactionColor));

            drawReactionAway = VAPreferences.DrawReactionsAway.BoolValue;

            // Both branches fill all six straight-arrow fields. Only the axis sign and the Arrow
            // flag differ, so GetArrow needs no knowledge of the mode.
            if (drawReactionAway)
            {
                XReactionArrow = Arrow(new Vector3D(1, 0, 0), reactionArrowPixelLength, reactionArrowPixelLineThickness, false, 3);
                YReactionArrow = Arrow(new Vector3D(0, 1, 0), reactionArrowPixelLength, reactionArrowPixelLineThickness, false, 3);
                ZReactionArrow = Arrow(new Vector3D(0, 0, 1), reactionArrowPixelLength, reactionArrowPixelLineThickness, false, 3);

                NegXReactionArrow = Arrow(new Vector3D(-1, 0, 0), reactionArrowPixelLength, reactionArrowPixelLineThickness, false, 3);
                NegYReactionArrow = Arrow(new Vector3D(0, -1, 0), reactionArrowPixelLength, reactionArrowPixelLineThickness, false, 3);
                NegZReactionArrow = Arrow(new Vector3D(0, 0, -1), reactionArrowPixelLength, reactionArrowPixelLineThickness, false, 3);
            }
            else
            {
                // In this mode the mesh stored for a positive X reaction points along -X. For
                // example, a reaction of +10 in X draws along -X, and one of -10 draws along +X.
                XReactionArrow = Arrow(new Vector3D(-1, 0, 0), reactionArrowPixelLength, reactionArrowPixelLineThickness, true, 3);
                YReactionArrow = Arrow(new Vector3D(0, -1, 0), reactionArrowPixelLength, reactionArrowPixelLineThickness, true, 3);
                ZReactionArrow = Arrow(new Vector3D(0, 0, -1), reactionArrowPixelLength, reactionArrowPixelLineThickness, true, 3);

                NegXReactionArrow = Arrow(new Vector3D(1, 0, 0), reactionArrowPixelLength, reactionArrowPixelLineThickness, true, 3);
                NegYReactionArrow = Arrow(new Vector3D(0, 1, 0), reactionArrowPixelLength, reactionArrowPixelLineThickness, true, 3);
                NegZReactionArrow = Arrow(new Vector3D(0, 0, 1), reactionArrowPixelLength, reactionArrowPixelLineThickness, true, 3);
            }
            // Arc arrows sweep a quarter turn (PI / 2) about their axis and are built the same way
            // in both modes. For this reason Text does not negate moment values.
            XReactionArcArrow = ArcArrow(new Vector3D(1, 0, 0), reactionArrowPixelLength, reactionArrowPixelLineThickness, false, Math.PI / 2);
            YReactionArcArrow = ArcArrow(new Vector3D(0, 1, 0), reactionArrowPixelLength, reactionArrowPixelLineThickness, false, Math.PI / 2);
            ZReactionArcArrow = ArcArrow(new Vector3D(0, 0, 1), reactionArrowPixelLength, reactionArrowPixelLineThickness, false, Math.PI / 2);

            NegXReactionArcArrow = ArcArrow(new Vector3D(-1, 0, 0), reactionArrowPixelLength, reactionArrowPixelLineThickness, false, Math.PI / 2);
            NegYReactionArcArrow = ArcArrow(new Vector3D(0, -1, 0), reactionArrowPixelLength, reactionArrowPixelLineThickness, false, Math.PI / 2);
            NegZReactionArcArrow = ArcArrow(new Vector3D(0, 0, -1), reactionArrowPixelLength, reactionArrowPixelLineThickness, false, Math.PI / 2);

            nodePixelRadius = VAGraphicSizes.NodeRadius;
            // Sphere centred at the origin. The visual's transform moves it to the node position.
            var node = new Ab3d.Meshes.SphereMesh3D(new Point3D(0,0,0), nodePixelRadius, 3);
            mSphere = node.Geometry;
            // Freezing makes the geometry unchangeable, so it can be shared by many
            // GeometryModel3D instances.
            mSphere.Freeze();

            nodeColor = VAColors.NodeColorPreference.ColorValue.ToMediaColor();
            mSphereMaterial =  new DiffuseMaterial(new SolidColorBrush(nodeColor));
            mSphereMaterial.Freeze();
        }

        #region Constructor

        /// <summary>
        /// Stores the result and sets up a single transform combining pixel sizing, line,
        /// selection-expander and offset behavior. The sphere is added straight away, so a node
        /// appears even before the first RefreshGeometry.
        /// </summary>
        public NodalResultVisual(NodeResult nr, GraphicObjectLayer layer)
            : base(nr, VisualObjectType.RESULT_OBJECT, layer)
        {
            this.mResult = nr;

            this.lineViewTransform = new VisualTransform(VisualTransform.ETTransformType.PIXEL_ALL_TRANFORM | VisualTransform.ETTransformType.LINE_TRANSFORM | VisualTransform.ETTransformType.SELECTION_ALL_EXPANDER | VisualTransform.ETTransformType.OFFSET_TRANSFORM);
            // Both view modes share one transform object, so position updates apply to both.
            this.pictureViewTransform = lineViewTransform;

            mSphereModel = new GeometryModel3D();
            mSphereModel.Geometry = mSphere;
            // The sphere starts with the visual's own material. SetMaterial later swaps in the
            // node-colored material in the normal state.
            mSphereModel.Material = this.Material;
            this.pictureViewVisuals.Children.Add(mSphereModel);

            // The line view is the same collection as the picture view, so anything added or
            // cleared in one happens in the other.
            this.lineViewVisuals = this.pictureViewVisuals;
            this.lineViewVisuals.Transform = this.lineViewTransform.Transform;
        }

        /// <summary>
        /// Builds the shared objects on first use if no instance or preference change has built
        /// them yet.
        /// </summary>
        protected override void InitializeClass()
        {
            if (NodalResultVisual.XReactionArrow == null)
            {
                UpdateStaticObjects();
            }
        }
        /// <summary>
        /// Applies the same lazy build before returning the shared preferences: line width 2.5 and
        /// reaction-colored brushes.
        /// </summary>
        protected override BaseVisual3D.PreferenceData Preferences
        {
            get
            {
                if (NodalResultVisual.XReactionArrow == null)
                {
                    UpdateStaticObjects();
                }
                return NodalResultVisual.reactionPreferences;
            }
        }

        /// <summary>
        /// Name of the node this result belongs to, taken from the current result.
        /// </summary>
        public string NodeName { get { return this.mResult.NodeName;} }
        /// <summary>
        /// Replaces the result this visual reads from. Nothing is redrawn here; the new values
        /// appear on the next RefreshGeometry or Text read.
        /// </summary>
        public override void UpdateResult(Result r)
        {
            this.mResult = r as NodeResult;
            dataObject = r;
        }
        #endregion

        #region Display

        /// <summary>
        /// Recomputes the position first, then rebuilds all content from scratch. The order matters
        /// because Clear also removes the sphere, which is re-added only when nodes are shown.
        /// </summary>
        protected override void RefreshGeometry()
        {
            SetTransformation(ETGraphicChangeType.Everything);

            this.pictureViewLines = new GeometryModel3D();
            this.pictureViewVisuals.Children.Clear();

            // Pixel transformations are cleared before the content is rebuilt.
            this.ClearPixelTransformations();

            // All reaction arrows are merged into this single mesh so they render as one model
            // with one material.
            MeshGeometry3D combinedTris = new MeshGeometry3D();

            // A component is drawn only if the master reaction toggle is on, its own toggle is on,
            // and DoubleUtility.IsZero rejects it as zero. For example, a DX reaction of -12.5
            // with ShowFXReaction on merges NegXReactionArrow.
            if (VAResultFilter.Filter.ShowNodalReactions)
            {
                if (VAResultFilter.Filter.ShowFXReaction)
                {
                    if (!DoubleUtility.IsZero(mResult.Reaction(GlobalDOF.DX)))
                    {
                        MergeMeshGeometries(GetArrow(GlobalDOF.DX, mResult.Reaction(GlobalDOF.DX)), ref combinedTris);
                    }
                }
                if (VAResultFilter.Filter.ShowFYReaction)
                {
                    if (!DoubleUtility.IsZero(mResult.Reaction(GlobalDOF.DY)))
                    {
                        MergeMeshGeometries(GetArrow(GlobalDOF.DY, mResult.Reaction(GlobalDOF.DY)), ref combinedTris);
                    }
                }
                if (VAResultFilter.Filter.ShowFZReaction)
                {
                    if (!DoubleUtility.IsZero(mResult.Reaction(GlobalDOF.DZ)))
                    {
                        MergeMeshGeometries(GetArrow(GlobalDOF.DZ, mResult.Reaction(GlobalDOF.DZ)), ref combinedTris);
                    }
                }
                if (VAResultFilter.Filter.ShowMXReaction)
                {
                    if (!DoubleUtility.IsZero(mResult.Reaction(GlobalDOF.RX)))
                    {
                        MergeMeshGeometries(GetArrow(GlobalDOF.RX, mResult.Reaction(GlobalDOF.RX)), ref combinedTris);
                    }
                }
                if (VAResultFilter.Filter.ShowMYReaction)
                {
                    if (!DoubleUtility.IsZero(mResult.Reaction(GlobalDOF.RY)))
                    {
                        MergeMeshGeometries(GetArrow(GlobalDOF.RY, mResult.Reaction(GlobalDOF.RY)), ref combinedTris);
                    }
                }
                if (VAResultFilter.Filter.ShowMZReaction)
                {
                    if (!DoubleUtility.IsZero(mResult.Reaction(GlobalDOF.RZ)))
                    {
                        MergeMeshGeometries(GetArrow(GlobalDOF.RZ, mResult.Reaction(GlobalDOF.RZ)), ref combinedTris);
                    }
                }
            }
            // The model is added even when no arrows were merged, in which case its mesh is empty.
            this.pictureViewLines = new GeometryModel3D(combinedTris, this.Material);
            this.pictureViewVisuals.Children.Add(this.pictureViewLines);

            //Node
            if (VAResultFilter.Filter.ShowNodes)
            {
                this.pictureViewVisuals.Children.Add(mSphereModel);
            }

            // Called last so the base class works on the rebuilt children.
            base.RefreshGeometry();
        }
        /// <summary>
        /// In the normal state the sphere uses the node-colored material, while the arrows keep the
        /// visual's material. In any other state this override leaves the sphere's material
        /// unchanged.
        /// </summary>
        public override void SetMaterial(bool highlight = false)
        {
            base.SetMaterial(highlight);
            if (materialState == CurrentMaterialState.NormalMaterial) this.mSphereModel.Material = mSphereMaterial;
        }
        /// <summary>
        /// Only position-related change types move the node. Other change types are passed to the
        /// base class alone.
        /// </summary>
        protected override void SetTransformation(ETGraphicChangeType type = ETGraphicChangeType.Everything)
        {
            base.SetTransformation(type);
            if (type == ETGraphicChangeType.Position || type == ETGraphicChangeType.Everything)
            {
                //set position
                IPoint3D undisp = this.mResult.UndisplacedLocation;
                // Displaced location reported by the result, wrapped as a core Point3D so it can
                // be compared with the undisplaced location.
                IXRARIX.Core.Geometry.Point3D disp = new IXRARIX.Core.Geometry.Point3D(mResult.DisplacedLocation());

                // If the node has not moved, it is drawn exactly at its undisplaced location.
                // Otherwise the offset between the two locations is scaled and added.
                if (!undisp.IsSameLocation(disp))
                {
                    IXRARIX.Core.Geometry.Vector3D offset = new IXRARIX.Core.Geometry.Vector3D(disp, mResult.UndisplacedLocation, false);
                    // For example, an offset of (0, -0.02, 0) with an amplification factor of 100
                    // places the node 2 units below its undisplaced Y.
                    offset *= DisplacementAmplificationFactor;

                    undisp = new IXRARIX.Core.Geometry.Point3D(undisp.X + offset.X, undisp.Y + offset.Y, undisp.Z + offset.Z);
                }
                // Moves the shared transform to the drawing point.
                this.CurrentTransform.UpdatePosition(undisp.X, undisp.Y, undisp.Z);
                // Also keeps that drawing point for the label anchors used in Text and
                // FlyOverText.
                this.mPosition = new Point3D(undisp.X, undisp.Y, undisp.Z);                
            }
        }

        #endregion

        #region Arow Choose

        /// <summary>
        /// Maps a degree of freedom and the sign of its value to a shared mesh. A negative value
        /// selects the Neg mesh, and zero or positive selects the other one. Translations use
        /// straight arrows and rotations use arc arrows. Any other DOF triggers a debug assertion
        /// and returns null.
        /// </summary>
        MeshGeometry3D GetArrow(GlobalDOF dir, double value)
        {
            switch (dir)
            {
                case GlobalDOF.DX:
                    return value < 0 ? NodalResultVisual.NegXReactionArrow : NodalResultVisual.XReactionArrow;
                case GlobalDOF.DY:
                    return value < 0 ? NodalResultVisual.NegYReactionArrow : NodalResultVisual.YReactionArrow;
                case GlobalDOF.DZ:
                    return value < 0 ? NodalResultVisual.NegZReactionArrow : NodalResultVisual.ZReactionArrow;
                case GlobalDOF.RX:
                    return value < 0 ? NodalResultVisual.NegXReactionArcArrow : NodalResultVisual.XReactionArcArrow;
                case GlobalDOF.RY:
                    return value < 0 ? NodalResultVisual.NegYReactionArcArrow : NodalResultVisual.YReactionArcArrow;
                case GlobalDOF.RZ:
                    return value < 0 ? NodalResultVisual.NegZReactionArcArrow : NodalResultVisual.ZReactionArcArrow;
                default:
                    Debugging.AssertCondition(false, "Bad direction in GetArrow");
                    return null;
            }
        }

        #endregion

        #region Text and FlyOver

        /// <summary>
        /// Builds labels only while nodal reactions are shown, all anchored at mPosition. Each
        /// label prints the reaction exactly as stored. Only the direction used to place the label
        /// is adjusted for the arrow mode.
        /// </summary>
        public override List<GraphicText> Text
        {
            get
            {
                List<GraphicText> texts = new List<GraphicText>();

                if (VAResultFilter.Filter.ShowNodalReactions)
                {
                    var start = mPosition;
                    if (VAResultFilter.Filter.ShowFXReaction)
                    {
                        if (!DoubleUtility.IsZero(mResult.Reaction(GlobalDOF.DX)))
                        {
                            var value = mResult.Reaction(GlobalDOF.DX);
                            // Negation mirrors the arrow meshes, which point the other way when
                            // drawReactionAway is false. For example, FX = 10 is placed using
                            // GetVector(DX, -10), while the text still shows 10.
                            if (!drawReactionAway) value = -value;
                            var dir = GetVector(GlobalDOF.DX, value);

                            texts.Add(GetArrowText(dir, start, reactionArrowPixelLength, mResult.Reaction(GlobalDOF.DX), "FX = ", IXRARIX.Core.Units.ETUnit.FORCE_UNIT));
                        }
                    }
                    if (VAResultFilter.Filter.ShowFYReaction)
                    {
                        if (!DoubleUtility.IsZero(mResult.Reaction(GlobalDOF.DY)))
                        {
                            var value = mResult.Reaction(GlobalDOF.DY);
                            if (!drawReactionAway) value = -value;
                            var dir = GetVector(GlobalDOF.DY, value);
                            texts.Add(GetArrowText(dir, start, reactionArrowPixelLength, mResult.Reaction(GlobalDOF.DY), "FY = ", IXRARIX.Core.Units.ETUnit.FORCE_UNIT));
                        }
                    }
                    if (VAResultFilter.Filter.ShowFZReaction)
                    {
                        if (!DoubleUtility.IsZero(mResult.Reaction(GlobalDOF.DZ)))
                        {
                            var value = mResult.Reaction(GlobalDOF.DZ);
                            if (!drawReactionAway) value = -value;
                            var dir = GetVector(GlobalDOF.DZ, value);

                            texts.Add(GetArrowText(dir, start, reactionArrowPixelLength, mResult.Reaction(GlobalDOF.DZ), "FZ = ", IXRARIX.Core.Units.ETUnit.FORCE_UNIT));
                        }
                    }
                    if (VAResultFilter.Filter.ShowMXReaction)
                    {
                        if (!DoubleUtility.IsZero(mResult.Reaction(GlobalDOF.RX)))
                        {
                            // Moments pass the DOF and the raw value, because the arc meshes do
                            // not change with the arrow mode.
                            texts.Add(GetArcText(GlobalDOF.RX, start, reactionArrowPixelLength, mResult.Reaction(GlobalDOF.RX), "MX = ", IXRARIX.Core.Units.ETUnit.MOMENT_UNIT));
                        }
                    }
                    if (VAResultFilter.Filter.ShowMYReaction)
                    {
                        if (!DoubleUtility.IsZero(mResult.Reaction(GlobalDOF.RY)))
                        {
                            texts.Add(GetArcText(GlobalDOF.RY, start, reactionArrowPixelLength, mResult.Reaction(GlobalDOF.RY), "MY = ", IXRARIX.Core.Units.ETUnit.MOMENT_UNIT));
                        }
                    }
                    if (VAResultFilter.Filter.ShowMZReaction)
                    {
                        if (!DoubleUtility.IsZero(mResult.Reaction(GlobalDOF.RZ)))
                        {
                            texts.Add(GetArcText(GlobalDOF.RZ, start, reactionArrowPixelLength, mResult.Reaction(GlobalDOF.RZ), "MZ = ", IXRARIX.Core.Units.ETUnit.MOMENT_UNIT));
                        }
                    }

                    // The displacement label sits inside the reaction toggle, so it appears only
                    // when reactions are also shown.
                    if (VAResultFilter.Filter.ShowNodeDisplacements)
                    {
                        // This cast expects the result's data object to be a Node.
                        var node = this.mResult.DataObject as Node;
                        bool dispExists = false;
                        // The else-if chain sets dispExists when any one of DX, DY or DZ is
                        // unsupported. A node supported in all three translations gets no
                        // displacement label.
                        if (!node.Support.IsSupportedIn(SupportDOFs.DX))
                        {
                            dispExists = true;
                        }
                        else if (!node.Support.IsSupportedIn(SupportDOFs.DY))
                        {
                            dispExists = true;
                        }
                        else if (!node.Support.IsSupportedIn(SupportDOFs.DZ))
                        {
                            dispExists = true;
                        }

                        if (dispExists)
                        {
                            // Vector between the displaced and undisplaced locations, built with
                            // the same constructor arguments SetTransformation uses.
                            var disp = new IXRARIX.Core.Geometry.Vector3D(new IXRARIX.Core.Geometry.Point3D(this.mResult.DisplacedLocation()), this.mResult.UndisplacedLocation, false);
                            // The vector is copied into a point only so Print can format the three
                            // components.
                            var disp2 = new Core.Geometry.Point3D(disp.X, disp.Y, disp.Z);
                            GraphicText gt = new GraphicText();
                            gt.LineSpacing = 0;
                            gt.Paragraph = new string[1];
                            // The label text shows the unamplified displacement, because the
                            // vector is scaled only after this line.
                            gt.Paragraph[0] = disp2.Print(-1, utilizeSciNot: true);
                            // The label is placed at the node's coordinates plus the amplified
                            // offset, the same place SetTransformation draws the sphere.
                            disp *= DisplacementAmplificationFactor;
                            var start2 = new Point3D(node.X + disp.X, node.Y + disp.Y, node.Z + disp.Z);
                            gt.Location3D = start2;

                            texts.Add(gt);
                        }
                    }
                }

                return texts;
            }
        }
        /// <summary>
        /// Lists every nonzero reaction and displacement, one per line, after the node name. Unlike
        /// Text, it ignores the per-component filter toggles and does not negate values. Only the
        /// first paragraph line of each helper-built label is used.
        /// </summary>
        public override string FlyOverText
        {
            get
            {
                string text = "Node: " + this.mResult.NodeName + "\n";
                // The start length records how long the text is before any values are added, so an
                // unchanged length later means nothing was added.
                int startLength = text.Length;   //we'll append a header saying "No Reactions" if we don't add anything to the fly over text, so store start length here
                // For mode-shape cases, only the name line is returned, and it keeps its trailing
                // newline because this return skips the final trim.
                if (VAResultFilter.Filter.VisibleResultCase.ResultCaseType == IXRARIX.FEA.ResultCaseType.ModeShape)
                {
                    return text;
                }
                //start, add reactions
                if (!DoubleUtility.IsZero(mResult.Reaction(GlobalDOF.DX)))
                {
                    var value = mResult.Reaction(GlobalDOF.DX);
                    var dir = GetVector(GlobalDOF.DX, value);

                    var gt = GetArrowText(dir, mPosition, reactionArrowPixelLength, mResult.Reaction(GlobalDOF.DX), " FX = ", IXRARIX.Core.Units.ETUnit.FORCE_UNIT);
                    text += gt.Paragraph[0] + "\n";
                }
                if (!DoubleUtility.IsZero(mResult.Reaction(GlobalDOF.DY)))
                {
                    var value = mResult.Reaction(GlobalDOF.DY);
                    var dir = GetVector(GlobalDOF.DY, value);
                    var gt = GetArrowText(dir, mPosition, reactionArrowPixelLength, mResult.Reaction(GlobalDOF.DY), " FY = ", IXRARIX.Core.Units.ETUnit.FORCE_UNIT);
                    text += gt.Paragraph[0] + "\n";
                }
                if (!DoubleUtility.IsZero(mResult.Reaction(GlobalDOF.DZ)))
                {
                    var value = mResult.Reaction(GlobalDOF.DZ);
                    var dir = GetVector(GlobalDOF.DZ, value);

                    var gt = GetArrowText(dir, mPosition, reactionArrowPixelLength, mResult.Reaction(GlobalDOF.DZ), " FZ = ", IXRARIX.Core.Units.ETUnit.FORCE_UNIT);
                    text += gt.Paragraph[0] + "\n";

                }
                if (!DoubleUtility.IsZero(mResult.Reaction(GlobalDOF.RX)))
                {
                    var gt = GetArcText(GlobalDOF.RX, mPosition, (double)reactionArrowPixelLength, mResult.Reaction(GlobalDOF.RX), " MX = ", IXRARIX.Core.Units.ETUnit.MOMENT_UNIT);
                    text += gt.Paragraph[0] + "\n";

                }
                if (!DoubleUtility.IsZero(mResult.Reaction(GlobalDOF.RY)))
                {
                    var gt = GetArcText(GlobalDOF.RY, mPosition, (double)reactionArrowPixelLength, mResult.Reaction(GlobalDOF.RY), " MY = ", IXRARIX.Core.Units.ETUnit.MOMENT_UNIT);
                    text += gt.Paragraph[0] + "\n";
                }
                if (!DoubleUtility.IsZero(mResult.Reaction(GlobalDOF.RZ)))
                {
                    var gt = GetArcText(GlobalDOF.RZ, mPosition, (double)reactionArrowPixelLength, mResult.Reaction(GlobalDOF.RZ), " MZ = ", IXRARIX.Core.Units.ETUnit.MOMENT_UNIT);
                    text += gt.Paragraph[0] + "\n";
                }

                //displacements
                if (!DoubleUtility.IsZero(mResult.Displacement(GlobalDOF.DX)))
                {
                    var value = mResult.Displacement(GlobalDOF.DX);
                    var dir = GetVector(GlobalDOF.DX, value);

                    var gt = GetArrowText(dir, mPosition, reactionArrowPixelLength, mResult.Displacement(GlobalDOF.DX), " DX = ", IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT);
                    text += gt.Paragraph[0] + "\n";
                }
                if (!DoubleUtility.IsZero(mResult.Displacement(GlobalDOF.DY)))
                {
                    var value = mResult.Displacement(GlobalDOF.DY);
                    var dir = GetVector(GlobalDOF.DY, value);
                    var gt = GetArrowText(dir, mPosition, reactionArrowPixelLength, mResult.Displacement(GlobalDOF.DY), " DY = ", IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT);
                    text += gt.Paragraph[0] + "\n";
                }
                if (!DoubleUtility.IsZero(mResult.Displacement(GlobalDOF.DZ)))
                {
                    var value = mResult.Displacement(GlobalDOF.DZ);
                    var dir = GetVector(GlobalDOF.DZ, value);

                    var gt = GetArrowText(dir, mPosition, reactionArrowPixelLength, mResult.Displacement(GlobalDOF.DZ), " DZ = ", IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT);
                    text += gt.Paragraph[0] + "\n";

                }
                if (!DoubleUtility.IsZero(mResult.Displacement(GlobalDOF.RX)))
                {
                    var gt = GetArcText(GlobalDOF.RX, mPosition, (double)reactionArrowPixelLength, mResult.Displacement(GlobalDOF.RX), " RX = ", IXRARIX.Core.Units.ETUnit.ANGLE_UNIT);
                    text += gt.Paragraph[0] + "\n";

                }
                if (!DoubleUtility.IsZero(mResult.Displacement(GlobalDOF.RY)))
                {
                    var gt = GetArcText(GlobalDOF.RY, mPosition, (double)reactionArrowPixelLength, mResult.Displacement(GlobalDOF.RY), " RY = ", IXRARIX.Core.Units.ETUnit.ANGLE_UNIT);
                    text += gt.Paragraph[0] + "\n";
                }
                if (!DoubleUtility.IsZero(mResult.Displacement(GlobalDOF.RZ)))
                {
                    var gt = GetArcText(GlobalDOF.RZ, mPosition, (double)reactionArrowPixelLength, mResult.Displacement(GlobalDOF.RZ), " RZ = ", IXRARIX.Core.Units.ETUnit.ANGLE_UNIT);
                    text += gt.Paragraph[0] + "\n";
                }

                // If no line was added, the text reads "Zero Displacement". Either way the final
                // newline is removed, so the text for a node named A with all zero values becomes
                // "Node: A\nZero Displacement".
                if (text.Length == startLength)
                {
                    //no displacement or reactions
                    text += "Zero Displacement\n";
                }

                //remove last new line characterr
                if (text.Length > 0)
                    text = text.Remove(text.Length - 1);

                // The returned text never ends in a newline unless it came through the mode-shape
                // return.
                return text;
            }
        }
        #endregion
    }
}
