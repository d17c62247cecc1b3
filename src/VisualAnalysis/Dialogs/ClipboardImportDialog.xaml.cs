/*
 * Shows a preview of clipboard text parsed by a TextImport against the open project, and merges
 * the parsed project into the controller's project only when OK is pressed. The constructor builds
 * the importer and shows its message. If any items were found, it also builds a report over the
 * imported project and one tab for each report table that would produce rows. Selecting a tab
 * points the shared report at that tab's table. With zero items or any errors, the message turns
 * dark red and OK stays disabled.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;
using IXRARIX.Data.Report;
using IXRARIX.Design;
using IXRARIX.Design.Members;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Reporting;
using IXRARIX.VisualAnalysis.Management;

namespace IXRARIX.VisualAnalysis.Dialogs
{
	public partial class ClipboardImportDialog : Window
	{
		private TextImport mImporter;
		private VATextReport mTextReport;

		public ClipboardImportDialog(Window owner, string text)
		{
			Owner = owner;
			DataContext = this;

			InitializeComponent();

			mImporter = new TextImport(text, VA.Controller.Project, null);
			mTextBlock.Text = mImporter.ImportMessage;

			// With no items, mTextReport stays null and no tabs are built, so ChangeActiveTab
			// never runs against a null report.
			if(mImporter.TotalItems > 0)
			{
				mTextReport = new VATextReport(mImporter.Project, IXRARIX.Data.Report.ReportStatus.SystemReport);
				ResetTabs();
			}

			SetTextColorAndOKButton();
		}

		private void SetTextColorAndOKButton()
		{
			if(mImporter.TotalItems == 0 || mImporter.Errors.Any())
			{
				mTextBlock.Foreground = new SolidColorBrush( Colors.DarkRed );
				mOKButton.IsEnabled = false;
			}
		}

		private void OnTabSelectionChange(object sender, SelectionChangedEventArgs e)
		{
			if(sender is TabControl)
				ChangeActiveTab();
		}

		private void ChangeActiveTab()
		{
			if(mTabControl.SelectedItem is FindToolTabItem tab)
			{
				mTextReport.SetSingleTable(tab.Table, true);
				tab.ShowActive();
			}
		}

		private void ResetTabs()
		{
			mTabControl.Items.Clear();
			if( mTextReport == null )
				return;

			// Only tables that TextImport accepts and that would produce rows from this report get
			// a tab, so an import touching few kinds of data shows few tabs.
			IEnumerable<IReportTable> tables = mTextReport.AvailableTables.Where(t => TextImport.IncludeTable(t) && t.WouldGenerateRows(mTextReport));

			foreach(IReportTable t in tables.OrderBy(t => t.Group).ThenBy(t => t.Title))
			{
				VAReportTable table = t.CloneDefault() as VAReportTable;
				FindToolTabItem tab = new FindToolTabItem( mTabControl, table, true );
				tab.SetReport( mTextReport );
				mTabControl.Items.Add(tab);
			}

			if(mTabControl.Items.Count > 0)
				mTabControl.SelectedIndex = 0;
		}

		private void OnOK(object sender, RoutedEventArgs e)
		{
			// The imported project is merged only here; Cancel closes the dialog without changing
			// the controller's project.
			VA.Controller.MergeProject(mImporter.Project);
			
			DialogResult = true;
			Close();
		}
		private void OnCancel(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
			Close();
		}
	}
}
