// Stand-in for the outside toolkit's camera base (Ab3d.Cameras.BaseCamera), written from its callers. A plain
// FrameworkElement that drives the Camera of the WPF Viewport3D named by TargetViewport3D and does the matrix
// work the program asks of it: world to screen, screen to world rays, points on planes.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using Ab3d.Common.Cameras;

namespace Ab3d.Cameras
{
    /// <summary>
    /// Base of the cameras: owns the WPF camera of <see cref="TargetViewport3D"/> and converts between world and
    /// viewport coordinates (pixels, origin at the top left of the viewport).
    /// </summary>
    public abstract class BaseCamera : FrameworkElement
    {
        /// <summary>The kinds of WPF camera a camera can build.</summary>
        public enum CameraTypes
        {
            PerspectiveCamera,
            OrthographicCamera
        }

        public static readonly DependencyProperty TargetViewport3DProperty = DependencyProperty.Register(nameof(TargetViewport3D),
            typeof(Viewport3D), typeof(BaseCamera), new PropertyMetadata(null, OnCameraPropertyChanged));

        public static readonly DependencyProperty CameraTypeProperty = DependencyProperty.Register(nameof(CameraType),
            typeof(CameraTypes), typeof(BaseCamera), new PropertyMetadata(CameraTypes.PerspectiveCamera, OnCameraPropertyChanged));

        public static readonly DependencyProperty NearPlaneDistanceProperty = DependencyProperty.Register(nameof(NearPlaneDistance),
            typeof(double), typeof(BaseCamera), new PropertyMetadata(0.125, OnCameraPropertyChanged));

        public static readonly DependencyProperty FarPlaneDistanceProperty = DependencyProperty.Register(nameof(FarPlaneDistance),
            typeof(double), typeof(BaseCamera), new PropertyMetadata(double.PositiveInfinity, OnCameraPropertyChanged));

        public static readonly DependencyProperty FieldOfViewProperty = DependencyProperty.Register(nameof(FieldOfView),
            typeof(double), typeof(BaseCamera), new PropertyMetadata(45.0, OnCameraPropertyChanged));

        public static readonly DependencyProperty CameraWidthProperty = DependencyProperty.Register(nameof(CameraWidth),
            typeof(double), typeof(BaseCamera), new PropertyMetadata(100.0, OnCameraPropertyChanged));

        public static readonly DependencyProperty ShowCameraLightProperty = DependencyProperty.Register(nameof(ShowCameraLight),
            typeof(ShowCameraLightType), typeof(BaseCamera), new PropertyMetadata(ShowCameraLightType.Auto, OnCameraPropertyChanged));

        private DirectionalLight mCameraLight;
        private ModelVisual3D mCameraLightVisual;

        /// <summary>The viewport whose Camera this camera sets.</summary>
        public Viewport3D TargetViewport3D
        {
            get => (Viewport3D)GetValue(TargetViewport3DProperty);
            set => SetValue(TargetViewport3DProperty, value);
        }

        /// <summary>Perspective or orthographic projection.</summary>
        public CameraTypes CameraType
        {
            get => (CameraTypes)GetValue(CameraTypeProperty);
            set => SetValue(CameraTypeProperty, value);
        }

        public double NearPlaneDistance
        {
            get => (double)GetValue(NearPlaneDistanceProperty);
            set => SetValue(NearPlaneDistanceProperty, value);
        }

        public double FarPlaneDistance
        {
            get => (double)GetValue(FarPlaneDistanceProperty);
            set => SetValue(FarPlaneDistanceProperty, value);
        }

        /// <summary>Horizontal field of view of the perspective camera, in degrees.</summary>
        public double FieldOfView
        {
            get => (double)GetValue(FieldOfViewProperty);
            set => SetValue(FieldOfViewProperty, value);
        }

        /// <summary>Width of the world shown across the viewport by the orthographic camera.</summary>
        public double CameraWidth
        {
            get => (double)GetValue(CameraWidthProperty);
            set => SetValue(CameraWidthProperty, value);
        }

