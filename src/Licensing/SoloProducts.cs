/*
 * Maps each product enum value to a display name, a suite grouping, a numeric product ID, a
 * shopping cart link and, for VA only, a product level chosen from a purchased option ID. Two
 * methods check a license ID and password against a remote licensing service.
 * ValidateLicenseRegistration posts the form, reads the ProdOptionID element from the XML reply,
 * and returns that number or -1. SoloSuiteProductFromLicenseId turns the number into a suite.
 * CheckLicenseTypeMatchesProductOptionId turns it into an error message when the option ID belongs
 * to a different license type. Every network check blocks the calling thread until the reply
 * arrives.
 */
using IXRARIX.Core.Licensing;
using System.Net.Http;
using System.Xml.Linq;
using System.Text;
using System;
using System.Linq;

namespace IXRARIX.Licensing  
{
	internal static class SoloProducts
	{


		/// <summary>
		/// Any enum value without a case here, VADes or TS for example, throws
		/// NotImplementedException, so callers must pass only the listed products.
		/// </summary>
		internal static string Name (IXRARIXProduct product)
		{
			switch (product)
			{
			case IXRARIXProduct.QCW:
				return "QuickConcreteWall";
			case IXRARIXProduct.QF:
				return "QuickFooting";
			case IXRARIXProduct.QM:
				return "QuickMasonry";
			case IXRARIXProduct.QRW:
				return "QuickRWall";
			case IXRARIXProduct.SB:
				return "ShapeBuilder";
			case IXRARIXProduct.VA:
				return "VisualAnalysis";
			case IXRARIXProduct.VX:
				return "VAConnect";
			case IXRARIXProduct.VF:
				return "VisualFoundation";
			case IXRARIXProduct.VP:
				return "VisualPlate";
			case IXRARIXProduct.VS:
				return "VisualShearWall";
			case IXRARIXProduct.CB:
				return "ConcreteBending";
			case IXRARIXProduct.CS:
				return "ConcreteSection";
			default:
				throw new NotImplementedException("Unknown product");
			}
		}

		/// <summary>
		/// Only two groups are named here; every other product, VP and CB among them, falls to None
		/// rather than throwing.
		/// </summary>
		internal static SoloSuiteProduct OtherSuite (IXRARIXProduct product)
		{
			switch (product)
			{
			case IXRARIXProduct.QCW:
			case IXRARIXProduct.QF:
			case IXRARIXProduct.QM:
			case IXRARIXProduct.QRW:
				return SoloSuiteProduct.Quick;
			case IXRARIXProduct.SB:
			case IXRARIXProduct.VA:
			case IXRARIXProduct.VF:
			case IXRARIXProduct.VX:
				return SoloSuiteProduct.Building;
			default:
				return SoloSuiteProduct.None;
			}
		}

