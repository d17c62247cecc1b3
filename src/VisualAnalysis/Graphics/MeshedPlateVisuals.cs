/*
 * Draws the analysis mesh of the visible areas as line segments, and adds support arrows and
 * soil-spring glyphs at nodes, as one 3D visual. CreateMeshedPlates runs on the home thread and
 * gathers the frozen mesh elements, the supported nodes and the visible area outlines. It hands
 * them to DoDrawingWork on a pool task, stores the returned lines and mesh in
 * mResultingMeshGeometry, and InsertMeshGeometry turns that result into Children and Content. A
 * request that arrives while a task runs cancels it and sets mNeedsToRestart, so a fresh run
 * starts after the old one finishes. Arrow meshes, brushes, sizes and the spring cache are static,
 * shared by every instance, and rebuilt by UpdateStaticObjects when preferences change.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Media.Media3D;
using System.Windows.Media;

using IXRARIX.Core.Geometry;
using IXRARIX.Core.Mesher;
using IXRARIX.Core.Engineering;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Graphics;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;

using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;

using Vector3D = IXRARIX.Core.Geometry.Vector3D;
using Point3D = System.Windows.Media.Media3D.Point3D;

namespace IXRARIX.VisualAnalysis.Graphics
{
	public partial class MeshedPlateVisuals : VABaseVisual3D
	{
		/// <summary>
		/// Sizes below come from VAGraphicSizes and are set only in UpdateStaticObjects; they are
		/// in pixels and become world units by multiplying with BaseGraphics.PixelSize.
		/// </summary>
		public static int supportSize;
		public static int supportArrowPixelLineThickness;
		public static Color meshColor;
		public static Color meshSupportColor;
		public static int springPixelLength;
		public static int springPixelLineThickness;

		/// <summary>
		/// Caches one frozen spring mesh per normal direction, so a rotated spring is built once
		/// and reused on later redraws; UpdateStaticObjects clears it so new spring sizes take
		/// effect.
		/// </summary>
		private static readonly Dictionary<Vector3D, MeshGeometry3D> mSpringDictionary = new Dictionary<Vector3D, MeshGeometry3D>();

		/// <summary>
		/// Non-null exactly while a drawing task is pending, so CreateMeshedPlates also uses it as
		/// its busy flag.
		/// </summary>
		private CancellationTokenSource mCancelSource;
		/// <summary>
		/// Set when a redraw is requested while a task is running; the finishing run then starts a
		/// new one instead of inserting stale geometry.
		/// </summary>
		private bool mNeedsToRestart = false;
		/// <summary>
		/// Thread id that AssertMainThread compares against the current thread.
		/// </summary>
		private readonly int mHomeID;

		/// <summary>
		/// Built in the static initializer from meshColor, which still holds the default Color at
		/// that point; UpdateStaticObjects replaces it with the preference colors.
		/// </summary>
		private static IXRARIX.UI.Graphics.BaseVisual3D.PreferenceData meshPreferences = new IXRARIX.UI.Graphics.BaseVisual3D.PreferenceData(2, 
			new SolidColorBrush(meshColor), 
			new SolidColorBrush(meshColor), .5);
		private static IXRARIX.UI.Graphics.BaseVisual3D.PreferenceData supportPreferences = new IXRARIX.UI.Graphics.BaseVisual3D.PreferenceData(2, 
			new SolidColorBrush(meshSupportColor), 
			new SolidColorBrush(meshSupportColor), 1);

		/// <summary>
		/// Unit arrow meshes in local coordinates, frozen and scaled per node by
		/// CreateMeshGeometry; XSupportArrow being null is the test for "static objects not built
		/// yet".
		/// </summary>
		public static MeshGeometry3D XSupportArrow = null;
		public static MeshGeometry3D YSupportArrow = null;
		public static MeshGeometry3D ZSupportArrow = null;
		public static MeshGeometry3D XSupportArcArrow = null;
		public static MeshGeometry3D YSupportArcArrow = null;
		public static MeshGeometry3D ZSupportArcArrow = null;

		/// <summary>
		/// Item1 holds line endpoints in pairs and Item2 holds the merged support and spring mesh;
		/// null means there is no result to insert.
		/// </summary>
		Tuple<Point3DCollection, MeshGeometry3D> mResultingMeshGeometry;

		private static void OnPreferencesChange(object sender, EventArgs args)
		{
			UpdateStaticObjects();
		}

		/// <summary>
		/// Subscribes once per type, so every preference change rebuilds the shared statics for all
		/// instances.
		/// </summary>
		static MeshedPlateVisuals()
		{
			IXRARIX.UI.Graphics.BaseGraphics.PreferencesChangedEvent += OnPreferencesChange;
		}

		/// <summary>
		/// Rebuilds colors, preference brushes, arrows and sizes from current preferences; the
		/// arrows are frozen so the worker thread can read them while merging support geometry.
		/// </summary>
		public static void UpdateStaticObjects()
		{
			supportSize = VAGraphicSizes.MeshSupportSize;
			supportArrowPixelLineThickness = VAGraphicSizes.MeshSupportThickness;
			meshColor = IXRARIX.UI.Utilities.ColorUtility.ToMediaColor(
				Data.VAColors.MeshedPlateColorPreference.ColorValue
				);
			meshSupportColor = IXRARIX.UI.Utilities.ColorUtility.ToMediaColor(
				Data.VAColors.MeshedSupportColorPreference.ColorValue
				);
			meshPreferences = new IXRARIX.UI.Graphics.BaseVisual3D.PreferenceData(2, 
				new SolidColorBrush(meshColor), 
				new SolidColorBrush(meshColor), .5);
			supportPreferences = new IXRARIX.UI.Graphics.BaseVisual3D.PreferenceData(2, 
				new SolidColorBrush(meshSupportColor), 
				new SolidColorBrush(meshSupportColor), 1);
			// Thickness is halved with integer division, so a thickness of 3 gives 1 and a
			// thickness of 1 gives 0.
			XSupportArrow = IXRARIX.UI.Graphics.BaseVisual3D.BottomArrow(
				new System.Windows.Media.Media3D.Vector3D(1, 0, 0), 
				supportSize, supportArrowPixelLineThickness / 2);
			XSupportArrow.Freeze();
			YSupportArrow = IXRARIX.UI.Graphics.BaseVisual3D.BottomArrow(
				new System.Windows.Media.Media3D.Vector3D(0, 1, 0), 
				supportSize, supportArrowPixelLineThickness / 2);
			YSupportArrow.Freeze();
			ZSupportArrow = IXRARIX.UI.Graphics.BaseVisual3D.BottomArrow(
				new System.Windows.Media.Media3D.Vector3D(0, 0, 1), 
				supportSize, supportArrowPixelLineThickness / 2);
			ZSupportArrow.Freeze();

			XSupportArcArrow = IXRARIX.UI.Graphics.BaseVisual3D.ArcArrow(new System.Windows.Media.Media3D.Vector3D(1, 0, 0), 
				supportSize, supportArrowPixelLineThickness / 2, false);
			XSupportArcArrow.Freeze();
			YSupportArcArrow = IXRARIX.UI.Graphics.BaseVisual3D.ArcArrow(new System.Windows.Media.Media3D.Vector3D(0, 1, 0), 
				supportSize, supportArrowPixelLineThickness / 2, false);
			YSupportArcArrow.Freeze();
			ZSupportArcArrow = IXRARIX.UI.Graphics.BaseVisual3D.ArcArrow(new System.Windows.Media.Media3D.Vector3D(0, 0, 1), 
				supportSize, supportArrowPixelLineThickness / 2, false);
			ZSupportArcArrow.Freeze();

			springPixelLength = VAGraphicSizes.SpringLength;
			springPixelLineThickness = VAGraphicSizes.SpringThickness;
			// Locked because DoDrawingWork reads and fills this dictionary on a pool thread.
			lock (mSpringDictionary)
			{
				mSpringDictionary.Clear();
			}
		}

		protected override void InitializeClass()
		{
			if (XSupportArrow == null)
			{
				UpdateStaticObjects();
			}
		}

		protected override IXRARIX.UI.Graphics.BaseVisual3D.PreferenceData Preferences
		{
			get
			{
				// It's static, so return it
				if (XSupportArrow == null)
				{
					UpdateStaticObjects();
				}
				return meshPreferences;
			}
		}

        public override bool CanHaveFlyBy
		{
			// This visual isn't scene dependent, so this function is irrelevant
			get { return false; }
		}

		public override bool FilterVisible => true;

		/// <summary>
		/// Visibility filtering decides which elements are drawn, so a filter change needs a full
		/// recompute rather than a visibility toggle.
		/// </summary>
		public override void UpdateFilterVisibility()
		{
			DrawMeshedPlates();
		}

		/// <summary>
		/// Computes the geometry of the meshed surfaces
		/// </summary>
		public void DrawMeshedPlates()
		{
			AssertMainThread();
			CreateMeshedPlates();
		}

		/// <summary>
		/// Reuses the last computed result without recomputing; this only changes whether the
		/// support and spring mesh is shown.
		/// </summary>
		public void UpdateSupports()
		{
			InsertMeshGeometry();
		}

		private async void CreateMeshedPlates()
		{
			AssertMainThread();
			// Clearing the result first means an UpdateSupports call during a run does nothing
			// instead of showing outdated geometry.
			mResultingMeshGeometry = null; // Invalidate existing mesh
			if (mCancelSource != null)
			{
				// Cancel existing drawing task if exists and restart after
				mNeedsToRestart = true;
				Stop();
				return;
			}

			if (ProjectHasMesh)
			{
				CancellationTokenSource cancelSource = new CancellationTokenSource();
				mCancelSource = cancelSource;
				CancellationToken cancelToken = cancelSource.Token;

				Data.MeshData data = Management.VA.Controller.Project.Mesh;

				// The mesh elements are read on a pool thread, so they must already be frozen.
				if (!data.BasicMesh.IsFrozen)
				{
					throw new IXRARIXException("Hey Project: Mesh should be frozen before moving to drawing thread");
				}

				AddIfNotInLayer();
				// Pixel size and line weight are read here, on the home thread, and passed by
				// value so the worker does not touch UI state for them.
				double currentPixelSize = IXRARIX.UI.Graphics.BaseGraphics.PixelSize;

				double lineWeight = meshPreferences.PixelSize;

				var elements = data.BasicMesh.Elements;

				// Only nodes with at least one restrained DOF are kept for drawing support glyphs.
				List<Tuple<Point3D, SupportDOFs>> nodes = data.DataNodes.
					Where(n => n.Support.DOFs != 0).
						Select(n => Tuple.Create(n.ToMediaPoint3D(), n.Support.DOFs)).ToList();

				List<Polygon3D> visibleAreas = Management.VA.Controller.Project.Model.Areas.
					Where(a => VAModelFilter.Filter.Visible(a)).Select(a => new Polygon3D(a.OutsideBoundary)).ToList();

				// Returns before any task starts, so mCancelSource is reset here, or every later
				// call would take the restart branch forever.
				if(visibleAreas.Count == 0) // If no areas are visible, then no meshed plates to show
				{
					DeleteMeshVisuals();
					Children.Clear();
					mCancelSource = null;
					return;
				}

				// The lambda passes the captured local token by ref; the same token is given to
				// Task.Run, so a cancel before the task starts also ends it with
				// OperationCanceledException.
				Task<Tuple<Point3DCollection, MeshGeometry3D>> task = Task.Run(() => DoDrawingWork(ref cancelToken, elements,
					nodes, visibleAreas, currentPixelSize, lineWeight), cancelToken);

				try
				{
					// Awaiting resumes on the calling context, which AssertMainThread below relies
					// on; a cancelled or failed task leaves mResultingMeshGeometry null.
					var result = await task;
					mResultingMeshGeometry = result; // Result should be non-null
				}
				catch (OperationCanceledException)
				{
                    Log.Information("Meshing drawing task was canceled");
				}
				catch (Exception)
				{
                    Log.Error("Meshing drawing task threw an exception and failed");
				}

				AssertMainThread();
				// Cancelled without a pending restart means DeleteMesh or Stop was called, so the
				// visuals are removed instead of inserted.
				if (mCancelSource != null && mCancelSource.IsCancellationRequested && mNeedsToRestart == false)
				{
					DeleteMeshVisuals();
					mCancelSource = null;
					return;
				}

				mCancelSource = null;
				if (mNeedsToRestart)
				{
					mNeedsToRestart = false;
					CreateMeshedPlates();
				}
				else
				{
					InsertMeshGeometry();
				}
			}
			else
			{
				DeleteMeshVisuals();
			}
		}

		private void InsertMeshGeometry()
		{
			if (mResultingMeshGeometry == null)
			{
				return;
			}

			// Starts from an empty model so that, when supports are hidden or absent, the previous
			// support mesh is not kept.
			lineViewLines = new GeometryModel3D();
			// Fewer than three points is treated as no lines; each drawn element adds at least six
			// points.
			if (mResultingMeshGeometry.Item1 != null && mResultingMeshGeometry.Item1.Count > 2)
			{
				// We can't simply set Content to a line model, just adds extra mesh
				// That's why we clear/add to Children property
				Children.Clear();

				var mlVisual = new Ab3d.Visuals.MultiLineVisual3D();
				mlVisual.Positions = mResultingMeshGeometry.Item1;
				mlVisual.LineColor = meshColor;
				mlVisual.LineThickness = 2;
				Children.Add(mlVisual);
			}
			else
			{
				Children.Clear();
			}
			// Supports and springs are drawn only if the filter's ShowSupports is on and the mesh
			// has more than two positions.
			if (mResultingMeshGeometry.Item2 != null && mResultingMeshGeometry.Item2.Positions.Count > 2 &&
				VAModelFilter.Filter.ShowSupports)
			{
				GeometryModel3D model = new GeometryModel3D();
				model.Geometry = mResultingMeshGeometry.Item2;
				model.Material = new DiffuseMaterial(supportPreferences.NormalBrush);
				model.Freeze();
				lineViewLines = model;
			}

			lineViewVisuals.Children.Clear();
			lineViewVisuals.Children.Add(lineViewLines);
			pictureViewVisuals = lineViewVisuals;
			Content = lineViewVisuals;

			// Note: Need to reset material at end in order for layer opacity/filtering to set correctly
			// Will only actually change when selection state changes
			SetMaterial(false);
		}

		/// <summary>
		/// Cancels the drawing task and deletes all meshed plate visualization
		/// </summary>
		public void DeleteMesh()
		{
			// Stop only signals cancellation; when the running task ends, CreateMeshedPlates sees
			// the request with no restart pending and deletes the visuals again.
			Stop();
			DeleteMeshVisuals();
		}

		private bool ProjectHasMesh
		{
			get { return Management.VA.Controller.IsProjectOpen && Management.VA.Controller.Project.Mesh != null; }
		}

		private void DeleteMeshVisuals()
		{
			// Always delete visuals (don't check if they exist)
			Children.Clear();

			// Which placeholder model is reset depends on the current drawing quality; Content is
			// then replaced by an empty group in both cases.
			if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY)
			{
				pictureViewObject = new GeometryModel3D();
				pictureViewObject.Material = Material;
				pictureViewVisuals.Children.Clear();
				pictureViewVisuals.Children.Add(pictureViewObject);
			}
			else
			{
				lineViewPlane = new GeometryModel3D();
				lineViewPlane.Material = Material;
				lineViewVisuals.Children.Clear();
				lineViewVisuals.Children.Add(lineViewPlane);
			}
			Content = new Model3DGroup();
		}

		/// <summary>
		/// Runs on a pool thread and returns frozen results so the home thread can use them;
		/// cancellation is checked only once per element, not during the support or spring loops.
		/// </summary>
		private static Tuple<Point3DCollection, MeshGeometry3D> DoDrawingWork(ref CancellationToken cancelToken,
			IEnumerable<MeshElement> mesh, IEnumerable<Tuple<Point3D, SupportDOFs>> meshedNodes,
			IEnumerable<IPolygon3D> filter, double currentPixelSize, double lineWeight)
		{

			// The drawing work is split into the following:
			// 1. Meshed plates of area elements
			// 2. Supports on support nodes and springs on support nodes under area elements
			Point3DCollection meshPlateLines = new Point3DCollection();

			var springNodes = new List<Tuple<IPoint3D, Vector3D>>();
			foreach (MeshElement plate in mesh)
			{
				cancelToken.ThrowIfCancellationRequested();

				// Three corners give a triangle and four or more a quad, of which only the first
				// four are drawn.
				var nodes = plate.CornerPoints.ToList();
				IPoint3D centerPoint = null;
				if (nodes.Count > 3)
				{
					centerPoint = nodes[3];
				}

				// An element is drawn if any of its corners lies inside any visible area outline,
				// so elements that straddle a boundary are kept.
				if (nodes.Any(n => filter.Any(f => f.IsPointContained(n))))
				{
					// Each edge is added as two endpoints: a quad a,b,c,d adds a-b, b-c, c-d, d-a
					// (8 points) and a triangle a,b,c adds a-b, b-c, c-a (6 points).
					meshPlateLines.Add(nodes[0].ToMediaPoint3D());
					meshPlateLines.Add(nodes[1].ToMediaPoint3D());
					meshPlateLines.Add(nodes[1].ToMediaPoint3D());
					meshPlateLines.Add(nodes[2].ToMediaPoint3D());

					if (centerPoint != null)
					{
						meshPlateLines.Add(nodes[2].ToMediaPoint3D());
						meshPlateLines.Add(nodes[3].ToMediaPoint3D());
						meshPlateLines.Add(nodes[3].ToMediaPoint3D());
						meshPlateLines.Add(nodes[0].ToMediaPoint3D());
					}
					else
					{
						meshPlateLines.Add(nodes[2].ToMediaPoint3D());
						meshPlateLines.Add(nodes[0].ToMediaPoint3D());
					}

					// Check parent Area.Mesh to see draw springs
					Area element = Management.VA.Controller.Project.Model.Areas.FirstOrDefault(pl => pl.ID == plate.OwnerID);
					if (element != null && element.Mesh.CreateSoilSprings)
					{
						// Springs point along the area normal, or against it when springs are on
						// the bottom face.
						Vector3D dir = new Vector3D(element.NormalDirection);
						if (element.Mesh.SoilSpringBottomFace)
						{
							dir.ReverseDirection();
						}
                        foreach (MeshNode nod in nodes)
						{
							// Nodes shared by neighbouring elements would otherwise get duplicate
							// springs; a node is skipped if one within 0.01 already has a
							// direction within the same tolerance.
							if (!springNodes.Any(sp => sp.Item2.IsSameDirection(dir, .01) && sp.Item1.IsClose(nod, .01)))
							{ 
								springNodes.Add(new Tuple<IPoint3D, Vector3D>(nod, dir));
							}
						}
					}
				}
			}

			// All mesh plate lines
			meshPlateLines.Freeze();

			MeshGeometry3D mesh3D = new MeshGeometry3D();
			// Compute support visuals
			foreach (Tuple<Point3D, SupportDOFs> nodes in meshedNodes)
			{
				var state = nodes.Item2;
				// Free nodes are skipped, although the node list was already filtered to nonzero
				// DOFs.
				if(state != SupportDOFs.Free)
				{
					IXRARIX.UI.Graphics.BaseVisual3D.MergeMeshGeometries(CreateMeshGeometry(state, 
						nodes.Item1, currentPixelSize), ref mesh3D);
				}
			}

			// Compute spring visuals
			foreach (var spring in springNodes)
			{
				MeshGeometry3D springBase = null;
				// Spring geometry is cached per direction in a static dictionary and reused across
				// redraws, so the rotation is built once per distinct normal. The dictionary is
				// locked because a preference change clears it from another thread.
				lock (mSpringDictionary)
				{
					Vector3D springDirection = mSpringDictionary.Keys.FirstOrDefault(dict =>
						dict.IsSameDirection(spring.Item2, .001));
					if (springDirection != null)
					{
						springBase = mSpringDictionary[springDirection];
					}
					else
					{
						// The base spring is built along +X and rotated onto the normal, which is
						// why +X is the rotation's source axis.
						System.Windows.Media.Media3D.Transform3D transform = IXRARIX.UI.Graphics.VisualTransform
							.SingleAxisRotation(new Vector3D(1, 0, 0), spring.Item2);

						springBase = IXRARIX.UI.Graphics.BaseVisual3D.TranslationalSpring(
							springPixelLength, springPixelLineThickness / 2, 1, transform);
						springBase.Freeze();
						mSpringDictionary.Add(spring.Item2, springBase);
					}
				}

				Point3DCollection updatedPoints = new Point3DCollection();

				// The cached mesh is frozen and shared, so a clone is scaled and moved instead of
				// the original.
				var springClone = springBase.Clone();
				// Scaling by pixel size keeps the glyph the same size on screen: with pixel size
				// 0.02, local point (10,0,0) at node (5,5,0) becomes (5.2,5,0).
				foreach (Point3D pt in springClone.Positions)
				{
					// Scale and translate
					var fromCenter = new Point3D(pt.X * currentPixelSize + spring.Item1.X,
						pt.Y * currentPixelSize + spring.Item1.Y, pt.Z * currentPixelSize + spring.Item1.Z);

					// Collect into point3D collection
					updatedPoints.Add(fromCenter);
				}
				springClone.Positions = updatedPoints;
				IXRARIX.UI.Graphics.BaseVisual3D.MergeMeshGeometries(springClone, ref mesh3D);
			}

			// Frozen so the result can cross from the pool thread to the home thread.
			mesh3D.Freeze();
			return new Tuple<Point3DCollection, MeshGeometry3D>(meshPlateLines, mesh3D);
		}

		/// <summary>
		/// Stops the drawing in case it is currently in process
		/// </summary>
		private void Stop()
		{
			AssertMainThread();
			if (mCancelSource != null)
			{
				mCancelSource.Cancel();
			}
		}

		/// <summary>
		/// Throws if the caller's thread id differs from mHomeID; the task bookkeeping fields are
		/// only safe to touch from that one thread.
		/// </summary>
		private void AssertMainThread()
		{
			if (Thread.CurrentThread.ManagedThreadId != mHomeID)
			{
				throw new IXRARIXException("Only the main thread may call this function");
			}
		}

		/// <summary>
		/// Glyph sizes depend on the pixel size read at the start of each run, so view changes
		/// trigger a full recompute.
		/// </summary>
		protected override void RefreshGeometry()
		{
			CreateMeshedPlates();
			base.RefreshGeometry();
		}

		protected override void SetTransformation(ETGraphicChangeType type)
		{
			CreateMeshedPlates();
			base.SetTransformation(type);
		}

		/// <summary>
		/// Merges one arrow per set flag, then scales and moves all positions; for example X plus
		/// ZZ merges XSupportArrow and ZSupportArcArrow, and each local point p becomes p * scale +
		/// center.
		/// </summary>
		private static MeshGeometry3D CreateMeshGeometry(SupportDOFs state, Point3D center, double scale)
		{
			MeshGeometry3D ret = new MeshGeometry3D();
			if ((state & SupportDOFs.X) > 0)
			{
                IXRARIX.UI.Graphics.BaseVisual3D.MergeMeshGeometries(XSupportArrow, ref ret);
			}
			if ((state & SupportDOFs.Y) > 0)
			{
                IXRARIX.UI.Graphics.BaseVisual3D.MergeMeshGeometries(YSupportArrow, ref ret);
			}
			if ((state & SupportDOFs.Z) > 0)
			{
                IXRARIX.UI.Graphics.BaseVisual3D.MergeMeshGeometries(ZSupportArrow, ref ret);
			}

			if ((state & SupportDOFs.XX) > 0)
			{
                IXRARIX.UI.Graphics.BaseVisual3D.MergeMeshGeometries(XSupportArcArrow, ref ret);
			}
			if ((state & SupportDOFs.YY) > 0)
			{
                IXRARIX.UI.Graphics.BaseVisual3D.MergeMeshGeometries(YSupportArcArrow, ref ret);
			}
			if ((state & SupportDOFs.ZZ) > 0)
			{
                IXRARIX.UI.Graphics.BaseVisual3D.MergeMeshGeometries(ZSupportArcArrow, ref ret);
			}

			Point3DCollection updatedPoints = new Point3DCollection();
			foreach (Point3D pt in ret.Positions)
			{
				// Scale and translate
				var fromCenter = new Point3D(pt.X * scale + center.X, 
					pt.Y * scale + center.Y, pt.Z * scale + center.Z);

				updatedPoints.Add(fromCenter);
			}
			ret.Positions = updatedPoints;
			return ret;
		}
	}
}
