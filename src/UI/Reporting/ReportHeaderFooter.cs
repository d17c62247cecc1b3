/*
 * Holds the text and images for a report header and footer. Every value is computed once in the
 * constructor and has a private setter, so the values never change after construction.
 */
using System.IO;
using System.Windows.Media.Imaging;

namespace IXRARIX.UI.Reporting
{
	public class ReportHeaderFooter
	{
		private string mProjectTitle;
		private string mProjectFilePath;
		private string mDate; 
		private string mFootnote;
		private BitmapImage mIXRARIXLogo;
		private BitmapImage mCustomerLogo;

		public ReportHeaderFooter(string projectFilePath, 
								  BitmapImage ixrarixLogo,
								  BitmapImage customerLogo = null,
								  string footnote = null)
		{
			// A null, empty or whitespace path shows "Unsaved Project". Otherwise only the file
			// name without folder or extension is kept, so "reports/plan.prj" gives "plan".
			if (string.IsNullOrWhiteSpace(projectFilePath))
			{
				ProjectTitle = ""; // hide until implemented throughout application
				ProjectFilePath = "Unsaved Project";
			}
			else
			{
				ProjectTitle = ""; // hide until implemented throughout application
				ProjectFilePath = Path.GetFileNameWithoutExtension(projectFilePath);
			}

			// The date is taken at construction in the current culture's short date format, so a
			// report keeps the date it was created on.
			Date = System.DateTime.Now.ToShortDateString();
			IXRARIXLogo = ixrarixLogo;
			CustomerLogo = customerLogo;
			// A null footnote becomes an empty string, so readers need no null check. The customer
			// logo, however, may stay null.
			Footnote = footnote ?? "";
		}

		public string ProjectTitle
		{ get { return mProjectTitle; } private set { mProjectTitle = value; } }

		public string ProjectFilePath
		{ get { return mProjectFilePath; } private set { mProjectFilePath = value; } }

		public string Date
		{ get { return mDate; } private set { mDate = value; } }

		public string Footnote
		{ get { return mFootnote; } private set { mFootnote = value; } }

		public BitmapImage IXRARIXLogo
		{ get { return mIXRARIXLogo; } private set { mIXRARIXLogo = value; } }

		public BitmapImage CustomerLogo
		{ get { return mCustomerLogo; } private set { mCustomerLogo = value; } }

	}

}// IXRARIX.UI.Reporting
