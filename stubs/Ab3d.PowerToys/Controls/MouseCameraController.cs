// Stand-in for the outside toolkit's MouseCameraController (Ab3d.Controls), written from its callers: listens to
// the mouse on EventsSourceElement and rotates or moves TargetCamera while the chosen buttons/keys are held.
using System;
using System.Windows;
using System.Windows.Input;
using Ab3d.Cameras;

namespace Ab3d.Controls
{
    /// <summary>
    /// Turns mouse drags on <see cref="EventsSourceElement"/> into camera rotation (RotateCameraConditions) or
    /// camera movement (MoveCameraConditions), and the wheel into zoom.
    /// </summary>
    public class MouseCameraController : FrameworkElement
    {
        /// <summary>Buttons and keys that must be down for a drag to rotate or move the camera.</summary>
        [Flags]
        public enum MouseAndKeyboardConditions
        {
            Disabled = 0,
            LeftMouseButtonPressed = 1,
            MiddleMouseButtonPressed = 2,
            RightMouseButtonPressed = 4,
            ShiftKey = 8,
            ControlKey = 16,
            AltKey = 32
        }

        public static readonly DependencyProperty TargetCameraProperty = DependencyProperty.Register(nameof(TargetCamera),
            typeof(BaseCamera), typeof(MouseCameraController), new PropertyMetadata(null));

        public static readonly DependencyProperty EventsSourceElementProperty = DependencyProperty.Register(nameof(EventsSourceElement),
            typeof(FrameworkElement), typeof(MouseCameraController), new PropertyMetadata(null, OnEventsSourceElementChanged));

        private enum DragKind { None, Rotate, Move }

        private DragKind mDrag = DragKind.None;
        private Point mLastPosition;

        /// <summary>The camera that is driven.</summary>
        public BaseCamera TargetCamera
        {
            get => (BaseCamera)GetValue(TargetCameraProperty);
            set => SetValue(TargetCameraProperty, value);
        }

        /// <summary>The element whose mouse events drive the camera.</summary>
        public FrameworkElement EventsSourceElement
        {
            get => (FrameworkElement)GetValue(EventsSourceElementProperty);
            set => SetValue(EventsSourceElementProperty, value);
        }

        public MouseAndKeyboardConditions RotateCameraConditions { get; set; } = MouseAndKeyboardConditions.LeftMouseButtonPressed;

        public MouseAndKeyboardConditions MoveCameraConditions { get; set; } = MouseAndKeyboardConditions.LeftMouseButtonPressed | MouseAndKeyboardConditions.ControlKey;

        /// <summary>Degrees the camera turns when the mouse crosses the whole width of EventsSourceElement.</summary>
        public double EventsSourceElementRotationChange { get; set; } = 360;

        public bool IsMouseWheelZoomEnabled { get; set; } = true;

        /// <summary>Whether a rotate cursor shows while the mouse is over EventsSourceElement.</summary>
        public bool IsRotateCursorShownOnMouseOver { get; set; } = true;

        public bool IsTouchMoveEnabled { get; set; } = true;

        public bool IsTouchRotateEnabled { get; set; } = true;

        public bool IsTouchZoomEnabled { get; set; } = true;

        /// <summary>Camera zoom factor for one wheel notch (120 units).</summary>
        public double MouseWheelZoomFactor { get; set; } = 1.05;

        public MouseCameraController()
        {
            Visibility = Visibility.Collapsed;
        }

        private static void OnEventsSourceElementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var controller = (MouseCameraController)d;
            if (e.OldValue is FrameworkElement oldElement)
            {
                oldElement.PreviewMouseDown -= controller.OnMouseDown;
                oldElement.PreviewMouseMove -= controller.OnMouseMove;
                oldElement.PreviewMouseUp -= controller.OnMouseUp;
                oldElement.PreviewMouseWheel -= controller.OnMouseWheel;
                oldElement.MouseEnter -= controller.OnMouseEnter;
                oldElement.MouseLeave -= controller.OnMouseLeave;
            }
            if (e.NewValue is FrameworkElement newElement)
            {
                newElement.PreviewMouseDown += controller.OnMouseDown;
                newElement.PreviewMouseMove += controller.OnMouseMove;
                newElement.PreviewMouseUp += controller.OnMouseUp;
                newElement.PreviewMouseWheel += controller.OnMouseWheel;
                newElement.MouseEnter += controller.OnMouseEnter;
                newElement.MouseLeave += controller.OnMouseLeave;
            }
        }

