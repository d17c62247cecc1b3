/*
 * Runs an optimization of all design groups as soon as the modal window loads and returns the
 * results the user chose to apply. QuickDesignAll checks that design checks are done and groups
 * exist, shows the dialog, and returns the results only when DialogResult is true. OnLoaded calls
 * SetupRun, awaits OptimizeAllAsync with two progress trackers and a cancellation token, then
 * either stores the results and calls CloseRun or closes with false after a cancel. A non-null
 * mCancel marks a run in progress, and CanAccept and HandleCancel both branch on it.
 */
#pragma warning disable CS0105, CS0108, CS1572, CS1573, CS1574, CS1587, CS1591

using IXRARIX.Core.Utility;
using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

namespace IXRARIX.VisualAnalysis.Dialogs
{
  public partial class QuickDesignDialog : Window, INotifyPropertyChanged, IComponentConnector
  {
    private readonly EventTaskProgress mGlobalProgress;
    private readonly EventTaskProgress mLocalProgress;
    private CancellationTokenSource mCancel;
    private readonly ObservableCollection<GroupOptimization> mOptimal;
    private bool mCanCancel;
    private readonly VAProgressVM mGlobal;
    private readonly VAProgressVM mLocal;

    /// <summary>
    /// Returns null when a precondition fails or the dialog is not accepted.
    /// </summary>
    public static IReadOnlyList<GroupOptimization> QuickDesignAll()
    {
      if (!DesignDialogUtilities.AreMemberDesignChecksDone)
      {
        MainWindow.ShowMessage("Please wait for design checks to be completed before quick designing all groups.");
        return null;
      }
      // GetGroups yields an empty list when no project is open, so this message also covers that
      // case.
      if (!Enumerable.Any<DesignGroup>(QuickDesignDialog.GetGroups()))
      {
        MainWindow.ShowMessage("Please create one ore more design groups before quick designing all.");
        return null;
      }
      QuickDesignDialog quickDesignDialog = new QuickDesignDialog();
      bool? dialogResult = quickDesignDialog.ShowDialog();
      if (dialogResult != true)
        return null;
      // Copied into a new list, so later changes to the dialog's collection do not reach the
      // caller.
      return Enumerable.ToList<GroupOptimization>(quickDesignDialog.DesignResults);
    }

    private QuickDesignDialog()
    {
      this.mGlobalProgress = new EventTaskProgress();
      this.mLocalProgress = new EventTaskProgress();
      this.mCancel = null;
      this.CanCancel = true;
      this.DataContext = this;
      this.Owner = Application.Current.MainWindow;
      this.mGlobal = new VAProgressVM();
      this.GlobalProgress.SetTask(this.mGlobalProgress);
      this.mLocal = new VAProgressVM();
      this.LocalProgress.SetTask(this.mLocalProgress);
      this.mOptimal = new ObservableCollection<GroupOptimization>();
      this.InitializeComponent();
      // The optimization starts from Loaded, so it begins only once the window is shown.
      this.Loaded += new RoutedEventHandler(this.OnLoaded);
    }

    public ObservableCollection<GroupOptimization> DesignResults => this.mOptimal;

    /// <summary>
    /// False while a run is in progress; afterwards true only if at least one result is marked
    /// Apply.
    /// </summary>
    public bool CanAccept
    {
      get
      {
        if (this.mCancel == null)
          return Enumerable.Any<GroupOptimization>(this.DesignResults, r => r.Apply);
        return false;
      }
    }

    public bool CanCancel
    {
      get => this.mCanCancel;
      private set => this.mCanCancel = value;
    }

    public VAProgressVM GlobalProgress => this.mGlobal;

    public VAProgressVM LocalProgress => this.mLocal;

    private async void OnLoaded(object sender, RoutedEventArgs e)
    {
      this.SetupRun();
      IReadOnlyList<GroupOptimization> result = await VA.Controller.OptimizeAllAsync(this.mGlobalProgress, this.mLocalProgress, this.mCancel.Token);
      // After a cancel the results are discarded and the dialog closes with false; mCancel is not
      // cleared on this path.
      if (!this.mCancel.IsCancellationRequested)
      {
        this.ProcessResult(result);
        this.CloseRun();
      }
      else
        this.DialogResult = false;
    }

    private void SetupRun()
    {
      this.mCancel = new CancellationTokenSource();
      this.mGlobalProgress.StartNew("Optimize");
      this.mLocalProgress.StartNew("Optimize");
      this.UpdateEnablers();
    }

    private void CloseRun()
    {
      // Cleared before UpdateEnablers so CanAccept is re-read as not running.
      this.mCancel = null;
      this.mGlobalProgress.Reset();
      this.mLocalProgress.Reset();
      this.UpdateEnablers();
    }

    private void UpdateEnablers()
    {
      // Notifies bindings so enablement re-reads after a run starts or ends.
      this.OnPropertyChanged("DisabledDuringDesign");
      this.OnPropertyChanged("EabledDuringDesign");
      this.OnPropertyChanged("CanAccept");
    }

    private void ProcessResult(
      IReadOnlyList<GroupOptimization> set)
    {
      // A null result adds nothing, which leaves CanAccept false.
      if (set == null)
        return;
      foreach (GroupOptimization groupOptimization in set)
        this.DesignResults.Add(groupOptimization);
    }

    private void OnOK(object sender, RoutedEventArgs e)
    {
      // Setting DialogResult closes the window; it is true only when some result is marked Apply.
      this.DialogResult = Enumerable.Any<GroupOptimization>(this.DesignResults, r => r.Apply);
    }

    private void OnCancel(object sender, RoutedEventArgs e) => this.HandleCancel();

    private void OnKeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key != Key.Escape)
        return;
      this.HandleCancel();
      e.Handled = true;
    }

    private void HandleCancel()
    {
      // During a run, Cancel only signals the token and disables itself; the window closes from
      // OnLoaded once OptimizeAllAsync returns. With no run, it closes at once with false.
      if (this.mCancel != null)
      {
        this.mCancel.Cancel();
        this.CanCancel = false;
        this.OnPropertyChanged("CanCancel");
      }
      else
        this.DialogResult = false;
    }

    private static List<DesignGroup> GetGroups()
    {
      return !VA.Controller.IsProjectOpen ? new List<DesignGroup>() : Enumerable.ToList<DesignGroup>(VA.Controller.Project.Design.DesignGroups);
    }

    public event PropertyChangedEventHandler PropertyChanged;

    private void OnPropertyChanged(string info)
    {
      // Copied to a local so a handler removed between the check and the call cannot cause a null
      // invocation.
      PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
      if (propertyChanged == null)
        return;
      propertyChanged(this, new PropertyChangedEventArgs(info));
    }
  }
}
