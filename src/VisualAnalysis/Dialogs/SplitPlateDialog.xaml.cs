/*
 * Lets the user split the selected plates, which must be all three-noded or all four-noded. The
 * constructor classifies the selection into a nullable flag and preselects those plates in the
 * list. For a uniform selection it also builds a PlateSplitter shown in an inspector; a mixed
 * selection leaves the flag null, and OnLoaded then warns and closes. On OK the splitter is
 * checked, refilled with the plates still selected in the list, and passed to the controller.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using IXRARIX.Data.Management;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using VA = IXRARIX.VisualAnalysis.Management.VA; using static IXRARIX.VisualAnalysis.Management.VA;
using IXRARIX.Core.Utility;
using IXRARIX.UI.Inspector;

namespace IXRARIX.VisualAnalysis.Dialogs
{
  public partial class SplitPlateDialog : Window
  {
    public SplitPlateDialog(Window owner)
    {
      DataContext = this;

      Owner = owner;

      // Stays null for a mixed selection. An empty selection passes the first All check, so it is
      // treated as triangles.
      mAreTriangles = null;

      List<Plate> selectedPlates = VA.Controller.Project.Model.Plates.Where(p => p.IsSelected).ToList();

      if (selectedPlates.All(p => p.IsATriangle))
      {
        mAreTriangles = true;
      }
      else if (selectedPlates.All(p => !p.IsATriangle))
      {
        mAreTriangles = false;
      }

      // Must run before PlateList and mInspector are used, since they are created when the
      // component loads.
      InitializeComponent();

      foreach (Plate p in selectedPlates)
      {
        PlateList.SelectedItems.Add(p);
      }

      if (mAreTriangles != null)
      {
        mSplitData = new PlateSplitter(selectedPlates, mAreTriangles.GetValueOrDefault(false));

        mInspector.Inspector = new SingleInspector(mSplitData);
      }
    }

    /// <summary>
    /// The list's source is every plate of the selected kind in the model, not only the selected
    /// ones. That lets unselected plates of the same kind be picked in the list.
    /// </summary>
    public IEnumerable<Plate> Plates
    {
      get
      {
        if (mAreTriangles == null)
        {
          return null;
        }

        if (mAreTriangles.Value)
        {
          return VA.Controller.Project.Model.Plates.Where(p => p.IsATriangle);
        }
        else
        {
          return VA.Controller.Project.Model.Plates.Where(p => !p.IsATriangle);
        }
      }
    }

    /// <summary>
    /// Picks the diagram resource by plate kind; a mixed selection gets an empty path.
    /// </summary>
    public string ImagePath
    {
      get
      {
        if (mAreTriangles != null)
        {
          if (mAreTriangles.Value == false)
          {
            return "/VisualAnalysis;component/Resources/SplitQuadrPlate.bmp";
          }
          else
          {
            return "/VisualAnalysis;component/Resources/SplitTriangularPlate.bmp";
          }
        }
        return "";
      }
    }

    private PlateSplitter mSplitData;
    private bool? mAreTriangles;

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
      if (mAreTriangles == null)
      {
        MessageBox.Show(
"Both 3-noded and 4-noded plates are selected.  The split plate feature\r\noperates differently on these two types.  Please select only one type\r\nof element to split.", Controller<VAProject, Change>.ProductName, MessageBoxButton.OK, MessageBoxImage.Warning);

        Close();
      }
    }

    private void OnOK(object sender, RoutedEventArgs e)
    {
      if (mInspector.Inspector.HasError)
      {
        return;
      }

      string errorMessage = mSplitData.IsValid();
      if (errorMessage != null)
      {
        MessageBox.Show(errorMessage, Controller<VAProject, Change>.ProductName, MessageBoxButton.OK, MessageBoxImage.Warning);
        return;
      }

      // The splitter was built from the starting selection. Clearing and re-adding makes it use
      // the list's current selection instead.
      mSplitData.ClearPlates();

      foreach (Plate p in PlateList.SelectedItems)
      {
        mSplitData.AddPlate(p);
      }

      VA.Controller.SplitPlates(mSplitData);

      Close();
    }

    private void OnCancel(object sender, RoutedEventArgs e)
    {
      Close();
    }

    private void PlateList_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      ListBox list = sender as ListBox;


      // OK is enabled only while the splitter is valid and at least one plate is selected. With no
      // splitter or no list, the button keeps its current state.
      if (mSplitData != null && mSplitData.IsValid() == null && list != null && list.SelectedItems.Count > 0)
      {
        mOKButton.IsEnabled = true;
      }
      else if (mSplitData != null && list != null)
      {
        mOKButton.IsEnabled = false;
      }
    }
  }
}
