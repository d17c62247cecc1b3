using System.Collections.Generic;
using System.Collections.Immutable;
using IXRARIX.Core.Utility;

namespace IXRARIX.VisualAnalysis.Data.Design.Connections
{
    /// <summary>
    /// The connection kinds, their names and what they connect.
    /// </summary>
    public static class ConnectionEnums
    {
        /// <summary>
        /// Every connection kind, in the order the user is offered them.
        /// </summary>
        public static IReadOnlyList<CxnType> ConnectionTypes { get; } = ImmutableList.Create(CxnType.ShearTab, CxnType.WeldedFlangePlate, CxnType.BasePlate);

        public static string Name(CxnType type)
        {
            switch (type)
            {
                case CxnType.ShearTab: return "Shear Tab";
                case CxnType.WeldedFlangePlate: return "Welded Flange Plate";
                case CxnType.BasePlate: return "Base Plate";
                default: throw new IXRARIXException("Add a new CxnType?");
            }
        }

        /// <summary>
        /// True for a connection of a member to a supporting member (beam to column or girder);
        /// false for one to a support.
        /// </summary>
        public static bool IsFraming(CxnType type) => type != CxnType.BasePlate;
    }
}
