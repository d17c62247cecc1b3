/*
 * Provides a dialog for creating nodes one at a time, driven by a private inspector that wraps a
 * fresh Node in a UINode. The inspector shows the node's properties and inserts a
 * coordinate-system property, and it raises change notices for two image paths bound to the
 * window. Add passes the wrapped node to the controller and, on success, starts a new node at the
 * same coordinates. Add and Exit closes on success, and Exit closes without adding.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management.ViewModels;
using IXRARIX.VisualAnalysis.Inspectors;
using IXRARIX.UI.Inspector;

namespace IXRARIX.VisualAnalysis.Dialogs
{
	public partial class CreateSingleNodeDialog : Window
	{
		#region Private Classes
		/// <summary>
		/// Also serves as the window's DataContext, so its PropertyChanged notices refresh the
		/// bound coordinate-system and support images.
		/// </summary>
		private class NodeDialogInspector : Inspector, INotifyPropertyChanged
		{
			#region Construction and Destruction
			public NodeDialogInspector()
			{
				// InternalNodeSetup runs before mSystem is created, so it must not touch mSystem.
				InternalNodeSetup(null);
				mSystem = new CoordinateProperty();
				mSystem.SetModifiedDelegate(OnObjectsModified);
			} //constructor
			#endregion

			#region Public Methods
			/// <summary>
			/// Replaces the node being edited with a new one at the template's X, Y and Z and the
			/// model's next free name, then rebuilds the inspector categories and values.
			/// </summary>
			public void SetupNewNode(Data.Structure.Node template)
			{
				InternalNodeSetup(template);
				OnCategoriesInvalid();
				Refresh();
			} //SetupNewNode
			#endregion

			#region Private Methods
			/// <summary>
			/// Only the coordinates are copied, so other template settings such as support are not
			/// carried into the new node.
			/// </summary>
			private void InternalNodeSetup(Data.Structure.Node template)
			{
				Data.Structure.Node wrappedNode = new Data.Structure.Node();
				if (template != null)
				{
					wrappedNode.X = template.X;
					wrappedNode.Y = template.Y;
					wrappedNode.Z = template.Z;
				} //if

				wrappedNode.Name = VA.Controller.Project.Model.NextName<Data.Structure.Node>();
				// The UINode is created once and then reused by swapping its wrapped node, so the
				// inspector keeps the same object reference.
				if (mNode == null)
					mNode = new UINode(wrappedNode);
				else
					mNode.WrappedNode = wrappedNode;
			} //InternalNodeSetup
			#endregion
		
			#region Public Properties
			/// <summary>
			/// Maps the project's default coordinate system to an image resource path, with PolarZ
			/// and any other value sharing the last image.
			/// </summary>
			public string CoordinateSystemImage
			{
				get
				{
					string directory = "pack://application:,,,/VisualAnalysis;component/Resources/";

					switch (VA.Controller.Project.Criteria.CoordinateSystem)
					{
						case IXRARIX.Core.Interfaces.DefaultCoordinateSystem.Cartesian:
							return directory + "cart_3d.bmp";
						case IXRARIX.Core.Interfaces.DefaultCoordinateSystem.Spherical:
							return directory + "cylind.bmp";
						case IXRARIX.Core.Interfaces.DefaultCoordinateSystem.PolarX:
							return directory + "polarX_2d.bmp";
						case IXRARIX.Core.Interfaces.DefaultCoordinateSystem.PolarY:
							return directory + "polarY_2d.bmp";
						case IXRARIX.Core.Interfaces.DefaultCoordinateSystem.PolarZ:
						default:
							return directory + "polarZ_2d.bmp";
					} //switch
				} //get
			} //CoordinateSystemImage

			public string NodalSupportImage
			{
				get
				{
					string directory = "pack://application:,,,/VisualAnalysis;component/Resources/";

					switch (mNode.WrappedNode.Support.State)
					{
						case SupportCondition.SupportState.Free:
							return directory + "free_3df.bmp";
						case SupportCondition.SupportState.Pinned:
							return directory + "pin_3df.bmp";
						case SupportCondition.SupportState.Fixed:
							return directory + "fix_3df.bmp";
						case SupportCondition.SupportState.FixedRotation:
							return directory + "fixrotation_3df.bmp";
						default:
							return directory + "other3df.bmp";
					} //switch
				} //get
			} //NodalSupportImage

			public UINode Node
			{
				get { return mNode; }
			} //Node
			#endregion

			#region Protected Properties
			/// <summary>
			/// The inspector edits exactly one object, the UINode.
			/// </summary>
			protected override IEnumerable<IXRARIX.Data.UIObject> Objects
			{
				get
				{
					yield return mNode;
				} //get
			} //Objects

			/// <summary>
			/// When the UINode has a template, that template becomes the wrapped node before the
			/// base handling runs, and then both bound image paths are re-read.
			/// </summary>
			public override void OnObjectsModified()
			{
				if (mNode.Template != null)
					mNode.WrappedNode = mNode.Template;
				base.OnObjectsModified();

				OnPropertyChanged("CoordinateSystemImage");
				OnPropertyChanged("NodalSupportImage");
			} //OnObjectsModified

			protected override List<IXRARIX.Data.IXRARIXPropertyInfo> InspectorItems()
			{
				List<IXRARIX.Data.IXRARIXPropertyInfo> ret = base.InspectorItems();

				// Places the coordinate-system property second in the list; List.Insert at index 1
				// needs the base list to hold at least one item.
				ret.Insert(1, mSystem);
				return ret;
			} //InspectorItems
			#endregion

			#region INotifyPropertyChanged Members
			public event PropertyChangedEventHandler PropertyChanged;

			private void OnPropertyChanged(string propertyName)
			{
				PropertyChangedEventHandler handler = PropertyChanged;
				if (handler != null)
					handler(this, new PropertyChangedEventArgs(propertyName));
			} //OnPropertyChanged
			#endregion

			#region Fields
			private UINode mNode;
			private CoordinateProperty mSystem;
			#endregion
		} //NodeDialogInspector

		#endregion

		#region Construction and Destruction
		public CreateSingleNodeDialog(Window owner)
		{
			InitializeComponent();
			Loaded += OnWindowLoaded;
			Owner = owner;

			// The inspector doubles as the DataContext so bindings to CoordinateSystemImage and
			// NodalSupportImage resolve against it.
			mInspectorControl.Inspector = new NodeDialogInspector();
			DataContext = mInspectorControl.Inspector;
		} //constructor
		#endregion

		#region Event Handlers
		private void OnWindowLoaded(object sender, RoutedEventArgs e)
		{
			if (Owner != null)
			{
				// Places the dialog 32 units right of the owner and a quarter of the owner's
				// height down; for example, an owner at Left 100, Top 50 and Height 800 gives Left
				// 132 and Top 250.
				this.Left = Owner.Left + 32;
				this.Top = Owner.Top + Owner.Height / 4;
			}
		} //OnWindowLoaded

		private void AddNode_Click(object sender, RoutedEventArgs ea)
		{
			NodeDialogInspector inspector = mInspectorControl.Inspector as NodeDialogInspector;
			// Nothing is added while the inspector reports an input error.
			if (inspector.HasError) return;
			// When AddNode succeeds, a new node is started at the same coordinates so several
			// nodes can be entered in a row.
			if (VA.Controller.AddNode(inspector.Node.WrappedNode))
				inspector.SetupNewNode(inspector.Node.WrappedNode);
		} //AddNode_Click

		private void AddExit_Click(object sender, RoutedEventArgs e)
		{
			NodeDialogInspector inspector = mInspectorControl.Inspector as NodeDialogInspector;
			if (inspector.HasError) return;
			// The dialog closes with a true result only when the controller accepts the node.
			if (VA.Controller.AddNode(inspector.Node.WrappedNode))
				this.DialogResult = true;
		} //AddExit_Click

		private void Exit_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
		} //Exit_Click
		#endregion
	} //CreateSingleNodeDialog
} //Namespace IXRARIX.VisualAnalysis.Dialogs
