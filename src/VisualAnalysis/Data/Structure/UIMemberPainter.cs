/*
 * Holds which groups of member properties format painting takes from one source member, and builds
 * a painted member for each target. Paint starts from a new member made from the target and
 * overwrites only the groups switched on. Shape and material are on by default; the other groups
 * stay off until the user turns them on.
 */
using System.Collections.Generic;
using System.ComponentModel;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.VisualAnalysis.Data.Structure
{
    /// <summary>
    /// Format painting: copies the chosen properties of a source member onto other members.
    /// </summary>
    public class UIMemberPainter : UIObject
    {
        private readonly Member mSource;

        public UIMemberPainter(Member source, List<Member> members)
        {
            // The source is kept, not copied, so Paint reads its properties as they are at each
            // call.
            mSource = source;
            Members = members;
            PaintSection = true;
            PaintMaterial = true;
        }

        [Browsable(false)]
        public Member Source => mSource;

        [Browsable(false)]
        public List<Member> Members { get; }

        [Category("Paint"), DisplayName("Shape"), BooleanText("Yes", "No")]
        public bool PaintSection { get; set; }

        [Category("Paint"), DisplayName("Material"), BooleanText("Yes", "No")]
        public bool PaintMaterial { get; set; }

        [Category("Paint"), DisplayName("Beta Angle"), BooleanText("Yes", "No")]
        public bool PaintBeta { get; set; }

        [Category("Paint"), DisplayName("End Releases"), BooleanText("Yes", "No")]
        public bool PaintReleases { get; set; }

        [Category("Paint"), DisplayName("End Zones and Offsets"), BooleanText("Yes", "No")]
        public bool PaintEndZones { get; set; }

        [Category("Paint"), DisplayName("Stiffness, Action and Framing"), BooleanText("Yes", "No")]
        public bool PaintBehaviour { get; set; }

        /// <summary>
        /// A copy of the target with the chosen properties of the source.
        /// </summary>
        public Member Paint(Member target)
        {
            // Every assignment below goes to the new member m, not to target, so the caller
            // decides whether the painted member replaces the target.
            var m = new Member(target);
            if (PaintSection)
            {
                // Shape, taper flag and taper move together, so Paint never leaves the target's
                // own taper on the source's shape.
                m.Section = mSource.Section;
                m.IsTapered = mSource.IsTapered;
                m.Taper = mSource.Taper;
            }
            if (PaintMaterial)
                m.Material = mSource.Material;
            if (PaintBeta)
                m.Beta = mSource.Beta;
            if (PaintReleases)
            {
                // Releases and semi-rigid end settings move together.
                m.Releases = mSource.Releases;
                m.SemiRigidEnds = mSource.SemiRigidEnds;
            }
            if (PaintEndZones)
            {
                // Both ends' zones, widths and percents move as one group, together with the Y and
                // Z offsets.
                m.EndZone1 = mSource.EndZone1;
                m.EndZone2 = mSource.EndZone2;
                m.EndZoneWidth1 = mSource.EndZoneWidth1;
                m.EndZoneWidth2 = mSource.EndZoneWidth2;
                m.EndZonePercent1 = mSource.EndZonePercent1;
                m.EndZonePercent2 = mSource.EndZonePercent2;
                m.OffsetY = mSource.OffsetY;
                m.OffsetZ = mSource.OffsetZ;
            }
            if (PaintBehaviour)
            {
                // Loops over every MemberStiffness value, so a value added to that enum is painted
                // without a change here.
                foreach (Core.Engineering.MemberStiffness s in System.Enum.GetValues(typeof(Core.Engineering.MemberStiffness)))
                    m.SetStiffnessFactor(s, mSource.StiffnessFactor(s));
                m.Action = mSource.Action;
                m.FramingType = mSource.FramingType;
                m.ConnectCrossings = mSource.ConnectCrossings;
                m.Weightless = mSource.Weightless;
            }
            return m;
        }
    }
}