        /// <summary>Whether a directional light follows the camera: Auto adds one when the scene has no light of its own.</summary>
        public ShowCameraLightType ShowCameraLight
        {
            get => (ShowCameraLightType)GetValue(ShowCameraLightProperty);
            set => SetValue(ShowCameraLightProperty, value);
        }

        /// <summary>The WPF camera now set on the viewport (null before the viewport is known).</summary>
        public ProjectionCamera CurrentCamera { get; private set; }

        /// <summary>Direction the camera looks in.</summary>
        public Vector3D LookDirection => CurrentCamera != null ? CurrentCamera.LookDirection : new Vector3D(0, 0, -1);

        /// <summary>Raised after the camera has been changed and applied to the viewport.</summary>
        public event EventHandler CameraChanged;

        protected BaseCamera()
        {
            Visibility = Visibility.Collapsed;
            Loaded += (s, e) => Refresh();
        }

        private static void OnCameraPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((BaseCamera)d).Refresh();
        }

        /// <summary>Works out the look direction, up direction and position of the camera.</summary>
        protected abstract void GetCameraSettings(out Point3D position, out Vector3D lookDirection, out Vector3D upDirection);

        /// <summary>
        /// Builds the WPF camera from the current settings and sets it on the target viewport.
        /// </summary>
        public void Refresh()
        {
            GetCameraSettings(out Point3D position, out Vector3D look, out Vector3D up);
            ProjectionCamera camera;
            if (CameraType == CameraTypes.OrthographicCamera)
            {
                camera = CurrentCamera as OrthographicCamera ?? new OrthographicCamera();
                ((OrthographicCamera)camera).Width = CameraWidth;
            }
            else
            {
                camera = CurrentCamera as PerspectiveCamera ?? new PerspectiveCamera();
                ((PerspectiveCamera)camera).FieldOfView = FieldOfView;
            }
            camera.Position = position;
            camera.LookDirection = look;
            camera.UpDirection = up;
            camera.NearPlaneDistance = NearPlaneDistance;
            camera.FarPlaneDistance = FarPlaneDistance;
            CurrentCamera = camera;

            Viewport3D viewport = TargetViewport3D;
            if (viewport != null)
            {
                if (viewport.Camera != camera) { viewport.Camera = camera; }
                UpdateCameraLight(viewport, look);
            }
            CameraChanged?.Invoke(this, EventArgs.Empty);
        }

        private void UpdateCameraLight(Viewport3D viewport, Vector3D look)
        {
            bool want = ShowCameraLight == ShowCameraLightType.Always;
            if (ShowCameraLight == ShowCameraLightType.Auto)
            {
                want = !HasOwnLight(viewport);
            }
            if (want)
            {
                if (mCameraLightVisual == null)
                {
                    mCameraLight = new DirectionalLight(System.Windows.Media.Colors.White, look);
                    mCameraLightVisual = new ModelVisual3D { Content = mCameraLight };
                }
                mCameraLight.Direction = look;
                if (!viewport.Children.Contains(mCameraLightVisual)) { viewport.Children.Add(mCameraLightVisual); }
            }
            else if (mCameraLightVisual != null && viewport.Children.Contains(mCameraLightVisual))
            {
                viewport.Children.Remove(mCameraLightVisual);
            }
        }

        private bool HasOwnLight(Viewport3D viewport)
        {
            foreach (Visual3D v in viewport.Children)
            {
                if (v != mCameraLightVisual && v is ModelVisual3D mv && ContainsLight(mv.Content)) { return true; }
            }
            return false;
        }

        private static bool ContainsLight(Model3D model)
        {
            if (model is Light) { return true; }
            if (model is Model3DGroup group)
            {
                foreach (Model3D child in group.Children)
                {
                    if (ContainsLight(child)) { return true; }
                }
            }
            return false;
        }