		/// <summary>
		/// Like Name, this throws for any product without a case, so the two methods accept the
		/// same set of products.
		/// </summary>
		internal static int ProductID (IXRARIXProduct product)
		{
			switch (product)
			{
			case IXRARIXProduct.QCW:
				return 232096;
			case IXRARIXProduct.QF:
				return 232048;
			case IXRARIXProduct.QM:
				return 232144;
			case IXRARIXProduct.QRW:
				return 229072;
			case IXRARIXProduct.SB:
				return 229048;
			case IXRARIXProduct.VA:
				return 234424;
			case IXRARIXProduct.VX:
				return 236392;
			case IXRARIXProduct.VF:
				return 231784;
			case IXRARIXProduct.VP:
				return 231808;
			case IXRARIXProduct.VS:
				return 231832;
			case IXRARIXProduct.CB:
				return 393760;
			case IXRARIXProduct.CS:
				return 393832;
			default:
				throw new NotImplementedException("Unknown product id");
			}
		}
		/// <summary>
		/// This method never throws: the explicit TS, BS, QS and RL cases and every unlisted value
		/// share the default option ID.
		/// </summary>
		internal static string CartBuilderUrl(IXRARIXProduct product)
		{
			switch (product)
			{
				case IXRARIXProduct.QCW:
					return CartUrl (31594);
				case IXRARIXProduct.QF:
					return CartUrl (31598);
				case IXRARIXProduct.QM:
					return CartUrl (31602);
				case IXRARIXProduct.QRW:
					return CartUrl (31606);
				case IXRARIXProduct.SB:
					return CartUrl (31617);
				case IXRARIXProduct.VA:
				case IXRARIXProduct.VADes:
				case IXRARIXProduct.VAAdv:
					return CartUrl (29135);
				case IXRARIXProduct.VX:
					return CartUrl (31641);
				case IXRARIXProduct.VF:
					return CartUrl (31621);
				case IXRARIXProduct.VP:
					return CartUrl (31625);
				case IXRARIXProduct.VS:
					return CartUrl (29135);
				case IXRARIXProduct.CB:
					return CartUrl (31633);
				case IXRARIXProduct.CS:
					return CartUrl (31637);
				case IXRARIXProduct.TS:
				case IXRARIXProduct.BS:
				case IXRARIXProduct.QS:
				case IXRARIXProduct.RL:
				default:
					return CartUrl (29135);
			}
		}
		/// <summary>
		/// A product level applies only to VA. Any other product gives AnalysisOnly whatever option
		/// ID is passed, and so does a VA option ID found in none of the three lists.
		/// </summary>
		internal static ProductLevel FindProductLevel (IXRARIXProduct product, int prodOptionId)
		{
			if (product != IXRARIXProduct.VA)
			{
				return ProductLevel.AnalysisOnly;
			}

			switch (prodOptionId)
			{
			case 17331:
			case 17333:
			case 17385:
			case 17430:
			case 19983:
			case 19987:
			case 21232:
			case 21233:
			case 26745:
			case 26746:
			case 26747:
			case 26748:
			case 26749:
			case 26750:
			case 26751:
			case 26752:
			case 29135:
			case 29445:
			case 29464:
			case 29465:
			case 29762:
			case 30745:
			case 31588:
			case 31590:
			case 32306:
			case 32430:
			case 32431:
			case 32432:
			case 33032:
			case 33034:
			case 39629:
			case 39658:
			case 39824:
			case 39825:
			case 40045:
			case 40046:
			case 40048:
			case 40049:
			case 40062:
			case 40063:
			case 40065:
			case 40066:
				return ProductLevel.Advanced;

			case 17380:
			case 17406:
			case 17429:
			case 20098:
			case 20100:
			case 21231:
			case 29446:
			case 29447:
			case 32409:
			case 32433:
			case 33031:
			case 33033:
			case 39655:
			case 39659:
			case 39827:
			case 39828:
				return ProductLevel.FullDesign;

			case 33021:
			case 33023:
			case 33025:
			case 33026:
			case 33028:
			case 33030:
			case 34608:
			case 39656:
			case 39660:
			case 39830:
			case 39831:
			case 39836:
				return ProductLevel.TwoDDesign;

			default:
				return ProductLevel.AnalysisOnly;
			}
		}

