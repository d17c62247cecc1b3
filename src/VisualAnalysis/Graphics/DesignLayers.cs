/*
 * Manages the design-view graphics: the member, plate and connection visuals held in three child
 * layers, and the unity colour gradient drawn on them. The shared static GradientBrush records
 * which gradient is currently applied as a texture. Clearing it before calling ResetResults makes
 * every visual be retextured, while a non-null value means each visual only swaps back to its own
 * texture brush. Reset, DeleteUnityChecks and RangeSliderChanged all go through ResetResults.
 * DeleteUnityChecks leaves the per-object visual refresh to the next Reset by setting
 * mNeedsUpdate.
 */
using IXRARIX.UI.Controls;
using IXRARIX.UI.Graphics;
using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Data.Design.Connections;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace IXRARIX.VisualAnalysis.Graphics
{
    public partial class DesignLayers : GraphicObjectLayer
    {
        /// <summary>
        /// Child layers holding the member, plate and connection visuals; the Members, Plates and
        /// Connections properties read from these.
        /// </summary>
        readonly GroupDesignLayer mGroupLayer;
        readonly MeshDesignLayer mMeshLayer;
        readonly ConnectionDesignLayer mConnectionLayer;
        /// <summary>
        /// Colour legend for unity results; its current gradient is the brush applied when results
        /// are reset, and its visibility follows the ShowUnityLegend filter.
        /// </summary>
        DesignContourBar mColorBar;
        /// <summary>
        /// Static, so every instance shares it; null means no gradient has been applied as a
        /// texture yet, so the next ResetResults must call SetTexture.
        /// </summary>
        public static Brush GradientBrush = null;
        /// <summary>
        /// Set by DeleteUnityChecks so that the next Reset reapplies the gradient and updates every
        /// design visual once, then clears it.
        /// </summary>
        bool mNeedsUpdate = false;

        public void Reset()
        {
            // Design visuals are refreshed only when unity checks were deleted since the last
            // Reset; foundation visuals below are updated on every call.
            if (mNeedsUpdate)
            {
                // Cleared first so ResetResults takes its SetTexture branch and stores the colour
                // bar's brush.
                GradientBrush = null;
                ResetResults(mColorBar.CurrentGradientBrush());
                // Only objects that already own a visual are updated, and each such visual is cast
                // to VABaseVisual3D.
                foreach (var dm in VA.Controller.Project.Design.DesignMembers.Where(dm => dm.Visual != null))
                    ((VABaseVisual3D)dm.Visual).Update();
                foreach (var dp in VA.Controller.Project.Design.DesignPlates.Where(dp => dp.Visual != null))
                    ((VABaseVisual3D)dp.Visual).Update();
                foreach (var c in VA.Controller.Project.Design.Connections.Where(c => c.Visual != null))
                    ((VABaseVisual3D)c.Visual).Update();

                mNeedsUpdate = false;
            }

            foreach (var f in VA.Controller.Project.Model.Foundations.Where(f => f.Visual != null))
                ((VABaseVisual3D)f.Visual).Update();
        }

        public void DeleteUnityChecks()
        {
            GradientBrush = null;
            ResetResults(mColorBar.CurrentGradientBrush());

            // The visuals themselves are refreshed later, by Reset.
            mNeedsUpdate = true;
        }

        /// <summary>
        /// True when a project is open and it has at least one design member, design plate,
        /// connection or foundation; false otherwise, including when no project is open.
        /// </summary>
        bool ProjectHasDesignResults
        {
            get
            {
                if (VA.Controller.IsProjectOpen)
                {
                    var design = VA.Controller.Project.Design;
                    if (design.DesignMembers != null && design.DesignMembers.Any()) return true;
                    if (design.DesignPlates != null && design.DesignPlates.Any()) return true;
                    if (design.ConnectionGroups != null && design.Connections.Any()) return true;
                    if (VA.Controller.Project.Model.Foundations.Any()) return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Creates a member visual only while the design view is active and returns null otherwise;
        /// AssignDesignMemberVisual passes the result straight to SetVisual.
        /// </summary>
        MemberDesignVisual MakeDesignMemberVisual(DesignMember dm)
        {
            MemberDesignVisual visual = null;
            if (BaseGraphics.ActiveViewType == GraphicMode.Design)
                visual = new MemberDesignVisual(dm, BaseVisual3D.VisualObjectType.DESIGN_OBJECT, mGroupLayer, mGroupLayer.BraceGroup);

            return visual;
        }

        PlateDesignVisual MakeDesignPlateVisual(DesignPlate dp)
        {
            PlateDesignVisual visual = null;
            if (BaseGraphics.ActiveViewType == GraphicMode.Design)
                visual = new PlateDesignVisual(dp, BaseVisual3D.VisualObjectType.DESIGN_OBJECT, mMeshLayer);

            return visual;
        }

        ConnectionDesignVisual MakeDesignConnectionVisual(Connection c)
        {
            ConnectionDesignVisual visual = null;
            if (BaseGraphics.ActiveViewType == GraphicMode.Design)
                visual = new ConnectionDesignVisual(c, BaseVisual3D.VisualObjectType.DESIGN_OBJECT, mConnectionLayer);

            return visual;
        }

        /// <summary>
        /// Reacts to display-filter changes by refreshing only the visuals the changed property
        /// affects; each handled case returns, so at most one runs.
        /// </summary>
        protected override void visiblePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.visiblePropertyChanged(sender, e);

            if (e.PropertyName == "ShrinkPlates" || e.PropertyName == "ShowMeshLocalAxes")
            {
                // Every child of the mesh layer is cast directly, so that layer must hold only
                // PlateDesignVisual objects.
                foreach (var mdv in mMeshLayer.Children)
                    ((PlateDesignVisual)mdv).Update();

                return;
            }

            if (e.PropertyName == "ShowUnityLegend")
            {
                // Hidden keeps the legend's layout space, unlike Collapsed.
                mColorBar.Visibility = VADesignFilter.Filter.ShowUnityLegend ? Visibility.Visible : Visibility.Hidden;
                return;
            }

            if (e.PropertyName == "ShrinkMembers" || e.PropertyName == "ShowConnections")
            {
                // The group layer can hold children that are not member visuals, so each child is
                // type-checked before it is updated.
                foreach (var mdv in mGroupLayer.Children)
                    if (mdv is MemberDesignVisual) ((MemberDesignVisual)mdv).Update();

                return;
            }
        }

        /// <summary>
        /// Applies the unity colouring. With a display type other than None and a colour bar
        /// present, a null GradientBrush means brush becomes the texture of every member, plate and
        /// connection visual and is then stored. A non-null one means each visual just restores its
        /// own texture brush as its normal brush. Otherwise unity colouring is off, and every
        /// visual's normal brush is replaced with null.
        /// </summary>
        void ResetResults(Brush brush)
        {
            if (VADesignFilter.Filter.UnityDisplayType != VADesignFilter.ETUnityDisplayType.None && mColorBar != null)
            {
                if (GradientBrush == null)
                {
                    foreach (var mdv in Members)
                        mdv.SetTexture(brush);

                    foreach (var pdv in Plates)
                        pdv.SetTexture(brush);

                    foreach (var cdv in Connections)
                        cdv.SetTexture(brush);

                    GradientBrush = brush;
                }
                else
                {
                    foreach (var mdv in Members)
                        mdv.ReplaceNormalBrush(mdv.MemberTextureBrush());

                    foreach (var pdv in Plates)
                        pdv.ReplaceNormalBrush(pdv.PlateTextureBrush());

                    foreach (var cdv in Connections)
                        cdv.ReplaceNormalBrush(cdv.ConnectionTextureBrush());
                }
            }
            else
            {
                foreach (var v in AllVisuals)
                    v.ReplaceNormalBrush(null);
            }
        }

        /// <summary>
        /// A fresh list of the member, plate and connection visuals, in that order.
        /// </summary>
        System.Collections.Generic.List<VABaseVisual3D> AllVisuals
        {
            get
            {
                var all = new System.Collections.Generic.List<VABaseVisual3D>();
                all.AddRange(Members);
                all.AddRange(Plates);
                all.AddRange(Connections);

                return all;
            }
        }

        /// <summary>
        /// Builds a new list on each read, holding only the MemberDesignVisual children of the
        /// group layer; Plates and Connections do the same for their own layers.
        /// </summary>
        System.Collections.Generic.IEnumerable<MemberDesignVisual> Members
        {
            get
            {
                var members = new System.Collections.Generic.List<MemberDesignVisual>();
                foreach (var c in mGroupLayer.Children)
                {
                    if (c is MemberDesignVisual)
                        members.Add((MemberDesignVisual)c);
                }
                return members;
            }
        }

        System.Collections.Generic.IEnumerable<PlateDesignVisual> Plates
        {
            get
            {
                var plates = new System.Collections.Generic.List<PlateDesignVisual>();
                foreach (var c in mMeshLayer.Children)
                {
                    if (c is PlateDesignVisual)
                        plates.Add((PlateDesignVisual)c);
                }
                return plates;
            }
        }

        System.Collections.Generic.IEnumerable<ConnectionDesignVisual> Connections
        {
            get
            {
                var connections = new System.Collections.Generic.List<ConnectionDesignVisual>();
                foreach (var c in mConnectionLayer.Children)
                {
                    if (c is ConnectionDesignVisual)
                        connections.Add((ConnectionDesignVisual)c);
                }
                return connections;
            }
        }

        /// <summary>
        /// A slider move rebuilds the textures from the new gradient: clearing GradientBrush forces
        /// SetTexture, and the stored brush is the clone, not the event's own brush.
        /// </summary>
        void RangeSliderChanged(object sender, LinearGradientBrushChangedEventArgs e)
        {
            GradientBrush = null;
            ResetResults(e.NewGradientBrush.Clone());
        }

        /// <summary>
        /// Refreshes the static brushes and, when a gradient is already stored, reapplies it as the
        /// texture of every design visual; with no stored gradient only the static brushes change.
        /// </summary>
        public void UpdateUngroupedVisuals()
        {
            BaseVisual3D.UpdateStaticBrushes();
            if (GradientBrush != null)
            {
                foreach (var mdv in Members)
                    mdv.SetTexture(GradientBrush);

                foreach (var pdv in Plates)
                    pdv.SetTexture(GradientBrush);

                foreach (var cdv in Connections)
                    cdv.SetTexture(GradientBrush);
            }
        }

        /// <summary>
        /// Gives the member its design visual, or null when the design view is not active; the
        /// plate and connection versions below work the same way.
        /// </summary>
        void AssignDesignMemberVisual(DesignMember dm)
        {
            dm.SetVisual(MakeDesignMemberVisual(dm));
        }

        void AssignDesignPlateVisual(DesignPlate dp)
        {
            dp.SetVisual(MakeDesignPlateVisual(dp));
        }

        void AssignDesignConnectionVisual(Connection c)
        {
            c.SetVisual(MakeDesignConnectionVisual(c));
        }
    }
}
