/*
 * Shows the user-defined live load reduction options as a checkable list and hands the checked
 * values to the controller when the user confirms. Each option becomes a CheckableItem that starts
 * checked if the project's load manager already holds a matching reduction. The window is its own
 * data context, so the XAML binds straight to ReductionFactors. OK collects the checked values in
 * list order and passes them on, while Cancel closes without touching the project.
 */
using System.Collections.ObjectModel;
using IXRARIX.Core.Utility;
using System.Linq;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Controls;
using IXRARIX.VisualAnalysis.Management;

using LiveLoadReductionCustomOptions = IXRARIX.Data.Load.LiveLoadReduction;

namespace IXRARIX.VisualAnalysis.Dialogs
{
  /// <summary>
  /// Interaction logic for LiveLoadReductionFactors.xaml
  /// </summary>
  public partial class LiveLoadReductionFactors : Window, System.ComponentModel.INotifyPropertyChanged
  {
    private ObservableCollection<CheckableItem> mReductionFactors;

    public LiveLoadReductionFactors(UserControl owner)
    {
      this.InitializeComponent();

      this.Owner = Window.GetWindow(owner);

      // use this object as data context
      this.DataContext = this;

      // The setter raises no change notification, so the raise after filling is what makes
      // bindings created during InitializeComponent pick up this collection.
      this.ReductionFactors = new ObservableCollection<CheckableItem>();

      // Add custom reduction factors.
      foreach (var lr in LiveLoadReductionCustomOptions.UserOptions)
      {
        this.ReductionFactors.Add(new CheckableItem(lr));
      }
      this.OnPropertyChanged("ReductionFactors");
    }

    public ObservableCollection<CheckableItem> ReductionFactors
    {
      get => mReductionFactors; set => mReductionFactors = value;
    }

    // Raises PropertyChanged to implement INotifyPropertyChanged
    private void OnPropertyChanged(string propertyName)
    {
      this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
    }

    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    // Event handler for OK button
    private void OnOK(object sender, RoutedEventArgs e)
    {
      var selectedReductions = new List<double>();
      // The values keep the order of UserOptions, and an empty list is still passed on when
      // nothing is checked.
      foreach(var re in this.ReductionFactors)
      {
        if (re.IsChecked)
          selectedReductions.Add(re.Value);
      }

      // The controller is updated before DialogResult is set, so the change is applied even though
      // the caller only sees the result afterwards.
      VA.Controller.ModifyLiveLoadReductionFactors(selectedReductions);
      this.DialogResult = true;
      this.Close();
    }

    // Event handler for Cancel button
    private void OnCancel(object sender, RoutedEventArgs e)
    {
      // DialogResult is left unset here, so ShowDialog returns false and the project's reductions
      // stay as they were.
      this.Close();
    }

    // Helper class to return the selected items
    public class CheckableItem
    {
      private readonly double mValue;
      private readonly string mName;
      private bool mIsChecked;

      public CheckableItem(double rf)
      {
        // Matching uses engineering tolerance rather than exact equality, so a stored 0.39999 can
        // still check the 0.4 option.
        this.IsChecked = VA.Controller.Project.LoadManager.LiveLoadReductions.Any(x => DoubleUtility.EngineeringEquals(x, rf));
        // For example, 0.4 displays as " 40% Reduction", with a leading space and no decimals.
        this.mName = string.Format(" {0:F0}% Reduction", rf * 100);
        this.mValue = rf;
      }

      public double Value => mValue;

      public string Name => mName;

      public override string ToString()
      {
        return Name;
      }

      public bool IsChecked
      {
        get => mIsChecked; set => mIsChecked = value;
      }
    }
  }
}
