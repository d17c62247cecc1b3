/*
 * Holds member visuals and reacts to model-filter property changes. Most changes call the matching
 * update on each MemberVisual child, while visibility-related filters update the visual of every
 * member in the model. It also forwards meshed-member drawing and deletion to an optional
 * MeshedMemberVisuals object. It refreshes local-axis labels against a camera when local axes are
 * shown.
 */
using Ab3d.Cameras;
using IXRARIX.UI.Graphics;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using System.ComponentModel;
using IXRARIX.VisualAnalysis.Management;
using System.Windows.Media.Media3D;
using System.Windows;

namespace IXRARIX.VisualAnalysis.Graphics
{
    public class MemberLayer : GraphicObjectLayer
    {
        public readonly GraphicObjectLayer ReleaseGroup;
        public readonly GraphicObjectLayer EndZoneGroup;
        public readonly GraphicObjectLayer MeshedMembersGroup;
        /// <summary>
        /// May be null; every use goes through the null-conditional operator, so meshed-member
        /// calls then do nothing.
        /// </summary>
        private readonly MeshedMemberVisuals mMeshedMemberVisuals;

        /// <summary>
        /// Dispatches on the changed filter property name; names not listed here are ignored.
        /// </summary>
        void Filter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ShowMemberLocalAxes")
            {
                // Only MemberVisual children are updated; other children of the layer are skipped.
                foreach (var c in Children)
                    if (c is MemberVisual) ((MemberVisual)c).UpdateLocalAxes();
            }
            else if (e.PropertyName == "ShowEndZones" || e.PropertyName == "ShowMemberEndReleases")
            {
                foreach (var c in Children)
                    if (c is MemberVisual) ((MemberVisual)c).UpdateEndReleasesAndZones();
            }
            else if (e.PropertyName == "MemberSnapPoints")
            {
                foreach (var c in Children)
                    if (c is MemberVisual) ((MemberVisual)c).UpdateSnapPoints();
            }
            else if (e.PropertyName == "ShowMembers" || e.PropertyName == "MemberNameFilter")
            {
                // Member visibility and name filter changes affect member visuals and meshed
                // members; meshed members are redrawn as a whole. The members are walked, not
                // Children, since a hidden visual leaves the layer.
                foreach (var m in VA.Controller.Project.Model.Members)
                    (m.Visual as MemberVisual)?.UpdateFilterVisibility();
                DrawMeshedMembers();
            }
            else if(e.PropertyName == "ShowRigidLinks")
            {
                // Rigid-link visibility re-runs the member filter but, unlike the ShowMembers
                // case, does not redraw the meshed members.
                foreach (var m in VA.Controller.Project.Model.Members)
                    (m.Visual as MemberVisual)?.UpdateFilterVisibility();
            }
        }

        public void DrawMeshedMembers()
        {
            mMeshedMemberVisuals?.DrawMeshedMembers();
        }

        public void DeleteMesh()
        {
            mMeshedMemberVisuals?.DeleteMesh();
        }

        /// <summary>
        /// Skipped entirely when local axes are hidden, so labels are recomputed for the given
        /// camera only while they are shown.
        /// </summary>
        public void UpdateLocalAxisText(TargetPositionCamera camera)
        {
            if (!VAModelFilter.Filter.ShowMemberLocalAxes)
                return;

            foreach (var c in Children)
            {
                if (c is MemberVisual)
                    ((MemberVisual)c).UpdateLocalAxisText(camera);
            }
        }
    }
}
