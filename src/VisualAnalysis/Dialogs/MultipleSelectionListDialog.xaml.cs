/*
 * Lets the user pick several entries by name from a list and writes the picked names back into the
 * caller's string list. Only BaseData (by Name) and ResultCase (by FullName) entries are shown,
 * and other types are skipped. Names already in the selection list are preselected if they appear
 * among the shown names. OK replaces the caller's list contents in place, and Cancel leaves them
 * unchanged.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Data.Results;

namespace IXRARIX.VisualAnalysis.Dialogs
{
  /// <summary>
  /// Interaction logic for MultipleSelectionListDialog.xaml
  /// </summary>
  public partial class MultipleSelectionListDialog : Window
  {
    private List<string> mSelectedObjects;

    public MultipleSelectionListDialog(Window parent, IReadOnlyList<object> fullList, List<string> selectionList, string listName)
    {
      this.Owner = parent;

      // The caller's list is kept by reference, so the OK result reaches the caller through this
      // same object.
      this.mSelectedObjects = selectionList;

      this.InitializeComponent();

      foreach (var o in fullList)
      {
        if (o is BaseData bd)
          this.mList.Items.Add(bd.Name);
        else if (o is ResultCase rc)
          this.mList.Items.Add(rc.FullName);
      }

      foreach(var o in selectionList)
      {
        // Names with no matching entry are dropped from the preselection without notice.
        if (this.mList.Items.Contains(o))
          this.mList.SelectedItems.Add(o);
      }

      this.mNameText.Content = listName;
      this.Title = "Select from the list";
    }

    // Event handler for Cancel button
    private void OnCancel(object sender, RoutedEventArgs e)
    {
      this.DialogResult = false;

      this.Close();
    }

    // Event handler for OK button
    private void OnOK(object sender, RoutedEventArgs e)
    {
      this.DialogResult = true;

      // The list is cleared first, so it ends up holding only the current selection.
      this.mSelectedObjects.Clear();

      // Put selected items in the string list
      foreach (var si in this.mList.SelectedItems)
      {
        // The cast holds because only strings are ever added to the list's items.
        this.mSelectedObjects.Add((string)si);
      }

      Close();
    }
  }
}
