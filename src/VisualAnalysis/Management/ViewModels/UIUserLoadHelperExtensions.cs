using System.Collections.Generic;

namespace IXRARIX.VisualAnalysis.Management.ViewModels
{
    /// <summary>
    /// <see cref="UIUserLoadHelper.Handle(IEnumerable{UIUserLoadHelper})"/> as an extension of a
    /// selection's load helpers.
    /// </summary>
    public static class UIUserLoadHelperExtensions
    {
        /// <summary>
        /// Runs the load-helper tool once for the helpers that asked for it.
        /// </summary>
        public static void Handle( this IEnumerable<UIUserLoadHelper> objects ) => UIUserLoadHelper.Handle( objects );
    }
}
