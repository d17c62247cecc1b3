/*
 * Creates spring supports for nodes. On load it takes one spring template per selected node, or
 * for the model's first node when none is selected, and wraps each in a UISpring. The wrapped
 * springs are edited together in a SpringInspector. OK unwraps them and hands them to the
 * controller in one call; if the model has no nodes, the dialog warns and closes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using IXRARIX.Data.Management;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using VA = IXRARIX.VisualAnalysis.Management.VA; using static IXRARIX.VisualAnalysis.Management.VA;
using IXRARIX.VisualAnalysis.Management.ViewModels;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis.Inspectors;

namespace IXRARIX.VisualAnalysis.Dialogs
{
  public partial class SpringDialog : Window
  {
    public SpringDialog(Window owner)
    {
      DataContext = this;

      mUISprings = new List<UISpring>();

      InitializeComponent();

      Owner = owner;
    }

    private List<UISpring> mUISprings;

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
      if (Owner != null)
      {
        // Places the dialog 32 units right of the owner and a quarter of its height down, so 200
        // below the top of an 800-high owner.
        Left = Owner.Left + 32.0;
        Top = Owner.Top + (Owner.Height / 4.0);
      }

      List<Node> nodes = VA.Controller.Project.Model.Nodes.Where(n => n.IsSelected).ToList();

      // Did the user not select any nodes?  If so, initialize with one spring using the first node
      if (!nodes.Any())
      {
        Node firstNode = VA.Controller.Project.Model.Nodes.FirstOrDefault();
        if (firstNode != null)
        {
          nodes.Add(firstNode);
        }
      }

      // Add a spring to each selected node, or to the first node
      foreach (Node n in nodes)
      {
        // A template is read for each node and given that node before it is wrapped.
        Spring sTemplate = VA.Controller.Project.Model.NextSpringTemplate;

        sTemplate.Node = n;

        mUISprings.Add(new UISpring(sTemplate));
      }

      // Empty only when the model has no nodes at all.
      if (mUISprings.Count > 0)
      {
        mInspector.Inspector = new SpringInspector(mUISprings, true);
      }
      else
      {
        MessageBox.Show("Please add nodes to the model before generating spring supports.", Controller<VAProject, Change>.ProductName, MessageBoxButton.OK, MessageBoxImage.Warning);

        Close();
      }
    }

    private void OnOK(object sender, RoutedEventArgs e)
    {
      List<Spring> springs = mUISprings.Select(ui => ui.WrappedSpring).ToList();

      VA.Controller.AddSprings(springs);
      Close();
    }

    private void OnCancel(object sender, RoutedEventArgs e)
    {
      Close();
    }
  }
}
