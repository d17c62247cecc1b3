/*
 * Starts licensing in one of three modes (commercial, beta test or educational), and each mode
 * builds the shared LicenseManager kept in a static field. When a mode cannot go on, its startup
 * method ends the process with Environment.Exit, so code after a startup call runs only with a
 * usable license. ShowLicensingInformation chooses a dialog from LicenseeInformation.License.
 * OnExit passes shutdown to the LicenseManager if one was built.
 */
using System;
using System.Windows;
using IXRARIX.UI.Licensing;
using IXRARIX.Core.Licensing;
using IXRARIX.Core.Utility;


namespace IXRARIX.Licensing
{
	public static class LicensingServices
	{

		/// <summary>
		/// Set by each startup method and null until one of them runs; OnExit checks for that null.
		/// </summary>
		private static LicenseManager mLicenseManager = null;
		/// <summary>
		/// Set only by EduStartup; the Educational branch of ShowLicensingInformation depends on
		/// it.
		/// </summary>
		private static EduManager mEduManager = null;

		public static void CommercialStartup (bool betaTest = false)
		{
			// These assertions run before anything is built, so a second call, or a call made
			// before product information exists, trips them.
			Debugging.AssertCondition (mLicenseManager == null, "This should only be called once");
			Debugging.AssertString (Product.Information.Name, "Product.Construct() must have been called!");

			mLicenseManager = new LicenseManager (Product.Information.P, Product.Information.Major, Product.Information.ReleaseDate);
			if (!mLicenseManager.Startup(betaTest))
			{
				if (betaTest)
				{
					MessageBox.Show ("Sorry, this beta-test must be run on a machine with an ACTIVE license for " + Product.Information.Name, Product.Information.Name, MessageBoxButton.OK, MessageBoxImage.Hand);
				}
				// Any failed Startup ends here, but the message box shows only in beta mode.
				// PushCommunications.OnStartup below is reached only after a successful Startup.
				Environment.Exit (-1);
			}

			PushCommunications.OnStartup();
		}

		public static void ShowStartupUI (Window owner)
		{
		}

		public static void ShowLicensingInformation ()
		{
			switch (LicenseeInformation.License)
			{
			case LicenseType.Educational:
				mEduManager.ShowLicenseInformationDialog ();
				break;
			case LicenseType.None:
				MessageBox.Show ("License is unavailable. Please contact sales@vendor.example for assistance.", Product.Information.Name, MessageBoxButton.OK, MessageBoxImage.Hand);
				break;
			default:
				mLicenseManager.ShowLicenseInformationDialog ();
				break;
			}
		}

		public static void OnExit ()
		{
			if (mLicenseManager != null)
			{
				mLicenseManager.OnExit ();
			}
		}

		public static void BetaTestStartup (int betaBuild, DateTime betaExpires)
		{
			if (NotExpired (betaExpires))
			{
				// Trials are turned off only when the beta is still in date; an expired beta exits
				// with code 0 instead.
				FreeTrialManager.DisableTrials ();

				mLicenseManager = new LicenseManager (Product.Information.P, Product.Information.Major, Product.Information.ReleaseDate);
				mLicenseManager.Test ("Courtesy of IXRARIX, Inc.", "Beta Tester", "support@vendor.example", betaExpires);
				MessageBox.Show (string.Format ("Welcome to {0}, beta test #{1}.\r\n\r\nThis test expires {2}, please report issues to 'support@vendor.example'.",
					Product.Information.ProductNameAndVersion, betaBuild, betaExpires.ToShortDateString ()),
					Product.Information.Name, MessageBoxButton.OK, MessageBoxImage.Asterisk);
			}
			else
			{
				MessageBox.Show ("Sorry, this beta test release has expired. Please check at www.vendor.example for a new beta-test or released product to download.",
					Product.Information.Name, MessageBoxButton.OK, MessageBoxImage.Hand);
				Environment.Exit (0);
			}
		}

		public static void EduStartup (DateTime eduExpiration)
		{
			// A LicenseManager is built in this mode too, so OnExit still has one to shut down.
			mLicenseManager = new LicenseManager (Product.Information.P, Product.Information.Major, Product.Information.ReleaseDate);

			mEduManager = new EduManager (Product.Information.P, Product.Information.Major, eduExpiration);
			mEduManager.OnStartup ();

			EduWelcomeDialog d = new EduWelcomeDialog (mEduManager);
			bool? result = d.ShowDialog ();
			// The program goes on only if the dialog returns true and the manager reports
			// Unlocked; a cancelled dialog or a locked state exits.
			if (result != true || mEduManager.State != EduState.Unlocked)
			{
				Environment.Exit (0);
			}
		}

		private static bool NotExpired (DateTime expirationDate)
		{
			// The expiry day itself still counts as valid: on that day Compare returns 0, and 0 <=
			// 0 is true.
			return DateTime.Compare (SecureDate.Today, expirationDate) <= 0;
		}
	}
}
