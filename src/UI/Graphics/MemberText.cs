using System.Windows.Media.Media3D;
using IXRARIX.Core.Geometry;

namespace IXRARIX.UI.Graphics
{
    /// <summary>
    /// A label of a member: placed at the middle of the member's line (or of the drawn offset diagram) and running
    /// along it.
    /// </summary>
    public class MemberText : GraphicText
    {
        /// <summary>Text at the midpoint of the member's line, along the line.</summary>
        public MemberText(Line3D line)
        {
            Line = line;
            Location3D = new System.Windows.Media.Media3D.Point3D((line.StartPoint.X + line.EndPoint.X) / 2,
                (line.StartPoint.Y + line.EndPoint.Y) / 2, (line.StartPoint.Z + line.EndPoint.Z) / 2);
            Vector = new IXRARIX.Core.Geometry.Vector3D(line.EndPoint.X - line.StartPoint.X, line.EndPoint.Y - line.StartPoint.Y, line.EndPoint.Z - line.StartPoint.Z);
        }

        /// <summary>
        /// Text beside a drawn diagram of the member: at offsetMid, the diagram's point at mid-length; offsetQuarter
        /// (its point at quarter length) gives the side the text leans to.
        /// </summary>
        public MemberText(Line3D line, System.Windows.Media.Media3D.Point3D offsetMid, System.Windows.Media.Media3D.Point3D offsetQuarter) : this(line)
        {
            Location3D = offsetMid;
            QuarterPoint = offsetQuarter;
        }

        /// <summary>The member's line.</summary>
        public Line3D Line { get; }

        /// <summary>The diagram point at quarter length, when the text follows a diagram.</summary>
        public System.Windows.Media.Media3D.Point3D? QuarterPoint { get; }
    }
}