        private static MouseAndKeyboardConditions CurrentConditions(MouseEventArgs e)
        {
            var c = MouseAndKeyboardConditions.Disabled;
            if (e.LeftButton == MouseButtonState.Pressed) { c |= MouseAndKeyboardConditions.LeftMouseButtonPressed; }
            if (e.MiddleButton == MouseButtonState.Pressed) { c |= MouseAndKeyboardConditions.MiddleMouseButtonPressed; }
            if (e.RightButton == MouseButtonState.Pressed) { c |= MouseAndKeyboardConditions.RightMouseButtonPressed; }
            if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0) { c |= MouseAndKeyboardConditions.ShiftKey; }
            if ((Keyboard.Modifiers & ModifierKeys.Control) != 0) { c |= MouseAndKeyboardConditions.ControlKey; }
            if ((Keyboard.Modifiers & ModifierKeys.Alt) != 0) { c |= MouseAndKeyboardConditions.AltKey; }
            return c;
        }

        private static bool Met(MouseAndKeyboardConditions wanted, MouseAndKeyboardConditions now) =>
            wanted != MouseAndKeyboardConditions.Disabled && (now & wanted) == wanted;

        private static int FlagCount(MouseAndKeyboardConditions c)
        {
            int n = 0;
            for (int v = (int)c; v != 0; v &= v - 1) { n++; }
            return n;
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (mDrag != DragKind.None || TargetCamera == null) { return; }
            var now = CurrentConditions(e);
            bool rotate = Met(RotateCameraConditions, now);
            bool move = Met(MoveCameraConditions, now);
            // When both are met the more specific condition (more buttons/keys) wins.
            if (rotate && move)
            {
                if (FlagCount(RotateCameraConditions) >= FlagCount(MoveCameraConditions)) { move = false; } else { rotate = false; }
            }
            if (!rotate && !move) { return; }
            mDrag = rotate ? DragKind.Rotate : DragKind.Move;
            mLastPosition = e.GetPosition(EventsSourceElement);
            EventsSourceElement.CaptureMouse();
            StartMouseProcessing(mLastPosition);
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (mDrag == DragKind.None) { return; }
            Point position = e.GetPosition(EventsSourceElement);
            double dx = position.X - mLastPosition.X;
            double dy = position.Y - mLastPosition.Y;
            mLastPosition = position;
            if (dx == 0 && dy == 0) { return; }
            if (mDrag == DragKind.Rotate)
            {
                RotateCamera(dx, dy);
            }
            else
            {
                // The camera moves against the mouse so that the scene follows it.
                MoveCamera(-dx, -dy);
            }
            e.Handled = true;
        }

        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (mDrag == DragKind.None) { return; }
            if (Met(mDrag == DragKind.Rotate ? RotateCameraConditions : MoveCameraConditions, CurrentConditions(e))) { return; }
            mDrag = DragKind.None;
            EventsSourceElement?.ReleaseMouseCapture();
            EndMouseProcessing();
        }

        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!IsMouseWheelZoomEnabled || TargetCamera == null) { return; }
            double factor = Math.Pow(MouseWheelZoomFactor, -e.Delta / 120.0);
            TargetCamera.CameraWidth *= factor;
            if (TargetCamera is TargetPositionCamera tpc) { tpc.Distance *= factor; }
            e.Handled = true;
        }

        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            if (IsRotateCursorShownOnMouseOver && EventsSourceElement != null) { EventsSourceElement.Cursor = Cursors.SizeAll; }
        }

        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            if (IsRotateCursorShownOnMouseOver && EventsSourceElement != null && mDrag == DragKind.None) { EventsSourceElement.Cursor = null; }
        }

        /// <summary>Called when a rotate or move drag starts, with the mouse position on EventsSourceElement.</summary>
        protected virtual void StartMouseProcessing(Point mousePosition)
        {
            if (mDrag == DragKind.Rotate && EventsSourceElement != null) { Mouse.OverrideCursor = Cursors.SizeAll; }
            else if (mDrag == DragKind.Move) { Mouse.OverrideCursor = Cursors.Hand; }
        }

        /// <summary>Called when a drag ends.</summary>
        protected virtual void EndMouseProcessing()
        {
            mDrag = DragKind.None;
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Turns the camera by a mouse movement in pixels: across the whole width of EventsSourceElement it turns
        /// by EventsSourceElementRotationChange degrees.
        /// </summary>
        public virtual void RotateCamera(double mouseDx, double mouseDy)
        {
            if (!(TargetCamera is TargetPositionCamera camera)) { return; }
            double width = EventsSourceElement != null && EventsSourceElement.ActualWidth > 0 ? EventsSourceElement.ActualWidth : 500;
            double degreesPerPixel = EventsSourceElementRotationChange / width;
            camera.Heading -= mouseDx * degreesPerPixel;
            camera.Attitude -= mouseDy * degreesPerPixel;
        }

        /// <summary>
        /// Moves the camera by dx pixels to the right and dy pixels down (in world units at the camera's scale).
        /// </summary>
        public void MoveCamera(double dx, double dy)
        {
            if (!(TargetCamera is TargetPositionCamera camera)) { return; }
            double width = camera.TargetViewport3D != null && camera.TargetViewport3D.ActualWidth > 0
                ? camera.TargetViewport3D.ActualWidth
                : (EventsSourceElement != null && EventsSourceElement.ActualWidth > 0 ? EventsSourceElement.ActualWidth : 500);
            double unitsPerPixel;
            if (camera.CameraType == BaseCamera.CameraTypes.OrthographicCamera)
            {
                unitsPerPixel = camera.CameraWidth / width;
            }
            else
            {
                unitsPerPixel = 2 * camera.Distance * Math.Tan(Math.PI * camera.FieldOfView / 360) / width;
            }
            camera.MoveRight(dx * unitsPerPixel);
            camera.MoveDown(dy * unitsPerPixel);
        }

        /// <summary>
        /// Touch gestures: the program applies them itself, so here an inertial gesture is ended at once and the
        /// camera stops with the fingers.
        /// </summary>
        protected void OnManipulationDelta(ManipulationDeltaEventArgs e)
        {
            if (e.IsInertial)
            {
                e.Complete();
            }
        }
    }
}
