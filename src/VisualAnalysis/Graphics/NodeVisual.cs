/*
 * Draws one structural node as a small sphere in the 3D scene, adds optional support and scissor
 * child visuals, and supplies label and fly-over text. Shared static values (sphere geometry,
 * color, brush and preference data) come from UpdateStaticObjects. They are built lazily on first
 * use and rebuilt each time the global preferences-changed event fires. Each instance uses one
 * transform for both its picture and line views. On refresh or selection it creates or removes the
 * scissor child to match the node's scissor flag, and it keeps the support child positioned at the
 * node's coordinates.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Ab3d.DirectX.Controls;
using Ab3d.Meshes;
using Ab3d.Visuals;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;

namespace IXRARIX.VisualAnalysis.Graphics
{
    // ----------------------------------------------------------------------------------------------------------------
    // Node visual graphics
    // ----------------------------------------------------------------------------------------------------------------

    internal partial class NodeVisual : VABaseVisual3D
    {
        // Static
        public static int nodePixelRadius;
        public static Color nodeColor;
        public static SolidColorBrush nodeColorBrush;
        /// <summary>
        /// Built from the same radius and brush as the fields above; the one brush is passed for
        /// both brush arguments.
        /// </summary>
        public static PreferenceData nodePreferences;

        /// <summary>
        /// Subscribed once in the static constructor, so every preferences change recomputes all
        /// the shared static values below.
        /// </summary>
        private static void OnPreferencesChange(object sender, EventArgs args)
        {
            UpdateStaticObjects();
        }

        // Data
        private Node mN;

        // Visuals
        private static Geometry3D mSphere;
        /// <summary>
        /// Created lazily by UpdateSupport; once created it is kept and updated on every later
        /// UpdateSupport call.
        /// </summary>
        private NodalSupportVisual mSupport;

        // Scissors
        private ScissorVisual mScissors;

        // Layer
        private GraphicObjectLayer mSupportLayer;


        // -----------------------------------
        // Initializing Class
        // -----------------------------------

        static NodeVisual()
        {
            // maintain static objects updated on change of preferences
            // or initialization
            BaseGraphics.PreferencesChangedEvent              += new EventHandler(OnPreferencesChange);
        }
        
        /// <summary>
        /// Reads the current radius and color preferences, then builds one sphere that all node
        /// models share. Freezing the geometry makes it read-only, which lets one instance back
        /// many GeometryModel3D objects.
        /// </summary>
        public static void UpdateStaticObjects()
        {
            nodePixelRadius           = VAGraphicSizes.NodeRadius;
            nodeColor                 = VAColors.NodeColorPreference.ColorValue.ToMediaColor();
            nodeColorBrush            = new SolidColorBrush(nodeColor);
            nodePreferences           = new PreferenceData(nodePixelRadius, nodeColorBrush, nodeColorBrush);

            // The sphere is centered at the origin because each node is moved to its own X, Y, Z
            // by CurrentTransform.UpdatePosition in SetTransformation.
            SphereMesh3D sphereMesh   = new SphereMesh3D(new Point3D(0.0, 0.0, 0.0), nodePreferences.PixelSize, 4);
            mSphere                   = sphereMesh.Geometry;
            mSphere.Freeze();
        }

        // -----------------------------------
        // Initializing Instance
        // -----------------------------------
        
        public NodeVisual(Node n, GraphicObjectLayer myLayer, GraphicObjectLayer supportLayer) : 
            base(n, VisualObjectType.MODEL_OBJECT, myLayer)
        {
            // data
            mN                        = n;
            // The support layer must be stored here because UpdateSupport later passes it to each
            // new NodalSupportVisual.
            mSupportLayer             = supportLayer;
            if(n.IsScissor)
            {
                // CreateScissor casts myLayer to NodeLayer and reads ScissorGroup from it, so a
                // scissor node needs a NodeLayer as its layer.
                CreateScissor();
            }
            
            // Combines pixel scaling, line, selection-expander and offset behavior in one
            // transform; the next line reuses it for the picture view, so both views always
            // transform together.
            lineViewTransform         = new VisualTransform(
                                            VisualTransform.ETTransformType.PIXEL_ALL_TRANFORM | 
                                            VisualTransform.ETTransformType.LINE_TRANSFORM |
                                            VisualTransform.ETTransformType.SELECTION_ALL_EXPANDER | 
                                            VisualTransform.ETTransformType.OFFSET_TRANSFORM);
            
            pictureViewTransform      = lineViewTransform;
            
            pictureViewLines           = new GeometryModel3D();
            // The model uses the shared static sphere and the base class Material, so it depends
            // on mSphere being built before this constructor runs.
            pictureViewLines           = new GeometryModel3D {Geometry = mSphere, Material = Material};

            pictureViewVisuals.Children.Add(pictureViewLines);
            
            // Both view fields now refer to the same container, so assigning the transform here
            // also applies it to the picture view.
            lineViewVisuals            = pictureViewVisuals;
            lineViewVisuals.Transform  = lineViewTransform.Transform;            
        }

        // -----------------------------------
        // Node Scissors
        // -----------------------------------

        private void CreateScissor()
        {
            // This guard lets RefreshGeometry and UpdateSelection call CreateScissor every time
            // without creating duplicate scissor visuals.
            if(mScissors != null)
            {
                return;
            }
            
            mScissors                = new ScissorVisual(mN, (myLayer as NodeLayer).ScissorGroup);
            VisualChildren.Add(mScissors);
        }

        /// <summary>
        /// Detaches the scissor child, lets it remove its own visual, and clears the field so a
        /// later CreateScissor builds a new one. It does nothing when no scissor exists.
        /// </summary>
        private void RemoveScissor()
        {
            if(mScissors != null)
            {
                VisualChildren.Remove(mScissors);
                mScissors.RemoveVisual();
                mScissors                 = null;
            }
        }

        // -----------------------------------
        // Visual Support
        // -----------------------------------
        protected override void InitializeClass()
        {
            // Builds the shared statics for the first instance when no preferences change has
            // populated them yet.
            if(mSphere == null)
            {
                UpdateStaticObjects();
            }
        }

        // -----------------------------------
        // Node Accessors
        // -----------------------------------

        public Node Node => mN;

        // -----------------------------------
        // Abstract BaseVisual3D Functions
        // -----------------------------------

        protected override PreferenceData Preferences
        {
            get
            {
                // Same lazy guard as InitializeClass, so this getter never returns nodePreferences
                // before it has been set.
                if(mSphere == null)
                {
                    UpdateStaticObjects();
                }

                return (nodePreferences);
            }
        }

        /// <summary>
        /// The support is updated first and the scissor is then brought in line with the node's
        /// current flag, before the base refresh runs.
        /// </summary>
        protected override void RefreshGeometry()
        {
            UpdateSupport();
            if(mN.IsScissor)
            {
                CreateScissor();
                // mScissors cannot be null here, because CreateScissor either found an existing
                // scissor or just made one.
                mScissors.Update();
            }
            else
            {
                RemoveScissor();
            }
            base.RefreshGeometry();
        }

        public void UpdateSupport()
        {
            // A support is created only when the node is supported and supports are shown. It is
            // placed at the node's coordinates right away, because SetTransformation only moves it
            // on a later call.
            if(mSupport == null && Node.Support.IsSupported && VAModelFilter.Filter.ShowSupports)
            {
                mSupport              = new NodalSupportVisual(Node, mSupportLayer);
                VisualChildren.Add(mSupport);
                mSupport.CurrentTransform.UpdatePosition(mN.X, mN.Y, mN.Z);
            }
            if(mSupport != null)
            {
                // This runs for an existing support even if ShowSupports has since been turned
                // off, since nothing here removes it.
                mSupport.Update();
            }
        }

        protected override void SetTransformation(IXRARIX.UI.Graphics.BaseVisual3D.ETGraphicChangeType type = IXRARIX.UI.Graphics.BaseVisual3D.ETGraphicChangeType.Everything)
        {
            // The flag blocks re-entry: if base.SetTransformation leads back into this method, the
            // nested call returns at once instead of recursing.
            if(transforming)
            {
                return;
            }
            transforming          = true;
            base.SetTransformation(type);
            // Only Position and Everything move the node; other change types leave its location
            // and its support's location unchanged.
            if(type == ETGraphicChangeType.Position || type == ETGraphicChangeType.Everything)
            {
                CurrentTransform.UpdatePosition(mN.X, mN.Y, mN.Z);
                if(mSupport != null)
                {
                    mSupport.CurrentTransform.UpdatePosition(mN.X, mN.Y, mN.Z);
                }
            }
            transforming          = false;
        }
        private bool transforming = false;
        
        public override void Update()
        {
            base.Update();
        }

        /// <summary>
        /// The position is refreshed first, then the scissor is created or removed and its
        /// selection updated, and the base selection update runs last.
        /// </summary>
        public override void UpdateSelection()
        {
            SetTransformation(ETGraphicChangeType.Position);

            if(mN.IsScissor)
            {
                CreateScissor();
                mScissors.UpdateSelection();
            }
            else
            {
                RemoveScissor();
            }

            base.UpdateSelection();
        }
        
        // -----------------------------------
        // Visual Text Objects
        // -----------------------------------

        public override List<GraphicText> Text
        {
            // Returns an empty list when nodes are hidden. Otherwise it returns at most one
            // GraphicText holding one or two paragraph lines from the property buffers.
            get
            {
                List<GraphicText> textList = new List<GraphicText>();

                // check if display node text
                if(VAModelFilter.Filter.ShowNodes == false)
                {
                    return textList;
                }

                GetNodePropertyBuffers(out string buf1, out string buf2);

                if (buf1.Length > 0 || buf2.Length > 0)
                {
                    GraphicText gt = new GraphicText();
                    gt.LineSpacing = 0;

                    gt.Location3D = new Point3D(mN.X, mN.Y, mN.Z);

                    // Supported nodes get their label offset so it sits clear of the support
                    // symbol. Free nodes keep the default offset.
                    if (mN.Support.IsFree == false)
                    {
                        SupportDOFs supportDOF = mN.Support.DOFs;

                        // Example: a pinned node drawn in high quality gets an offset of (24, 24);
                        // the same node in any other quality, or a roller-type support, gets (12,
                        // 12).
                        if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.HIGH_QUALITY && 
                            (supportDOF == SupportDOFs.Pinned || supportDOF == SupportDOFs.Fixed))
                        {
                            gt.PixelOffset = new Point(24, 24);
                        }
                        else
                        {
                            gt.PixelOffset = new Point(12, 12);
                        }
                    }
                    
                    // If both buffers have text they become two lines in order. If only one has
                    // text it becomes a single line, so no empty line is ever added.
                    if(buf1.Length > 0 && buf2.Length > 0)
                    {
                        gt.Paragraph = new string[2];
                        gt.Paragraph[0] = buf1;
                        gt.Paragraph[1] = buf2;
                        
                        textList.Add(gt);
                    }
                    else if(buf1.Length > 0)
                    {
                        gt.Paragraph    = new string[1];
                        gt.Paragraph[0] = buf1;
                        
                        textList.Add(gt);
                    }
                    else if(buf2.Length > 0)
                    {
                        gt.Paragraph    = new string[1];
                        gt.Paragraph[0] = buf2;
                        
                        textList.Add(gt);
                    }
                }
                
                return textList;
            }
        }

        /// <summary>
        /// Gathers the name, location and mass, in that order, each only when its model filter
        /// switch is on, and passes each to addToBuffers to fill the two output strings. Both
        /// strings start empty, so a node with every switch off yields two empty buffers and no
        /// label.
        /// </summary>
        private void GetNodePropertyBuffers(out string buf1, out string buf2)
        {
            buf1                            = "";
            buf2                            = "";
            // firstLine and the 256 size are passed to every addToBuffers call; firstLine goes by
            // reference, so its value carries from one call to the next.
            int firstLine                   = 1;
            int stringSize                  = 256;
            VAModelFilter modelSelect       = VAModelFilter.Filter;
            VAResultFilter resultSelect     = VAResultFilter.Filter;

            if(modelSelect.ShowNodeNames == true)
            {
                string s                = mN.Name;
                
                addToBuffers(ref buf1, ref buf2, stringSize, ref firstLine, s);
            }

            string str;
            if (modelSelect.ShowNodeLocation == true)
            {
                str                     = mN.Print(-1, false, false);
                
                addToBuffers(ref buf1, ref buf2, stringSize, ref firstLine, str);
            }

            if(modelSelect.ShowNodeMass == true)
            {
                str                     = IXRARIX.Core.Units.Unit.show(IXRARIX.Core.Units.ETUnit.MASS_UNIT, mN.TranslationalMass, IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT, -1, IXRARIX.Core.Units.ETShowUnit.SHOW_UNIT);

                addToBuffers(ref buf1, ref buf2, stringSize, ref firstLine, str);
                }
        }
        
        // -----------------------------------
        // FlyOver
        // -----------------------------------
        public override string FlyOverText
        {
            get
            {
                // X is shown with its unit and Y without. Z is added only for space frame and
                // space truss projects, so other structure types show only X and Y.
                string fly                 = "Node: " + dataObject.Name + "\n";
                fly                       += " X: " + IXRARIX.Core.Units.Unit.show(IXRARIX.Core.Units.ETUnit.LENGTH_LARGE_UNIT, Node.X, IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT, -1, IXRARIX.Core.Units.ETShowUnit.SHOW_UNIT) + "\n";
                fly                       += " Y: " + IXRARIX.Core.Units.Unit.show(IXRARIX.Core.Units.ETUnit.LENGTH_LARGE_UNIT, Node.Y, IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT, -1, IXRARIX.Core.Units.ETShowUnit.NO_UNIT);

                if(IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Criteria.StructureType == IXRARIX.VisualAnalysis.Data.StructureType.SpaceFrame ||
                   IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Criteria.StructureType == IXRARIX.VisualAnalysis.Data.StructureType.SpaceTruss)
                {
                    fly                   += "\n Z: " + IXRARIX.Core.Units.Unit.show(IXRARIX.Core.Units.ETUnit.LENGTH_LARGE_UNIT, Node.Z, IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT, -1, IXRARIX.Core.Units.ETShowUnit.NO_UNIT);
                }

                // The mass line is skipped when the translational mass is zero, so nodes without
                // mass show only the name and coordinates.
                if(mN.TranslationalMass.IsZero() == false)
                {
                    fly                   += "\n" + " Mass: " + IXRARIX.Core.Units.Unit.show(IXRARIX.Core.Units.ETUnit.MASS_UNIT, mN.TranslationalMass, IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT, -1, IXRARIX.Core.Units.ETShowUnit.SHOW_UNIT);
                }
                return (fly);
            }
        }
    }
}
