using System.Globalization;
using System.Xml.Linq;

namespace IXRARIX.Data.Load.ASCE7
{
    /// <summary>
    /// The name of the "no user load" entry of the user-load library, and user loads rebuilt from
    /// the name, source and total pressure a project file keeps of them.
    /// </summary>
    public static class UserLoadExtensions
    {
        /// <summary>
        /// The name the load helper shows for "no user load".
        /// </summary>
        public const string NoneName = "<none>";

        /// <summary>
        /// A user load with no contributing loads.
        /// </summary>
        public static UserLoad Make(string name, LoadSource source, double magnitude)
        {
            var xml = new XElement("UserLoad",
                new XElement("Name", name),
                new XElement("Source", LoadUtilities.LoadHelperSourceName(source)),
                new XElement("TotalLoad", magnitude.ToString("R", CultureInfo.InvariantCulture)));
            return new UserLoad(xml, false);
        }

        extension(UserLoad load)
        {
            /// <summary>
            /// Whether this is the "no user load" entry (of any source).
            /// </summary>
            public bool IsNone => load == null || load.Name == NoneName;
        }
    }
}
