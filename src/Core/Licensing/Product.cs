// Stand-in for the maker's licence client (IXRARIX.Core.Licensing): the running product, which the licence
// checks are made for.

using System;

namespace IXRARIX.Core.Licensing
{
    /// <summary>
    /// The running product. The program describes itself with <see cref="Construct"/> before the licence check.
    /// </summary>
    public static class Product
    {
        /// <summary>
        /// The running product; its Name stays null until <see cref="Construct"/> runs.
        /// </summary>
        public static ProductInformation Information { get; private set; } = new ProductInformation(IXRARIXProduct.VA, null, 0, null, DateTime.MinValue);

        /// <summary>
        /// Describes the running product: product, name, major version, full version ("23.00.0003"), release date
        /// and build code (shown in <see cref="ProductInformation.ProductBuild"/>).
        /// </summary>
        public static void Construct(IXRARIXProduct product, string name, int major, string version, DateTime releaseDate, string build)
        {
            Information = new ProductInformation(product, name, major, version, releaseDate, build);
        }
    }
}
