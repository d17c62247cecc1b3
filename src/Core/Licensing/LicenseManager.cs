// Stand-in for the maker's licence client (IXRARIX.Core.Licensing) and its licence server. The server is not
// rebuilt: the stand-in always refuses. Startup finds no licence, so LicensingServices.CommercialStartup ends the
// program as it does where no licence is installed, and a test licence is never installed. It reads no key,
// setting, date or file and calls no web address.

using System;
using IXRARIX.Core.Utility;

namespace IXRARIX.Core.Licensing
{
    /// <summary>
    /// Checks out the licence of a product's major version at start and hands it back at exit.
    /// </summary>
    public class LicenseManager
    {
        private readonly IXRARIXProduct mProduct;
        private readonly int mMajor;
        private readonly DateTime mReleaseDate;

        public LicenseManager(IXRARIXProduct product, int major, DateTime releaseDate)
        {
            mProduct = product;
            mMajor = major;
            mReleaseDate = releaseDate;
        }

        /// <summary>
        /// Asks the licence server for a licence of this product and version; true when one is in force. The
        /// stand-in server refuses every request, so this is false and <see cref="LicenseeInformation"/> keeps
        /// reporting no licence.
        /// </summary>
        public bool Startup(bool betaTest)
        {
            Log.Warning(string.Format("No licence for {0} {1} (released {2:d}): the licence server refuses.", mProduct, mMajor, mReleaseDate));
            return false;
        }

        /// <summary>
        /// Asks the licence server for a test licence for the given licensee, running until the expiry date. The
        /// stand-in server refuses, so no licence is installed.
        /// </summary>
        public void Test(string company, string engineer, string email, DateTime expires)
        {
            Log.Warning(string.Format("No test licence for {0} {1}: the licence server refuses.", mProduct, mMajor));
        }

        /// <summary>
        /// Hands a checked-out licence back to the server. The stand-in never checks one out, so there is none to
        /// hand back.
        /// </summary>
        public void OnExit()
        {
        }

        /// <summary>
        /// Tells the user which licence is in force and who holds it.
        /// </summary>
        public void ShowLicenseInformationDialog()
        {
            MessageBoxLink.ShowInfo(string.Format("License: {0}\nLicense ID: {1}\nCompany: {2}\nEngineer: {3}",
                LicenseeInformation.LicenseText(LicenseeInformation.License), LicenseeInformation.LicenseID,
                LicenseeInformation.Company, LicenseeInformation.Engineer), Product.Information.Name);
        }
    }
}
