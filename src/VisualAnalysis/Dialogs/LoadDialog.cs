/*
 * Abstract base for dialogs that add loads to a load case chosen from the project's service and
 * time-history cases. The derived class supplies AddLoads; OK runs it only when the inspector
 * reports no errors. If AddLoads returns false, the case list is rebuilt from the project and the
 * previous selection is restored by ID.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;

using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Management;

namespace IXRARIX.VisualAnalysis.Dialogs
{
	/// <summary>
	/// Interaction logic for LoadDialog.xaml
	/// </summary>
	public abstract partial class LoadDialog : Window, INotifyPropertyChanged
	{
		LoadCase mSelectedCase = null;
		ObservableCollection<LoadCase> mLoadCases = null;

		public LoadCase SelectedCase 
		{ 
			get { return mSelectedCase; }
			set 
			{
				// The setter raises no PropertyChanged; callers that change it from code must
				// raise it themselves.
				if (mSelectedCase != value)
				{
					mSelectedCase = value;
					OnSelectedCaseChanged();
				}
			} 
		}

		public ObservableCollection<LoadCase> LoadCases { get { return mLoadCases; } protected set { mLoadCases = value; } }

		protected LoadDialog(Window owner)
		{
			Owner = owner;
			DataContext = this;

			// SelectedCase is set before InitializeComponent and before LoadCases exists, so an
			// override of OnSelectedCaseChanged runs here, ahead of the derived constructor body.
			SelectedCase = VAModelFilter.Filter.VisibleServiceCase;
			LoadCases = BuildLoadCases();
			InitializeComponent();
		}

		protected abstract bool AddLoads();

		private void OnOK(object sender, RoutedEventArgs e)
		{
			// If AddLoads returns false, the dialog stays open with its case list refreshed.
			if (!mInspector.Inspector.HasError)
				if (AddLoads())
					Close();
				else
					ResetProjectReferences();
		}

		private void OnCancel(object sender, RoutedEventArgs e)
		{
			Close();
		}

		protected virtual void OnSelectedCaseChanged()
		{}

		protected virtual void ResetProjectReferences()
		{
			// reset load cases and if possible the selected case
			int caseID = SelectedCase != null ? SelectedCase.ID : -1;
			LoadCases = BuildLoadCases();
			OnPropertyChanged("LoadCases");
			// If the earlier case no longer exists, or none was selected (ID -1), the selection
			// becomes null.
			SelectedCase = LoadCases.FirstOrDefault((c) => c.ID == caseID);
			OnPropertyChanged("SelectedCase");
		}

		private static ObservableCollection<LoadCase> BuildLoadCases()
		{
			var services = VA.Controller.Project.LoadManager.ServiceCases;
			var histories = VA.Controller.Project.LoadManager.TimeHistoryCases;
			// Service cases come first, followed by time-history cases.
			return new ObservableCollection<LoadCase>(services.Concat<LoadCase>(histories));
		}

		public event PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
