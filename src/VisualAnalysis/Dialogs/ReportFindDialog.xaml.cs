/*
 * Provides a non-closing find box over a ReportView: the user's text and two flags are bound to
 * the dialog itself, and each Find asks the view for the next match. A message is shown when
 * nothing is found.
 */
using System.Windows;
using System.ComponentModel;


namespace IXRARIX.VisualAnalysis.Dialogs
{
	public partial class ReportFindDialog : Window, INotifyPropertyChanged
	{
		public ReportFindDialog(Window owner, ReportView theView)
		{
			Owner = owner;
			this.DataContext = this;
			mSearchText = "";
			// Searches start out case-sensitive and not limited to whole words.
			mCaseSensitive = true;
			mMatchWhole = false;
			mView = theView;
			this.InitializeComponent();
			mTextBox.Focus();
		} //constructor

		public string SearchText
		{
			get { return mSearchText; }
			set
			{
				if (mSearchText != value)
				{
					mSearchText = value;
				} //if
			} //set
		} //SearchText

		public bool CaseSensitive
		{
			get { return mCaseSensitive; }
			set
			{
				if (mCaseSensitive != value)
				{
					mCaseSensitive = value;
				} //if
			} //set
		} //CaseSensitive

		public bool MatchWholeWord
		{
			get { return mMatchWhole; }
			set
			{
				if (mMatchWhole != value)
				{
					mMatchWhole = value;
				} //if
			} //set
		} //MatchWholeWord

		private void OnFind(object sender, RoutedEventArgs e)
		{
			// FindNext returns false when the text is not found, and the dialog stays open so the
			// search can be repeated or changed.
			if (!mView.FindNext(SearchText, CaseSensitive, MatchWholeWord))
				MessageBox.Show(this, "'" + SearchText + "' was not found in the report.", Title);
		} //OnFind

		private void OnClose(object sender, RoutedEventArgs e)
		{
			this.Close();
		} //OnClose

		#region INotifyPropertyChanged Members
		public event PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged(string property)
		{
			if (PropertyChanged != null)
			{
				PropertyChangedEventArgs args = new PropertyChangedEventArgs(property);
				PropertyChanged(this, args);
			}
		} //OnPropertyChanged
		#endregion

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
		} //Window_Closing

		#region Fields
		private string mSearchText;
		private bool mCaseSensitive;
		private bool mMatchWhole;
		private ReportView mView;
		#endregion
	} //ReportFindDialog
} //Namespace IXRARIX.VisualAnalysis.Dialogs
