using IXRARIX.Data.Load;
using ASCE7UserLoad = IXRARIX.Data.Load.ASCE7.UserLoad;
using ASCE7UserLoadExtensions = IXRARIX.Data.Load.ASCE7.UserLoadExtensions;

namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// The "no user load" entry of the user-load library (IXRARIX.Data.Load.ASCE7.UserLoad.None),
    /// as the load view models and helpers name it: a load that carries it is a plain load.
    /// </summary>
    public static class LibraryUserLoadExtensions
    {
        private static readonly ASCE7UserLoad mNone = ASCE7UserLoadExtensions.Make(ASCE7UserLoadExtensions.NoneName, LoadSource.Dead_Loads, 0.0);

        extension(ASCE7UserLoad)
        {
            /// <summary>
            /// The "no user load" entry: a load that carries it is a plain load.
            /// </summary>
            public static ASCE7UserLoad None => mNone;
        }
    }
}
