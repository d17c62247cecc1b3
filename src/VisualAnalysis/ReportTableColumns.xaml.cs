/*
 * Lists the columns of the active text report's selected table as checkable rows that can be
 * dragged into a new order, and writes the included set back to the controller. OnChange rebuilds
 * the list for project, window and report-related changes. Included columns come first, in their
 * current order, followed by available columns that are not yet included. Changing a check box or
 * dropping inside the list collects the checked rows in list order and passes them to
 * ActiveReportColumnsChanged. An empty selection is refused.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Report;
using IXRARIX.VisualAnalysis;
using IXRARIX.VisualAnalysis.Controls;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Reporting;
using IXRARIX.VisualAnalysis.Management;
using Microsoft.Win32;

namespace IXRARIX.VisualAnalysis
{
  #region Report Table Columns

  public partial class ReportTableColumns : UserControl
  {

    public ReportTableColumns()
    {
      InitializeComponent();
      Columns = new ObservableCollection<UITableColumn>();
      mTableColumnsList.DataContext = this;
      mIncludedDragDropManager = new ListViewDragDropManager<UITableColumn>(mTableColumnsList, true);
      mTableColumnsList.DragEnter += new DragEventHandler(OnListViewDragEnter);
      mTableColumnsList.DragLeave += new DragEventHandler(OnListViewDragLeave);
      mTableColumnsList.Drop += new DragEventHandler(OnListViewDrop);
    }

    public void OnChange(Change change)
    {
      if (VA.Controller.IsProjectOpen)
      {
        switch (change.Type)
        {
          case ChangeType.Project:
          case ChangeType.Window:
          case ChangeType.Report:
          case ChangeType.Text_Report:
          case ChangeType.Text_Report_Table:
          case ChangeType.Text_Report_Column:
            {
              IVATextReport report = VA.Controller.ActiveTextReport;
              if (report == null) return;

              IReportTable table = report.SelectedTable;
              // A null selected table clears the list and sets the title to "None".
              ResetList(table);
            }
            break;
          default:
            break;
        }
      }
    }

    #region Properties

    ListViewDragDropManager<UITableColumn> mIncludedDragDropManager;

    ObservableCollection<UITableColumn> dss;
    public ObservableCollection<UITableColumn> Columns
    {
      get
      {
        return dss;
      }
      set
      {
        dss = value;
      }
    }

    #endregion

    #region Private helper methods

    void ResetList(IReportTable table)
    {
      Columns.Clear();

      if (table != null)
      {
        mTableTitle.Content = "Columns to Display:";

        // Included columns are added first and marked true, then unincluded available columns are
        // added as false. The list order is therefore the report's current column order followed
        // by the spare columns.
        foreach (ITableColumn c in table.IncludedColumns)
        {
          UITableColumn tc = new UITableColumn(c, true);
          Columns.Add(tc);
        }

        foreach (ITableColumn c in table.AvailableColumns)
        {
          if (!table.IsColumnIncluded(c))
          {
            UITableColumn tc = new UITableColumn(c, false);
            Columns.Add(tc);
          }
        }
      }
      else
      {
        mTableTitle.Content = "None";
      }
    }

    #endregion

    #region Event processing

    private void OnColumnCheck(object sender, RoutedEventArgs e)
    {
      CheckBox cb = sender as CheckBox;

      if (cb != null)
      {
        // If no row is checked after the change, the box is set back to checked, so the last
        // included column cannot be removed here.
        if (!ChangeIncludedColumns())
        {
          cb.IsChecked = true;
        }
      }
    }

    /// <summary>
    /// Uses the rows' list order, so reordering by drag changes the report's column order. It
    /// returns false without calling the controller when nothing is checked.
    /// </summary>
    private bool ChangeIncludedColumns()
    {
      List<ITableColumn> columns = new List<ITableColumn>();

      foreach (UITableColumn uitc in Columns)
      {
        if (uitc.IsIncluded)
        {
          columns.Add(uitc.Column);
        }
      }

      if (columns.Any())
      {
        VA.Controller.ActiveReportColumnsChanged(columns);

        return true;
      }

      return false;
    }

    private void OnListViewDragEnter(object sender, DragEventArgs e)
    {
      e.Effects = DragDropEffects.Move;
    }

    private void OnListViewDragLeave(object sender, DragEventArgs e)
    {
      e.Effects = DragDropEffects.None;
    }

    private void OnListViewDrop(object sender, DragEventArgs e)
    {
      // DragLeave sets the effect to None, so a drop after leaving the list is ignored.
      if (e.Effects == DragDropEffects.None) return;

      if (sender == mTableColumnsList)
      {
        // Only a drag run by the list's own drag-drop manager writes the new column order back.
        if (mIncludedDragDropManager.IsDragInProgress)
        {
          ChangeIncludedColumns();
        }
      }
    }

    #endregion


        public void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }


    }
    #endregion
}
