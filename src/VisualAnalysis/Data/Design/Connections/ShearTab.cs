using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Shapes;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.Data.Shapes.Parametric;

namespace IXRARIX.VisualAnalysis.Data.Design.Connections
{
    /// <summary>
    /// A shear tab: a plate welded to the supporting member and bolted to the web of the
    /// supported one. It carries shear only, so the supported end must be free to rotate; the
    /// support must offer a flat face (a flange or a tube wall). Other framing connections derive
    /// from it and change what they accept.
    /// </summary>
    internal class ShearTab
    {
        public static ShearTab Instance { get; } = new ShearTab();

        protected ShearTab() {}

        public virtual string Name => nameof(ShearTab);

        /// <summary>
        /// Why the connection cannot be of this kind, or null when it can. support is the section
        /// of the member it frames into.
        /// </summary>
        public string Validate(Connection connection, ISection support)
        {
            if (!connection.CanCheck)
                return $"{connection.Name} is the end of a rigid link.";
            if (!ValidReleases(connection))
                return $"The end releases of {connection.Name} do not suit a {Name} connection.";
            if (support == null || !IsValidSupportSection(support))
                return $"The supporting section of {connection.Name} does not suit a {Name} connection.";
            return null;
        }

        /// <summary>
        /// The end carries shear (DY not released) and no moment (RZ released).
        /// </summary>
        protected virtual bool ValidReleases(Connection connection)
        {
            return !connection.Member.IsReleased(connection.MemberEnd - 1, GlobalDOF.DY)
                   && connection.Member.IsReleased(connection.MemberEnd - 1, GlobalDOF.RZ);
        }

        /// <summary>
        /// An I-shape, a channel, or a rectangular or round tube.
        /// </summary>
        protected virtual bool IsValidSupportSection(ISection section)
        {
            return section is I_IShape || section is IChannel || section is IRectangularTube || section is DB_RoundTube;
        }
    }
}
