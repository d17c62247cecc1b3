/*
 * Draws the project's sticky notes as text over an orthographic 3D view and lets the user drag,
 * select and edit them. UpdateText rebuilds every child. It first calls UpdateNotePositions to
 * place notes whose location is not yet initialized. It then turns each note into a positioned
 * TextBlock, with a leader line for relative notes, and wires mouse handlers to it. Screen and
 * stored positions convert both ways through GetNoteScreenLocation, Get2DPoint and
 * SetNoteLocation, which use a static viewport shared by all instances. Edits go back through
 * VA.Controller.ModifyNote, HitTest reads the rectangles saved by the last rebuild, and a rebuild
 * asked for while the canvas is not loaded or not visible is replayed on Loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Media.Media3D;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.Core.Interfaces;
using IXRARIX.UI.Utilities;
using IXRARIX.UI.Graphics;
using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Data.Structure;
using System.Runtime.InteropServices;

namespace IXRARIX.VisualAnalysis.Graphics
{
    public class NotesCanvas : Canvas
    {
        /// <summary>
        /// Win32 call used on double-click to move the system cursor to the note's screen position
        /// before the edit popup opens.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern bool SetCursorPos(int X, int Y);

        /// <summary>
        /// The setter writes a static field, so assigning it on one canvas changes the viewport
        /// used by every NotesCanvas and by the static Get2DPoint.
        /// </summary>
        public Viewport3DVisual Viewport
        {
            get { return m3DGraphicsViewport; }
            set { m3DGraphicsViewport = value; }
        }

        /// <summary>
        /// UpdateText picks a colour in this priority: selected, then highlighted, then result-view
        /// note, then normal. Result and normal are currently the same colour.
        /// </summary>
        static Color highlightColor = Colors.Aqua;
        static Color selectedColor = Colors.YellowGreen;
        static Color normalColor = Colors.Black;
        static Color resultColor = Colors.Black;

        SolidColorBrush highlightBrush;
        SolidColorBrush selectedBrush;
        SolidColorBrush normalBrush;
        SolidColorBrush resultBrush;

        /// <summary>
        /// Brushes are built once per canvas and shared by every text block and leader line it
        /// creates.
        /// </summary>
        public NotesCanvas()
        {
            highlightBrush = new SolidColorBrush(highlightColor);
            selectedBrush = new SolidColorBrush(selectedColor);
            normalBrush = new SolidColorBrush(normalColor);
            resultBrush = new SolidColorBrush(resultColor);

            this.Loaded += NotesCanvas_Loaded;
        }

        /// <summary>
        /// Replays the most recent UpdateText request made while the canvas was unloaded or hidden.
        /// The flag is cleared whether or not a replay was pending.
        /// </summary>
        private void NotesCanvas_Loaded(object sender, RoutedEventArgs e)
        {
            if (needsDelayedUpdate)
            {
                UpdateText(delayViewType);
            }
            needsDelayedUpdate = false;
        }

        /// <summary>
        /// Linear scan in the order notes were added, with inclusive edges, so where rectangles
        /// overlap the earliest note wins. Returns null before any rebuild or when no rectangle
        /// contains p. The rectangles are the positions at rebuild time, not where a dragged text
        /// block currently sits.
        /// </summary>
        public StickeyNote HitTest(Point p)
        {
            if (mTextBlocks != null && mTextBlocks.Count > 0)
            {
                foreach (var textblock in mTextBlocks)
                {
                    var rect = textblock.Item1;
                    if (p.X >= rect.Left
                        && p.X <= rect.Right
                        && p.Y >= rect.Top
                        && p.Y <= rect.Bottom)
                    {
                        return textblock.Item2;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Bounding boxes in canvas coordinates paired with their notes, replaced by a new list
        /// whenever UpdateText reaches the note loop.
        /// </summary>
        List<ValueTuple<Rect, StickeyNote>> mTextBlocks;
        static Viewport3DVisual m3DGraphicsViewport = null;

        /// <summary>
        /// While set, UpdateText returns at once, so any call into it during UpdateNotePositions is
        /// ignored.
        /// </summary>
        bool updatingNotes = false;

        bool needsDelayedUpdate = false;
        GraphicMode delayViewType = GraphicMode.Results;
        /// <summary>
        /// Requires an open project and an orthographic camera. With a perspective camera or no
        /// camera it returns before clearing, so the existing children stay on screen.
        /// </summary>
        public void UpdateText(GraphicMode viewType)
        {

            if (!VA.Controller.IsProjectOpen)
            {
                return;
            }

            if (updatingNotes)
            {
                return;
            }

            // Only records the pending mode; execution continues, so a hidden but loaded canvas is
            // still rebuilt now.
            if (!this.IsLoaded || !this.IsVisible)
            {
                SetDelayedUpdate(viewType);
            }

            if (m3DGraphicsViewport.Camera == null || m3DGraphicsViewport.Camera is System.Windows.Media.Media3D.PerspectiveCamera)
                return;

            var cameraPosition = ((OrthographicCamera)m3DGraphicsViewport.Camera).Position;

            // Clearing happens before the filter check, so turning the sticky-note filter off
            // leaves the canvas empty.
            Children.Clear();

            if (!VAModelFilter.Filter.StickyNotes)
            {
                return;
            }

            mTextBlocks = new List<ValueTuple<Rect, StickeyNote>>();

            // The loop works on a snapshot of the notes, taken after UpdateNotePositions, which may
            // replace notes through the controller.
            UpdateNotePositions(viewType);
            var tmpNotes = VA.Controller.Project.Notes.ToList();
            foreach (var sn in tmpNotes)
            {
                // A note tied to one view appears only in the matching mode. Notes whose ViewType
                // is none of these three pass through in every mode.
                if ((sn.ViewType == StickeyNote.NoteView.DesignViewNote && viewType != GraphicMode.Design) ||
                     (sn.ViewType == StickeyNote.NoteView.ModelViewNote && viewType != GraphicMode.Model) ||
                     (sn.ViewType == StickeyNote.NoteView.ResultViewNote && viewType != GraphicMode.Results))
                {
                    continue;
                }

                if (sn.ConnectedTo != null)
                {
                    StructureObject connected = sn.ConnectedTo;
                    if (connected.Visual == null || !connected.Visual.CurrentlyVisible)
                    {
                        //Don't show notes that are connected to a model object which is currently not visible
                        continue;
                    }
                }

                Point pt = GetNoteScreenLocation(sn);
                TextBlock tb = new TextBlock();
                // Caches the rendered text as a bitmap so moving it with a transform does not
                // re-render the glyphs.
                tb.CacheMode = new BitmapCache();
                tb.Text = sn.Text;
                tb.FontFamily = IXRARIX.UI.Graphics.TextCanvas.ff;
                tb.FontSize = IXRARIX.UI.Graphics.TextCanvas.FontSize;
                tb.FontStyle = IXRARIX.UI.Graphics.TextCanvas.fs;
                tb.FontStretch = IXRARIX.UI.Graphics.TextCanvas.fst;
                tb.FontWeight = IXRARIX.UI.Graphics.TextCanvas.fw;
                if (sn.IsSelected)
                {
                    tb.Foreground = selectedBrush;
                }
                else if (sn.IsHighlighted)
                {
                    tb.Foreground = highlightBrush;
                }
                else if (sn.ViewType == StickeyNote.NoteView.ResultViewNote)
                {
                    tb.Foreground = resultBrush;
                }
                else
                {
                    tb.Foreground = normalBrush;
                }
                tb.Background = Brushes.Transparent;
                tb.HorizontalAlignment = HorizontalAlignment.Left;
                tb.VerticalAlignment = VerticalAlignment.Top;
                tb.TextAlignment = TextAlignment.Left;
                // Placement uses RenderTransform rather than Canvas.Left/Top. Dragging swaps this
                // transform, and the saved bounding box uses the same pt.
                tb.RenderTransform = new TranslateTransform(pt.X, pt.Y);
                // Measuring with unlimited space gives the text's natural size, which the bounding
                // box and the leader line both need.
                tb.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

                Rect boundingBox = new Rect(pt.X, pt.Y, tb.DesiredSize.Width, tb.DesiredSize.Height);
                // Relative notes get a line from the text to the connected object's annotation
                // point, projected to the screen.
                if (sn.Type == StickeyNote.NoteType.Relative2D || sn.Type == StickeyNote.NoteType.Relative3D)
                {
                    if (sn.ConnectedTo != null && sn.ConnectedTo.AnnotationPoint != null)
                    {
                        Point text = GetNoteScreenLocation(sn);
                        Point p = Get2DPoint(sn.ConnectedTo.AnnotationPoint.ToMediaPoint3D());
                        Line line = new Line();
                        Point center = new Point(text.X + tb.DesiredSize.Width * 0.5,
                                                 text.Y + tb.DesiredSize.Height * 0.5);
                        line.X1 = center.X;
                        line.Y1 = center.Y;
                        line.X2 = p.X;
                        line.Y2 = p.Y;
                        double dx = p.X - center.X;
                        double dy = p.Y - center.Y;
                        double length = Math.Sqrt(dx * dx + dy * dy);
                        // Half the text block's diagonal. For a 60x20 block this is sqrt(4000)/2 ≈
                        // 31.6, so the line is drawn only if the anchor is over 36.6 px from the
                        // centre. It then starts 31.6 px along the direction to the anchor, near
                        // the box edge rather than over the text.
                        double maxlength = Math.Sqrt(tb.DesiredSize.Width * tb.DesiredSize.Width + tb.DesiredSize.Height * tb.DesiredSize.Height) * .5;
                        if (length > 5.0 + maxlength)
                        {
                            line.X1 += maxlength * dx / length;
                            line.Y1 += maxlength * dy / length;

                            line.Stroke = tb.Foreground;
                            line.StrokeThickness = 2;
                            line.HorizontalAlignment = HorizontalAlignment.Center;
                            line.VerticalAlignment = VerticalAlignment.Center;

                            // The line is added before the text block, so the text is drawn on top
                            // of it.
                            this.Children.Add(line);
                        }
                    }

                }

                // Per-note state captured by the three handlers below. Each note gets its own
                // copies because they are declared inside the loop.
                double moveX = 0, moveY = 0;
                // Only a starting value taken at rebuild time; MouseLeftButtonDown overwrites it
                // with the real press position.
                Point startMouseLocation = Mouse.GetPosition(this);
                // Moves the text visually once the Manhattan distance from the press exceeds 4 px,
                // and only if the active view reports no drag. If there is no active view, the
                // null-conditional yields null, which is not equal to false, so nothing moves.
                tb.MouseMove += delegate (object s, MouseEventArgs e)
                {
                    if (e.LeftButton == MouseButtonState.Pressed)
                    {
                        var mw = (MainWindow)System.Windows.Application.Current.MainWindow;
                        if (mw.TabbedWindowFrame.ActiveGraphicView?.DraggingAnything == false)
                        {
                            Point mouseLocation = e.GetPosition((IInputElement)this);
                            moveX = mouseLocation.X - startMouseLocation.X;
                            moveY = mouseLocation.Y - startMouseLocation.Y;
                            if (Math.Abs(moveX) + Math.Abs(moveY) > 4)
                            {
                                tb.CaptureMouse();
                                tb.RenderTransform = new TranslateTransform(pt.X + moveX, pt.Y + moveY);
                                tb.Foreground = normalBrush;
                                tb.UpdateLayout();
                            }
                        }
                    }
                    e.Handled = true;
                };

                // A release after a Manhattan move above 8 px commits the new position. Anything
                // smaller counts as a click and selects the note. For example, a 6 px move shifts
                // the text on screen but selects the note instead of saving the move.
                tb.MouseLeftButtonUp += delegate (object s, MouseButtonEventArgs e)
                {
                    tb.ReleaseMouseCapture();
                    if (Math.Abs(moveX) + Math.Abs(moveY) > 8)
                    {
                        // Changes are made on a copy and handed to ModifyNote with the original.
                        // If SetNoteLocation rejects the point, nothing is saved.
                        StickeyNote note = new StickeyNote(sn);
                        Point movenote = new Point(pt.X + moveX, pt.Y + moveY);
                        if (SetNoteLocation(note, movenote))
                        {
                            VA.Controller.ModifyNote(sn, note);
                            sn.PrivateProjectSelect(BaseData.SelectAction.Unset);
                        }
                    }
                    else
                    {
                        VA.Controller.ChangeSelection(sn);
                    }
                };

                // Records where the drag starts. A double-click opens an editable popup at the
                // note's position.
                tb.MouseLeftButtonDown += delegate (object s, MouseButtonEventArgs e)
                {
                    startMouseLocation = e.GetPosition((IInputElement)this);
                    if (e.ClickCount == 2)
                    {
                        TextBox tb1 = new TextBox();
                        Popup msgPopup = new Popup();
                        msgPopup.Placement = System.Windows.Controls.Primitives.PlacementMode.Relative;

                        msgPopup.PlacementTarget = this;
                        Point ptdbl = this.PointToScreen(pt);
                        SetCursorPos((int)(ptdbl.X), (int)(ptdbl.Y));
                        tb1.AcceptsReturn = true;
                        tb1.BorderBrush = Brushes.Black;
                        tb1.BorderThickness = new Thickness(2);
                        tb1.Text = sn.Text;
                        msgPopup.Child = tb1;
                        msgPopup.IsEnabled = true;
                        // With StaysOpen false, a click outside closes the popup, and closing is
                        // the only way the edit is applied.
                        msgPopup.StaysOpen = false;
                        msgPopup.IsOpen = true;
                        msgPopup.HorizontalOffset = pt.X;
                        msgPopup.VerticalOffset = pt.Y;

                        tb1.Focus();

                        msgPopup.Closed += delegate (object send, EventArgs args)
                        {
                            // Empty text discards the edit. Otherwise the text and the popup
                            // position are saved together through the same SetNoteLocation path as
                            // a drag.
                            if (tb1.Text.Count() > 0)
                            {
                                Point reloc = new Point(msgPopup.HorizontalOffset, msgPopup.VerticalOffset);
                                StickeyNote note = new StickeyNote(sn);
                                if (SetNoteLocation(note, reloc))
                                {
                                    note.Text = tb1.Text;
                                    VA.Controller.ModifyNote(sn, note);
                                    sn.PrivateProjectSelect(IXRARIX.Data.BaseData.SelectAction.Unset);
                                }
                            }
                        };
                    }
                    e.Handled = true;
                };

                this.Children.Add(tb);

                // The rectangle is recorded only for notes that got a text block, so HitTest never
                // returns a note that was filtered out.
                mTextBlocks.Add(new ValueTuple<Rect, StickeyNote>(boundingBox, sn));

            }

            this.Visibility = Visibility.Visible;
        }



        /// <summary>
        /// For each note in the current mode whose location is not initialized, treats its stored X
        /// and Y as a screen point and stores the converted location. For 3D notes this means
        /// unprojecting it through the active view. If SetNoteLocation rejects the point, the note
        /// is left unmodified.
        /// </summary>
        private void UpdateNotePositions(GraphicMode viewType)
        {
            updatingNotes = true;
            foreach (var sn in VA.Controller.Project.Notes.ToList())
            {
                if ((sn.ViewType == StickeyNote.NoteView.DesignViewNote && viewType != GraphicMode.Design) ||
                     (sn.ViewType == StickeyNote.NoteView.ModelViewNote && viewType != GraphicMode.Model) ||
                     (sn.ViewType == StickeyNote.NoteView.ResultViewNote && viewType != GraphicMode.Results))
                {
                    continue;
                }
                
                if (!sn.LocationHasBeenInitialized)
                {
                    BaseView view = ((MainWindow)System.Windows.Application.Current.MainWindow).TabbedWindowFrame.ActiveGraphicView;
                    StickeyNote note = new StickeyNote(sn);
                    Point movenote = new Point(sn.Location.X, sn.Location.Y);
                    if (SetNoteLocation(note, movenote))
                    {
                        VA.Controller.ModifyNote(sn, note);
                        sn.PrivateProjectSelect(BaseData.SelectAction.Unset);
                    }
                }
            }

            updatingNotes = false;
        }

        private void SetDelayedUpdate(GraphicMode viewType)
        {
            needsDelayedUpdate = true;
            delayViewType = viewType;
        }

        /// <summary>
        /// Projects a world point with the shared viewport's world-to-viewport matrix and drops Z.
        /// If the transform is undefined, it returns (0,0).
        /// </summary>
        public static Point Get2DPoint(Point3D p3d)
        {
            bool isDefined;
            Matrix3D vpMatrix = GraphicsMathUtils.TryWorldToViewportTransform(m3DGraphicsViewport, out isDefined);

            if (!isDefined)
            {
                return new Point();
            }

            Point3D screenPoint3D = vpMatrix.Transform(p3d);

            return new Point(screenPoint3D.X, screenPoint3D.Y);

        }

        /// <summary>
        /// Clamps the point to [5, width-10] by [5, height-10] of the active view. For example, (2,
        /// 900) in an 800x600 view becomes (5, 590). 3D notes are unprojected and need a view,
        /// otherwise the call fails. 2D notes keep screen coordinates with Z = 0. sn.Location is
        /// overwritten even when the call then returns false, so callers pass a copy.
        /// </summary>
        public static bool SetNoteLocation(StickeyNote sn, Point center)
        {
            BaseView view = ((MainWindow)System.Windows.Application.Current.MainWindow).TabbedWindowFrame.ActiveGraphicView;

            if (center.X < 5)
                center.X = 5;

            if (center.Y < 5)
                center.Y = 5;

            if (view != null)
            {
                if (center.X > view.ActualWidth - 10)
                    center.X = view.ActualWidth - 10;

                if (center.Y > view.ActualHeight - 10)
                    center.Y = view.ActualHeight - 10;
            }

            Point3D? wp = null;
            if (view != null && (sn.Type == StickeyNote.NoteType.Absolute3D || sn.Type == StickeyNote.NoteType.Relative3D))
                wp = view.WorldFromScreen(center, true);
            else if (sn.Type == StickeyNote.NoteType.Absolute2D || sn.Type == StickeyNote.NoteType.Relative2D)
                wp = new Point3D(center.X, center.Y, 0);

            if (wp.HasValue)
            {
                sn.Location = new Core.Geometry.Point3D(wp.Value.X, wp.Value.Y, wp.Value.Z);
                // Rejects any point within 1 unit of another note, matched by Name, across all
                // project notes regardless of view type.
                if (VA.Controller.Project.Notes.Where(n => n.Name != sn.Name)
                    .Any(n => n.Location.DistanceSquaredTo(sn.Location) < 1.0))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// The inverse of SetNoteLocation's storage rule: 2D notes return their stored coordinates
        /// and 3D notes are projected. Any other type returns (0,0).
        /// </summary>
        public static Point GetNoteScreenLocation(StickeyNote sn)
        {
            Point p = new Point();
            switch (sn.Type)
            {
                case StickeyNote.NoteType.Absolute2D:
                case StickeyNote.NoteType.Relative2D:
                    p.X = sn.Location.X;
                    p.Y = sn.Location.Y;
                    break;
                case StickeyNote.NoteType.Absolute3D:
                case StickeyNote.NoteType.Relative3D:
                    p = Get2DPoint(sn.Location.ToMediaPoint3D());
                    break;
            }
            return p;
        }

    }
}