		/// <summary>
		/// Only the three named suites have IDs; None, or any other value, throws
		/// NotImplementedException.
		/// </summary>
		internal static int SuiteID (SoloSuiteProduct suite)
		{
			switch (suite)
			{
			case SoloSuiteProduct.Total:
				return 368056;
			case SoloSuiteProduct.Building:
				return 368032;
			case SoloSuiteProduct.Quick:
				return 367072;
			default:
				throw new NotImplementedException("Unknown suite");
			}
		}
		/// <summary>
		/// Each call makes one blocking network request. Its result depends only on which of the
		/// three lists holds the returned option ID.
		/// </summary>
		internal static SoloSuiteProduct SoloSuiteProductFromLicenseId (int licenseId, string password)
		{
			try
			{
				// Any failure from the server call or the XML parse is rethrown as a
				// IXRARIXException. An unlisted option ID, including the -1 for an unparsable
				// reply, gives None.
				switch (ValidateLicenseRegistration(licenseId, password))
				{
					case 26745:
					case 26746:
					case 26747:
					case 26748:
					case 29464:
					case 29465:
					case 30745:
					case 32432:
					case 40062:
					case 40063:
					case 40065:
					case 40066:
						return SoloSuiteProduct.Building;

					case 26667:
					case 26668:
					case 26669:
					case 26670:
					case 29468:
					case 29469:
					case 32743:
					case 40109:
					case 40110:
					case 40112:
					case 40113:
					case 40114:
						return SoloSuiteProduct.Quick;

					case 26749:
					case 26750:
					case 26751:
					case 26752:
					case 31588:
					case 31590:
					case 32430:
					case 32431:
					case 40045:
					case 40046:
					case 40048:
					case 40049:
						return SoloSuiteProduct.Total;

					default:
						return SoloSuiteProduct.None;
				}
			}
			catch
			{
				throw new Core.Utility.IXRARIXException("Unable to match the license to a Solo Product.");
			}
		}
		/// <summary>
		/// Returns null when the license matches, or a message otherwise. If the returned option ID
		/// is in the first list and licenseType is NetworkUser, the result is the
		/// CannotAssignLicenseError text for that license ID.
		/// </summary>
		internal static string CheckLicenseTypeMatchesProductOptionId(int licenseId, string password, LicenseType licenseType)
		{
			try
			{
				switch (ValidateLicenseRegistration(licenseId, password))
				{
					case 16926:
					case 16928:
					case 16930:
					case 16943:
					case 16944:
					case 16945:
					case 17174:
					case 17178:
					case 17331:
					case 17333:
					case 17385:
					case 17406:
					case 17428:
					case 17429:
					case 17613:
					case 19983:
					case 19984:
					case 20039:
					case 20075:
					case 20077:
					case 20079:
					case 20081:
					case 20097:
					case 20098:
					case 20115:
					case 20117:
					case 20169:
					case 26667:
					case 26669:
					case 26745:
					case 26748:
					case 26749:
					case 26751:
					case 29135:
					case 29179:
					case 29181:
					case 29190:
					case 29192:
					case 29446:
					case 29448:
					case 29464:
					case 29468:
					case 30745:
					case 31590:
					case 31594:
					case 31598:
					case 31602:
					case 31606:
					case 31617:
					case 31621:
					case 31625:
					case 31633:
					case 31637:
					case 31641:
					case 32306:
					case 32431:
					case 32433:
					case 32743:
					case 33025:
					case 33026:
					case 33028:
					case 33033:
					case 33034:
					case 34511:
					case 34608:
					case 34928:
					case 35037:
					case 35126:
					case 35301:
					case 35342:
					case 35889:
					case 38074:
					case 39191:
					case 39606:
					case 40122:
						return licenseType == LicenseType.SingleUser ? null : CannotAssignLicenseError(licenseId, licenseType);

					case 17175:
					case 17177:
					case 17179:
					case 17286:
					case 17379:
					case 17380:
					case 17423:
					case 17430:
					case 17484:
					case 17488:
					case 17492:
					case 17614:
					case 19985:
					case 19987:
					case 20040:
					case 20076:
					case 20078:
					case 20080:
					case 20082:
					case 20099:
					case 20100:
					case 20116:
					case 20118:
					case 20173:
					case 21231:
					case 21232:
					case 21233:
					case 26668:
					case 26670:
					case 26746:
					case 26747:
					case 26750:
					case 26752:
					case 29184:
					case 29186:
					case 29194:
					case 29196:
					case 29445:
					case 29447:
					case 29449:
					case 29465:
					case 29469:
					case 29762:
					case 31588:
					case 31592:
					case 31596:
					case 31600:
					case 31604:
					case 31619:
					case 31623:
					case 31627:
					case 31631:
					case 31635:
					case 31639:
					case 31643:
					case 32225:
					case 32373:
					case 32374:
					case 32409:
					case 32430:
					case 32432:
					case 33021:
					case 33023:
					case 33030:
					case 33031:
					case 33032:
					case 34097:
					case 34098:
					case 36683:
					case 36684:
					case 36685:
					case 36686:
					case 37718:
					case 39836:
					case 39837:
					case 40112:
					case 40151:
						return licenseType == LicenseType.NetworkUser ? null : CannotAssignLicenseError(licenseId, licenseType);

					case 39629:
					case 39655:
					case 39656:
					case 39657:
					case 39658:
					case 39659:
					case 39660:
					case 39661:
					case 39824:
					case 39825:
					case 39827:
					case 39828:
					case 39830:
					case 39831:
					case 39833:
					case 39834:
					case 40045:
					case 40046:
					case 40048:
					case 40049:
					case 40062:
					case 40063:
					case 40065:
					case 40066:
					case 40068:
					case 40069:
					case 40071:
					case 40072:
					case 40074:
					case 40075:
					case 40077:
					case 40078:
					case 40080:
					case 40081:
					case 40083:
					case 40084:
					case 40091:
					case 40092:
					case 40094:
					case 40095:
					case 40097:
					case 40098:
					case 40100:
					case 40101:
					case 40103:
					case 40104:
					case 40106:
					case 40107:
					case 40109:
					case 40110:
					case 40113:
					case 40114:
					case 40116:
					case 40117:
					case 40119:
					case 40120:
					case 40124:
					case 40125:
					case 40127:
					case 40128:
					case 40130:
					case 40131:
					case 40133:
					case 40134:
					case 40136:
					case 40137:
					case 40139:
					case 40140:
						return licenseType == LicenseType.CCNFL ? null : CannotAssignLicenseError(licenseId, licenseType);

					default:
						// An option ID in none of the lists, including -1 for an unreadable reply,
						// is thrown here so the catch below returns the same generic message it
						// gives for network or parse failures.
						throw new Exception();
				}
			}
			catch
			{
				// This catch also absorbs any exception from CannotAssignLicenseError, so the
				// method always returns a string or null and never throws.
				return "Unable to match the License ID to a valid Product Option ID.";
			}
		}

