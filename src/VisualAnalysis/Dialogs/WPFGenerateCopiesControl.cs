using System.Collections.Generic;
using System.Windows;
using System;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data;

namespace IXRARIX.VisualAnalysis.Dialogs
{
  /// <summary>
  /// Opens the copy and list selection dialogs as modal children of the given owner window.
  /// </summary>
  public class WPFGenerateCopiesControl : IGenerateCopiesControl
  {
    private Window mOwner;
    private Action<bool> mBroadcastBusy;
    private LoadCase mActiveCase;

    /// <summary>
    /// Initializes a new instance of the <see cref="WPFGenerateCopiesControl"/> class.
    /// </summary>
    /// <param name="owner">The owner.</param>
    /// <param name="broadcastBusy">The broadcast busy.</param>
    /// <param name="activeCase">The active case.</param>
    public WPFGenerateCopiesControl(Window owner, Action<bool> broadcastBusy, LoadCase activeCase)
    {
      mOwner = owner;
      // A null callback becomes a no-op, so CollectCopyInformation can call it unconditionally.
      mBroadcastBusy = broadcastBusy ?? (x => { });
      mActiveCase = activeCase;
    }

    /// <summary>
    /// Collects the copy information.
    /// </summary>
    /// <param name="model">The model.</param>
    /// <param name="loads">The loads.</param>
    /// <param name="loadsToOtherObjects">if set to <c>true</c>
    /// any loads in <paramref name="loads"/> that are applied to other objects will also
    /// have copies be generated.</param>
    /// <returns>The copy information selected by the user, or <c>null</c>
    /// if they canceled.</returns>
    public CopyInformation CollectCopyInformation(IEnumerable<StructureObject> model, IEnumerable<Load> loads, bool loadsToOtherObjects)
    {
      var dlg = new CopyObjectsDialog(this, model, loads, loadsToOtherObjects);
      dlg.Owner = mOwner;
      // Busy is cleared while the modal dialog is open and restored after ShowDialog returns.
      mBroadcastBusy(false);
      var result = dlg.ShowDialog();
      mBroadcastBusy(true);
      // A false or null dialog result returns null, which signals that the user cancelled.
      if (result != true)
      {
        return null;
      }

      return dlg.CopyData;
    }


    /// <summary>
    /// Reports to the user that they didn't select anything
    /// to copy.
    /// </summary>
    public void ReportNothingToCopy()
    {
      MessageBox.Show("Please select something to copy.");
    }

    /// <summary>
    /// Gets the active load case.
    /// </summary>
    public LoadCase ActiveLoadCase
    {
      get { return mActiveCase; }
    }


    /// <summary>
    /// Invokes the dialog that can display the input values and allows the user to select values from them.
    /// </summary>
    /// <param name="fullList">The full list of objects to choose from.</param>
    /// <param name="selectionList">The initial state of the selection list.</param>
    /// <param name="listName">The name of the list for the dialog.</param>
    /// <returns>true if the user hit ok.</returns>
    public bool UserSelect(IReadOnlyList<object> fullList, List<string> selectionList, string listName)
    {
      var dlg = new MultipleSelectionListDialog(mOwner, fullList, selectionList, listName);
      var retVal = dlg.ShowDialog();
      // A null result from ShowDialog is treated like Cancel, so this returns true only when the
      // dialog returned true.
      if(retVal != true)
      {
        return false;
      }

      return retVal.Value;
    }

  }
}
