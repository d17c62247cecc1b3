// Stand-in for the maker's connection design program (assembly VAConnect, not served here). The real program takes a
// connection group of a VisualAnalysis project (its connection type and the forces at each connection) and returns
// the designed connections; this stand-in designs nothing: every call answers with a message that says why, which the
// caller shows to the user.
using System.Collections.Generic;

namespace IXRARIX.VAConnect
{
    /// <summary>
    /// The entry point of the connection design program.
    /// </summary>
    public static class ConnectionDesigner
    {
        /// <summary>
        /// Designs the connections (by name) of a group of the given connection type.
        /// </summary>
        /// <returns>A description of why nothing was designed, or null on success. The stand-in never designs.</returns>
        public static string Design(string groupName, string connectionType, IReadOnlyList<string> connectionNames)
        {
            return $"Connection group \"{groupName}\" ({connectionNames.Count} {connectionType} connection(s)) was not designed: "
                + "VAConnect, the connection design program, is not available in this installation.";
        }
    }
}
