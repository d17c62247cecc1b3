/*
 * Shows live progress for the open project's analysis, design and check pipelines, each as a row
 * of progress bars with a detail view and a status line. The constructor binds three detail view
 * models to the project's progress object and starts a loop. Every 50 ms, on the UI thread, the
 * loop redraws the bars from each pipeline's level and raises PropertyChanged for the three status
 * strings. Closing the window ends the loop, and OnChange rebinds everything when a project is
 * opened. Three button handlers change the project's first node, load or design group through the
 * controller.
 */
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Pipeline;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.Core.Utility;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using IXRARIX.VisualAnalysis.Management;

namespace IXRARIX.VisualAnalysis.Dialogs
{
    public partial class TriplePipelineStatus : Window, INotifyPropertyChanged
    {
        private ITriplePipelineProgress mProgress;
        private VAProgressVM mAnalysisDetailVM;
        private VAProgressVM mDesignDetailVM;
        private VAProgressVM mCheckDetailVM;
        /// <summary>
        /// Cleared by the Closed handler. The loop tests this flag before each wait, so it runs at
        /// most one more pass after the window closes.
        /// </summary>
        private bool mKeepRunning;

        public event PropertyChangedEventHandler PropertyChanged;

        public TriplePipelineStatus(Window owner)
        {
            DataContext = this;
            Closed += (s, e) => mKeepRunning = false;
            Owner = owner;
            mKeepRunning = true;

            mAnalysisDetailVM = new VAProgressVM();
            mDesignDetailVM = new VAProgressVM();
            mCheckDetailVM = new VAProgressVM();

            // Detail DataContexts are set after InitializeComponent because the named detail
            // controls exist only then.
            InitializeComponent();
            mAnalysisDetail.DataContext = mAnalysisDetailVM;
            mDesignDetail.DataContext = mDesignDetailVM;
            mCheckDetail.DataContext = mCheckDetailVM;

            // Progress is fetched before the loop starts, so the first tick already has a source.
            GetProgress();
            StartProgressUpdate();
        }

        public void OnChange(Change change)
        {
            if (change.Type == ChangeType.ProjectOpened)
            {
                GetProgress();
            }
        }

        private void GetProgress()
        {
            // Clears all state first. With no project open, or with a progress object of another
            // type, the window then shows nothing instead of the previous project's progress.
            mProgress = null;
            mAnalysisDetailVM.SetTask(null);
            mDesignDetailVM.SetTask(null);
            mCheckDetailVM.SetTask(null);
            if (VA.Controller.IsProjectOpen)
            {
                mProgress = VA.Controller.Project.Progress as ITriplePipelineProgress;
                Debugging.CheckCondition(mProgress != null);

                if (mProgress != null)
                {
                    mAnalysisDetailVM.SetTask(mProgress.AnalysisProgress);
                    mDesignDetailVM.SetTask(mProgress.DesignProgress);
                    mCheckDetailVM.SetTask(mProgress.CheckerProgress);
                }
            }
        }

        private async void StartProgressUpdate()
        {
            var analysisBars = new ProgressBar[] { mAnalysisProgress1, mAnalysisProgress2, mAnalysisProgress3, mAnalysisProgress4 };
            var designBars = new ProgressBar[] { mDesignProgress1, mDesignProgress2, mDesignProgress3, mDesignProgress4 };
            var checkBars = new ProgressBar[] { mCheckProgress1, mCheckProgress2 };

            while (mKeepRunning)
            {
                // The await resumes on the dispatcher that started the loop, which is why the bars
                // can be updated directly below.
                await Task.Delay(50);

                // Update progress level
                {
                    if (mProgress != null)
                    {
                        SetProgress(analysisBars, mProgress.AnalysisLevel);
                        SetProgress(designBars, mProgress.DesignLevel);
                        SetProgress(checkBars, mProgress.CheckerLevel);
                        OnPropertyChanged("AnalysisStatus");
                        OnPropertyChanged("DesignStatus");
                        OnPropertyChanged("CheckStatus");
                    }
                }
            }
        }

        private void SetProgress(ProgressBar[] analysisBars, double progress)
        {
            // The integer part of the level counts finished bars, and a nonzero fraction marks the
            // next bar as running. For example, 2.4 on four bars fills bars 0 and 1, makes bar 2
            // indeterminate and empties bar 3. A level of 2.0 leaves bars 2 and 3 empty, and any
            // level at or above the bar count fills every bar.
            int completed = (int)Math.Floor(progress);
            for (int i = 0, N = analysisBars.Length; i < N; i++)
            {
                if (i < completed)
                {
                    analysisBars[i].IsIndeterminate = false;
                    analysisBars[i].Value = 100;
                }
                else if (i == completed && progress - completed > 0)
                {
                    analysisBars[i].IsIndeterminate = true;
                }
                else
                {
                    analysisBars[i].IsIndeterminate = false;
                    analysisBars[i].Value = 0;
                }
            }
        }

        /// <summary>
        /// Each status is null when there is no progress source, which leaves the bound text empty.
        /// Otherwise it gets a "Status: " prefix.
        /// </summary>
        public string AnalysisStatus { get { if (mProgress == null) return null; else return "Status: " + mProgress.AnalysisStatus; } }
        public string DesignStatus { get { if (mProgress == null) return null; else return "Status: " + mProgress.DesignStatus; } }
        public string CheckStatus { get { if (mProgress == null) return null; else return "Status: " + mProgress.CheckerStatus; } }

        private void OnPropertyChanged(string propName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }

        private void OnModifyModel(object sender, RoutedEventArgs e)
        {
            if(VA.Controller.IsProjectOpen)
            {
                // Does nothing on a model with no nodes. Otherwise it submits a copy of the first
                // node moved 0.5 along X, paired with the original.
                Node node = VA.Controller.Project.Model.Nodes.FirstOrDefault();
                if(node != null)
                {
                    Node newNode = new Node(node);
                    newNode.X += 0.5;
                    VA.Controller.ModifyNode(node, newNode);
                }
            }
        }

        private void OnModifyLoads(object sender, RoutedEventArgs e)
        {
            if (VA.Controller.IsProjectOpen)
            {
                // Does nothing when there are no loads. Otherwise it passes the first load, alone
                // in an array, to ScaleLoads.
                var firstLoad = VA.Controller.Project.LoadManager.Loads.FirstOrDefault();
                if(firstLoad != null)
                {
                    VA.Controller.ScaleLoads(new Data.Loads.Load[] { firstLoad }, -1, 0);
                }
            }
        }

        private void OnModifyDesign(object sender, RoutedEventArgs e)
        {
            if (VA.Controller.IsProjectOpen)
            {
                // Builds a new group from the first design group, appends "Changed" to its name
                // and submits the old and new pair as a modification set.
                var designGroup = VA.Controller.Project.Design.DesignGroups.FirstOrDefault();
                if (designGroup != null)
                {
                    Data.Design.DesignGroup newGroup = new Data.Design.DesignGroup(designGroup, true);
                    newGroup.Name = newGroup.Name + "Changed";
                    VA.Controller.ModifyDesignGroups(IXRARIX.Data.ModificationSet.Create(designGroup, newGroup));
                }
            }
        }
    }
}
