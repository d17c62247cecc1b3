// Stand-in for the maker's licence client (IXRARIX.Core.Licensing): what the program says about itself.

using System;

namespace IXRARIX.Core.Licensing
{
    /// <summary>
    /// The running product as <see cref="Product.Construct"/> describes it.
    /// </summary>
    public class ProductInformation
    {
        public ProductInformation(IXRARIXProduct p, string name, int major, string version, DateTime releaseDate)
            : this(p, name, major, version, releaseDate, null)
        {
        }

        public ProductInformation(IXRARIXProduct p, string name, int major, string version, DateTime releaseDate, string build)
        {
            P = p;
            Name = name;
            Major = major;
            ReleaseDate = releaseDate;
            ProductNameAndVersion = name + " " + version;
            ProductBuild = string.IsNullOrEmpty(build) ? ProductNameAndVersion : ProductNameAndVersion + " (" + build + ")";
        }

        public IXRARIXProduct P { get; }

        /// <summary>
        /// The product name, e.g. "VisualAnalysis"; null until <see cref="Product.Construct"/> runs.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The major version, e.g. 23.
        /// </summary>
        public int Major { get; }

        public DateTime ReleaseDate { get; }

        /// <summary>
        /// The name and full version, e.g. "VisualAnalysis 23.00.0003".
        /// </summary>
        public string ProductNameAndVersion { get; }

        /// <summary>
        /// The name, full version and build code, e.g. "VisualAnalysis 23.00.0003 (66B2)" (the title bar).
        /// </summary>
        public string ProductBuild { get; }
    }
}
