/*
 * Lets the user pick a replacement section for one selected design group. The static entry point
 * validates the group, seeds search parameters from it, shows the dialog modally, and returns a
 * GroupOptimization built from the chosen option, or null on any refusal or cancel. Inside the
 * dialog, an inspector edits the search parameters and clears stale results whenever they change.
 * The Optimize button runs the controller's asynchronous search with a progress sink and a
 * cancellation token, then fills the option list and selects the first entry. mCancel is non-null
 * only between SetupRun and CloseRun, and the enable-state properties are derived from it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

using IXRARIX.UI;
using IXRARIX.UI.Inspector;

using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;

using IXRARIX.Data.Shapes;
using IXRARIX.Data.Shapes.Parametric;

using IXRARIX.Data.Shapes.Database;

using IXRARIX.Design.Members;

using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Management;

namespace IXRARIX.VisualAnalysis.Dialogs
{
	/// <summary>
	/// Interaction logic for OptimizeMemberGroupDialog.xaml
	/// </summary>
	public partial class OptimizeMemberGroupDialog : Window, INotifyPropertyChanged
	{
		#region class InputInspector
		/// <summary>
		/// Inspector over the search parameters: editing the parametric definitions opens a small
		/// non-modal window showing the parametric type's image, later edits refresh or close that
		/// window, and every modification also calls back into the dialog through mOnChange.
		/// </summary>
		private class InputInspector : SingleInspector
		{
			private readonly UISearchParameters mParameters;
			private readonly Action mOnChange;
			
			private readonly Window mParent;
			/// <summary>
			/// Null while no image window is open; the Closed handler resets it, so the next
			/// request creates a new window instead of reusing a closed one.
			/// </summary>
			private Window mWindow;
			
			public InputInspector(UISearchParameters parameters, Action onChange, Window parent)
				: base(parameters)
			{
				mParameters = parameters;
				mOnChange = onChange;
				mParent = parent;
				mWindow = null;
			}

			public override void ShowDialog(string propertyName)
			{
				if(propertyName == nameof(UISearchParameters.ParametricDefinitions))
					ShowOrUpdate();

				base.ShowDialog(propertyName);
			}

			public override void OnObjectsModified()
			{
				base.OnObjectsModified();

				mOnChange();
				UpdateOrClose();
			}

			private void ShowOrUpdate()
			{
				if(mWindow == null)
				{
					mWindow = GetWindow();
					mWindow.Closed += (s, e) => mWindow = null;
					mWindow.Show();
				}

				mWindow.Content = GetImage();
			}

			private void UpdateOrClose()
			{
				// Does nothing unless the image window is open; otherwise it refreshes the image,
				// or closes the window once IsDatabase reports true.
				if(mWindow == null) return;

				if(!mParameters.IsDatabase())
					ShowOrUpdate();
				else
					mWindow.Close();
			}

			private Window GetWindow()
			{
				return new Window
				{
					WindowStyle = WindowStyle.ToolWindow,
					Owner = mParent,
					Height = 325,
					Width = 325,
					ResizeMode = ResizeMode.NoResize,
					WindowStartupLocation = WindowStartupLocation.CenterOwner,
				};
			}

			private System.Windows.Controls.Image GetImage()
			{
				// The image path comes from the display name of the current parametric type; the
				// converted source is null if the converter does not return an ImageSource.
				var file = ParametricShapeManager.Image(ParametricShapeManager.DisplayName(mParameters.ParametricSearch.ParametricType), false);
				return new System.Windows.Controls.Image
				{
					Source = new ImageSourceConverter().ConvertFromString(file) as ImageSource,
					Margin = new Thickness(20)
				};
			}
		}
		#endregion

		#region Entry Point
		/// <summary>
		/// Exactly one selected design group is required; zero or several show a message and return
		/// null, and with no open project the selection is empty, so the same message appears.
		/// </summary>
		public static GroupOptimization OptimizeSelected()
		{
			var selected = FindSelected();
			if(selected.Count != 1)
			{
				MainWindow.ShowMessage("Please select a single design group for optimization.");
				return null;
			}

			return Optimize(selected[0]);
		}

		private static GroupOptimization Optimize(DesignGroup group)
		{
			// Item1 carries a validation error, and Item2 carries the starting search only when
			// Item1 is null.
			var init = GetInitialParameters(group);
			if(init.Item1 != null)
			{
				MainWindow.ShowMessage(init.Item1);
				return null;
			}

			return Optimize(group, init.Item2);
		}

		private static GroupOptimization Optimize(DesignGroup group, ISectionSearchParameters search)
		{
			var dlg = new OptimizeMemberGroupDialog(group, search);
			// Only an explicit true dialog result yields a value; Cancel or closing the window
			// returns null.
			if(dlg.ShowDialog() != true) return null;

			return dlg.FinalResult();
		}
		#endregion

		#region Fields
		private readonly DesignGroup		mGroup;
		private readonly UISearchParameters		mUISearchParams;

		private readonly EventTaskProgress		mProgress;
		private CancellationTokenSource		mCancel;
		
		private Option mSelected;

		private readonly ObservableCollection<Option> mOptions;
		private readonly VAProgressVM mProgressVM;
		#endregion

		#region Constructor
		private OptimizeMemberGroupDialog(DesignGroup group, ISectionSearchParameters search)
		{
			Debugging.AssertObject(group, "group sent to Optimize");
			Debugging.AssertObject(search, "search sent to Optimize");

			mGroup = group;
			// Seeded from the first member's section and material, so the group must hold at least
			// one member; the desired option count is restored from settings and written back when
			// a search starts.
			mUISearchParams = new UISearchParameters(group[0].Section, group[0].Material, group.Parameters.SizeConstraints, search);
			mUISearchParams.DesiredOptions = VASettings.DesignDesiredOptions.IntValue;

			
			mProgress = new EventTaskProgress();
			mProgressVM = new VAProgressVM();
			// The progress view model follows mProgress, which the controller reports into during
			// a search.
			Progress.SetTask(mProgress);
			mCancel = null;

			mOptions  = new ObservableCollection<Option>();
			mSelected = null;
			
			Owner = Application.Current.MainWindow;
			DataContext = this;
			InitializeComponent();

			mDesignSearchInspector.Inspector = new InputInspector(mUISearchParams, ParametersChanged, this);
		}
		#endregion

		#region Public Properties
		public string GroupName
		{
			get { return mGroup.Name; }
		}

		public ObservableCollection<Option> DesignSections
		{
			get { return mOptions; }
		}

		public Option SelectedResult
		{
			get { return mSelected; }
			set
			{
				mSelected = value;

				OnPropertyChanged(nameof(SelectedResult));
				OnPropertyChanged(nameof(CanAccept));
			}
		}

		private ISectionSearchParameters GetCurrentSearch()
		{
			return mUISearchParams.GetResult();
		}

		public string NameFormat => "*Name Format: " + ParametricFromName.NameFormat(mUISearchParams.ParametricSearch.ParametricType);
		/// <summary>
		/// True only after a search has produced results and the current search is parametric; it
		/// is re-notified after parameter edits and at the start and end of each run.
		/// </summary>
		public bool IsNameFormatVisable => DesignSections.Any() && GetCurrentSearch() is ParametricSearchParameters;

		public string AreaHeader => $"Area\n({Unit.showUnit(ETUnit.AREA_SMALL_UNIT)})";
		public bool DisabledDuringSearch => mCancel == null;
		public bool EnabledDuringSearch  => !DisabledDuringSearch;

		/// <summary>
		/// OK is allowed only when no search is running and a result is selected.
		/// </summary>
		public bool CanAccept => DisabledDuringSearch && SelectedResult != null;
		public VAProgressVM Progress => mProgressVM;
		#endregion

		#region Event Handlers
		private void OnOK(object sender, RoutedEventArgs e)
		{
			// Setting DialogResult on a modal window closes it, after which the static Optimize
			// reads FinalResult.
			DialogResult = true;
		}

		private void OnCancel(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
		}

		private void CancelSearchClick(object sender, RoutedEventArgs e)
		{
			mCancel?.Cancel();
		}


		/// <summary>
		/// One search at a time: repeat clicks while mCancel is set are ignored, and inspector
		/// errors stop the run before any state changes.
		/// </summary>
		async void OptimizeClick(object sender, RoutedEventArgs e)
		{
			// right off the bat setup the run
			if(mCancel != null)
				return;
			
			if(mDesignSearchInspector.Inspector.HasError)
			{
				MainWindow.ShowMessage("Please resolve input errors before optimizing.");
				return;
			}

			VASettings.DesignDesiredOptions.IntValue = mUISearchParams.DesiredOptions;
			SetupRun();

			// Awaiting keeps the UI responsive, so progress updates and CancelSearchClick work
			// while the search runs; results are processed after it completes.
			var set = await Optimize(mCancel.Token);
			ProcessResult(set);
			
			CloseRun();
		}

		private void ParametersChanged()
		{
			// Results computed for the old parameters are discarded on any edit.
			DesignSections.Clear();
			OnPropertyChanged(nameof(IsNameFormatVisable));
		}
		
		private void SetupRun()
		{
			mCancel = new CancellationTokenSource();
			mProgress.StartNew("Optimize");
			// Clearing the list before notifying the enablers means IsNameFormatVisable reads
			// false during the run.
			DesignSections.Clear();

			UpdateEnablers();
		}
		private void CloseRun()
		{
			mCancel = null;
			mProgress.Reset();

			UpdateEnablers();
		}

		private void UpdateEnablers()
		{
			OnPropertyChanged(nameof(DisabledDuringSearch));
			OnPropertyChanged(nameof(EnabledDuringSearch));
			OnPropertyChanged(nameof(CanAccept));

			OnPropertyChanged(nameof(IsNameFormatVisable));
			OnPropertyChanged(nameof(NameFormat));
		}
		
		private void ProcessResult(OptimizationResultSet set)
		{
			// A null set adds nothing and shows no message; an error or an empty result list shows
			// a message and leaves the option list empty.
			if(set == null)
				return;

			if(set.Error != null)
			{
				MainWindow.ShowMessage(set.Error);
				return;
			}

			if(!set.Results.Any())
			{
				MainWindow.ShowMessage("Demands could not be satisfied");
				return;
			}

			// Category prefixes are used only when the search spans several categories and some
			// section name occurs more than once; for example, two results sharing one name but
			// coming from different database categories display as Category\Name.
			bool hasTwins = set.Results.Select(r => r.Section.SectionName).HasDuplicates();
			foreach(var r in set.Results)
				DesignSections.Add(new Option(r, mUISearchParams.HasMultipleCategories() & hasTwins));

			// Selecting the first option makes OK available as soon as a successful run ends.
			SelectedResult = DesignSections.First();
		}

		private Task<OptimizationResultSet> Optimize(CancellationToken cancel)
		{
			// ReturnAll passes a null limit; otherwise, the desired option count is passed as the
			// limit.
			return VA.Controller.OptimizeAsync(mGroup, GetCurrentSearch(), mProgress,
				cancel, mUISearchParams.ReturnAll ? null : (int?)mUISearchParams.DesiredOptions);
		}
		
		
		/// <summary>
		/// Returns null when nothing is selected or the current search is null; otherwise, it pairs
		/// the group name with the chosen section and the search as it stands when the dialog
		/// closes.
		/// </summary>
		private GroupOptimization FinalResult()
		{
			var section = SelectedResult?.Section;
			var search = GetCurrentSearch();

			if(section != null && search != null)
				return new GroupOptimization(mGroup.Name, section, search);

			return null;
		}
		#endregion

		#region Static
		private static List<DesignGroup> FindSelected()
		{
			if(!VA.Controller.IsProjectOpen)
				return new List<DesignGroup>();

			return VA.Controller.Project.Design.DesignGroups.Where(g => g.IsSelected).ToList();
		}

		private static Tuple<string, ISectionSearchParameters> GetInitialParameters(DesignGroup group)
		{
			Debugging.AssertObject(group, "group sent to GetInitialParameters");
			
			var err = group.ValidateForOptimization();
			if(err != null)
				return Tuple.Create<string, ISectionSearchParameters>(err, null);

			return Tuple.Create(null as string, group.InitializeOptimization());
		}
		#endregion

		#region class Option
		/// <summary>
		/// One entry of DesignSections, exposing the result's section, unity value, controlling
		/// check and an area converted to the current small area unit.
		/// </summary>
		public class Option
		{
			private readonly bool mIncludeCategory;
			private readonly OptimizationResult mResult;

			public Option(OptimizationResult result, bool includeCategory)
			{
				Debugging.AssertObject(result, "result sent to UIDesignSelection");
				
				mResult = result;
				mIncludeCategory = includeCategory;
			}

			public ISection Section => mResult.Section;

			public string SectionName => mIncludeCategory && Category != null ? Category + @"\" + Section.SectionName
				: Section.SectionName;

			/// <summary>
			/// Null for sections that are not database shapes, so those names are never prefixed.
			/// </summary>
			private string Category => (Section as DB_Base)?.DB_ShapeCategory;

			public double UnityValue => mResult.Unity;
			public string ControllingCheck => mResult.Info;

			public double Area => Unit.ConvertToCurrent(Section.Area, ETUnit.AREA_SMALL_UNIT);
		}
		#endregion

		#region INotifyPropertyChanged
		public event PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged(string info)
		{
			PropertyChanged?.Invoke( this, new PropertyChangedEventArgs(info) );
		}
		#endregion
	}
}
