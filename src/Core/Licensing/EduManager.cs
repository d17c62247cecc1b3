// Stand-in for the maker's licence client (IXRARIX.Core.Licensing): the educational licence. The licence server
// that unlocks an educational copy is not rebuilt and the stand-in always refuses, so the copy stays locked and
// LicensingServices.EduStartup ends the program.

using System;
using IXRARIX.Core.Utility;

namespace IXRARIX.Core.Licensing
{
    /// <summary>
    /// Unlocks an educational copy of a product's major version until the school's expiry date.
    /// </summary>
    public class EduManager
    {
        private readonly IXRARIXProduct mProduct;
        private readonly int mMajor;
        private readonly DateTime mExpiration;

        public EduManager(IXRARIXProduct product, int major, DateTime expiration)
        {
            mProduct = product;
            mMajor = major;
            mExpiration = expiration;
        }

        /// <summary>
        /// Locked until the licence server unlocks the copy; the stand-in server never does.
        /// </summary>
        public EduState State { get; } = EduState.Locked;

        /// <summary>
        /// Asks the licence server to unlock this educational copy. The stand-in server refuses, so it stays locked.
        /// </summary>
        public void OnStartup()
        {
            Log.Warning(string.Format("Educational copy of {0} {1} stays locked: the licence server refuses.", mProduct, mMajor));
        }

        /// <summary>
        /// Tells the user the state of the educational licence and when it expires.
        /// </summary>
        public void ShowLicenseInformationDialog()
        {
            MessageBoxLink.ShowInfo(string.Format("Educational license: {0}\nExpires: {1:d}", State, mExpiration), Product.Information.Name);
        }
    }
}
