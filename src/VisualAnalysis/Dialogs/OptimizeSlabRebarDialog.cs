/*
 * Shows a modal dialog that optimizes the slab reinforcement of one selected design mesh and
 * returns a MeshOptimization only when the user accepts a changed reinforcement. The constructor
 * copies the mesh's reinforcement and concrete plate checks. Once the dialog loads, those checks
 * fill a grid of bar rows, and edits in the inspector rebuild that grid. Optimize awaits the
 * controller's optimizer with a cancellation token and replaces the reinforcement and checks with
 * its results. UIOptimizationData turns each row into display strings, brushes and a pass/fail
 * status.
 */
namespace IXRARIX.VisualAnalysis.Dialogs
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.ComponentModel;
  using System.Linq;
  using System.Threading;
  using System.Windows;
  using System.Windows.Media;

  using Core.Units;
  using Core.Utility;
  using Data.Design;
  using Design.Plates.Concrete;
  using Design.Results;
  using Data;
  using global::IXRARIX.Data.Management;
  using UI.Inspector;

  using VA = Management.VA;
  using Application = System.Windows.Application;
  using MessageBox = System.Windows.MessageBox;

  /// <summary>
  ///   Interaction logic for OptimizeSlabRebarDialog.xaml
  /// </summary>
  public partial class OptimizeSlabRebarDialog : INotifyPropertyChanged
  {
    readonly DesignMesh mMesh;
    readonly ObservableCollection<UIOptimizationData> mDataForGrid = new ObservableCollection<UIOptimizationData>();
    readonly UISlabOptimizationParams mSearchSettings;

    /// <summary>
    /// Checks from the mesh's plates whose Check is a ConcretePlateCheck; each successful
    /// optimization replaces them, and they feed the required areas and the shear warning.
    /// </summary>
    IReadOnlyList<ConcretePlateCheck> mCurrentChecks;
    /// <summary>
    /// Non-null only while an optimization runs; it blocks a second run and is what OnCancel
    /// signals.
    /// </summary>
    CancellationTokenSource mCancelSource;
    ISlabReinforcement mDesignedReinforcement;
    string mStatusText;

    /// <summary>
    /// Returns null when zero or several meshes are selected, or when the dialog is not accepted.
    /// </summary>
    public static MeshOptimization OptimizeSelected()
    {
      var selected = FindSelected();
      if (selected.Count != 1)
      {
        MainWindow.ShowMessage("Please select a single Design Mesh for optimization.");
        return null;
      }
      return Optimize(selected.Single());
    }

    static MeshOptimization Optimize(DesignMesh mesh)
    {
      var dlg = new OptimizeSlabRebarDialog(mesh);
      // ShowDialog is true only when OnDone set DialogResult to true.
      return (dlg.ShowDialog() == true) ? dlg.GetResult() : null;
    }

    static List<DesignMesh> FindSelected()
    {
      return VA.Controller.IsProjectOpen ? VA.Controller.Project.Design.DesignMeshes.Where(m => m.IsSelected).ToList() : new List<DesignMesh>();
    }

    public OptimizeSlabRebarDialog(DesignMesh mesh)
    {
      DataContext = this;

      Owner = Application.Current.MainWindow;

      mMesh = mesh;
      mCancelSource = null;

      var parameters = mesh.Parameters;
      mSearchSettings = new UISlabOptimizationParams(parameters.OptimizationSettings, parameters.UseOneLayer);

      // Starts from the mesh's existing reinforcement so OnDone can tell whether anything changed.
      DesignedReinforcement = parameters.Reinforcement;

      // generate as table with "current" values
      mCurrentChecks = mesh.Select(p => p.Check as ConcretePlateCheck).Where(c => c != null).ToList();

      InitializeComponent();

      Loaded += OnLoaded;

      // The inspector edits mSearchSettings, whose PropertyChanged rebuilds the grid through
      // OnParamsChanged.
      mInspector.Inspector = new SingleInspector(mSearchSettings);
      mInspector.NameWidth = 120;
      meshName.Text = mesh.Name;

      mSearchSettings.PropertyChanged += OnParamsChanged;
    }

    public ObservableCollection<UIOptimizationData> DataForGrid => mDataForGrid;

    public ISlabReinforcement DesignedReinforcement
    {
      get { return mDesignedReinforcement; }
      private set { mDesignedReinforcement = value; }
    }

    public SlabOptimizationSettings SearchSettings => mSearchSettings.Wrapped;
    public string StatusText
    {
      get { return mStatusText; }
      private set { mStatusText = value; }
    }
    public string LinearAreaUnits => "(" + Unit.showUnit(ETUnit.AREA_SMALL_UNIT) + " / " + Unit.showUnit(ETUnit.LENGTH_LARGE_UNIT) + ")";

    public Visibility ShearWarningVis
    {
      get
      {
        // Visible when the largest shear unity among the current checks exceeds the mesh's unity
        // success limit.
        return (mCurrentChecks.MaxOrZero(check => check.MaxShearUnity) > mMesh.Parameters.UnitySuccessLimit)
            ? Visibility.Visible
            : Visibility.Collapsed;
      }
    }

    /// <summary>
    /// Visible when any grid row has no required area, which shows as "N/A".
    /// </summary>
    public Visibility AsWarningVis => DataForGrid.Any(data => !data.CouldCalculateAsReqd) ? Visibility.Visible : Visibility.Collapsed;

    MeshOptimization GetResult()
    {
      return new MeshOptimization(mMesh, DesignedReinforcement, SearchSettings);
    }

    /// <summary>
    /// The casts rely on the reinforcement type matching UseOneLayer: one row per direction for a
    /// single mat, and top and bottom rows per direction for two mats. Each row pairs the provided
    /// bars with the governing required area and whether that set takes part in the optimization.
    /// </summary>
    void SetAreaTable()
    {
      DataForGrid.Clear();

      if (mMesh.Parameters.UseOneLayer)
      {
        var singleSet = (SingleMatReinforcement)DesignedReinforcement;

        DataForGrid.Add(new UIOptimizationData("x-bars", singleSet.GetBars(1, true), GetAsRequired(isPositiveM: null, isXDirection: true), mSearchSettings.OptimizeSingleX));
        DataForGrid.Add(new UIOptimizationData("y-bars", singleSet.GetBars(1, false), GetAsRequired(isPositiveM: null, isXDirection: false), mSearchSettings.OptimizeSingleY));
      }
      else
      {
        var doubleSet = (TwoMatReinforcement)DesignedReinforcement;
        DataForGrid.Add(new UIOptimizationData("Top x-bars", doubleSet.GetBars(1, true), GetAsRequired(isPositiveM:true, isXDirection:true), mSearchSettings.OptimizeTopX));
        DataForGrid.Add(new UIOptimizationData("Top y-bars", doubleSet.GetBars(1, false), GetAsRequired(isPositiveM:true, isXDirection:false), mSearchSettings.OptimizeTopY));
        DataForGrid.Add(new UIOptimizationData("Bottom x-bars", doubleSet.GetBars(-1, true), GetAsRequired(isPositiveM:false, isXDirection:true), mSearchSettings.OptimizeBottomX));
        DataForGrid.Add(new UIOptimizationData("Bottom y-bars", doubleSet.GetBars(-1, false), GetAsRequired(isPositiveM:false, isXDirection:false), mSearchSettings.OptimizeBottomY));
      }
    }

    double? GetAsRequired(bool? isPositiveM, bool isXDirection)
    {
      // If any check returns null, the whole value is null and the row shows "N/A". Otherwise the
      // largest value governs; for example, checks needing 0.20 and 0.35 give 0.35.
      var requiredAreas = mCurrentChecks.OfType<ConcretePlateCheck>().Select(c => c.AsReqd(isPositiveM, isXDirection));
      return (requiredAreas.Contains(null)) ? null : (double?)requiredAreas.MaxOrZero(value => (double)value);
    }

    /// <summary>
    /// Blocks input and shows the status area while the optimizer runs; EndThreading undoes this.
    /// </summary>
    void StartThreading()
    {
      mCancelSource = new CancellationTokenSource();
      StatusGroup.Visibility = Visibility.Visible;
      StatusGroup.IsEnabled = true;
      InputGroup.IsEnabled = false;
    }

    void EndThreading()
    {
      mCancelSource = null;
      StatusGroup.Visibility = Visibility.Collapsed;
      StatusGroup.IsEnabled = false;
      InputGroup.IsEnabled = true;
    }

    bool CheckForInputError()
    {
      // A box with only an OK button returns OK, so any settings error shows the message and stops
      // the run.
      if (SearchSettings.Error() != null)
      {
        return MessageBox.Show(SearchSettings.Error(), Controller<VAProject, Change>.ProductName, MessageBoxButton.OK, MessageBoxImage.Warning) == MessageBoxResult.OK;
      }
      return false;
    }

    void UpdateWarnings()
    {
      OnPropertyChanged(nameof(ShearWarningVis));
      OnPropertyChanged(nameof(AsWarningVis));
    }

    void OnLoaded(object sender, RoutedEventArgs e)
    {
      // we need results and design checks to work, bail if we can't get them from the start
      if (!mCurrentChecks.Any() || mCurrentChecks.Any(c => c.HasError()))
      {
        // Setting DialogResult closes the modal dialog, so ShowDialog returns false.
        MessageBox.Show("Please make sure you have analysis results and valid design checks before optimizing the reinforcement.", "Analysis Results Needed", MessageBoxButton.OK, MessageBoxImage.Warning);
        // close the dialog
        DialogResult = false; 
        return;
      }

      SetAreaTable();
      UpdateWarnings();
    }

    void OnParamsChanged(object sender, PropertyChangedEventArgs e)
    {
      SetAreaTable();
    }

    async void OnOptimize(object sender, RoutedEventArgs e)
    {
      // Ignores clicks while a run is in progress.
      if (mCancelSource != null)
      {
        return;
      }

      if (CheckForInputError())
      {
        return;
      }

      StartThreading();

      var prog = new EventTaskProgress();
      // Raises a change for StatusText on every progress report so the bound status text
      // refreshes.
      prog.ProgressEvent += (x, y) =>
      {
        StatusText = prog.ProgressMessage;
        OnPropertyChanged(nameof(StatusText));
      };

      try
      {
        // Item1 is the new reinforcement and Item2 the checks recomputed for it; null means no
        // design met the criteria, and the previous values stay.
        var results = await VA.Controller.OptimizeMeshReinforcement(mMesh, SearchSettings, DesignedReinforcement, prog, mCancelSource.Token);
        if (results == null)
        {
          MessageBox.Show("Unable to optimize reinforcement. Please adjust Optimization Input criteria.", Controller<VAProject, Change>.ProductName, MessageBoxButton.OK, MessageBoxImage.Warning);
        }
        else
        {
          DesignedReinforcement = results.Item1;
          mCurrentChecks = results.Item2;

          SetAreaTable();
          UpdateWarnings();
        }      
      }
      catch (OperationCanceledException)
      {
        //user cancelled, just continue and display current values
      }
      
      // Runs after success, a null result or a cancellation, and frees mCancelSource for the next
      // run.
      EndThreading();
    }

    void OnDone(object sender, RoutedEventArgs e)
    {
      // Accepts only a reinforcement that differs from the mesh's current one; an unchanged result
      // closes with false, so Optimize returns null.
      DialogResult = DesignedReinforcement != null && !DesignedReinforcement.Equals(mMesh.Parameters.Reinforcement);
    }

    void OnCancel(object sender, RoutedEventArgs e)
    {
      // Does nothing when no run is active; otherwise the awaited call ends with
      // OperationCanceledException, which OnOptimize catches.
      mCancelSource?.Cancel();
    }

    /// <summary>
    /// The empty delegate lets OnPropertyChanged invoke the event without a null check.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged = delegate { };

    void OnPropertyChanged(string propName)
    {
      PropertyChanged(this, new PropertyChangedEventArgs(propName));
    }
  }

  /// <summary>
  /// Holds one read-only grid row: a bar set, its required area per unit length and whether it is
  /// included in the optimization.
  /// </summary>
  public class UIOptimizationData
  {
    /// <summary>
    /// Allows the provided area to be 0.1% short: 0.2998 × 1.001 ≈ 0.30010 passes against 0.3,
    /// while 0.2997 × 1.001 ≈ 0.29999 fails.
    /// </summary>
    const double OK_THRESHOLD = 1.001;

    public UIOptimizationData(string barDirectionName, SlabRebarSet barSet, double? requiredAs, bool included)
    {
      mBarDirectionName = barDirectionName;
      mBarSet = barSet;
      mAsReqd = requiredAs;
      mIncluded = included;
    }

    public string BarDirectionName => mBarDirectionName;
    public string BarLayout => mBarSet.Text(true);
    public string AsProvided => Unit.showLinearArea(mBarSet.AreaPerInch);
    public string AsReqd => mAsReqd.HasValue ? Unit.showLinearArea(mAsReqd.Value) : "N/A";

    public string CurrentStatus => !IsOK ? "Fail" : "OK";

    /// <summary>
    /// A missing required area counts as not OK, so such rows show "Fail".
    /// </summary>
    private bool IsOK => mAsReqd.HasValue && mBarSet.AreaPerInch * OK_THRESHOLD >= mAsReqd;

    public bool DoOptimize => mIncluded;
    public bool CouldCalculateAsReqd => mAsReqd.HasValue;
    public Brush DataGridForeground => mIncluded ? Brushes.Black : Brushes.Gray;
    /// <summary>
    /// Excluded rows are gray; included rows are red when failing and black otherwise.
    /// </summary>
    public Brush StatusForeground => !mIncluded ? Brushes.Gray : (!IsOK ? Brushes.Red : Brushes.Black);

    /// <summary>
    /// Only included failing rows get a red border two units thick; other rows get null for both
    /// border properties.
    /// </summary>
    public int? CellBorderThickness => !mIncluded ? (int?)null : (!IsOK ? (int?)2 : null);
    public Brush CellBorder => !mIncluded ? null : (!IsOK ? Brushes.Red : null);
    public string FontStyle => !mIncluded ? "Italic" : "Normal";
    /// <summary>
    /// Unlike the other styles, bold depends only on IsOK, so failing excluded rows are also bold.
    /// </summary>
    public string FontWeight => !IsOK ? "Bold" : "Normal";

    string mBarDirectionName;
    SlabRebarSet mBarSet;
    double? mAsReqd;
    bool mIncluded;
  }
}
