/*
 * Lets the user define a new custom cut plane or edit an existing one, showing the box live
 * through an ICutPlaneGraphics broadcaster while the inspector edits it. Both constructors run
 * CommonConstruct first, then set up a working CutPlane and the UICutPlane that wraps it for the
 * inspector. OnLoaded subscribes to the wrapper's PropertyChanged so every edit redraws the box.
 * OK sends the working plane to CutPlaneManager, adding it when no existing plane was given and
 * modifying the existing one otherwise.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;

using Mouse = System.Windows.Input.Mouse;

using IXRARIX.Core.Utility;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;

using IXRARIX.Data.Management;

using IXRARIX.UI;
using IXRARIX.UI.Inspector;

using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Graphics;

using IXRARIX.VisualAnalysis.Management;

namespace IXRARIX.VisualAnalysis.Dialogs
{
	/// <summary>
	/// Interaction logic for CutPlaneDialog.xaml
	/// </summary>
	public partial class CutPlaneDialog : Window
	{
		/// <summary>
		/// Inspector-facing wrapper around mCutPlane; its PropertyChanged events drive the redraw.
		/// </summary>
		UICutPlane mUICutPlane = null;
		/// <summary>
		/// Null for a new plane; OKClick uses this to choose between adding and modifying.
		/// </summary>
		ICutPlane mExistingCutPlane = null;
		CutPlane mCutPlane = null;
		ICutPlaneGraphics mMessageBroadcaster = null;

		public CutPlaneDialog(Window owner, ICutPlaneGraphics mb)
		{
			CommonConstruct(owner, mb);

			var name = $"My Cut {CutPlaneManager.Manager.NextCustomNumber}";

			OrientedBox box = null;
			// With items selected, the BoundingBox() result is used only if at least two of its
			// dimensions exceed 0.1; otherwise the BoundingBox(false) result is used.
			if (VA.Controller.Project.SelectedItems().Any())
			{
				var selMob = VA.Controller.Project.Model.BoundingBox();
				if (FixZeroBox(selMob) > 1)
					box = new OrientedBox(selMob);
			}

			if (box == null)
			{
				var allMob = VA.Controller.Project.Model.BoundingBox(false);
				FixZeroBox(allMob);
				box = new OrientedBox(allMob);
			}

			mExistingCutPlane = null;
			mCutPlane = new CutPlane(name, box);
			mUICutPlane = new UICutPlane(mCutPlane, box);
		}

		/// <summary>
		/// Returns how many of height, width and depth exceed 0.1 and raises each smaller one to
		/// 0.1 in place, so the box never has a flat side. For example, 5 × 0 × 3 returns 2 and the
		/// zero side becomes 0.1. Undefined or infinite sizes return 0 without changing the box.
		/// </summary>
		private int FixZeroBox(Box3D boundingBox)
		{
			if (boundingBox.Sizes().IsUndefined() || boundingBox.Sizes().IsInfinity())
				return 0;

			int valid = 0;
			if (boundingBox.Height() > 0.1)
				valid++;
			else
				boundingBox.SetHeight(0.1);

			if (boundingBox.Width() > 0.1)
				valid++;
			else
				boundingBox.SetWidth(0.1);

			if (boundingBox.Depth() > 0.1)
				valid++;
			else
				boundingBox.SetDepth(0.1);

			return valid;

		}

		public CutPlaneDialog(Window owner, CutPlane cutPlane, ICutPlaneGraphics mb)
		{
			Debugging.AssertObject(cutPlane, "cutPlane");
			CommonConstruct(owner, mb);

			mExistingCutPlane = cutPlane;
			// The dialog edits a separate CutPlane object, and the original is passed alongside it
			// to ModifyCustomCutPlane on OK.
			mCutPlane = new CutPlane(cutPlane.Name, cutPlane.Box);
			mUICutPlane = new UICutPlane(mCutPlane);
		}

		private void CommonConstruct(Window owner, ICutPlaneGraphics mb)
		{
			// Must run before the named controls such as mInspector are used.
			InitializeComponent();
			if (!VA.Controller.IsProjectOpen)
				Close();

			Owner = owner;
			DataContext = this;
			mMessageBroadcaster = mb;

			WindowStartupLocation = WindowStartupLocation.Manual;
			// Places the dialog at a fixed offset from the owner's top-left corner.
			Left = owner.Left + 50;
			Top = owner.Top + 100;
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			mUICutPlane.PropertyChanged += mCutPlane_PropertyChanged;
			mInspector.Inspector = new SingleInspector(mUICutPlane);

			ShowGraphics();
		}

		public CutPlane Cut { get { return mCutPlane; } }		

		void mCutPlane_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			ShowGraphics();
		}

		private void ShowGraphics()
		{
			mMessageBroadcaster?.ShowCutPlaneGraphics(mUICutPlane.Box);
		}

		private void HideGraphics()
		{			
			mMessageBroadcaster?.HideCutPlaneGraphics();
		}

		private void OKClick(object sender, RoutedEventArgs e)
		{
			HideGraphics();
			string error = null;

			if (mExistingCutPlane == null)
				error = CutPlaneManager.Manager.AddCustomCutPlane(mCutPlane);
			else
				error = CutPlaneManager.Manager.ModifyCustomCutPlane(mExistingCutPlane, mCutPlane);

			// A non-empty message means the manager rejected the plane; the dialog stays open so
			// the user can correct it.
			if (!string.IsNullOrEmpty(error))
			{
				MessageBox.Show(error, Controller<VAProject, Change>.ProductName, MessageBoxButton.OK, MessageBoxImage.Warning);
				return;
			}
			
			DialogResult = true;
			HideGraphics();
			Close();
		}

		private void CancelClick(object sender, RoutedEventArgs e)
		{
			// Nothing is sent to the manager, so the edits to the working copy are discarded.
			DialogResult = false;
			HideGraphics();
			Close();
		}
	}
}
