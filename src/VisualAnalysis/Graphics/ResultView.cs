/*
 * Handles mouse input for the results 3D view: it selects result objects and draws a line across a
 * plate result to plot moment and shear along it. A left press fixes mStartDragPoint and, for a
 * plate result hit, remembers the start plate or area. Mouse moves with the button down then start
 * a rubber-band line on a plate result and extend it only across results that qualify. Release
 * ends the line, hands it to CreatePlateMomentShearDiagram, and clears the start plate and area.
 * The handlers share mHitTestResult, mStartDragPoint, mStartDragPlate and mStartDragArea, so the
 * press, move and release steps depend on one another's state.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Dialogs.Results;
using static IXRARIX.VisualAnalysis.VAResultFilter;
using System.Linq;
using System.Windows.Input;

namespace IXRARIX.VisualAnalysis.Graphics
{
	public class ResultView : BaseView
	{
		#region My methods and overrides
		//the plate or area must not match the one used for start drag or the results will be averaged
		private VisualAnalysis.Data.Structure.Plate mStartDragPlate;
		/// <summary>
		/// Set when the drag starts on a meshed plate. Wherever both this and mStartDragPlate are
		/// checked, this one wins.
		/// </summary>
		private VisualAnalysis.Data.Structure.Area mStartDragArea;

		public ResultView()
			: base()
		{
		}

		public override void OnChange(VisualAnalysis.Data.Change change)
		{
			base.OnChange(change);

			// After an analysis, both hit lists are emptied so later handlers work from new hit
			// tests rather than entries found before the analysis.
			if (change.Type == VisualAnalysis.Data.ChangeType.AnalysisDone)
			{
				mLastHitTestResult.Clear();
				mHitTestResult.Clear();
			}
		}

		public override void AdoptView()
		{
			base.AdoptView();

			if (mView != null)
			{
				mView.ShowGridLines(false);
			}
		}

		private void ResetView(VisualAnalysis.Data.Change change)
		{
			if (change.Type == VisualAnalysis.Data.ChangeType.AnalysisDone)
			{
				mView.OnChange(change);
			}
		}

		private void UpdateCursor()
		{
			if (mRubberBanding.DraggingLine)
			{
				// The graph cursor is shown only while a line is being dragged. Setting the
				// override to null returns control of the cursor to the elements under the mouse.
				System.Windows.Input.Mouse.OverrideCursor = SmartCursors.Get("GraphCursor");
			}
			else
			{
				System.Windows.Input.Mouse.OverrideCursor = null;
			}
		}

		public override VAFilter ActiveFilter
		{
			get
			{
				return VAResultFilter.Filter;
			}
		}

		protected override void CreateContextMenu()
		{
			// Same layout as the design view: each group uses the non-short-circuit | and gets a
			// separator only if at least one of its commands was added.
			AddToMenuIfAvailable(UICommands.HelpForMouse);
			AddToMenuIfAvailable(UICommands.Copy);
			AddToMenuIfAvailable(UICommands.Print);
			mContextMenuItems.Add(new System.Windows.Controls.Separator());

			if (AddToMenuIfAvailable(UICommands.ResetRotationPoint))
				mContextMenuItems.Add(new System.Windows.Controls.Separator());

			if (AddToMenuIfAvailable(UICommands.AnimateResultsView) | AddToMenuIfAvailable(UICommands.CreateNodePlot) |
				AddToMenuIfAvailable(UICommands.CreateMemberPlot) | AddToMenuIfAvailable(UICommands.CreateInfluenceDiagram))
				mContextMenuItems.Add(new System.Windows.Controls.Separator());

			if(AddToMenuIfAvailable(UICommands.ExportToQuickFooting))
				mContextMenuItems.Add(new System.Windows.Controls.Separator());

			base.CreateContextMenu();

			AddToMenuIfAvailable(UICommands.ReportSelectedItems);
			AddToMenuIfAvailable(UICommands.CreateGraphicReport);
			AddToMenuIfAvailable(UICommands.ShowPlateResultDiagrams);

		}

		static void CreatePlateMomentShearDiagram(Core.Interfaces.ILine3D l)
		{
			// Lines shorter than 1, or the case with no visible result case, open no graph. The
			// plate result type and plane are copied into the graph filter before the location is
			// set, so the graph plots the same quantity that the view shows.
			if (l.Length < 1 || VAResultFilter.Filter.VisibleResultCase == null)
				return;

			VAPlateResultGraphFilter.Filter.PlotResultType = VAResultFilter.Filter.PlateResult;
			VAPlateResultGraphFilter.Filter.ResultPlane = VAResultFilter.Filter.PlateResultPlane;
			VAPlateResultGraphFilter.Filter.SetLocation(l);
			VAPlateResultGraphWindow.Display(VA.Controller.FullFileNameAndPath, "Result Case: " + VAResultFilter.Filter.VisibleResultCase.FullName, VAResultFilter.Filter.VisiblePlateResultAtPoint, VA.Controller.UnitsChange);
		}

		protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
		{
			base.OnMouseMove(e);

			// With Ctrl or the middle button held, no line starts or extends and the cursor is
			// left unchanged.
			if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl) ||
				System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl) ||
				e.MiddleButton == System.Windows.Input.MouseButtonState.Pressed)
			{
				return;
			}

			var nullablePoint = mView.GetAWorldPoint(e.GetPosition(this));

			bool isShiftDown = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
			//set a starting point
			if (!mRubberBanding.DraggingLine && mMouseDownPointRecorded && VAResultFilter.Filter.PlateResult != VAResultFilter.PlateResultType.None && !isShiftDown)
			{
				var point = e.GetPosition(this);

				if (mStartDragPoint == null)
				{
					mStartDragPoint = mView.GetAWorldPoint(point);
				}

				if (mStartDragPoint != null && mHitTestResult.Count > 0 && mHitTestResult[0].Type == HitType.Shape)
				{
					//must see the reference point
					var visual = mHitTestResult[0].Shape;
					if (visual != null)
					{
						if (visual.ObjectType == IXRARIX.UI.Graphics.BaseVisual3D.VisualObjectType.RESULT_OBJECT && visual is PlateResultVisual)
						{
							var prv = visual as PlateResultVisual;
							var pr = prv.DataObject as VisualAnalysis.Data.Results.PlateResult;

							if (pr.ModelObject is VisualAnalysis.Data.Meshing.MeshedPlate)
							{
								var mp = pr.ModelObject as VisualAnalysis.Data.Meshing.MeshedPlate;
								// For a meshed plate, both fields are set. The plate is the
								// fallback when no area has that AreaID, since FirstOrDefault then
								// returns null.
								mStartDragArea = VA.Controller.Project.Model.Areas.FirstOrDefault(a => a.ID == mp.AreaID);
								mStartDragPlate = mp;
							}
							else
							{
								mStartDragPlate = pr.ModelObject as VisualAnalysis.Data.Structure.Plate;
							}

							var p = mHitTestResult[0].SnappedPointHit;
							// The line begins at the snapped hit point under the cursor, not at
							// mStartDragPoint.
							mRubberBanding.StartDraggingLine(p);
							mMouseCurrentLocation.SetLocation(p);

							UpdateCursor();
						}
					}
				}
			}
			//while dragging
			else if (mRubberBanding.DraggingLine && mStartDragPoint != null)
			{
				var point = e.GetPosition(this);

				// GetHits runs with the current position before mHitTestResult is read below.
				GetHits(point);

				// The tracked location follows the cursor, projected onto the start plate or area
				// plane. The line end moves only while a qualifying result is under the cursor.
				var p = GetDragPoint();
				if (p == null)
					p = mView.GetAWorldPoint(point);

				if (p != null)
				{
					mMouseCurrentLocation.SetLocation(p.Value);

					// For an area start, the end follows only results of meshed plates with the
					// same AreaID. For example, a drag started on area 3 stops extending over area
					// 5 and keeps its last valid end.
					if (mStartDragArea != null)
					{
						var v = mHitTestResult.Any() ? mHitTestResult[0].Shape : null;
						if (v != null && v.ObjectType == IXRARIX.UI.Graphics.BaseVisual3D.VisualObjectType.RESULT_OBJECT && v is PlateResultVisual)
						{
							var pr = (v as PlateResultVisual).DataObject as VisualAnalysis.Data.Results.PlateResult;

							if (pr.ModelObject is VisualAnalysis.Data.Meshing.MeshedPlate && (pr.ModelObject as VisualAnalysis.Data.Meshing.MeshedPlate).AreaID == mStartDragArea.ID)
							{
								var q = mHitTestResult[0].SnappedPointHit;
								mRubberBanding.DragLineTo(q);
							}
						}
					}
					else if (mStartDragPlate != null)
					{
						// For a plain plate start, the end follows any plate result that has a
						// model object.
						var v = mHitTestResult.Any() ? mHitTestResult[0].Shape : null;
						if (v != null && v.ObjectType == IXRARIX.UI.Graphics.BaseVisual3D.VisualObjectType.RESULT_OBJECT && v is PlateResultVisual
							&& (v as PlateResultVisual).DataObject as VisualAnalysis.Data.Results.PlateResult != null
							&& ((v as PlateResultVisual).DataObject as VisualAnalysis.Data.Results.PlateResult).ModelObject != null)
						{
							var q = mHitTestResult[0].SnappedPointHit;
							mRubberBanding.DragLineTo(q);
						}
					}

					UpdateCursor();
				}
			}
			else if (!mRubberBanding.DraggingLine)
			{
				UpdateCursor();
			}
		}

		System.Windows.Media.Media3D.Point3D? GetDragPoint(System.Windows.Media.Media3D.Point3D? current = null)
		{
			// The source point is chosen in this order: the explicit argument, the raw hit on a
			// shape, the snapped hit on the infinite plane, and finally the screen-to-world point.
			// It returns null only when that last conversion fails.
			Core.Interfaces.IPoint3D mpoint = null;
			
			if(current!=null)
			{
				mpoint = new Core.Geometry.Point3D(current.Value.X, current.Value.Y, current.Value.Z);
			}
			else if (mHitTestResult.Count > 0 && mHitTestResult[0].Type == HitType.Shape)
			{
				mpoint = new Core.Geometry.Point3D(mHitTestResult[0].PointHit.X, mHitTestResult[0].PointHit.Y, mHitTestResult[0].PointHit.Z);
			}
			else if (mHitTestResult.Count > 0 && mHitTestResult[0].Type == HitType.InfinitePlane)
			{
				mpoint = new Core.Geometry.Point3D(mHitTestResult[0].SnappedPointHit.X, mHitTestResult[0].SnappedPointHit.Y, mHitTestResult[0].SnappedPointHit.Z);
			}
			else
			{
				var xpoint = WorldFromScreen(System.Windows.Input.Mouse.GetPosition(this));
				if (xpoint == null)
					return null;
				else
					mpoint = new Core.Geometry.Point3D(xpoint.Value.X, xpoint.Value.Y, xpoint.Value.Z);
			}

			// The point is projected onto the start plane. For example, a hit at (2, 1, 0.05) on a
			// plate in the plane z = 0 becomes (2, 1, 0).
			if (mStartDragArea != null)
			{
				var point = mpoint.ClosestPointOnPlane(mStartDragArea.OutsideBoundary.Plane);
				return new System.Windows.Media.Media3D.Point3D(point.X, point.Y, point.Z);
			}
			else if (mStartDragPlate != null)
			{
				var point = mpoint.ClosestPointOnPlane(mStartDragPlate.Plane);
				return new System.Windows.Media.Media3D.Point3D(point.X, point.Y, point.Z);
			}

			return new System.Windows.Media.Media3D.Point3D(mpoint.X, mpoint.Y, mpoint.Z);
		}
		protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);

			// Returning on the second press of a double-click leaves the selection from the first
			// press for OnMouseDoubleClick.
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
			//reset from last time
			mStartDragArea = null;
			mStartDragPlate = null;

			//did we start on a snap point?

			var startPoint = GetSnapPoint();

			if (startPoint != null)
			{
				mStartDragPoint = startPoint.Value;
			}
			else if (mHitTestResult.Count > 0 && mHitTestResult[0].Type == HitType.Shape && mHitTestResult[0].Shape is PlateResultVisual)
			{
				//must see the reference point
				var visual = mHitTestResult[0].Shape;
				var pr = (visual as PlateResultVisual).DataObject as VisualAnalysis.Data.Results.PlateResult;
				var plate = pr.ModelObject;

				mStartDragPoint = mHitTestResult[0].PointHit;

				if (plate is VisualAnalysis.Data.Meshing.MeshedPlate)
				{
					var mp = plate as VisualAnalysis.Data.Meshing.MeshedPlate;
					// The start point is projected onto the area's outer boundary plane, or onto
					// the plate plane below, so the line starts on the surface whose results it
					// samples.
					mStartDragArea = VA.Controller.Project.Model.Areas.FirstOrDefault(a => a.ID == mp.AreaID);
					var start = mStartDragPoint.Value;
					var p = new Core.Geometry.Point3D(start.X, start.Y, start.Z).ClosestPointOnPlane(mStartDragArea.OutsideBoundary.Plane);
					mStartDragPoint = new System.Windows.Media.Media3D.Point3D(p.X, p.Y, p.Z);
				}
				else
				{
					mStartDragPlate = pr.ModelObject as VisualAnalysis.Data.Structure.Plate;
					var start = mStartDragPoint.Value;
					var p = new Core.Geometry.Point3D(start.X, start.Y, start.Z).ClosestPointOnPlane(plate.Plane);
					mStartDragPoint = new System.Windows.Media.Media3D.Point3D(p.X, p.Y, p.Z);
				}
			}
			else if (mHitTestResult.Count > 0 && mHitTestResult[0].Type == HitType.InfinitePlane)
			{
				var p = mHitTestResult[0].SnappedPointHit;
				mStartDragPoint = p;
			}
			else
			{
				// This can leave mStartDragPoint null. OnMouseMove then tries to set it again
				// before starting a line.
				var xpoint = WorldFromScreen(point);
				mStartDragPoint = xpoint;
			}

			if (mHitTestResult.Count > 0 && mHitTestResult[0].Type == HitType.Shape)
			{
				var visual = mHitTestResult[0].Shape;
				if (visual != null && visual.ObjectType == IXRARIX.UI.Graphics.BaseVisual3D.VisualObjectType.RESULT_OBJECT)
				{
					// Holding A over a meshed plate result selects every plate result in the
					// visible case whose meshed plate has the same AreaID. Holding A over a plate
					// that is not meshed changes nothing.
					if (Keyboard.IsKeyDown(Key.A) && visual is PlateResultVisual)
					{
						//select all areas
						var plate = (visual as PlateResultVisual).Plate;
						if (plate is VisualAnalysis.Data.Meshing.MeshedPlate)
						{
							var mp = plate as VisualAnalysis.Data.Meshing.MeshedPlate;
							var prs = VAResultFilter.Filter.VisibleResultCase.PlateResults.Where(pr => pr.ModelObject is VisualAnalysis.Data.Meshing.MeshedPlate && (pr.ModelObject as VisualAnalysis.Data.Meshing.MeshedPlate).AreaID == mp.AreaID).ToList();
							VA.Controller.ChangeSelection(prs);

						}
					}
					else
						SingleSelectObject(visual.DataObject);
				}
			}
			else if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl))
			{
				//allows multiple layer selection, while still being able to use shift to zoom from the design view
				UnselectAll();
			}
		}

		protected override void OnMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonUp(e);

			System.Windows.Point point = e.GetPosition(this);
			var startPoint = GetSnapPoint();

			if (startPoint != null)
			{
				var p = startPoint.Value;
			}
			else if (mHitTestResult.Count > 0 && mHitTestResult[0].Type == HitType.InfinitePlane)
			{
				var p = mHitTestResult[0].SnappedPointHit;
				if (mView.mGrids.HasVisibleGrids)
				{
					mView.mGrids.NearestGridPoint(mHitTestResult.Select(hr => hr.PointHit));
				}
			}
			else
			{
				var xpoint = WorldFromScreen(point);
				if (xpoint != null && mView.mGrids.HasVisibleGrids)
				{
					mView.mGrids.NearestGridPoint(xpoint.Value.X, xpoint.Value.Y, xpoint.Value.Z);
				}
				else if (xpoint != null)
				{
					var p = xpoint.Value;
				}
			}

			// The rubber band always ends on release; a zero-length line, such as a plain click,
			// produces no plot.
			if (mRubberBanding.DraggingLine)
			{
				// The line is captured, and the cursor restored, before the graph window is
				// opened.
				var line = mRubberBanding.CurrentDraggingLine;

				mRubberBanding.EndRubberBanding();
				UpdateCursor();

				CreatePlateMomentShearDiagram(line);
			}

			// Cleared on every release, whether or not a line was dragged, so the next gesture
			// starts from the press handler's state.
			mStartDragArea = null;
			mStartDragPlate = null;
		}

		protected override void OnMouseDoubleClick(System.Windows.Input.MouseButtonEventArgs e)
		{
			// Reports only when result objects are selected, and against the visible result case.
			// The event is handled either way.
			if (VA.Controller.Project.SelectedResultObjects().Any())
			{
				VA.Controller.CreateSelectedResultReport(VAResultFilter.Filter.VisibleResultCase);
			}
			e.Handled = true;
		}
		#endregion
	}
}
