/*
 * Builds a unit cube of six labelled square faces centred on the origin in its own small viewport,
 * with optional coloured axis arrows, and links it to a main camera. CreateModel stores the
 * viewport and colours and then calls SetupFaceText, which rebuilds mFaces, the list that all hit
 * testing relies on. SetCubeCamera keeps the cube's orthographic camera turned like the main one.
 * The mouse handlers find the face under the pointer by matching the hit model against mFaces.
 * Moving the pointer recolours that face. Clicking turns a TargetPositionCamera to look straight
 * at the face and turns the cube's camera the same way.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Ab3d.Cameras;
using Ab3d.Utilities;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data.UI;

namespace IXRARIX.UI.Graphics.Objects
{
    /// <summary>
    /// The small cube in the corner of the view that shows how the model is turned: its faces are named for the
    /// vertical axis (top/bottom) and the compass (north, south, east, west); clicking a face turns the main camera
    /// to look at it. Coloured axes can be shown with it.
    /// </summary>
    public class ViewCube : ModelVisual3D
    {
        /// <summary>
        /// Set by CreateModel; while it is null, SetCubeCamera and the mouse handlers do nothing.
        /// </summary>
        private Viewport3D mViewport;
        /// <summary>
        /// Holds each shown face with its outward unit normal and its label. It is rebuilt by
        /// SetupFaceText and stays empty when the cube is hidden, so no hover or click then finds a
        /// face. The label is kept so that a face's material can be drawn again.
        /// </summary>
        private readonly List<(GeometryModel3D model, Vector3D normal, string text)> mFaces = new List<(GeometryModel3D, Vector3D, string)>();
        private readonly ModelVisual3D mAxes = new ModelVisual3D();
        /// <summary>
        /// Brushes and colours are stored so that SetupFaceText and the highlight code can rebuild
        /// materials later with the same colours.
        /// </summary>
        private SolidColorBrush mFaceBrush = Brushes.White, mTextBrush = Brushes.Black;
        private Color mX = Colors.Red, mY = Colors.Green, mZ = Colors.Blue;
        /// <summary>
        /// Holds the face now drawn in the highlight colour, or null; it is compared by reference
        /// with the models in mFaces.
        /// </summary>
        private GeometryModel3D mHighlighted;

        /// <summary>Whether the cube is shown.</summary>
        public Visibility Visibility
        {
            get => mVisibility;
            set
            {
                mVisibility = value;
                // This acts on the whole viewport, so the axes and light are hidden along with the
                // cube.
                if (mViewport != null) { mViewport.Visibility = value; }
            }
        }

        private Visibility mVisibility = Visibility.Visible;

        //----------------------------------------------------------------------------------------
        /// <summary>Builds the cube in its viewport with its colours and face names.</summary>
        public void CreateModel(Viewport3D viewport, Cartesian vertical, NorthAxis north, SolidColorBrush faceBrush, SolidColorBrush textBrush,
            Color xColor, Color yColor, Color zColor, bool perspective, string topText, string bottomText, bool showCube, bool showAxes)
        {
            mViewport = viewport;
            // Null brushes fall back to white faces with black text.
            mFaceBrush = faceBrush ?? Brushes.White;
            mTextBrush = textBrush ?? Brushes.Black;
            // The colours are stored before SetupFaceText runs, because it builds the axis arrows
            // from them.
            mX = xColor;
            mY = yColor;
            mZ = zColor;
            // This guard lets CreateModel run more than once without adding the axes visual twice.
            if (!Children.Contains(mAxes)) { Children.Add(mAxes); }
            // The cube is added only to an empty viewport, so a second call with the same viewport
            // does not add it again.
            if (viewport != null && viewport.Children.Count == 0) { viewport.Children.Add(this); }
            // Diffuse materials show dark without a light, so a white ambient light is added, but
            // only if no direct ModelVisual3D child of the viewport already holds a light.
            if (viewport != null && !HasLight(viewport))
            {
                viewport.Children.Add(new ModelVisual3D { Content = new AmbientLight(Colors.White) });
            }
            SetupFaceText(vertical, north, topText, bottomText, showCube, showAxes);
        }

        private bool HasLight(Viewport3D viewport)
        {
            foreach (Visual3D v in viewport.Children) { if (v is ModelVisual3D m && m.Content is Light) { return true; } }
            return false;
        }

        //----------------------------------------------------------------------------------------
        /// <summary>Names the faces for the vertical axis and north, and shows or hides the cube and the axes.</summary>
        public void SetupFaceText(Cartesian vertical, NorthAxis north, string topText, string bottomText, bool showCube, bool showAxes)
        {
            Vector3D up = Axis(vertical);
            Vector3D n = NorthVector(north);
            // Both vectors are unit axes, so the dot product's magnitude is 1 when north lies
            // along the vertical axis and 0 otherwise.
            if (Math.Abs(Vector3D.DotProduct(n, up)) > 0.5)
            {
                // North along the vertical axis makes no sense: take the next axis round.
                n = Axis(vertical == Cartesian.X ? Cartesian.Y : vertical == Cartesian.Y ? Cartesian.Z : Cartesian.X);
            }
            // East is north crossed with up. With vertical Z and north +Y, (0,1,0)×(0,0,1) gives
            // (1,0,0). With vertical Z and north +Z, north falls back to +X and east becomes
            // (0,-1,0).
            Vector3D east = Vector3D.CrossProduct(n, up);
            var group = new Model3DGroup();
            // The list is cleared before rebuilding so that hit testing only sees the new face
            // models.
            mFaces.Clear();
            if (showCube)
            {
                AddFace(group, up, topText);
                AddFace(group, -up, bottomText);
                AddFace(group, n, "North");
                AddFace(group, -n, "South");
                AddFace(group, east, "East");
                AddFace(group, -east, "West");
            }
            // Replacing Content drops the old faces from the scene.
            Content = group;
            var axes = new Model3DGroup();
            if (showAxes)
            {
                // Each arrow's geometry is shifted by half the cube size on every axis, the offset
                // from the cube's centre to its corner.
                axes.Children.Add(new GeometryModel3D(BaseVisual3D.Arrow(new Vector3D(1, 0, 0), 1.4, 0.06, false, 6), new DiffuseMaterial(new SolidColorBrush(mX))) { Transform = new TranslateTransform3D(-0.5, -0.5, -0.5) });
                axes.Children.Add(new GeometryModel3D(BaseVisual3D.Arrow(new Vector3D(0, 1, 0), 1.4, 0.06, false, 6), new DiffuseMaterial(new SolidColorBrush(mY))) { Transform = new TranslateTransform3D(-0.5, -0.5, -0.5) });
                axes.Children.Add(new GeometryModel3D(BaseVisual3D.Arrow(new Vector3D(0, 0, 1), 1.4, 0.06, false, 6), new DiffuseMaterial(new SolidColorBrush(mZ))) { Transform = new TranslateTransform3D(-0.5, -0.5, -0.5) });
            }
            mAxes.Content = axes;
        }

        private static Vector3D Axis(Cartesian c) => c == Cartesian.X ? new Vector3D(1, 0, 0) : c == Cartesian.Y ? new Vector3D(0, 1, 0) : new Vector3D(0, 0, 1);

        private static Vector3D NorthVector(NorthAxis north)
        {
            switch (north)
            {
                case NorthAxis.PlusX: return new Vector3D(1, 0, 0);
                case NorthAxis.MinusX: return new Vector3D(-1, 0, 0);
                case NorthAxis.PlusY: return new Vector3D(0, 1, 0);
                case NorthAxis.MinusY: return new Vector3D(0, -1, 0);
                case NorthAxis.PlusZ: return new Vector3D(0, 0, 1);
                default: return new Vector3D(0, 0, -1);
            }
        }

        private void AddFace(Model3DGroup group, Vector3D normal, string text)
        {
            // The face's "up" on screen: the vertical-ish axis for side faces.
            Vector3D h = Math.Abs(normal.Z) < 0.9 ? new Vector3D(0, 0, 1) : new Vector3D(0, 1, 0);
            // Removing h's component along the normal makes h lie in the face. For example, normal
            // (1,0,0) keeps h = (0,0,1), and w = h×normal = (0,1,0).
            h -= normal * Vector3D.DotProduct(h, normal);
            h.Normalize();
            Vector3D w = Vector3D.CrossProduct(h, normal);
            // The face centre sits at half the normal, so the six faces form a cube of side 1
            // around the origin.
            Point3D c = new Point3D() + normal * 0.5;
            // Since w×h equals the normal, the corners wind counter-clockwise when seen from
            // outside, so the front side faces outward. Texture v = 0 goes to the corners at +h,
            // so the label text stands upright along h.
            var mesh = new MeshGeometry3D
            {
                Positions = new Point3DCollection { c - w * 0.5 - h * 0.5, c + w * 0.5 - h * 0.5, c + w * 0.5 + h * 0.5, c - w * 0.5 + h * 0.5 },
                TextureCoordinates = new PointCollection { new Point(0, 1), new Point(1, 1), new Point(1, 0), new Point(0, 0) },
                TriangleIndices = new Int32Collection { 0, 1, 2, 0, 2, 3 }
            };
            var model = new GeometryModel3D(mesh, FaceMaterial(text, mFaceBrush));
            group.Children.Add(model);
            mFaces.Add((model, normal, text));
        }

        private Material FaceMaterial(string text, Brush background)
        {
            // The label is a 64×64 bordered element painted through a VisualBrush, so its text is
            // drawn as the face's texture.
            var label = new Border
            {
                Background = background,
                BorderBrush = mTextBrush,
                BorderThickness = new Thickness(1),
                Width = 64,
                Height = 64,
                Child = new TextBlock { Text = text ?? "", Foreground = mTextBrush, FontSize = 12, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center }
            };
            return new DiffuseMaterial(new VisualBrush(label));
        }

        //----------------------------------------------------------------------------------------
        /// <summary>Turns the cube's camera to the main camera's directions.</summary>
        public void SetCubeCamera(Vector3D lookDirection, Vector3D upDirection)
        {
            // The call is ignored when there is no viewport, or when the look vector has zero
            // length and cannot be normalized.
            if (mViewport == null) { return; }
            Vector3D look = lookDirection;
            if (look.LengthSquared == 0) { return; }
            look.Normalize();
            // The viewport's existing orthographic camera is reused; otherwise a new one is made
            // here and assigned at the end.
            var camera = mViewport.Camera as OrthographicCamera ?? new OrthographicCamera();
            // The camera sits 5 units back from the origin, inside the 0.1 to 20 clipping range. A
            // width of 2.6 leaves room around the cube, whose space diagonal is about 1.73.
            camera.Position = new Point3D() - look * 5;
            camera.LookDirection = look;
            camera.UpDirection = upDirection;
            camera.Width = 2.6;
            camera.NearPlaneDistance = 0.1;
            camera.FarPlaneDistance = 20;
            if (mViewport.Camera != camera) { mViewport.Camera = camera; }
        }

        private (GeometryModel3D model, Vector3D normal, string text)? FaceUnder(Point position)
        {
            if (mViewport == null || Visibility != Visibility.Visible) { return null; }
            // Only mesh hits count. The hit model is matched by reference, so a hit on an axis
            // arrow, which is not in mFaces, returns null.
            if (!(VisualTreeHelper.HitTest(mViewport, position) is RayMeshGeometry3DHitTestResult hit)) { return null; }
            foreach (var face in mFaces)
            {
                if (face.model == hit.ModelHit) { return face; }
            }
            return null;
        }

        //----------------------------------------------------------------------------------------
        /// <summary>Highlights the face under the mouse.</summary>
        public void CheckMouseMove(MouseEventArgs e, ProjectionCamera camera)
        {
            if (mViewport == null) { return; }
            var face = FaceUnder(e.GetPosition(mViewport));
            GeometryModel3D model = face?.model;
            // Nothing changes while the pointer stays on the same face, or stays off the cube.
            if (model == mHighlighted) { return; }
            if (mHighlighted != null)
            {
                // The previous face's material is rebuilt from its stored label with the normal
                // face brush.
                foreach (var f in mFaces) { if (f.model == mHighlighted) { mHighlighted.Material = FaceMaterial(f.text, mFaceBrush); } }
            }
            mHighlighted = model;
            // When the pointer has left the cube, mHighlighted is now null and no face is
            // highlighted.
            if (face.HasValue) { model.Material = FaceMaterial(face.Value.text, Brushes.LightSkyBlue); }
        }

        //----------------------------------------------------------------------------------------
        /// <summary>When a face is clicked, turns the camera to look at it; true when the click was on the cube.</summary>
        public bool CheckMouseDown(MouseButtonEventArgs e, TargetPositionCamera camera)
        {
            // Returning false tells the caller the click was not taken by the cube.
            if (mViewport == null || camera == null) { return false; }
            var face = FaceUnder(e.GetPosition(mViewport));
            if (!face.HasValue) { return false; }
            // The camera looks against the face's outward normal, so the clicked face turns toward
            // the viewer. For example, north +Y gives look (0,-1,0) with up +Z. The top face +Z
            // gives look (0,0,-1), whose Z reaches 0.9, so up becomes +Y.
            Vector3D look = -face.Value.normal;
            Vector3D up = Math.Abs(look.Z) < 0.9 ? new Vector3D(0, 0, 1) : new Vector3D(0, 1, 0);
            // CameraUtils converts the look and up vectors into the heading, attitude and bank
            // angles that the TargetPositionCamera uses.
            CameraUtils.CalculateCameraAngles(look, up, out double heading, out double attitude, out double bank);
            camera.Heading = heading;
            camera.Attitude = attitude;
            camera.Bank = bank;
            // The cube's own camera is turned the same way at once.
            SetCubeCamera(look, up);
            return true;
        }
    }
}
