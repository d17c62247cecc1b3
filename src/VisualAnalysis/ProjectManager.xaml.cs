/*
 * Serves as a WPF side panel that shows, for the active graphic mode, the matching editing
 * controls and filter inspectors as tabs. The constructor links each inspector to its filter and
 * hands the three graph viewers to the filters that drive them. OnChange is the single entry point
 * for every Change. It first updates the stored mode and raises PropertyChanged for the visibility
 * properties bound in XAML, then forwards the change to the controls and filters, some only in
 * certain modes, and finally picks a tab. OnItemVisibilityChanged moves the selection to a visible
 * tab when the selected tab is collapsed by a mode switch.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Graphics.Grids;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis.Controls;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Reporting;
using IXRARIX.VisualAnalysis.Graphics;
using IXRARIX.VisualAnalysis.Inspectors;
using IXRARIX.VisualAnalysis.Management;


namespace IXRARIX.VisualAnalysis
{
	public partial class ProjectManager : UserControl, INotifyPropertyChanged
	{
		#region Fields


		/// <summary>
		/// Starts as Model and changes only when OnChange receives a ViewTypeChange; every *Vis
		/// getter and ReportViewChange read it.
		/// </summary>
		GraphicMode mCurrentGraphicMode;



		/// <summary>
		/// Kept as fields because OnChange forwards changes to them, unlike the model, result and
		/// design filters, which are reached through each type's Filter member.
		/// </summary>
		readonly VAMemberGraphFilter mMemberGraphFilter;
		readonly VANodeGraphFilter mNodeGraphFilter;
		readonly VAInfluenceLineFilter mInfluenceLineFilter;

		#endregion							    

		#region Constructor
		//On startup, need reference to graphics viewers to give to relevant filters
		public ProjectManager(MemberView mgView, NodeView nView, InfluenceDiagram iView,
			Action<Change> changeMessage)

		{
			//initializes mCurrentGraphicMode
			mCurrentGraphicMode = GraphicMode.Model;
			// Set before InitializeComponent so the XAML bindings to the *Vis properties resolve
			// against this control as soon as the markup is loaded.
			this.DataContext = this;	                //bind to myself for variables
			InitializeComponent();

            //Filters that do not introduce new views
			mModelFilterInspector.Inspector = new SingleInspector(VAModelFilter.Filter);
			mResultFilterInspector.Inspector = new SingleInspector(VAResultFilter.Filter);
			mDesignFilterInspector.Inspector = new SingleInspector(VADesignFilter.Filter);

			//Introduces a member graph view, which is then controlled by this filter
			mMemberGraphFilter = new VAMemberGraphFilter(mgView);
			mMemberGraphFilterInspector.Inspector = new SingleInspector(mMemberGraphFilter);
			//Introduces a Node graph view, which is then controlled by this filter
			mNodeGraphFilter = new VANodeGraphFilter(nView);
			mNodeGraphFilterInspector.Inspector = new SingleInspector(mNodeGraphFilter);

			//Introduces an influence diagram view, which is then controlled by this filter
			mInfluenceLineFilter = new VAInfluenceLineFilter(iView);
			mInfluenceLineFilterInspector.Inspector = new SingleInspector(mInfluenceLineFilter);

			// The callback runs when the grid is edited: it broadcasts a Grid change through the
			// supplied delegate and flags the project as modified.
			mGridInspector.Inspector = new GridInspector(
				() =>
				{
					changeMessage(new Change(ChangeType.Grid));
					VA.Controller.SetModificationWarning();
				}, false);
		}

        /// <summary>
        /// Forwards the broadcaster to the cut plane control.
        /// </summary>
        public void SetMessageBroadCaster(ICutPlaneGraphics mb)
		{
			//provides a MessageBroadcaster to the CutPlane Commands
            this.mCutPlaneControl.SetMessageBroadCaster(mb);
		}
		#endregion

		#region Message processing
		//Main Broadcast point, passing response to relevant filters
		internal void OnChange(Change change)
		{
			if (change is ViewTypeChange)
			{
				var view = change as ViewTypeChange;
				// A ViewTypeChange naming the current mode raises nothing; a real switch, e.g.
				// Model to Results, flips ModifyVis to Collapsed and ResultFilterVis to Visible.
				if (mCurrentGraphicMode != view.Mode)
				{
					mCurrentGraphicMode = view.Mode;

					// Each of the thirteen visibility properties is notified here; a new *Vis
					// property must be added to this list or its binding will not refresh on a
					// mode switch.
					OnPropertyChanged(nameof(ModifyVis));
					OnPropertyChanged(nameof(ModelFilterVis));
					OnPropertyChanged(nameof(ResultFilterVis));
					OnPropertyChanged(nameof(ResultsVis));
					OnPropertyChanged(nameof(DesignFilterVis));
					OnPropertyChanged(nameof(ReportFilterVis));
					OnPropertyChanged(nameof(MemberGraphFilterVis));
					OnPropertyChanged(nameof(NodeGraphFilterVis));
					OnPropertyChanged(nameof(InfluenceLineFilterVis));
					OnPropertyChanged(nameof(DesignVis));
					OnPropertyChanged(nameof(GridVis));
					OnPropertyChanged(nameof(CutPlaneVis));
					OnPropertyChanged(nameof(CreateVis));
				}
			}
			else if (change is FilterChange)
			{
				var filterChange = change as FilterChange;
				// ModelFilterVis also depends on ShowUnDisplaced and OverlayModel, so a change to
				// either flag must re-evaluate it even when the mode stays the same.
				if (filterChange.ChangedProperty == "ShowUnDisplaced")
				{
					OnPropertyChanged(nameof(ModelFilterVis));
				}
				else if (filterChange.ChangedProperty == "OverlayModel")
				{
					OnPropertyChanged(nameof(ModelFilterVis));
				}
			}

			// Visibility and mode updates above run first; from here every change, including view
			// switches, is passed on to the handlers below in this order.
			ModelFilterChange(change);
			ResultFilterChange(change);

			mModifyControl.OnChange(change);
			mResultControl.OnChange(change);
			mDesignControl.OnChange(change);
			
			// The grid inspector only learns whether this is a Project change.
			GridInspector.OnChange(change.Type == ChangeType.Project);

			DesignFilterChange(change);
			ReportViewChange(change);
			MemberGraphFilterChange(change);
			NodeGraphFilterChange(change);
			InfluenceLineFilterChange(change);

            mCutPlaneControl.OnChange(change);

			CreateTreeChange(change);

			// Tab selection runs last, after every control and filter has processed the change.
			SetSelectedTab(change);
		}

		/// <summary>
		/// Any exception is swallowed, and a throw from an earlier control skips the Reset of the
		/// controls after it.
		/// </summary>
		public void Reset()
		{
			try
			{
				mModifyControl.Reset();
				mResultControl.Reset();
				mDesignControl.Reset();
			}
			catch { }
		}
		void SetSelectedTab(Change change)
		{
			// Reads the graphics view type rather than mCurrentGraphicMode; modes other than Model
			// and ReportView leave the selected tab unchanged.
			switch (BaseGraphics.ActiveViewType)
			{
				case GraphicMode.Model:
					if (ChangeType.Selection == change.Type)
					{
						mTabControl.SelectedIndex = IndexOf(mModifyControl);
					}
					break;
				case GraphicMode.ReportView:
					IVATextReport report = VA.Controller.ActiveTextReport;
					if (ChangeType.ReportCreated == change.Type)
					{
						// A new report with no included tables opens the available-table list;
						// otherwise, including when no report is active, the report filter tab is
						// shown.
						if (report != null && !report.IncludedTables.Any())
						{
							var index = IndexOf(mAvailableTableControl);
							mTabControl.SelectedIndex = index;
						}
						else
						{
							var index = IndexOf(mReportFilterInspector);
							mTabControl.SelectedIndex = index;
						}
					}
					else if (ChangeType.ReportTableSelect == change.Type)
					{
						if (report != null && report.SelectedTable != null)
						{
							var index = IndexOf(mSelectedTableInspector);
							mTabControl.SelectedIndex = index;
						}
					}
					else if (change is ViewTypeChange)
					{
						var view = (change as ViewTypeChange);
						// Entering report view from another mode opens the available-table list; a
						// ViewTypeChange that stays in report view leaves the tab as it is.
						if (view.PreviousMode != GraphicMode.ReportView)
						{
							mTabControl.SelectedIndex = IndexOf(mAvailableTableControl);
						}
					}
					
					break;
			}
		}

		/// <summary>
		/// Runs in every mode, because the model filter is also shown in Results and Design when
		/// its overlay flags are set.
		/// </summary>
		void ModelFilterChange(Change change)
		{
			VAModelFilter.Filter.OnChange(change);
			mModelFilterInspector.Inspector.Refresh();
		}

		void ResultFilterChange(Change change)
		{
			// Result and design filters are only updated while their view is active.
			if (BaseGraphics.ActiveViewType == GraphicMode.Results)
			{
				VAResultFilter.Filter.OnChange(change);
				mResultFilterInspector.Inspector.Refresh();
			}
		}

		void DesignFilterChange(Change change)
		{
			if (BaseGraphics.ActiveViewType == GraphicMode.Design)
			{
				VADesignFilter.Filter.OnChange(change);
				mDesignFilterInspector.Inspector.Refresh();
			}
		}

		void MemberGraphFilterChange(Change change)
		{
			// Member and node graph filters are updated in every mode, unlike the influence line
			// filter below.
			mMemberGraphFilter.OnChange(change);

				mMemberGraphFilterInspector.Inspector.Refresh();
		}

		void NodeGraphFilterChange(Change change)
		{
			mNodeGraphFilter.OnChange(change);

			mNodeGraphFilterInspector.Inspector.Refresh();
			
		}
		
		void InfluenceLineFilterChange(Change change)
		{
			//only relevant to influence line area
			bool relevant = BaseGraphics.ActiveViewType == GraphicMode.InfluenceDiagram;

			if (relevant)
			{
				mInfluenceLineFilter.OnChange(change);
				mInfluenceLineFilterInspector.Inspector.Refresh();
			}
		}

		void ReportViewChange(Change change)
		{
			// Gated on mCurrentGraphicMode, which OnChange has already updated, so the
			// ViewTypeChange that enters report view reaches these controls.
			if (GraphicMode.ReportView == mCurrentGraphicMode)
			{
				mAvailableTableControl.OnChange(change);
				mReportFilterInspector.OnChange(change);
				mSelectedTableInspector.OnChange(change);
				mCreateSaveReports.OnChange(change);
			}
		}

		/// <summary>
		/// Linear scan matching each TabItem's Content by reference; a -1 result assigned to
		/// SelectedIndex leaves no tab selected.
		/// </summary>
		int IndexOf(object o)
		{
			for (int i = 0; i < mTabControl.Items.Count; i++)
			{
                //these two checks should not be necessary!
				if (mTabControl.Items[i] is TabItem)
				{
					var ti = (TabItem)(mTabControl.Items[i]);
					if (ti != null && ti.Content == o)
						return i; //got it!!!
				}
			}
			return -1; //not found; probably error!!
		}

		void CreateTreeChange(Change change)
		{
		}


		#endregion

		#region Visibities for view selection

		public Visibility ModifyVis
		{
			get
			{
				if (mCurrentGraphicMode == GraphicMode.Model)
				{
					return Visibility.Visible;
				}
				return Visibility.Collapsed;
			}
		}

		public Visibility GridVis
		{
			get
			{
				if (mCurrentGraphicMode == GraphicMode.Model)
				{
					return Visibility.Visible;
				}
				return Visibility.Collapsed;
			}
		}

        public Visibility CutPlaneVis
        {
            get
            {
                // The cut plane tab is the only one shown in three modes: Design, Model and
                // Results.
                if (mCurrentGraphicMode == GraphicMode.Design || mCurrentGraphicMode == GraphicMode.Model || mCurrentGraphicMode == GraphicMode.Results)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

		public Visibility ModelFilterVis
		{
			get
			{
				// Example: in Results mode with ShowUnDisplaced true the model filter tab stays
				// visible; with it false the tab collapses.
				if ((mCurrentGraphicMode == GraphicMode.Model) ||
					(mCurrentGraphicMode == GraphicMode.Results && VAResultFilter.Filter.ShowUnDisplaced) ||
					(mCurrentGraphicMode == GraphicMode.Design && VADesignFilter.Filter.OverlayModel))
				{
					return Visibility.Visible;
				}
				return Visibility.Collapsed;
			}
		}

		public Visibility CreateVis
		{
			get
			{
				if (mCurrentGraphicMode == GraphicMode.Model)
				{
					return Visibility.Visible;
				}
				return Visibility.Collapsed;
			}
		}

		public Visibility ResultFilterVis
		{
			get
			{
				if (mCurrentGraphicMode == GraphicMode.Results)
				{
					return Visibility.Visible;
				}
				return Visibility.Collapsed;
			}
		}

		public Visibility ResultsVis
		{
			get
			{
				if (mCurrentGraphicMode == GraphicMode.Results)
				{
					return Visibility.Visible;
				}
				return Visibility.Collapsed;
			}
		}

		public Visibility DesignVis
		{
			get
			{
				if (mCurrentGraphicMode == GraphicMode.Design)
				{
					return Visibility.Visible;
				}
				return Visibility.Collapsed;
			}
		}

		public Visibility DesignFilterVis
		{
			get
			{
				if (mCurrentGraphicMode == GraphicMode.Design)
				{
					return Visibility.Visible;
				}
				return Visibility.Collapsed;
			}
		}

		public Visibility ReportFilterVis
		{
			get
			{
				if (mCurrentGraphicMode == GraphicMode.ReportView)
				{
					return Visibility.Visible;
				}
				return Visibility.Collapsed;
			}
		}

		public Visibility MemberGraphFilterVis
		{
			get
			{
				if (mCurrentGraphicMode == GraphicMode.MemberGraph)
				{
					return Visibility.Visible;
				}
				return Visibility.Collapsed;
			}
		}

		public Visibility NodeGraphFilterVis
		{
			get
			{
				if (mCurrentGraphicMode == GraphicMode.NodeGraph)
				{
					return Visibility.Visible;
				}

				return Visibility.Collapsed;
			}
		}

		public Visibility InfluenceLineFilterVis
		{
			get
			{
				if (mCurrentGraphicMode == GraphicMode.InfluenceDiagram)
				{
					return Visibility.Visible;
				}
				return Visibility.Collapsed;
			}
		}

		#endregion

		/// <summary>
		/// The cast relies on the constructor having assigned a GridInspector to mGridInspector.
		/// </summary>
		public GridInspector GridInspector { get { return (GridInspector)mGridInspector.Inspector; } }


		/// <summary>
		/// Handles a tab's visibility change; when a mode switch collapses the selected tab, the
		/// main tab of the new mode is selected instead.
		/// </summary>
		private void OnItemVisibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			TabItem tab = sender as TabItem;
			if (tab == null)
				return;

			TabControl tc = tab.Parent as TabControl;
			if (tc == null)
				return;

			TabItem selectedTab = (TabItem)tc.SelectedItem;

			if ((selectedTab != null) && (selectedTab.Visibility == Visibility.Collapsed))
			{
				// Stays -1 for any mode not listed below, which leaves the selection alone.
				int index = -1;

				switch (mCurrentGraphicMode)
				{
					case GraphicMode.Model:
						index = IndexOf(mModifyControl);
						break;
					case GraphicMode.Results:
						index = IndexOf(mResultControl);
						break;
					case GraphicMode.Design:
						index = IndexOf(mDesignControl);
						break;
					case GraphicMode.ReportView:
						index = IndexOf(mReportFilterInspector);
						break;
					case GraphicMode.MemberGraph:
						index = IndexOf(mMemberGraphFilterInspector);
						break;
					case GraphicMode.NodeGraph:
						index = IndexOf(mNodeGraphFilterInspector);
						break;
					case GraphicMode.InfluenceDiagram:
						index = IndexOf(mInfluenceLineFilterInspector);
						break;
				}

				// Also rejects the -1 that IndexOf returns when the control is not in the tab
				// list.
				if (index >= 0 && index < tc.Items.Count)
				{
					tc.SelectedIndex = index;
					selectedTab = (TabItem)tc.SelectedItem;
					// Forces layout of the newly selected tab.
					selectedTab.UpdateLayout();
				}
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
		private void OnPropertyChanged(string info)
		{
			// Checked so that raising a notification with no bound listener does nothing.
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(info));
			}
		}
	}
}
