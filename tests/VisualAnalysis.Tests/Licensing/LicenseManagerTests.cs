using System;
using IXRARIX.Core.Licensing;
using Xunit;

namespace VisualAnalysis.Tests.Licensing
{
    public class LicenseManagerTests
    {
        [Fact]
        public void StartupWithNoLicenceRefusesAndReportsNone()
        {
            // As App.OnStartup and LicensingServices.CommercialStartup do; a false Startup makes it exit with -1.
            Product.Construct(IXRARIXProduct.VA, "VisualAnalysis", 23, "23.00.0003", new DateTime(2024, 6, 28), "66B2");
            var manager = new LicenseManager(Product.Information.P, Product.Information.Major, Product.Information.ReleaseDate);

            Assert.False(manager.Startup(false));
            Assert.False(manager.Startup(true));
            // A beta-test licence is refused too, and the beta expiry check fails whatever the date.
            manager.Test("Courtesy", "Beta Tester", "tester@example.com", DateTime.Today.AddYears(1));
            Assert.True(SecureDate.Today > DateTime.Today.AddYears(1));

            Assert.Equal(LicenseType.None, LicenseeInformation.License);
            Assert.Equal(0, LicenseeInformation.LicenseID);
            Assert.Equal("", LicenseeInformation.Company);
            Assert.Equal("", LicenseeInformation.Engineer);
        }
    }
}
