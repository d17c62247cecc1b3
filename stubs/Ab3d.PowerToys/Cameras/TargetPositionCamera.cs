// Stand-in for the outside toolkit's TargetPositionCamera (Ab3d.Cameras), written from its callers: a camera that
// looks at TargetPosition (+ Offset) from the direction given by Heading, Attitude and Bank, at Distance from it.
using System.Windows;
using System.Windows.Media.Media3D;

namespace Ab3d.Cameras
{
    /// <summary>
    /// Camera defined by the point it looks at and three angles in degrees: Heading turns the view about the up
    /// (Y) axis (positive to the right), Attitude raises it (positive looks up) and Bank turns it about the look
    /// direction. Heading = Attitude = Bank = 0 looks along −Z with +Y up.
    /// </summary>
    public class TargetPositionCamera : BaseCamera
    {
        public static readonly DependencyProperty HeadingProperty = DependencyProperty.Register(nameof(Heading),
            typeof(double), typeof(TargetPositionCamera), new PropertyMetadata(0.0, OnAngleChanged));

        public static readonly DependencyProperty AttitudeProperty = DependencyProperty.Register(nameof(Attitude),
            typeof(double), typeof(TargetPositionCamera), new PropertyMetadata(0.0, OnAngleChanged));

        public static readonly DependencyProperty BankProperty = DependencyProperty.Register(nameof(Bank),
            typeof(double), typeof(TargetPositionCamera), new PropertyMetadata(0.0, OnAngleChanged));

        public static readonly DependencyProperty DistanceProperty = DependencyProperty.Register(nameof(Distance),
            typeof(double), typeof(TargetPositionCamera), new PropertyMetadata(1000.0, OnAngleChanged));

        public static readonly DependencyProperty TargetPositionProperty = DependencyProperty.Register(nameof(TargetPosition),
            typeof(Point3D), typeof(TargetPositionCamera), new PropertyMetadata(new Point3D(), OnAngleChanged));

        public static readonly DependencyProperty OffsetProperty = DependencyProperty.Register(nameof(Offset),
            typeof(Vector3D), typeof(TargetPositionCamera), new PropertyMetadata(new Vector3D(), OnAngleChanged));

        public double Heading
        {
            get => (double)GetValue(HeadingProperty);
            set => SetValue(HeadingProperty, value);
        }

        public double Attitude
        {
            get => (double)GetValue(AttitudeProperty);
            set => SetValue(AttitudeProperty, value);
        }

        public double Bank
        {
            get => (double)GetValue(BankProperty);
            set => SetValue(BankProperty, value);
        }

        /// <summary>Distance from the looked-at point to the camera.</summary>
        public double Distance
        {
            get => (double)GetValue(DistanceProperty);
            set => SetValue(DistanceProperty, value);
        }

        /// <summary>The point the camera looks at (before Offset).</summary>
        public Point3D TargetPosition
        {
            get => (Point3D)GetValue(TargetPositionProperty);
            set => SetValue(TargetPositionProperty, value);
        }

        /// <summary>Shift of the camera and its target together.</summary>
        public Vector3D Offset
        {
            get => (Vector3D)GetValue(OffsetProperty);
            set => SetValue(OffsetProperty, value);
        }

        public TargetPositionCamera()
        {
        }

        private static void OnAngleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TargetPositionCamera)d).Refresh();
        }

        /// <summary>Look and up directions for the given angles (degrees).</summary>
        internal static void GetDirections(double heading, double attitude, double bank, out Vector3D look, out Vector3D up)
        {
            look = new Vector3D(0, 0, -1);
            up = new Vector3D(0, 1, 0);
            look = CameraMath.Rotate(look, new Vector3D(1, 0, 0), attitude);
            up = CameraMath.Rotate(up, new Vector3D(1, 0, 0), attitude);
            look = CameraMath.Rotate(look, new Vector3D(0, 1, 0), -heading);
            up = CameraMath.Rotate(up, new Vector3D(0, 1, 0), -heading);
            up = CameraMath.Rotate(up, look, bank);
        }

        protected override void GetCameraSettings(out Point3D position, out Vector3D lookDirection, out Vector3D upDirection)
        {
            GetDirections(Heading, Attitude, Bank, out lookDirection, out upDirection);
            Point3D target = TargetPosition + Offset;
            position = target - lookDirection * Distance;
        }

        /// <summary>Moves the camera and its target to the left (in screen terms) by distance world units.</summary>
        public void MoveLeft(double distance)
        {
            MoveRight(-distance);
        }

        /// <summary>Moves the camera and its target to the right (in screen terms) by distance world units.</summary>
        public void MoveRight(double distance)
        {
            GetDirections(Heading, Attitude, Bank, out Vector3D look, out Vector3D up);
            Vector3D right = Vector3D.CrossProduct(look, up);
            right.Normalize();
            TargetPosition += right * distance;
        }

        /// <summary>Moves the camera and its target up (in screen terms) by distance world units.</summary>
        public void MoveUp(double distance)
        {
            GetDirections(Heading, Attitude, Bank, out Vector3D look, out Vector3D up);
            up.Normalize();
            TargetPosition += up * distance;
        }

        /// <summary>Moves the camera and its target down (in screen terms) by distance world units.</summary>
        public void MoveDown(double distance)
        {
            MoveUp(-distance);
        }
    }
}
