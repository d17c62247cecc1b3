/*
 * Lets the user pick model nodes and vertices that lie close together and merge them, with a
 * NodeConsolidator holding the tolerance and selection while the dialog mirrors that state.
 * Selection moves both ways: list changes are pushed into the consolidator while the list is
 * enabled, and consolidator property changes rebuild the list while it is disabled. On OK the
 * consolidator is validated and passed to the controller to do the merge. Its tolerance is then
 * kept for the next time the dialog opens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.ComponentModel;

using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Management.ViewModels;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Inspectors;

namespace IXRARIX.VisualAnalysis.Dialogs
{
	public partial class ConsolidateNodesDialog : Window
	{
		#region Construction and Destruction
		public ConsolidateNodesDialog(Window owner)
		{
			this.DataContext = this;

			// mLastDistance is static and starts at zero, so the first dialog uses the project's
			// nodal tolerance and later dialogs reuse the tolerance accepted on the last OK.
			if (mLastDistance <= 0)
				mLastDistance = VA.Controller.Project.Criteria.NodalTolerance;

			mConsolidator = new NodeConsolidator(VA.Controller.Project.Model.Nodes, mLastDistance, VA.Controller.Project.Model.Vertices);

			this.InitializeComponent();

			mInspector.Inspector = new IXRARIX.UI.Inspector.SingleInspector(mConsolidator);

			// With both nodes and vertices, or only vertices, the wording is widened; in any other
			// case the title and header stay as they are.
			if (VA.Controller.Project.Model.Nodes.Count() > 0 && VA.Controller.Project.Model.Vertices.Count() > 0)
			{
				this.Title = "Consolidate Close Nodes/Vertices";
				mNodeGroupBox.Header = "Nodes/Vertices";
			}
			else if (VA.Controller.Project.Model.Vertices.Count() > 0)
			{
				this.Title = "Consolidate Close Vertices";
				mNodeGroupBox.Header = "Vertices";
			}
			Owner = owner;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Builds a new list on every read, with all nodes first and then all vertices.
		/// </summary>
		public IEnumerable<StructureObject> Nodes
		{
			get
			{
				List<StructureObject> ret = new List<StructureObject>();
				ret.AddRange(VA.Controller.Project.Model.Nodes.ToList());
				ret.AddRange(VA.Controller.Project.Model.Vertices.ToList());
				return ret;
			} //get
		} //Nodes
		#endregion

		#region Event Handlers
		private void NodeList_SelectionChanged(object sender, RoutedEventArgs e)
		{
			// Merging needs at least two items, so OK is enabled only when more than one is
			// selected.
			OKButton.IsEnabled = NodeList.SelectedItems.Count > 1;
			// A disabled list means the consolidator owns the selection, either through another
			// selection method or while the list is being refilled, so its state is not
			// overwritten here.
			if (NodeList.IsEnabled)
			{
				mConsolidator.SetSelectedNodes(NodeList.SelectedItems.OfType<Node>());
				mConsolidator.SetSelectedVertices(NodeList.SelectedItems.OfType<Vertex>());
				mInspector.Inspector.Refresh();

				mSummaryText.Text = mConsolidator.ConsolidationSummary;
			}
		} //NodeList_SelectionChanged
		#endregion

		#region Event Handlers
		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			// The model's current selection is copied into the list before the SelectionChanged
			// handler is attached, so these additions do not raise it.
			foreach (Node node in VA.Controller.Project.Model.Nodes.Where(m => m.IsSelected).ToList())
				NodeList.SelectedItems.Add(node);
			foreach (Vertex v in VA.Controller.Project.Model.Vertices.Where(v => v.IsSelected).ToList())
				NodeList.SelectedItems.Add(v);
			NodeList.SelectionChanged += NodeList_SelectionChanged;

			mConsolidator.PropertyChanged += mConsolidator_PropertyChanged;

			mInspector.NameWidth = 140;
			// LineLength is static, so this value applies to every NodeConsolidator.
			NodeConsolidator.LineLength = 40;

			// The list can be edited only when the selection method is SelectedNodes.
			NodeList.IsEnabled = mConsolidator.SelectionMethod == NodeConsolidator.NodeSelectionMethod.SelectedNodes;
			mInspector.Inspector.Refresh();
			mSummaryText.Text = mConsolidator.ConsolidationSummary;
		} //OnLoaded
		#endregion

		#region Event Handlers
		/// <summary>
		/// Rebuilds the list from the consolidator's chosen nodes and vertices after any of its
		/// properties changes.
		/// </summary>
		private void mConsolidator_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
			// The previous override cursor is saved so it can be restored once the refill ends,
			// rather than cleared.
			System.Windows.Input.Cursor cursor = System.Windows.Input.Mouse.OverrideCursor;
			System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

			// The list is disabled first, so the Clear and Add calls below do not push a partial
			// selection back into the consolidator through NodeList_SelectionChanged.
			NodeList.IsEnabled = false;
			NodeList.SelectedItems.Clear();
			foreach (Node node in mConsolidator.SelectedNodes)
				NodeList.SelectedItems.Add(node);
			foreach (Vertex v in mConsolidator.SelectedVertices)
				NodeList.SelectedItems.Add(v);
			NodeList.IsEnabled = mConsolidator.SelectionMethod == NodeConsolidator.NodeSelectionMethod.SelectedNodes;
			mInspector.Inspector.Refresh();
			mSummaryText.Text = mConsolidator.ConsolidationSummary;

			System.Windows.Input.Mouse.OverrideCursor = cursor;
		} //mConsolidator_PropertyChanged
		#endregion

		#region Event Handlers
		private void OnOK(object sender, RoutedEventArgs e)
		{
			string message = mConsolidator.IsValid(VA.Controller.Project);

			// IsValid returns null when the consolidation can proceed; otherwise the message is
			// shown and the dialog stays open.
			if (message != null)
			{
				MessageBox.Show(message, VA.ProductName, MessageBoxButton.OK, MessageBoxImage.Exclamation);
				return;
			} //if

			VA.Controller.ConsolidateCloseNodes(mConsolidator);
			this.DialogResult = true;

			// The tolerance is stored only on a successful OK; Cancel leaves the remembered value
			// unchanged.
			mLastDistance = mConsolidator.Tolerance;
			this.Close();
		} //OnOK
		#endregion

		#region Event Handlers
		private void OnCancel(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
			this.Close();
		} //OnCancel
		#endregion

		#region Fields
		private NodeConsolidator mConsolidator;
		private static double mLastDistance;
		#endregion
	} //ConsolidateNodesDialog
} //Namespace IXRARIX.VisualAnalysis.Dialogs
