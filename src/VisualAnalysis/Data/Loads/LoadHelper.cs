using System;
using System.Linq;
using IXRARIX.Data.Load;
using IXRARIX.Data.Load.ASCE7;

namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// The load helper: the tool that builds user loads (the user-load library). The main window
    /// sets <see cref="Dialog"/> to the action that opens it; while none is set, the tool is not
    /// installed and loads cannot take user loads.
    /// </summary>
    public static class LoadHelper
    {
        /// <summary>
        /// Opens the load-helper tool (set by the main window).
        /// </summary>
        public static Action Dialog { get; set; }

        /// <summary>
        /// Whether the load-helper tool is available.
        /// </summary>
        public static bool IsInstalled => Dialog != null;

        /// <summary>
        /// Opens the load-helper tool; returns false when it is not installed.
        /// </summary>
        public static bool Run()
        {
            if (!IsInstalled)
                return false;
            Dialog();
            return true;
        }

        /// <summary>
        /// Whether the user-load library holds loads of the source.
        /// </summary>
        public static bool HasLoadSource(LoadSource source)
        {
            return IsInstalled && IXRARIX.Data.Load.ASCE7.UserLoadDatabase.DB.LoadsBySource(source).Any();
        }
    }
}
