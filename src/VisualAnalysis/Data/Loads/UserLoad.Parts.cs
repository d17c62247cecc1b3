using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Load;

namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// The constructors of the older user load: from its parts, from the binary form that
    /// <see cref="Write"/> makes, and from a LoadCase element of the user-load file.
    /// </summary>
    public partial class UserLoad
    {
        private const int mMarker = 20161020;

        public UserLoad(string name, LoadSource source, double pressure)
        {
            mName = name;
            mSource = source;
            mPressure = pressure;
        }

        /// <summary>
        /// Reads the marker, name, pressure, short source and marker.
        /// </summary>
        public UserLoad(BinaryReader stream)
        {
            int version = ReadFile.CheckVersion(stream, "UserLoad", mMarker);
            mName = stream.ReadString();
            mPressure = stream.ReadDouble();
            mSource = (LoadSource)stream.ReadInt16();
            ReadFile.DoubleCheckVersion(stream, version);
        }

        /// <summary>
        /// Reads a LoadCase element: Name, Source (the load-helper name of the source) and
        /// Pressure (internal units).
        /// </summary>
        public UserLoad(XElement element)
        {
            mName = (string)element.Element("Name") ?? (string)element.Attribute("Name");
            string source = (string)element.Element("Source") ?? (string)element.Attribute("Source");
            mSource = LoadUtilities.FindLoadSourceFromName(source) ?? throw new IXRARIXException("Unknown load source: " + source);
            mPressure = (double?)element.Element("Pressure") ?? (double?)element.Attribute("Pressure") ?? 0.0;
        }
    }

    /// <summary>
    /// The older user-load database (the "User Loads" data folder).
    /// </summary>
    public partial class UserLoadDatabase
    {
        private UserLoadDatabase()
            : base("User Loads")
        {
            mData = new Dictionary<LoadSource, List<UserLoad>>();
            mNones = new List<string> { UserLoad.None.Name };
        }

        /// <summary>
        /// Read errors never close the program.
        /// </summary>
        protected override void SetNeedToClose(IEnumerable<BaseDataError> errors)
        {
        }
    }
}
