/*
 * Handles mouse input and the context menu for the design-mode 3D view built on BaseView. A left
 * click on a shape selects that object alone, and a click on empty space clears the selection
 * unless Ctrl is held. Shift on empty space starts a screen box, and right-click with Shift starts
 * a screen circle. On release, the box either selects what lies inside or zooms to it, and the
 * circle selects what lies inside. mMouseDownPoint, recorded on press, is the anchor that each
 * release handler reads, so the press handler must run first. A double-click either reports on the
 * selection or designs a selected foundation.
 */
using System;
using System.Linq;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;
using System.Windows.Input;
namespace IXRARIX.VisualAnalysis.Graphics
{
	public class DesignView : BaseView
	{
		#region My methods and overrides
		protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);

			// Returning on the second press of a double-click leaves the selection from the first
			// press intact for OnMouseDoubleClick to read.
			if (e.ClickCount > 1)
				return;

			//already handled by a child
			if (e.Handled)
				return;

			//handled by the view cube
			if (mHitTestResult.Count > 0 && mHitTestResult[0].Type == HitType.ViewCube)
				return;
			

			System.Windows.Point point = e.GetPosition(this);

			mMouseDownPoint = point;
			//evaluations

			bool isShiftDown = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
			bool isCtrlDown = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);

			//dragging box
			if (mHitTestResult.Count > 0)
			{
				// Only the first hit is considered. If it is not a shape (and not the view cube),
				// the selection is cleared unless Ctrl is held, so Ctrl-clicks keep what is
				// already selected.
				if (mHitTestResult[0].Type == HitType.Shape)
				{
					var visual = mHitTestResult[0].Shape;

					if (visual != null)
					{
						SingleSelectObject(visual.DataObject);
					}
				}
				else if(!isCtrlDown)
				{
					UnselectAll();
				}
			}
			else
			{
				//allows multiple layer selection, while still being able to use shift to zoom from the design view

				if (!isShiftDown && !isCtrlDown)
				{
					UnselectAll();
				}
				else if (isShiftDown)
				{
					mRubberBanding.StartDraggingScreenBox(point);
				}
			}
		}

		protected override void OnMouseRightButtonDown(System.Windows.Input.MouseButtonEventArgs e)
		{
			base.OnMouseRightButtonDown(e);

			System.Windows.Point point = e.GetPosition(this);

			mMouseDownPoint = point;

			if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
				mRubberBanding.StartDraggingScreenCircle(point);
		}

		protected override void OnMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonUp(e);

			System.Windows.Point point = e.GetPosition(this);

			// Acts only when a box was started by a Shift press on empty space. Whether Shift is
			// still held at release decides between selecting and zooming.
			if (mRubberBanding.DraggingScreenBox)
			{
				if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
				{
					mView.SelectWhatsInsideBox(mMouseDownPoint, point);
				}
				else
				{
					// If Shift was let go before the button, the box zooms the view to the area
					// between the press and release points and the selection is cleared.
					mView.ZoomToBox(mMouseDownPoint, point, mRubberbandingScreenCanvas.ActualWidth, mRubberbandingScreenCanvas.ActualHeight);
					VA.Controller.UnselectAll();
				}

				mRubberBanding.EndRubberBanding();
			}
		}

		protected override void OnMouseRightButtonUp(System.Windows.Input.MouseButtonEventArgs e)
		{
			base.OnMouseRightButtonUp(e);

			System.Windows.Point point = e.GetPosition(this);

			// The circle selects only if Shift is still down at release, but the event is marked
			// handled whenever a circle drag was active.
			if (mRubberBanding.DraggingScreenCircle)
			{
				if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
				{
					mView.SelectWhatsInsideCircle(mMouseDownPoint, mRubberBanding.DraggingScreenCircleRadius);
				}

				e.Handled = true;
			}
		}

		protected override void OnMouseDoubleClick(System.Windows.Input.MouseButtonEventArgs e)
		{
			var project = VA.Controller.Project;
			// Selected design objects take precedence. The foundation is designed only when no
			// design object is selected, and the event is handled even if neither case applies.
			if (project.SelectedDesignObjects().Any())
			{
				VA.Controller.CreateSelectedDesignReport();
			}
			else if(project.Model.Foundations.Any(fd=> fd.IsSelected))
			{
				VA.Controller.DesignSelectedFoundation();
			}
			e.Handled = true;
		}
		#endregion
		public DesignView()
			: base()
		{
		}

		public override void AdoptView()
		{
			base.AdoptView();

			// Grid lines are hidden once the base class has adopted the view, and only when a view
			// exists.
			if (mView != null)
			{
				mView.ShowGridLines(false);
			}
		}

		public override VAFilter ActiveFilter
		{
			get
			{
				return VADesignFilter.Filter;
			}
		}

		protected override void CreateContextMenu()
		{
			AddToMenuIfAvailable(UICommands.HelpForMouse);
			AddToMenuIfAvailable(UICommands.Copy);
			AddToMenuIfAvailable(UICommands.Print);
			mContextMenuItems.Add(new System.Windows.Controls.Separator());

			if(AddToMenuIfAvailable(UICommands.ResetRotationPoint))
				mContextMenuItems.Add(new System.Windows.Controls.Separator());

			// The non-short-circuit | tries every command in the group, so all available ones are
			// added. A single separator follows only if at least one was added. For example, if
			// only CreateMemberDG is available, it is added and then one separator.
			if( AddToMenuIfAvailable(UICommands.AddMemberToDG)       | AddToMenuIfAvailable(UICommands.CreateMemberDG)|
				AddToMenuIfAvailable(UICommands.GroupAllUngrouped)   | AddToMenuIfAvailable(UICommands.DesignMemberGroup) | 
				AddToMenuIfAvailable(UICommands.SyncMemberDesignChanges))
				mContextMenuItems.Add(new System.Windows.Controls.Separator());

			if( AddToMenuIfAvailable(UICommands.AddPlateToDM) | AddToMenuIfAvailable(UICommands.CreatePlateDM)   | 
				AddToMenuIfAvailable(UICommands.DesignPlateMesh))
			{
				mContextMenuItems.Add(new System.Windows.Controls.Separator());
			}

			if( AddToMenuIfAvailable(UICommands.CreateConnectionDG) | AddToMenuIfAvailable(UICommands.AddConnectionToDG) |
				AddToMenuIfAvailable(UICommands.DesignWithVAConnect))
			{
				mContextMenuItems.Add(new System.Windows.Controls.Separator());
			}
			AddToMenuIfAvailable(UICommands.RemoveFromDesignGroup);
			AddToMenuIfAvailable(UICommands.DesignFoundation);

			// The base items go between the design-group commands and the report commands, so the
			// report entries always end the menu.
			base.CreateContextMenu();

			AddToMenuIfAvailable(UICommands.ReportSelectedItems);
			AddToMenuIfAvailable(UICommands.CreateGraphicReport);

		}
	}
}
