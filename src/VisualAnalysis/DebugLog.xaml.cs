/*
 * Shows the Log text in a topmost window placed at the bottom-right of the primary screen, with
 * one coloured Run per line. The constructor sets the log level to all information and registers
 * OnChangeLog as the broadcaster. Each log change then raises PropertyChanged for DisplayLog, and
 * the binding reads the whole log again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using IXRARIX.Core.Utility;

namespace IXRARIX.VisualAnalysis
{
  public partial class DebugLog : Window, System.ComponentModel.INotifyPropertyChanged
  {
    public DebugLog()
    {
      InitializeComponent();
      Topmost = true;
      Top = SystemParameters.PrimaryScreenHeight - this.Height;
      Left = SystemParameters.PrimaryScreenWidth - this.Width;
      this.DataContext = this;

      Log.SetLevel(Log.Level.AllInformation);
      Log.SetBroadcaster(OnChangeLog);
    }

    private void OnChangeLog()
    {
      OnPropertyChanged("DisplayLog");
    }

    public List<Run> DisplayLog
    {
      get
      {
        // Splitting on carriage returns and then removing line feeds gives clean lines for "\r\n"
        // endings. Lines containing "Error:" turn dark red, lines containing "Warning:" turn dark
        // orange, and the rest stay black.
        string[] lines = Log.GetLog().Split('\r');
        List<Run> runs = new List<Run>();


        foreach (string s in lines)
        {
          Run run = new Run(s.Replace("\n", ""));
          Color color = Colors.Black;
          if (s.Contains("Error:"))
            color = Colors.DarkRed;
          else if (s.Contains("Warning:"))
            color = Colors.DarkOrange;

          run.Foreground = new SolidColorBrush(color);
          runs.Add(run);
        }

        // Every read scrolls to the end, so the newest entries stay visible.
        scrollViewer.ScrollToEnd();

        return runs;
      }
    }


    #region INotifyPropertyChanged Members

    private void OnPropertyChanged(string propertyName)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
      }
    }

    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    #endregion
  }
}