        /// <summary>Position of the camera in world coordinates.</summary>
        public Point3D GetCameraPosition()
        {
            GetCameraSettings(out Point3D position, out Vector3D look, out Vector3D up);
            return position;
        }

        /// <summary>The view matrix (world to camera space) of the current settings.</summary>
        public Matrix3D GetViewMatrix()
        {
            GetCameraSettings(out Point3D position, out Vector3D look, out Vector3D up);
            return CameraMath.ViewMatrix(position, look, up);
        }

        private Size ViewportSize()
        {
            Viewport3D viewport = TargetViewport3D;
            return viewport == null ? Size.Empty : new Size(viewport.ActualWidth, viewport.ActualHeight);
        }

        /// <summary>
        /// The matrix that takes world points to viewport pixels (view × projection × viewport). False while the
        /// viewport has no size.
        /// </summary>
        public bool GetWorldToViewportMatrix(ref Matrix3D worldToViewportMatrix, bool forceMatrixRefresh)
        {
            Size size = ViewportSize();
            if (size.IsEmpty || size.Width <= 0 || size.Height <= 0) { return false; }
            GetCameraSettings(out Point3D position, out Vector3D look, out Vector3D up);
            Matrix3D view = CameraMath.ViewMatrix(position, look, up);
            double aspect = size.Width / size.Height;
            Matrix3D projection = CameraType == CameraTypes.OrthographicCamera
                ? CameraMath.OrthographicProjection(CameraWidth, aspect, NearPlaneDistance, FarPlaneDistance)
                : CameraMath.PerspectiveProjection(FieldOfView, aspect, NearPlaneDistance, FarPlaneDistance);
            worldToViewportMatrix = view * projection * CameraMath.ViewportMatrix(size.Width, size.Height);
            return true;
        }

        /// <summary>The viewport pixel at which a world point is drawn (NaN point when the viewport has no size).</summary>
        public Point Point3DTo2D(Point3D point)
        {
            Matrix3D m = Matrix3D.Identity;
            if (!GetWorldToViewportMatrix(ref m, false)) { return new Point(double.NaN, double.NaN); }
            Point3D p = m.Transform(point);
            return new Point(p.X, p.Y);
        }

        /// <summary>
        /// The ray in world space through a viewport pixel: its origin on the near side of the view and its direction.
        /// </summary>
        public bool CreateMouseRay3D(Point mousePosition, out Point3D rayOrigin, out Vector3D rayDirection)
        {
            rayOrigin = new Point3D();
            rayDirection = new Vector3D();
            Matrix3D m = Matrix3D.Identity;
            if (!GetWorldToViewportMatrix(ref m, false) || !m.HasInverse) { return false; }
            m.Invert();
            // Two depths in normalized device space (0 = near plane, 1 = far plane) give two world points on the ray.
            Point3D near = m.Transform(new Point3D(mousePosition.X, mousePosition.Y, 0));
            Point3D far = m.Transform(new Point3D(mousePosition.X, mousePosition.Y, 0.5));
            Vector3D direction = far - near;
            if (direction.LengthSquared == 0 || double.IsNaN(direction.X)) { return false; }
            direction.Normalize();
            rayOrigin = near;
            rayDirection = direction;
            return true;
        }

        /// <summary>
        /// Where the ray through a viewport pixel meets the plane through planePosition with normal planeNormal.
        /// False when the ray runs parallel to the plane.
        /// </summary>
        public bool GetMousePositionOnPlane(Point mousePosition, Point3D planePosition, Vector3D planeNormal, out Point3D intersectionPoint)
        {
            intersectionPoint = new Point3D();
            if (!CreateMouseRay3D(mousePosition, out Point3D origin, out Vector3D direction)) { return false; }
            double denominator = Vector3D.DotProduct(direction, planeNormal);
            if (Math.Abs(denominator) < 1e-12) { return false; }
            double t = Vector3D.DotProduct(planePosition - origin, planeNormal) / denominator;
            intersectionPoint = origin + direction * t;
            return true;
        }
    }
}
