using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data.Load.ASCE7
{
    /// <summary>
    /// A load of the user's load library: a named total pressure of a load source, with the loads
    /// that make it up, as held in the UserLoads.xml file.
    /// </summary>
    public class UserLoad
    {
        /// <summary>
        /// The version of the file format that writes magnitudes as plain numbers in internal
        /// units; older files (without a version) give each magnitude as text with its unit, such
        /// as "20 psf".
        /// </summary>
        private const int mCurrentVersion = 20201105;

        private readonly string mName;
        private readonly LoadSource mSource;
        private readonly double mMagnitude;
        private readonly IReadOnlyList<(string Name, double Magnitude)> mComponents;

        /// <summary>
        /// Reads a UserLoad element: Name, Source (by its load-helper name), TotalLoad and the
        /// Load elements (each with a Name and a Magnitude) of ContributingLoads.
        /// </summary>
        public UserLoad(XElement xml, bool isLegacyFormat)
        {
            mName = (string)xml.Element("Name");
            mSource = ReadSource((string)xml.Element("Source"));
            mMagnitude = ReadMagnitude(xml.Element("TotalLoad"), isLegacyFormat);
            mComponents = (xml.Element("ContributingLoads")?.Elements("Load") ?? Enumerable.Empty<XElement>())
                .Select(l => ((string)l.Element("Name"), ReadMagnitude(l.Element("Magnitude"), isLegacyFormat)))
                .ToList();
        }

        /// <summary>
        /// A load of the source with the name, whose total is the sum of the loads that make it up
        /// (pressures in internal units).
        /// </summary>
        public UserLoad(string name, LoadSource source, IEnumerable<(string Name, double Magnitude)> components)
        {
            mName = name;
            mSource = source;
            mComponents = components.ToList();
            mMagnitude = mComponents.Sum(c => c.Magnitude);
        }

        /// <summary>
        /// Whether a UserLoads document was written before magnitudes were stored as numbers.
        /// </summary>
        public static bool IsLegacyFormat(XElement xml) => ((int?)xml.Element("Version") ?? 0) < mCurrentVersion;

        public string Name => mName;

        public LoadSource Source => mSource;

        /// <summary>The total pressure, in internal units.</summary>
        public double Magnitude => mMagnitude;

        /// <summary>The loads that make up the total, each with its pressure in internal units.</summary>
        public IReadOnlyList<(string Name, double Magnitude)> Components => mComponents;

        private static LoadSource ReadSource(string name)
        {
            foreach (var source in EnumHelpers.EnumerateEnum<LoadSource>())
            {
                if (LoadUtilities.LoadHelperSourceName(source) == name)
                    return source;
            }
            throw new IXRARIXException("Unknown load source: " + name);
        }

        private static double ReadMagnitude(XElement xml, bool isLegacyFormat)
        {
            if (!isLegacyFormat)
                return (double)xml;

            var error = ETUnitError.NO_UNIT_ERROR;
            double value = Unit.parse(ETUnit.PRESSURE_UNIT, (string)xml, ref error);
            if (error != ETUnitError.NO_UNIT_ERROR)
                throw new IXRARIXException("Not a pressure: " + (string)xml);
            return value;
        }

        /// <summary>
        /// Two loads are equal when their names, sources, totals and contributing loads (names and
        /// pressures, in order) are.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as UserLoad);

        public override int GetHashCode() => (int)Source;

        public bool Equals(UserLoad other)
        {
            return !(other is null) && Name == other.Name && Source == other.Source && DoubleUtility.Equals(Magnitude, other.Magnitude)
                && Components.Select(c => c.Name).SequenceEqual(other.Components.Select(c => c.Name))
                && Components.Select(c => c.Magnitude).SequenceEqual(other.Components.Select(c => c.Magnitude), DoubleUtility.EqualityComparer);
        }

        public static bool operator ==(UserLoad a, UserLoad b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (a is null || b is null) return false;
            return a.Equals(b);
        }

        public static bool operator !=(UserLoad a, UserLoad b) => !(a == b);
    }
}
