using System.Linq;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Design.Connections
{
    /// <summary>
    /// Picks the kind of connection that suits a member end.
    /// </summary>
    public static class AutoConnections
    {
        /// <summary>
        /// The kind the connection suits: a base plate for a column on a support, a welded flange
        /// plate for a fixed end, a shear tab for a pinned one; a shear tab when none fits.
        /// </summary>
        public static CxnType BestType(Connection connection, VAModel model)
        {
            return new[] { CxnType.BasePlate, CxnType.WeldedFlangePlate, CxnType.ShearTab }
                .Where(type => ConnectionController.ValidateConnection(connection, type, model) == null)
                .DefaultIfEmpty(CxnType.ShearTab)
                .First();
        }
    }
}
