/*
 * Runs the load case manager window: it sets up its tabs, reselects the tab used last time, and on
 * closing records the current tab and closes each tab in turn. The tab index and window size live
 * in static fields, so they last for the rest of the process and each new window starts where the
 * previous one ended. Static helpers check a name or a licensed feature; on any error they show
 * the message and return false so the caller can stop.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using IXRARIX.Core.Licensing;
using IXRARIX.Core.Utility;
using IXRARIX.VisualAnalysis.Data;
using VA = IXRARIX.VisualAnalysis.Management.VA;
using static IXRARIX.VisualAnalysis.Management.VA;

namespace IXRARIX.VisualAnalysis.Dialogs
{
  /// <summary>
  /// Interaction logic for LoadCaseManager.xaml
  /// </summary>
  public partial class LoadCaseManager : Window
  {
    #region Fields
    /// <summary>
    /// Static so the choice outlives the window; it stays at index 1 until a window has been closed
    /// at least once.
    /// </summary>
    static int mSelectedTab = 1; // load combinations
    static int mHeight = 660;
    static int mWidth = 980;
    #endregion

    #region Constructors
    public LoadCaseManager()
    {
      // Assigned before InitializeComponent so any binding in the markup already finds this window
      // as its source.
      this.DataContext = this;
      InitializeComponent();

      LoadCombinationTab.Setup();
      LoadCombinationTab.IsVisibleChanged += LoadCombinationTabChange;

      ServiceCaseTab.Setup();

      mTabControl.SelectedIndex = mSelectedTab;
    }

    #endregion

    #region properties

    /// <summary>
    /// Both setters write the static fields, so a size set through them carries into the next
    /// window.
    /// </summary>
    public int TheHeight { get => mHeight; set => mHeight = value; }
    public int TheWidth { get => mWidth; set => mWidth = value; }

    #endregion properties

    #region EventListeners

    private void LoadCombinationTabChange(object sender, DependencyPropertyChangedEventArgs e)
    {
      // NewValue is the new IsVisible value, so this refreshes only when the tab becomes visible
      // while it is not yet loaded.
      if (!LoadCombinationTab.IsLoaded && (bool)e.NewValue)
        LoadCombinationTab.RefreshEquations();
    }

    #endregion

    #region UIEventListeners

    private void CloseButtonClick(object sender, RoutedEventArgs e)
    {
      this.Close();
    }

    protected override void OnClosing(CancelEventArgs e)
    {
      // Recorded before the tabs close so the next constructor can reselect it.
      mSelectedTab = mTabControl.SelectedIndex;

      ServiceCaseTab.Close();
      LoadCombinationTab.Close();
      DynamicTab.Close();
      AdvancedTab.Close();

      base.OnClosing(e);
    }

    #endregion

    #region Validation

    /// <summary>
    /// A null error from the load manager means the name is accepted; any other result is shown to
    /// the user and yields false.
    /// </summary>
    public static bool ValidateName(string newName)
    {
      string error = VA.Controller.Project.LoadManager.ValidateAddedName(newName);
      if (error != null)
      {
        MainWindow.ShowMessage(error);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Same pattern as the overload above, but the manager checks newName as a rename of oldName.
    /// </summary>
    public static bool ValidateName(string oldName, string newName)
    {
      string error = VA.Controller.Project.LoadManager.ValidateChangedName(oldName, newName);
      if (error != null)
      {
        MainWindow.ShowMessage(error);
        return false;
      }
      return true;
    }

    public static bool ContinueWithFeature(Feature feature)
    {
      string error = DesignLevelError(feature);
      if (error != null)
      {
        MainWindow.ShowMessage(error);
        return false;
      }
      return true;
    }

    private static string DesignLevelError(Feature feature)
    {
      // The single feature is wrapped in a one-item sequence for the license check; a null result
      // lets the feature go ahead.
      return LicenseeInformation.ValidateFeatures("Load Case Manager", MoreLinq.SequenceOne(feature));
    }
    #endregion
  }
}