		/// <summary>
		/// Sends the license ID and password as a URL-encoded form over HTTPS and returns the
		/// ProdOptionID from the reply, or -1 when that element is missing or not an integer.
		/// </summary>
		private static int ValidateLicenseRegistration (int licenseId, string password)
		{
			string responseString = string.Empty;

			using (var httpClient = new HttpClient (new HttpClientHandler()))
			{
				// Both values are escaped so that characters such as & or = in the password cannot
				// split the form into extra fields.
				var content = new StringContent ("licenseID=" + Uri.EscapeDataString (string.Format ("{0}", licenseId)) +
					"&password=" + Uri.EscapeDataString (password), Encoding.UTF8, "application/x-www-form-urlencoded");
				Uri address = new Uri ("https://licensing.vendor.example/solo/webservices/licenseserver.asmx/ValidateLicenseRegistration");

				// Waiting on .Result blocks the thread, and a network failure comes out wrapped in
				// an AggregateException rather than thrown directly.
				var response = httpClient.PostAsync (address, content).Result;
				// A non-success HTTP status throws here, before the body is read.
				response.EnsureSuccessStatusCode ();
				responseString = response.Content.ReadAsStringAsync().Result;
			}

			// Parsing happens after the client is disposed; malformed XML throws from
			// XDocument.Parse.
			XDocument doc = XDocument.Parse (responseString);
			// The match uses LocalName, so the element is found whatever XML namespace the reply
			// uses. If no element matches, v is null, TryParse fails and the method returns -1.
			var v = doc.Descendants().FirstOrDefault (e => e.Name.LocalName == "ProdOptionID")?.Value;
			int prodID;
			if (!int.TryParse (v, out prodID))
			{
				return -1;
			}

			return prodID;
		}

		internal static string CartUrl (int prodOptionId)
		{
			return string.Format ("https://shop.vendor.example/cart?programs={0}", prodOptionId);
		}

		/// <summary>
		/// Builds the mismatch message, using LicenseeInformation.LicenseText to show the requested
		/// license type.
		/// </summary>
		private static string CannotAssignLicenseError (int licenseId, LicenseType licenseType)
		{
			return string.Format ("The License ID {0} does not match the license type of {1}.", licenseId, LicenseeInformation.LicenseText (licenseType));
		}
	}
}
