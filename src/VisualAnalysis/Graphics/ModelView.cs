/*
 * Turns mouse input in the 3D model view into drawn members, cables, plates and areas, node and
 * vertex drags, selection changes and a context menu of editing commands. A left press fixes a
 * start point from a snap point, a hit shape or the world point under the cursor, rounded to the
 * grid when one is visible. Moving more than 5 pixels then starts a rubber-band line or polygon,
 * and the release or double-click handlers hand the finished shape to the controller. The handlers
 * share mStartDragPoint, mStartDragSnapPoint, mDraggingVisual and the rubber-band state, so each
 * press resets the start points before a new gesture begins. Draw mode is read from the shared
 * model filter on every event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Media.Imaging;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;

using VA = IXRARIX.VisualAnalysis.Management.VA;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Data.Results;

using Ab3d;
using Ab3d.Visuals;
using ItemCollection = System.Windows.Controls.ItemCollection;
using Point = System.Windows.Point;
using Point3D = System.Windows.Media.Media3D.Point3D;
using Size = System.Windows.Size;
using Cursor = System.Windows.Input.Cursor;
using ToolTip = System.Windows.Controls.ToolTip;
using IXRARIX.Data;

namespace IXRARIX.VisualAnalysis.Graphics
{
	public class ModelView : BaseView
	{
		/// <summary>
		/// Draw mode is not stored here; each read goes to the shared filter, so a mode change
		/// takes effect on the next mouse event.
		/// </summary>
		private DrawMode mDrawMode { get { return VAModelFilter.Filter.DrawMode; } }
		public ModelView()
		{
		}

		public override void AdoptView()
		{
			base.AdoptView();

			// Grid lines are turned on only after the base class has adopted the view and only if
			// a view exists.
			if (mView != null)
				mView.ShowGridLines(true);
		}

		/// <summary>
		/// Set only by an Alt+Ctrl press on a node or vertex and cleared on the next release; while
		/// it is set, the cursor shows dragging and the release moves that object instead of
		/// drawing.
		/// </summary>
		IXRARIX.UI.Graphics.BaseVisual3D mDraggingVisual;
		/// <summary>
		/// The snap point found at the press; when a drag starts it wins over a freshly computed
		/// snap point, so the rubber band begins where the press snapped even if the pointer has
		/// since moved off it.
		/// </summary>
		private Point3D? mStartDragSnapPoint;

		private void UpdateCursor()
		{
			// A drag in progress overrides any draw-mode cursor; DRAW_NOTHING and any unlisted
			// mode clear the override to restore the default cursor.
			if (mDraggingVisual != null)
				Mouse.OverrideCursor = SmartCursors.Get("DraggingPointCursor");
			else
			{
				switch (VAModelFilter.Filter.DrawMode)
				{
				case DrawMode.DRAW_AREAS: Mouse.OverrideCursor = SmartCursors.Get("AreaCursor"); break;
				case DrawMode.DRAW_MEMBERS: Mouse.OverrideCursor = SmartCursors.Get("MemberCursor"); break;
				case DrawMode.DRAW_PLATES: Mouse.OverrideCursor = SmartCursors.Get("PlateCursor"); break;
				case DrawMode.DRAW_CABLES: Mouse.OverrideCursor = SmartCursors.Get("CableCursor"); break;
				case DrawMode.DRAW_NOTHING:
				default: Mouse.OverrideCursor = null; break;
				}
			}
		}

		/// <summary>
		/// Grid adorners are wanted only while some draw mode is active.
		/// </summary>
		protected override bool WantGridAdorners { get { return mDrawMode != DrawMode.DRAW_NOTHING; } }

		public override VAFilter ActiveFilter { get { return VAModelFilter.Filter; } }
		
		// We add additional commands to the context menu
		protected override void CreateContextMenu()
		{
			AddToMenuIfAvailable(UICommands.HelpForMouse);
			mContextMenuItems.Add(new Separator());

			if (AddToMenuIfAvailable(UICommands.ResetRotationPoint))
				mContextMenuItems.Add(new Separator());
			
			// Using |= still adds every command in the group, and the flag records whether at
			// least one was available, so the separator appears only when the group is not empty.
			bool separator = false;
			separator |= AddToMenuIfAvailable(UICommands.ExtendMembers);
			separator |= AddToMenuIfAvailable(UICommands.ReverseLocalAxes);
			separator |= AddToMenuIfAvailable(UICommands.SplitMember);
			separator |= AddToMenuIfAvailable(UICommands.TrimMember);
			separator |= AddToMenuIfAvailable(UICommands.MergeMemberElements);
			separator |= AddToMenuIfAvailable(UICommands.FormatPainter);

			int selectedNodeCount = Nodes().Count();
			// Node support items are offered only when the project is not a plane structure; for
			// example, three selected nodes give "Set Nodes Fixed" and one gives "Set Node Fixed".
			if (selectedNodeCount > 0 && !VA.Controller.Project.Criteria.IsPlaneStructure)
			{
				string s = selectedNodeCount > 1 ? "s" : "";

				var fixnd = new MenuItem();
				fixnd.Header = "Set Node" + s + " Fixed";
				fixnd.Icon = FetchIcon("NodeFixed.png");
				fixnd.Click += (o, e) => SetSelectedNodeSupportState(SupportCondition.SupportState.Fixed);
				mContextMenuItems.Add(fixnd);

				var pinnd = new MenuItem();
				pinnd.Header = "Set Node" + s + " Pinned";
				pinnd.Icon = FetchIcon("NodePinned.png");
				pinnd.Click += (o, e) => SetSelectedNodeSupportState(SupportCondition.SupportState.Pinned);
				mContextMenuItems.Add(pinnd);

				var frend = new MenuItem();
				frend.Header = "Set Node" + s + " Free";
				frend.Icon = FetchIcon("NodeFree.png");
				frend.Click += (o, e) => SetSelectedNodeSupportState(SupportCondition.SupportState.Free);
				mContextMenuItems.Add(frend);
				// Forces a separator after the node items even if none of the commands above were
				// available.
				separator = true;
			}

			if (separator)
				mContextMenuItems.Add(new Separator());

			separator = false;
			// Sides() counts a side when it or any of its boundaries is selected, so selecting an
			// area boundary is enough to show these items.
			int selectedSideCount = Sides().Count();
			if (selectedSideCount > 0)
			{
				string s = selectedSideCount > 1 ? "s" : "";

				var fix = new MenuItem();
				fix.Header = "Set Area" + s + " Sides Fixed";
				fix.Icon = FetchIcon("NodeFixed.png");
				fix.Click += (o, e) => SetSelectedAreaSideSupportState(SupportCondition.SupportState.Fixed);
				mContextMenuItems.Add(fix);

				var pin = new MenuItem();
				pin.Header = "Set Area" + s + " Sides Pinned";
				pin.Icon = FetchIcon("NodePinned.png");
				pin.Click += (o, e) => SetSelectedAreaSideSupportState(SupportCondition.SupportState.Pinned);
				mContextMenuItems.Add(pin);

				var fre = new MenuItem();
				fre.Header = "Set Area" + s + " Sides Free";
				fre.Icon = FetchIcon("NodeFree.png");
				fre.Click += (o, e) => SetSelectedAreaSideSupportState(SupportCondition.SupportState.Free);
				mContextMenuItems.Add(fre);

				var fxr = new MenuItem();
				fxr.Header = "Set Area" + s + " Sides Fixed Rotation";
				fxr.Icon = FetchIcon("NodeFixed.png");
				fxr.Click += (o, e) => SetSelectedAreaSideSupportState(SupportCondition.SupportState.FixedRotation);
				mContextMenuItems.Add(fxr);

				mContextMenuItems.Add(new Separator());
			}

			// The non-short-circuit | calls every AddToMenuIfAvailable; with || the first
			// available command would stop the rest from being added to the menu.
			if(AddToMenuIfAvailable(UICommands.AddAreaSides) | 
				AddToMenuIfAvailable(UICommands.MergeSelectedAreas) |
				AddToMenuIfAvailable(UICommands.CreateAreaThroughSelected) |
				AddToMenuIfAvailable(UICommands.GenerateSpringSupports) |
				AddToMenuIfAvailable(UICommands.SoilSpringGenerator) | 
				AddToMenuIfAvailable(UICommands.SplitPlate)|
				AddToMenuIfAvailable(UICommands.SplitCable)|
                AddToMenuIfAvailable(UICommands.SnapNodes))
			{
				mContextMenuItems.Add(new Separator());
			}

			// Same pattern: every load command is tried, and one separator follows if any was
			// added.
			if(AddToMenuIfAvailable(UICommands.CreateNodeLoad) |
				AddToMenuIfAvailable(UICommands.CreateMemberLoad) |
				AddToMenuIfAvailable(UICommands.CreatePlateLoad) | 
				AddToMenuIfAvailable(UICommands.CreateAreaLoad) | 
				AddToMenuIfAvailable(UICommands.CreateAreaSideLoad)|
				AddToMenuIfAvailable(UICommands.ScaleLoads))
			{
				mContextMenuItems.Add(new Separator());
			}

			AddToMenuIfAvailable(UICommands.Copy);
			AddToMenuIfAvailable(UICommands.CopySelectedLoadsToOtherCases);
			AddToMenuIfAvailable(UICommands.CopySelectedLoadsToOtherObjects);
			AddToMenuIfAvailable(UICommands.GenerateCopies);
			AddToMenuIfAvailable(UICommands.Move);
			AddToMenuIfAvailable(UICommands.Rotate);
			AddToMenuIfAvailable(UICommands.Rename);
			mContextMenuItems.Add(new Separator());
			AddToMenuIfAvailable(UICommands.CreateFoundation);
			AddToMenuIfAvailable(UICommands.AutomeshToPlate);

			// Base menu items go after this view's editing groups and before the report commands.
			base.CreateContextMenu();

			AddToMenuIfAvailable(UICommands.ReportSelectedItems);
			AddToMenuIfAvailable(UICommands.CreateGraphicReport);
		}

		private Image FetchIcon(string name)
		{
			// A new Image is created for each call because a WPF element can have only one parent,
			// so two menu items cannot share one icon instance.
			return new Image
			{
				Source = new BitmapImage(new Uri("pack://application:,,,/VisualAnalysis;component/Resources/" + name))
			};
		}

		private static void SetSelectedNodeSupportState(SupportCondition.SupportState state)
		{
			// Builds one modification per selected node that sets its support state; with no
			// project open or no nodes selected the set is empty and the controller is not called.
			var mods = IXRARIX.Data.ModificationSet.ToModificationSet(Nodes(),
				n => n.Support.State = state
			);
			if (!mods.Any()) return;

			VA.Controller.ModifyNodes(mods);
		}
		
		private static void SetSelectedAreaSideSupportState(SupportCondition.SupportState state)
		{
			// Works like the node version but applies to every side that Sides() returns,
			// including sides picked through a selected boundary.
			var mods = IXRARIX.Data.ModificationSet.ToModificationSet(Sides(),
				s => s.Support.State = state
			);
			if (!mods.Any()) return;

			VA.Controller.ModifySides(mods);
		}

		private static IEnumerable<AreaSide> Sides()
		{
			// Returning an empty sequence when no project is open lets CreateContextMenu count
			// sides without checking the project first.
			if (!VA.Controller.IsProjectOpen)
				return Enumerable.Empty<AreaSide>();
			else
				return VA.Controller.Project.Model.AreaSides.Where(side => side.IsSelected || side.Boundaries.Any(o => o.IsSelected));
		}

		private static IEnumerable<Node> Nodes()
		{
			if (!VA.Controller.IsProjectOpen)
				return Enumerable.Empty<Node>();
			else
				return VA.Controller.Project.SelectedNodes();
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			// No drawing happens while Ctrl is held or the middle button is down.
			if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl) || e.MiddleButton == MouseButtonState.Pressed)
				return;

			// A drag can start only after a recorded press with a start point while no box, line,
			// polygon or circle rubber band is active.
			if (!(mRubberBanding.DraggingScreenBox || mRubberBanding.DraggingLine || mRubberBanding.DraggingPolygon) && mMouseDownPointRecorded && mStartDragPoint.HasValue && !mRubberBanding.DraggingScreenCircle)
			{
				// Try with our Snap-ToPoint position
				if (mStartDragSnapPoint != null)
					mStartDragPoint = mStartDragSnapPoint;
				else
					mStartDragPoint = GetSnapPoint() ?? mStartDragPoint;
				
				Point cp = e.GetPosition(this);
				// Either axis must move more than 5 pixels; for example, a press at (100,100) and
				// a move to (104,106) starts a drag because Y changed by 6.
				if (mStartDragPoint != null && (Math.Abs(cp.X - mMouseDownPoint.X) > 5 || Math.Abs(cp.Y - mMouseDownPoint.Y) > 5))
				{
					// Members and cables draw a line, and only members get a length note, which
					// starts at "L = 0".
					if (mDrawMode == DrawMode.DRAW_MEMBERS || mDrawMode == DrawMode.DRAW_CABLES)
					{
						mRubberBanding.StartDraggingLine(mStartDragPoint.Value);
						UpdateCursor();
						if(mDrawMode == DrawMode.DRAW_MEMBERS)
							mView.PopupNote(e.GetPosition(mView), "L = 0");
					}
					else if (mDrawMode == DrawMode.DRAW_PLATES || mDrawMode == DrawMode.DRAW_AREAS)
					{
						// Plates and areas start a polygon rubber band with an empty note that is
						// filled in once enough points exist.
						mRubberBanding.StartDraggingPolygon(mStartDragPoint.Value);
						mView.PopupNote(e.GetPosition(mView),"");
						UpdateCursor();
					}
				}
			}
			else if (mRubberBanding.DraggingLine && mDrawMode == DrawMode.DRAW_MEMBERS)
			{
				// While a member line is dragged the note shows its current length in the large
				// length unit; cables get no note.
				mView.SetNotePopupText("L = " + Unit.show(ETUnit.LENGTH_LARGE_UNIT, mRubberBanding.CurrentDraggingLine.Length, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT));
			}
			else if (mRubberBanding.DraggingPolygon && (mDrawMode == DrawMode.DRAW_AREAS || mDrawMode == DrawMode.DRAW_PLATES))
			{
				// An area note needs at least three points; when no polygon can be built from them
				// the note is cleared.
				if (mRubberBanding.GetPolygonPoints (false).Count > 2) {
					var polygon = Polygon3D.TryConstructPolygon3D(mRubberBanding.GetPolygonPoints(false).Select(pt => pt.ToIXRARIXPoint3D()));
					if (polygon != null) {
						//Place the note at the centre of the area being drawn
						var matrix = new Matrix3D();
						((Ab3d.Cameras.BaseCamera)mView.mCamera).GetWorldToViewportMatrix(ref matrix, false);
						var midPoint = matrix.Transform (polygon.Center().ToMediaPoint3D());
						var pt = new Point(midPoint.X,midPoint.Y);
						mView.SetNotePopupText("A = " + Unit.show(ETUnit.AREA_LARGE_UNIT, polygon.Area, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT),pt);
					} else
						mView.SetNotePopupText("");

				}
			}
		}

		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);

			// Both start points are cleared on every press so that a point from an earlier gesture
			// cannot seed a new drag.
			mStartDragPoint = null;
			mStartDragSnapPoint = null;

			// Double clicks, handled events and hits on the view cube do no drawing or selection
			// here.
			if (e.ClickCount > 1)
				return;

			if (e.Handled) 
				return;

			if (mHitTestResult.Count > 0 && mHitTestResult[0].Type == BaseView.HitType.ViewCube)
				return;

			Point cp = e.GetPosition(this);
			// Start point priority: snap point first; then, in a draw mode, a hit shape (the
			// nearest grid point to all hit points when grids are visible, otherwise the snapped
			// hit point); otherwise the world point under the cursor, rounded to the grid when
			// grids are visible.
			Point3D? sp = GetSnapPoint();

			if (sp != null)
			{
				mStartDragPoint = new Point3D(sp.Value.X, sp.Value.Y, sp.Value.Z);
				// Kept separately so OnMouseMove can restore the snapped start after GetSnapPoint
				// changes with the pointer.
				mStartDragSnapPoint = mStartDragPoint;
			}
			else if (mDrawMode != DrawMode.DRAW_NOTHING && mHitTestResult.Count > 0 && mHitTestResult[0].Type == BaseView.HitType.Shape)
			{
				var p = mHitTestResult[0].SnappedPointHit;
				if (mView.mGrids.HasVisibleGrids)
					mStartDragPoint = mView.mGrids.NearestGridPoint(mHitTestResult.Select(hr => hr.PointHit));
				else
					mStartDragPoint = new Point3D(p.X, p.Y, p.Z);
			}
			else
			{
				Point3D? wp = WorldFromScreen(cp, false);

				if (mView.mGrids.HasVisibleGrids && wp != null)
				{
					mStartDragPoint = mView.mGrids.NearestGridPoint(wp.Value.X, wp.Value.Y, wp.Value.Z);
				}
				else
				{
					mStartDragPoint = wp;
				}
			}

			IXRARIX.UI.Graphics.BaseVisual3D visual; //check for hit test, because data objects don't contain a reference to its visual
			// Clicking a shape selects it only while no line or polygon is being drawn; generated
			// load visuals and hidden visuals are ignored.
			if (mHitTestResult.Count > 0 && mHitTestResult[0].Type == BaseView.HitType.Shape && !mRubberBanding.DraggingLine && !mRubberBanding.DraggingPolygon)
			{
				visual = mHitTestResult[0].Shape;
				if (visual != null && !(visual is GeneratedLoadVisuals) && visual.CurrentlyVisible)
				{
					if(visual is NodeVisual || visual is VertexVisual)
					{
						// Alt plus Ctrl on a node or vertex begins a drag instead of selecting it;
						// the move is applied on button release.
						if((Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt)) && (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)))
						{
							mDraggingVisual = visual;
							UpdateCursor();
						}
						else
							SingleSelectObject(visual.DataObject);
					}
					else
						SingleSelectObject(visual.DataObject);
				}
			}
			else
			{
				//Holding ctrl keeps the current selection.
				//This should not affect rubber band or polygon drawing.
				if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl))
				UnselectAll();
			
				// ensure third point is correctly added
				if (mDrawMode == DrawMode.DRAW_PLATES || mDrawMode == DrawMode.DRAW_AREAS)
				{
					if (mStartDragPoint != null)
					{
						List<Point3D> points = mRubberBanding.GetPolygonPoints(false);
						// If the polygon already has two or more points and the last one lies more
						// than 0.1 from the one before it on any axis, it is passed to
						// SetPolygonPoint again; for example, the points (0,0,0) and (2,0,0)
						// qualify.
						if (mRubberBanding.DraggingPolygon && points.Count > 1)
						{
							Point3D point1 = points[points.Count - 1];
							Point3D point2 = points[points.Count - 2];
							if (Math.Abs(point1.X - point2.X) > 0.1 || Math.Abs(point1.Y - point2.Y) > 0.1 || Math.Abs(point1.Z - point2.Z) > 0.1)
							{
								mRubberBanding.SetPolygonPoint(point1);
							}
						}
					}
				}
			}
		}

		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonUp(e);
			Point cp = e.GetPosition(this);
			if (mRubberBanding.DraggingLine)
				mView.CloseNotePopup();

			// The release point is resolved in the same order as the press but stays at the origin
			// when no world point can be found.
			Point3D point3D = new Point3D();
			Point3D? sp = GetSnapPoint();
			if (sp != null)
			{
				point3D = sp.Value;
			}
			else if (mHitTestResult.Count > 0 && mHitTestResult[0].Type == BaseView.HitType.Shape)
			{		
				var p = mHitTestResult[0].SnappedPointHit;
				if (mView.mGrids.HasVisibleGrids)
					point3D = mView.mGrids.NearestGridPoint(mHitTestResult.Select(hr => hr.PointHit));
				else
					point3D = new Point3D(p.X, p.Y, p.Z);
			}
			else
			{
				Point3D? wp = WorldFromScreen(cp, false);

				if (wp != null && mView.mGrids.HasVisibleGrids)
				{
					point3D = mView.mGrids.NearestGridPoint(wp.Value.X, wp.Value.Y, wp.Value.Z);
				}
				else if(wp != null)
				{
					point3D = wp.Value;
				}
			}


			if (mDraggingVisual != null)
			{
				// A node is moved through DragNode; a vertex is copied, given the new coordinates
				// and passed with the original to ModifyVertex.
				if (mDraggingVisual is NodeVisual)
					VA.Controller.DragNode((Node)mDraggingVisual.DataObject, point3D.ToIXRARIXPoint3D());
				else if (mDraggingVisual is VertexVisual)
				{
					var v = new Vertex((Vertex)mDraggingVisual.DataObject);
					v.X = point3D.X;
					v.Y = point3D.Y;
					v.Z = point3D.Z;

					VA.Controller.ModifyVertex((Vertex)mDraggingVisual.DataObject, v);
				}

				mDraggingVisual = null;
				Mouse.OverrideCursor = null;
			}
			else if (mDrawMode == DrawMode.DRAW_MEMBERS && mRubberBanding.DraggingLine)
			{
				// A zero-length line, such as a release on the start point, adds no member, but
				// the rubber band still ends.
				if (mRubberBanding.CurrentDraggingLine.Length > 0)
				{
					var line = mRubberBanding.CurrentDraggingLine;					
					// Holding Alt passes false as the last AddMember argument.
					bool division = Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt);
					VA.Controller.AddMember(line.StartPoint, line.EndPoint, !division);
				}
				
				//Don't end the operation otherwise can't keep adding members
				mRubberBanding.EndRubberBanding();
				Mouse.OverrideCursor = null;
			}
			else if (mDrawMode == DrawMode.DRAW_CABLES && mRubberBanding.DraggingLine)
			{
				if (mRubberBanding.CurrentDraggingLine.Length > 0)
				{
					var line = mRubberBanding.CurrentDraggingLine;					
					// The cable ends at the resolved release point, not at the rubber-band line's
					// end point.
					VA.Controller.AddCable(line.StartPoint, new IXRARIX.Core.Geometry.Point3D(point3D.X, point3D.Y, point3D.Z));
				}
				
				//Don't end the operation otherwise can't keep adding members
				mRubberBanding.EndRubberBanding();
				Mouse.OverrideCursor = null;
			}
			else if (mDrawMode == DrawMode.DRAW_PLATES)
			{
				List<Point3D> points = mRubberBanding.GetPolygonPoints(true);
				
				// Four or more points finish a plate; near-duplicate points are dropped, and the
				// plate is added only if the polygon builds, is well defined and has at most four
				// corners.
				if (points.Count >= 4)
				{
					//Convert points to a unique list of iespoints and check that the polygon is well defined
					var ixrarixPts=new List<IXRARIX.Core.Geometry.Point3D>();
					foreach (var pt in points) {
						var ixrarixPt=new IXRARIX.Core.Geometry.Point3D(pt.X,pt.Y,pt.Z);
						//Uniquify the points, otherwise this sometimes creates a NaN
						if (!ixrarixPts.Any(pt2=>DoubleUtility.IsZero(pt2.DistanceSquaredTo(ixrarixPt))))
							ixrarixPts.Add(ixrarixPt);
					}

					var plate=Polygon3D.TryConstructPolygon3D (ixrarixPts);

					if (plate!=null && plate.IsWellDefined && plate.CornerCount<=4) {
						VA.Controller.AddPlate (ixrarixPts);
					}
				
					mView.CloseNotePopup();
					mRubberBanding.EndRubberBanding();
					// The rubber band ends even when the plate was rejected, so a failed shape is
					// discarded rather than kept for editing.
					Mouse.OverrideCursor = null;
				}
				else if (points.Count == 1 && mHitTestResult.Count > 0)
				{
					mRubberBanding.SetPolygonPoint(point3D);
				}
			}
			else if(mDrawMode == DrawMode.DRAW_AREAS)
			{
				List<Point3D> points = mRubberBanding.GetPolygonPoints(true);
				if (points.Count >= 4)
				{
					point3D = points[points.Count - 1];

					double dx = points[0].X - point3D.X;
					double dy = points[0].Y - point3D.Y;
					double dz = points[0].Z - point3D.Z;
					// An area closes when the last point is within 1e-05 of the first, for example
					// a click back on the starting node.
					if (Math.Sqrt(dx * dx + dy * dy + dz * dz) < 1e-05)
					{
						// Remove the point that was added by moving the mouse after the double-click
						mRubberBanding.RemovePolygonPoint(points.Count() - 1);

						EndAreaDrawing();
						mView.CloseNotePopup ();
						mRubberBanding.EndRubberBanding();
						mStartDragPoint = null;
						Mouse.OverrideCursor = null;
					}
				}
			}
		}

		protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			
			//This prevents that the first double click when the selected foundation is selected results in a new plate and area being created
			if (VA.Controller.Project.Model.Foundations.Any(fd => fd.IsSelected)
				&& VA.Controller.Project.Results.Any())
			{
				VA.Controller.DesignSelectedFoundation();
				Escape();
				return;
			}

			if (mDrawMode == DrawMode.DRAW_AREAS)
			{
				// A double-click in area mode finishes the area with whatever points exist;
				// EndAreaDrawing rejects shapes that are too small or not well defined.
				EndAreaDrawing();
				mRubberBanding.EndRubberBanding();
				mStartDragPoint = null;
				Mouse.OverrideCursor = null;
			}
			else if (mDrawMode == DrawMode.DRAW_PLATES)
			{
				List<Point3D> points = mRubberBanding.GetPolygonPoints(true);
				
				// Exactly three points on a double-click make a triangular plate; larger plates
				// are finished on button release instead.
				if (points.Count == 3)
				{
					List<IXRARIX.Core.Geometry.Point3D> ixrarixPoints = new List<IXRARIX.Core.Geometry.Point3D>();
					foreach (Point3D p in points)
					{
						ixrarixPoints.Add(new IXRARIX.Core.Geometry.Point3D(p.X, p.Y, p.Z));
					}

					VA.Controller.AddPlate(ixrarixPoints.ToArray());

					mRubberBanding.EndRubberBanding();
					mView.CloseNotePopup();
					mStartDragPoint = null;
					Mouse.OverrideCursor = null;
				}
			}
		}

		private void EndAreaDrawing()
		{
			mView.CloseNotePopup();
			List<Point3D> points = mRubberBanding.GetPolygonPoints(true);
			// Fewer than three points, or a polygon that cannot be built or is not well defined,
			// adds no area; callers end the rubber band either way.
			if (points.Count > 2)
			{
				List<IXRARIX.Core.Geometry.Point3D> ixrarixPoints = new List<IXRARIX.Core.Geometry.Point3D>();
				foreach (Point3D p in points)
				{
					ixrarixPoints.Add(new IXRARIX.Core.Geometry.Point3D(p.X, p.Y, p.Z));
				}

				bool validArea = false;
				var polygon = Polygon3D.TryConstructPolygon3D(ixrarixPoints);
				if (polygon != null && polygon.IsWellDefined)
				{
					validArea = true;
				}
				if (validArea)
				{
					VA.Controller.AddArea(ixrarixPoints);
				}
			}
		}
	}
}
