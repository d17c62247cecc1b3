/*
 * Builds and maintains the 3D picture of the generated member and plate loads of the service case
 * named by mServiceCaseName, along with their value labels and hover text. A redraw request on the
 * main thread takes the load lists and cut planes, runs DoDrawingWork on a worker task, then puts
 * the frozen result into lineViewVisuals. A request that arrives while a drawing is running
 * cancels it and sets a flag, so the pending call starts a fresh drawing when it resumes.
 * DoDrawingWork turns each member load, and each plate edge, into a LineOfArrows group scaled
 * against the largest visible magnitude; LineOfArrows then picks a uniform or linear arrow layout
 * built by the transform helpers. The static color, brush and material fields are shared by all
 * instances and rebuilt whenever the general graphics preferences change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Quaternion = System.Windows.Media.Media3D.Quaternion;
using System.Threading;
using System.Threading.Tasks;

using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;

using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.FEA;
using IXRARIX.FEA.Load;

using Point3D = System.Windows.Media.Media3D.Point3D;
using Vector3D = System.Windows.Media.Media3D.Vector3D;

namespace IXRARIX.VisualAnalysis.Graphics
{
	/// <summary>Generated load visual</summary>
	public partial class GeneratedLoadVisuals : VABaseVisual3D
	{
		#region Static Data
		/// <summary>
		/// Color taken from the generated-load color preference; the brushes in loadPreferences and
		/// loadMaterial are built from it.
		/// </summary>
		static protected Color loadColor;
		static PreferenceData loadPreferences;
		/// <summary>
		/// Frozen material shared by every arrow and line model, including those built on the
		/// worker task; null means the statics have not been built yet.
		/// </summary>
		public static DiffuseMaterial loadMaterial;
		#endregion
		#region Private data
		/// <summary>
		/// Non-null only while a drawing task is in flight; CreateGeneratedLoads uses it as the
		/// "drawing is running" marker and clears it when the await returns.
		/// </summary>
		CancellationTokenSource mCancelSource;
		/// <summary>
		/// Set when a redraw is requested during a running drawing, so that the awaiting call
		/// starts a new drawing instead of installing stale results.
		/// </summary>
		bool	mNeedsToRestart;

		/// <summary>
		/// Managed thread id that AssertMainThread compares against the calling thread.
		/// </summary>
		int		mHomeID;

		/// <summary>
		/// Name used to find the ServiceCase in the open project on each access.
		/// </summary>
		string	mServiceCaseName;
		#endregion

		#region Static Constructor
		static GeneratedLoadVisuals()
		{
			// Uses whatever loadColor holds at type load; UpdateStaticObjects later replaces these
			// brushes and builds loadMaterial.
			loadPreferences = new PreferenceData(2.0, new SolidColorBrush(loadColor), new SolidColorBrush(loadColor), 0.5);
			loadMaterial = null;

			// Add the handler for changes to the general visual preferences
			BaseGraphics.PreferencesChangedEvent += OnPreferencesChange;
		}

		/// <summary>static function that catches the PreferenceChange notification</summary>
		static void OnPreferencesChange(object sender, EventArgs args)
		{
			// Rebuilds the shared brushes and material so the next drawing picks up the new load
			// color.
			UpdateStaticObjects();
		}

		//------------------------------------------------------------------------------
		/// <summary>Update the static variables that store the member load colors/materials</summary>
		public static void UpdateStaticObjects()
		{
			loadColor = VAColors.GeneratedLoadColorPreference.ColorValue.ToMediaColor();
			loadPreferences = new PreferenceData(2.0, new SolidColorBrush(loadColor), new SolidColorBrush(loadColor), 0.5);

			loadMaterial = new DiffuseMaterial(loadPreferences.NormalBrush);
			// Freezing lets the material be read by models built on the drawing worker thread.
			loadMaterial.Freeze();
		}
		#endregion

		protected override void InitializeClass()
		{
			// Lazy first-time build of the shared statics, keyed on the material still being null.
			if (loadMaterial == null)
			{
				UpdateStaticObjects();
			}
		}

		protected override PreferenceData Preferences
		{
			get
			{
				// Same lazy check as InitializeClass, so Preferences never returns brushes built
				// before the color preference was read.
				if (loadMaterial == null)
				{
					UpdateStaticObjects();
				}
				return loadPreferences;
			}
		}

		//---------------------------------------------------------------------------
		public override bool CanHaveFlyBy		{ get { return true; } }
		public override bool FilterVisible		{ get { return true; } }

		public override void UpdateFilterVisibility()
		{
			// A filter change can alter which loads pass the cut planes, so the whole drawing is
			// rebuilt.
			DrawGeneratedLoads();
		}

		public void DrawGeneratedLoads()
		{
			AssertMainThread();
			CreateGeneratedLoads();
		}

		/// <summary>
		/// Returns null when no service case has the stored name; every caller checks HaveLoads or
		/// null before dereferencing.
		/// </summary>
		public ServiceCase ServiceCase => VA.Controller.Project.LoadManager.ServiceCases.FirstOrDefault(c => c.Name == mServiceCaseName);

		/// <summary>
		/// Async void so callers on the UI thread fire and forget; all state changes after the
		/// await run back on the main thread, which the second AssertMainThread checks.
		/// </summary>
		async private void CreateGeneratedLoads()
		{
			AssertMainThread();

			// If a drawing is still running, request a restart,
			//	trigger the cancellation and return
			if (mCancelSource != null)
			{
				// Only signals the running task; that task's own awaiting call sees the flag when
				// it resumes and redraws, so this call must return without touching the visuals.
				mNeedsToRestart = true;
				Stop();
				return;
			}

			// We can only draw member/plate loads when we have some to draw
			if (HaveLoads)
			{
				// Create a cancellation token that we can use to quit the drawing
				//	task if need be
				var cancelSrc = new CancellationTokenSource();
				var cancelToken = cancelSrc.Token;
				// Stored before the await so a re-entrant call can see that a drawing is in
				// progress and cancel it through Stop.
				mCancelSource = cancelSrc;

				// Create a cutplane filter
				ICutPlaneFilter cutFilter = GraphicsViewport.ActiveGraphicFilter?.CutPlaneFilter;
				// Copies the active cut-plane filter, or uses a default filter when none is
				// active, so the worker does not read the live viewport filter while the user
				// changes it.
				var cutPlanes = (cutFilter == null) ? new CutPlaneFilter() : new CutPlaneFilter(cutFilter);

				// Load sequences are captured here on the main thread and handed to the worker
				// task.
				var memberLoads = ServiceCase.GeneratedMemberLoads;
				var plateLoads = ServiceCase.GeneratedPlateLoads;
				Model3DGroup results = null;
				try
				{
					// Now do the work in a separate task so that we don't freeze
					//	the entire program if it's a long drawing
					results = await Task.Run(() => DoDrawingWork(ref cancelToken, memberLoads, plateLoads, cutPlanes), cancelToken);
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

				// Check if we were canceled and if we aren't set to restart, remove
				//	all of the drawing and return
				if (mCancelSource != null && mCancelSource.IsCancellationRequested && !mNeedsToRestart)
				{
					DeleteLoadVisuals();
					mCancelSource = null;
					return;
				}

				mCancelSource = null;

				// Reset the visual
				lineViewVisuals.Children.Clear();

				if (mNeedsToRestart)
				{
					mNeedsToRestart = false;
					// Restarts the drawing with the current state; mCancelSource is already null,
					// so this call starts a new task instead of cancelling again.
					CreateGeneratedLoads();
				}
				else if (results != null)
				{
					// Add each loads surface to the visual
					foreach (Model3DGroup loadGroup in results.Children)
					{
						foreach (GeometryModel3D loadModel in loadGroup.Children)
						{
							loadModel.Freeze();
							lineViewVisuals.Children.Add(loadModel);
						}
					}

					// Both drawing qualities share the same group, so switching quality shows the
					// same arrows.
					pictureViewVisuals = lineViewVisuals;
					Content = lineViewVisuals;

					SetMaterial(false);
				}
				// When results is null here (failed drawing), the visual is left cleared with no
				// loads shown.
				results = null;
			}
			else // No member loads - just delete the visuals and return
			{
				DeleteLoadVisuals();
			}
		}

		bool HaveLoads
		{
			get
			{
				// Short-circuit order matters: ServiceCase reaches into the project, so the
				// open-project test comes first.
				return VA.Controller.IsProjectOpen
					   && ServiceCase != null
					   && (ServiceCase.GeneratedMemberLoads.Any() || ServiceCase.GeneratedPlateLoads.Any());
			}
		}

		public void DeleteLoads()
		{
			// Cancelling first stops a running task from later installing its results over the
			// emptied visual.
			Stop();
			DeleteLoadVisuals();
		}

		/// <summary>Deletes the member load visuals from the visual tree and deletes the
		/// drawing surfaces created for the member loads.</summary>
		private void DeleteLoadVisuals()
		{
			// Remove the visual drawing surfaces
			if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY)
			{
				// A fresh empty model with the current material is left as the only child, so the
				// picture-view group stays in a valid, empty state.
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
			// Content is replaced with an empty group, so nothing from either drawing quality
			// remains on screen.
			Content = new Model3DGroup();
		}

		/// <summary>
		/// Runs on a worker thread, so it only builds new WPF objects and freezes the group it
		/// returns; the two max passes make every arrow length relative to the largest visible
		/// magnitude of its own kind (member or plate).
		/// </summary>
		static Model3DGroup DoDrawingWork(ref CancellationToken cancelToken, IEnumerable<AreaMemberLoad> memberLoads, IEnumerable<AreaPlateLoad> plateLoads, CutPlaneFilter cutPlanes)
		{
			Model3DGroup	visuals = new Model3DGroup();

			// Find the maximum load
			double maxValue = 0.0;
			// Member maximum: largest absolute start or end magnitude among loads whose member end
			// points both pass the cut planes; for loads of 3 and -5 it is 5.
			foreach (var load in memberLoads)
			{
				if (IsVisible(load, cutPlanes))
				{
					maxValue = Math.Max(maxValue, Math.Abs(load.StartMagnitude));
					maxValue = Math.Max(maxValue, Math.Abs(load.EndMagnitude));
				}
			}

			foreach (var load in memberLoads)
			{
				// Checked once per load, so cancellation is noticed between loads rather than
				// inside one load's geometry.
				cancelToken.ThrowIfCancellationRequested();
				if (cutPlanes.IsPointVisible(load.MemberLocation.StartPoint) && cutPlanes.IsPointVisible(load.MemberLocation.EndPoint))
				{
					// Offsets are converted to ratios of the member length; for a member of length
					// 10 with offsets 2 and 8, the load runs from ratio 0.2 to 0.8.
					var pStart = load.MemberLocation.PointAtRatio(load.StartOffset / load.MemberLocation.Length).ToMediaPoint3D();
					var pEnd = load.MemberLocation.PointAtRatio(load.EndOffset / load.MemberLocation.Length).ToMediaPoint3D();
					var direction = new System.Windows.Media.Media3D.Vector3D(load.LoadDirection.X, load.LoadDirection.Y, load.LoadDirection.Z);
					
					Model3DGroup meshGroup = LineOfArrows(pStart, pEnd, load.StartMagnitude,
					 									  load.EndMagnitude, direction, maxValue);
					visuals.Children.Add(meshGroup);
				}
			}

			// Find the maximum load
			maxValue = 0.0;
			foreach (var load in plateLoads)
			{
				if (cutPlanes.ArePointsVisible(load.Plate.CornerPoints))
				{
					for (int i = 0; i < load.Plate.CornerPoints.Count(); i++)
					{
						// Each corner carries its own magnitude; the maximum covers every corner
						// of every visible plate.
						maxValue = Math.Max(maxValue, Math.Abs(load.Magnitude(i)));
					}
				}
			}
			
			foreach (var load in plateLoads)
			{
				cancelToken.ThrowIfCancellationRequested();
				if (IsVisible(load, cutPlanes))
				{
					// Each plate edge is drawn as a line load from corner i to the next corner,
					// with corner magnitudes as its end values; for 4 corners the edges are 0-1,
					// 1-2, 2-3 and 3-0.
					for (int i = 0; i < load.Plate.CornerPoints.Count(); i++)
					{
						Point3D pStart = load.Plate.CornerPoints[i].ToMediaPoint3D();
						int j = i + 1;
						if (j >= load.Plate.CornerPoints.Count())
						{
							// Wraps the last corner back to the first to close the outline.
							j = 0;
						}
						Point3D pEnd = load.Plate.CornerPoints[j].ToMediaPoint3D();

						var direction = new System.Windows.Media.Media3D.Vector3D(load.LoadDirection.X, load.LoadDirection.Y, load.LoadDirection.Z);
						Model3DGroup meshGroup = LineOfArrows(pStart, pEnd, load.Magnitude(i),
																			 load.Magnitude(j), direction, maxValue);
						visuals.Children.Add(meshGroup);
					}
				}
			}

			// Freezing lets the group, created on the worker thread, be read by the main thread
			// after the await.
			visuals.Freeze();

			return visuals;
		}

		/// <summary>
		/// A member load counts as visible only when both ends of its member pass the cut planes.
		/// </summary>
		private static bool IsVisible(AreaMemberLoad load, ICutPlaneFilter cutPlanes)
		{
			return cutPlanes.IsPointVisible(load.MemberLocation.StartPoint) && cutPlanes.IsPointVisible(load.MemberLocation.EndPoint);
		}

		/// <summary>
		/// A plate load counts as visible only when all its corner points pass the cut planes.
		/// </summary>
		private static bool IsVisible(AreaPlateLoad load, ICutPlaneFilter cutPlanes)
		{
			return cutPlanes.ArePointsVisible(load.Plate.CornerPoints);
		}

		/// <summary>Cancels any ongoing drawing tasks</summary>
		private void Stop()
		{
			AssertMainThread();
			if (mCancelSource != null)
			{
				// Cancel only requests a stop; the worker sees it at its next
				// ThrowIfCancellationRequested, and CreateGeneratedLoads does the cleanup after
				// its await.
				mCancelSource.Cancel();
			}
		}

		/// <summary>Throws an exception if the calling thread is not the main application thread</summary>
		private void AssertMainThread()
		{
			// Guards the cancel and restart fields, which are read and written without locking and
			// so rely on a single thread.
			if (Thread.CurrentThread.ManagedThreadId != mHomeID)
			{
				throw new IXRARIXException("Only the main thread may call this function");
			}
		}

		/// <summary>Called by the base class to actually do the drawing.  This function
		/// creates the drawing surfaces and then adds them to the proper visual.</summary>
		protected override void RefreshGeometry()
		{
			// Rebuilds the load geometry before the base class refresh runs.
			CreateGeneratedLoads();
			base.RefreshGeometry();
		}

		/// <summary>Called by the base class to apply the given transformation to the
		/// geometry of the visual.</summary>
		protected override void SetTransformation(ETGraphicChangeType type)
		{
			// Arrow sizes and offsets are multiplied by BaseGraphics.PixelSize when built, so a
			// view change rebuilds the geometry to keep them a fixed screen size.
			CreateGeneratedLoads();
			base.SetTransformation(type);
		}

		/// <summary>Returns a surface that contains all of the geometry that make up a
		/// member load.</summary>
		static Model3DGroup LineOfArrows(Point3D pStart, Point3D pEnd, double p1, double p2,
											System.Windows.Media.Media3D.Vector3D direction, double maxValue)
		{
			if (DoubleUtility.Equals(p1, p2))
			{
				if (p1 < 0.0)
				{
					// A negative uniform load is drawn by flipping the direction and using the
					// absolute magnitude; for p1 = p2 = -3 and maxValue 6 the arrows point the
					// other way at half of loadArrowPixelLength.
					direction = -direction;
				}

				if (VAPreferences.ScaleLoadVisuals.BoolValue == false)
				{
					maxValue = Math.Abs(p1);
				}

				// A zero load is not drawn, as in the linear branch.
				if (maxValue <= 0.0 || DoubleUtility.IsZero(p1))
					return new Model3DGroup();
				return CreateUniformLineLoad(pStart, pEnd, true, direction, (Math.Abs(p1) / maxValue) * loadArrowPixelLength);
			}
			else
			{
				// Both ends zero gives maxMagnitude 0, which would divide by zero below, so an
				// empty group is returned.
				double maxMagnitude = Math.Max(Math.Abs(p1), Math.Abs(p2));
				if (maxMagnitude <= 0.0)
				{
					return new Model3DGroup();
				}

				if (VAPreferences.ScaleLoadVisuals.BoolValue == false)
				{
					maxValue = maxMagnitude;
				}

				// Signed ratios keep the sign of each end; for p1 = 2, p2 = -4 and maxValue 4 they
				// are 0.5 and -1.0, and CreateLinearLineLoad flips the negative arrows.
				double startPercentage = p1 / maxValue;
				double endPercentage = p2 / maxValue;

				return CreateLinearLineLoad(pStart, pEnd, true, startPercentage, endPercentage, direction);
			}
		}
		/// <summary>Creates a geometry with varying arrows along the given line</summary>
		private static Model3DGroup CreateLinearLineLoad(Point3D p1, Point3D p2, bool lastArrow, 
															double startValue, double endValue,
															System.Windows.Media.Media3D.Vector3D loadDirection)
		{
			double x = p2.X - p1.X;
			double y = p2.Y - p1.Y;
			double z = p2.Z - p1.Z;
			double l = Math.Sqrt(x * x + y * y + z * z);
			// A zero-length segment has no direction to orient the geometry, so nothing is drawn.
			if (l <= 0.0)
			{
				return new Model3DGroup();
			}
			// Calculate number of arrows
			int arrowCount = GetArrowCount(l);
			Model3DGroup groupModel = new Model3DGroup();

			double forceChange = endValue - startValue;
			//--------------------------------------
			// create member line geometry model
			GeometryModel3D model = new GeometryModel3D();
			{
				model.Geometry = LoadUnitLine;
				model.Material = loadMaterial;
				// The sloped line sits on the side opposite the load direction by default, at the
				// arrow tails; with DrawLoadsAway it sits on the load side instead.
				System.Windows.Media.Media3D.Vector3D loadDirOffset = -loadDirection;
				if (VAPreferences.DrawLoadsAway.BoolValue == true)
				{
					loadDirOffset = loadDirection;
				}
				CreateSlopedLineTransform(model, p1, p2, loadDirOffset, startValue * loadArrowPixelLength, endValue * loadArrowPixelLength);
			}
			groupModel.Children.Add(model);

			GeometryModel3D lineModel = new GeometryModel3D();
			lineModel.Geometry = LoadUnitLine;
			// Base line along the member itself, with zero offset.
			CreateOffsetLineTransform(lineModel, p1, p2, 0.0, loadDirection);

			lineModel.Material = loadMaterial;
			groupModel.Children.Add(lineModel);

			// Draw arrows
			if (arrowCount < 2)
			{
				// Two arrows is the minimum, so the divisions by (arrowCount - 1) below never
				// divide by zero and both ends get an arrow.
				arrowCount = 2;
			}
			x = x / (arrowCount - 1);
			y = y / (arrowCount - 1);
			z = z / (arrowCount - 1);

			// Per-arrow step in value; for values 0.5 to -1.0 over 5 arrows the step is -0.375,
			// giving 0.5, 0.125, -0.25, -0.625 and -1.0.
			forceChange /= (arrowCount - 1);

			double px = p1.X;
			double py = p1.Y;
			double pz = p1.Z;
			double currentValue = startValue;
			for (int i = 0; i < arrowCount; i++)
			{
				// With lastArrow false the final arrow and its step are skipped; every caller here
				// passes true.
				if (lastArrow || i != arrowCount - 1)
				{
					// A zero-valued arrow is skipped, but the position and value still advance
					// because the steps below run in either case.
					if (DoubleUtility.NotZero(currentValue))
					{
						GeometryModel3D arrow = new GeometryModel3D();
						if (VAPreferences.DrawLoadsAway.BoolValue == true)
						{
							arrow.Geometry = PosLoadArrow;
						}
						else
						{
							arrow.Geometry = UpPosLoadArrow;
						}
						System.Windows.Media.Media3D.Vector3D loadDirOffset;
						// Negative values reverse the arrow, and the scale below uses the absolute
						// value, so -0.625 draws a 0.625-length arrow pointing the other way.
						if (currentValue < 0.0)
						{
							loadDirOffset = -loadDirection;
						}
						else
						{
							loadDirOffset = loadDirection;
						}

						CreateArrowTransform(arrow, new Point3D(px, py, pz), loadDirOffset, Math.Abs(currentValue));
						arrow.Material = loadMaterial;
						groupModel.Children.Add(arrow);
					}
					px += x;
					py += y;
					pz += z;
					currentValue += forceChange;
				}
			}
			return groupModel;
		}

		/// <summary>Creates a geometry with uniform arrows along the given line</summary>
		private static Model3DGroup CreateUniformLineLoad(Point3D p1, Point3D p2, bool lastArrow,
															System.Windows.Media.Media3D.Vector3D loadDirection, double loadArrowLength)
		{
			double x = p2.X - p1.X;
			double y = p2.Y - p1.Y;
			double z = p2.Z - p1.Z;
			double l = Math.Sqrt(x * x + y * y + z * z);
			Model3DGroup groupModel = new Model3DGroup();
			if (l <= 0.0)
			{
				return groupModel;
			}
			// Calculate number of arrows
			int arrowCount = GetArrowCount(l);
			//--------------------------------------
			// create member line geometry model
			GeometryModel3D offsetLineModel = new GeometryModel3D();
			offsetLineModel.Geometry = LoadUnitLine;
			if (VAPreferences.DrawLoadsAway.BoolValue == true)
			{
				// The offset line sits on the load side when drawing loads away, otherwise on the
				// opposite side, matching where the arrow tails fall.
				CreateOffsetLineTransform(offsetLineModel, p1, p2, loadArrowLength, loadDirection);
			}
			else
			{
				CreateOffsetLineTransform(offsetLineModel, p1, p2, loadArrowLength, -loadDirection);
			}
			offsetLineModel.Material = loadMaterial;
			groupModel.Children.Add(offsetLineModel);

			GeometryModel3D lineModel = new GeometryModel3D();
			lineModel.Geometry = LoadUnitLine;
			CreateOffsetLineTransform(lineModel, p1, p2, 0.0, loadDirection);
			lineModel.Material = loadMaterial;
			groupModel.Children.Add(lineModel);
			// Draw arrows
			if (arrowCount < 2)
			{
				arrowCount = 2;
			}
			x = x / (arrowCount - 1);
			y = y / (arrowCount - 1);
			z = z / (arrowCount - 1);

			double px = p1.X;
			double py = p1.Y;
			double pz = p1.Z;
			if (VAPreferences.DrawLoadsAway.BoolValue == true)
			{
				for (int i = 0; i < arrowCount; i++)
				{
					GeometryModel3D arrow = new GeometryModel3D();
					if (lastArrow || i != arrowCount - 1)
					{
						arrow.Geometry = PosLoadArrow;
						// Converts the pixel length back to a ratio of the standard arrow length;
						// loadArrowLength of half loadArrowPixelLength gives a scale of 0.5.
						CreateArrowTransform(arrow, new Point3D(px, py, pz), loadDirection, loadArrowLength / BaseVisual3D.loadArrowPixelLength);
						arrow.Material = loadMaterial;
						groupModel.Children.Add(arrow);
					}
					px += x;
					py += y;
					pz += z;
				}
			}
			else
			{
				// Same spacing as the branch above; only the arrow geometry differs.
				for (int i = 0; i < arrowCount; i++)
				{
					GeometryModel3D arrow = new GeometryModel3D();
					if (lastArrow || i != arrowCount - 1)
					{
						arrow.Geometry = UpPosLoadArrow;
						CreateArrowTransform(arrow, new Point3D(px, py, pz), loadDirection, loadArrowLength / BaseVisual3D.loadArrowPixelLength);
						arrow.Material = loadMaterial;
						groupModel.Children.Add(arrow);
					}
					px += x;
					py += y;
					pz += z;
				}
			}
			return groupModel;
		}

		/// <summary>
		/// Two arrows per standard arrow length of screen distance, at most 10; if that length is
		/// 0.5 world units, a member of length 2 gets 8 arrows, length 10 gets 10, and length 0.1
		/// gets 0 (later raised to 2).
		/// </summary>
		private static int GetArrowCount(double l)
		{
			return Math.Min((int)(l / (BaseVisual3D.loadArrowPixelLength * BaseGraphics.PixelSize) * 2.0), 10);
		}

		/// <summary>
		/// Places an arrow geometry, assumed to point along +Z from the origin, at p1 and aligned
		/// with direction; the group applies, in order, length scale on Z, optional Z offset,
		/// uniform pixel scale, rotation and then translation, so scaling happens before
		/// orientation.
		/// </summary>
		private static void CreateArrowTransform(GeometryModel3D model, Point3D p1, System.Windows.Media.Media3D.Vector3D direction,
													double scaleLength = 1.0, double offsetY = 0.0)
		{
			Transform3DGroup transform = new Transform3DGroup();
			// Create and cache translation transform
			Vector3D translate = new Vector3D();
			translate.X = p1.X;
			translate.Y = p1.Y;
			translate.Z = p1.Z;

			// Zero or negative lengths skip the scale, leaving the arrow at its unit length.
			if (scaleLength > 0.0)
			{
				ScaleTransform3D scaleTransform = new ScaleTransform3D(1.0, 1.0, scaleLength);
				scaleTransform.Freeze();
				transform.Children.Add(scaleTransform);
			}

			if (DoubleUtility.NotZero(offsetY))
			{
				TranslateTransform3D offsetTransform = new TranslateTransform3D(0.0, 0.0, offsetY);
				offsetTransform.Freeze();
				transform.Children.Add(offsetTransform);
			}

			// Scale by pixel size
			ScaleTransform3D pixelScaleTransform = new ScaleTransform3D(BaseGraphics.PixelSize, BaseGraphics.PixelSize, BaseGraphics.PixelSize);
			pixelScaleTransform.Freeze();
			transform.Children.Add(pixelScaleTransform);

			Transform3DGroup orientationTransform = new Transform3DGroup();
			orientationTransform.Children.Add(IdentityScaleTransform);
			IXRARIX.Core.Geometry.Vector3D v1 = new IXRARIX.Core.Geometry.Vector3D(0.0, 0.0, 1.0);
			IXRARIX.Core.Geometry.Vector3D v2 = new IXRARIX.Core.Geometry.Vector3D(direction.X, direction.Y, direction.Z);
			v2.Normalize();
			// Rotation from +Z to the normalized direction is built as the half-way quaternion:
			// axis = Z cross dir divided by s, w = s / 2, with s = sqrt(2(1 + c)).
			double c = v1.Dot(v2);		// cosine of angle between the 2 vectors
			IXRARIX.Core.Geometry.Vector3D axis = new IXRARIX.Core.Geometry.Vector3D();
			QuaternionRotation3D rotation;

			// When the direction is nearly opposite +Z, s nears zero and the division would blow
			// up, so a half-turn about an axis perpendicular to Z (X cross Z) is used instead: a
			// quaternion with zero w.
			if (c < -0.999)
			{
				axis = new IXRARIX.Core.Geometry.Vector3D(1.0, 0.0, 0.0).Cross(v1);
				rotation = new QuaternionRotation3D(new Quaternion(axis.X, axis.Y, axis.Z, 0.0));
			}
			else
			{
				axis = v1.Cross(v2);
				double s = Math.Sqrt((1.0 + c) * 2.0);
				double invs = 1.0 / s;
				rotation = new QuaternionRotation3D(new Quaternion(axis.X * invs, axis.Y * invs, axis.Z * invs, s / 2.0));
			}
			orientationTransform.Children.Add(new RotateTransform3D(rotation));

			// Translate to proper position
			orientationTransform.Children.Add(new TranslateTransform3D(translate));
			orientationTransform.Freeze();
			transform.Children.Add(orientationTransform);
			model.Transform = transform;
		}

		/// <summary>Creates a transform that orients an object with its origin at (0,0,0)
		/// and orientation (0,0,1) to be at the given start point with the given end point,
		/// optionally offset by the given number of pixels in the offset direction</summary>
		private static void CreateOffsetLineTransform(GeometryModel3D model, Point3D p1, Point3D p2, double pixelOffset, System.Windows.Media.Media3D.Vector3D offsetDir)
		{
			Transform3DGroup group = new Transform3DGroup();

			Vector3D length = new Vector3D();
			length.X = p2.X - p1.X;
			length.Y = p2.Y - p1.Y;
			length.Z = p2.Z - p1.Z;
			Debugging.AssertCondition(length.Length > 0.0, "zero length graphic member?");
			Vector3D translation = new Vector3D();
			translation.X = p1.X;
			translation.Y = p1.Y;
			translation.Z = p1.Z;
			// Scale by pixel size
			ScaleTransform3D pixelScaleTransform = new ScaleTransform3D(BaseGraphics.PixelSize, BaseGraphics.PixelSize, 1.0);
			pixelScaleTransform.Freeze();
			group.Children.Add(pixelScaleTransform);

			ScaleTransform3D scaleTransform = new ScaleTransform3D(1.0, 1.0, length.Length);
			group.Children.Add(scaleTransform);

			IXRARIX.Core.Geometry.Vector3D v1 = new IXRARIX.Core.Geometry.Vector3D(0.0, 0.0, 1.0);
			IXRARIX.Core.Geometry.Vector3D v2 = new IXRARIX.Core.Geometry.Vector3D(length.X, length.Y, length.Z);
			v2.Normalize();
			double c = v1.Dot(v2);		// cosine of angle between the 2 vectors
			IXRARIX.Core.Geometry.Vector3D axis = new IXRARIX.Core.Geometry.Vector3D();
			QuaternionRotation3D rotation;
			// Same near-opposite handling as CreateArrowTransform, avoiding a division by a value
			// close to zero.
			if (c < -0.999)
			{
				axis = new IXRARIX.Core.Geometry.Vector3D(1.0, 0.0, 0.0).Cross(v1);
				rotation = new QuaternionRotation3D(new Quaternion(axis.X, axis.Y, axis.Z, 0.0));
			}
			else
			{
				axis = v1.Cross(v2);
				double s = Math.Sqrt((1.0 + c) * 2.0);
				double invs = 1.0 / s;
				rotation = new QuaternionRotation3D(new Quaternion(axis.X * invs, axis.Y * invs, axis.Z * invs, s / 2.0));
			}
			RotateTransform3D rotate = new RotateTransform3D(rotation);
			group.Children.Add(rotate);

			TranslateTransform3D translate = new TranslateTransform3D(translation);
			group.Children.Add(translate);
			// The offset is applied after the translation, so it moves the whole placed line
			// pixelOffset screen pixels along offsetDir; a zero offset or zero-length direction
			// adds no step.
			if ((DoubleUtility.IsZero(pixelOffset) == false) && (offsetDir.Length > 0.0))
			{
				double offset = pixelOffset * BaseGraphics.PixelSize;
				TranslateTransform3D offsetTranslate = new TranslateTransform3D(offset * offsetDir.X, offset * offsetDir.Y, offset * offsetDir.Z);
				offsetTranslate.Freeze();
				group.Children.Add(offsetTranslate);
			}
			model.Transform = group;
		}

		/// <summary>
		/// Places the unit line from p1 toward p2, tilted so its start sits pixelStart pixels and
		/// its end pixelEnd pixels from the member along offsetDirection; equal ends fall back to a
		/// plain offset line.
		/// </summary>
		private static void CreateSlopedLineTransform(GeometryModel3D model, Point3D p1, Point3D p2, 
														System.Windows.Media.Media3D.Vector3D offsetDirection, 
														double pixelStart, double pixelEnd)
		{
			Vector3D length = new Vector3D();
			length.X = p2.X - p1.X;
			length.Y = p2.Y - p1.Y;
			length.Z = p2.Z - p1.Z;
			double memberLength = length.Length;
			Debugging.AssertCondition(length.Length > 0.0, "zero length graphic sloped member?");
			// Zero-length input gets an empty transform group instead of a degenerate rotation.
			if (memberLength <= 0.0)
			{
				model.Transform = new Transform3DGroup();
				return;
			}
			if (DoubleUtility.Equals(pixelStart, pixelEnd))
			{
				CreateOffsetLineTransform(model, p1, p2, pixelStart, offsetDirection);
			}
			else
			{
				// A sloped line needs an offset direction to tilt into; without one an empty
				// transform group is used.
				if (offsetDirection.Length <= 0.0)
				{
					model.Transform = new Transform3DGroup();
					return;
				}
				offsetDirection.Normalize();

				// Splits the change in offset into parts along and across the member using the
				// cosine between the offset direction and the member.
				double parallelOffsetCos = System.Windows.Media.Media3D.Vector3D.DotProduct(offsetDirection, length) / memberLength;
				double parallelOffsetSin = Math.Sqrt(1.0 - (parallelOffsetCos * parallelOffsetCos));

				// For a member of length 10, an offset perpendicular to it, pixelStart 0, pixelEnd
				// 50 and PixelSize 0.02: ds = 1, height = 1, memberPerpLength = 10, angle ≈
				// -5.71°, new length ≈ 10.05.
				double ds = (pixelEnd - pixelStart) * BaseGraphics.PixelSize;
				double height = ds * parallelOffsetSin;
				double memberPerpLength = memberLength + ds * parallelOffsetCos;

				double angle = -System.Math.Atan2(height, memberPerpLength);

				double newMemberLength =  System.Math.Sqrt(height * height + memberPerpLength * memberPerpLength);
				double lengthScale = newMemberLength / memberLength;
				Transform3DGroup group = new Transform3DGroup();
				// Scale by pixel size
				ScaleTransform3D pixelScaleTransform = new ScaleTransform3D(BaseGraphics.PixelSize, BaseGraphics.PixelSize, 1.0);
				pixelScaleTransform.Freeze();
				group.Children.Add(pixelScaleTransform);

				// Equals newMemberLength, the length of the tilted line from its start offset to
				// its end offset.
				ScaleTransform3D scaleTransform = new ScaleTransform3D(1.0, 1.0, memberLength * lengthScale);
				scaleTransform.Freeze();
				group.Children.Add(scaleTransform);

				IXRARIX.Core.Geometry.Vector3D v1 = new IXRARIX.Core.Geometry.Vector3D(0.0, 0.0, 1.0);
				IXRARIX.Core.Geometry.Vector3D v2 = new IXRARIX.Core.Geometry.Vector3D(length.X, length.Y, length.Z);
				v2.Normalize();

				var rotation = VisualTransform.SingleAxisRotation(v1, v2);
				rotation.Freeze();
				group.Children.Add(rotation);

				// Tilt and start offset apply only when the offset direction is not parallel to
				// the member; parallel directions would give a zero cross product to rotate
				// around.
				if (!DoubleUtility.Equals(System.Math.Abs(System.Windows.Media.Media3D.Vector3D.DotProduct(offsetDirection, length)), offsetDirection.Length * length.Length))
				{
					System.Windows.Media.Media3D.Vector3D cross = System.Windows.Media.Media3D.Vector3D.CrossProduct(offsetDirection, length);
					cross.Normalize();

					Transform3DGroup transform = new Transform3DGroup();

					// This rotation runs after the member alignment but before the move to p1, so
					// the line pivots about its start point and the far end swings out by the
					// offset change.
					RotateTransform3D rotateTransform = new RotateTransform3D(
						new AxisAngleRotation3D(cross, angle * 180.0 / System.Math.PI));
					transform.Children.Add(rotateTransform);

					// Moves the tilted line out by the start offset, so the start sits pixelStart
					// pixels from the member.
					var pixelEndOffset = pixelStart * BaseGraphics.PixelSize;
					TranslateTransform3D offsetTransform = new TranslateTransform3D(
						pixelEndOffset * offsetDirection.X, pixelEndOffset * offsetDirection.Y, pixelEndOffset * offsetDirection.Z);
					offsetTransform.Freeze();
					transform.Children.Add(offsetTransform);
					transform.Freeze();

					group.Children.Add(transform);
				}

				Vector3D translation = new Vector3D() { X = p1.X, Y = p1.Y, Z = p1.Z };
				var translate = new TranslateTransform3D(translation);
				translate.Freeze();
				group.Children.Add(translate);

				model.Transform = group;
			}
		}

		/// <summary>Extracts the text that should be drawn with the member load drawing</summary>
		public override List<GraphicText> Text
		{
			get
			{
				// Labels come from the current model filter's cut planes, so only loads drawn
				// under that filter get text.
				var cutPlanes = VAModelFilter.Filter.CutPlaneFilter;

				List<GraphicText> retval = new List<GraphicText>();
				if (VAModelFilter.Filter.ShowLoadValues && ServiceCase != null)
				{
					// The list is built once, so ServiceCase is looked up only once for the member
					// labels.
					var loads = ServiceCase.GeneratedMemberLoads.Where(l => IsVisible(l, cutPlanes)).ToList();
					foreach (AreaMemberLoad load in loads)
					{
						Line3D memberLine = new Line3D(load.MemberLocation.PointAtRatio(load.StartOffset / load.MemberLocation.Length),
							load.MemberLocation.PointAtRatio(load.EndOffset / load.MemberLocation.Length));
						if (load.LoadType == MemberLoadType.Uniform)
						{
							// Uniform loads show one value with its unit at the middle of the
							// loaded span.
							string startValue = Unit.show(ETUnit.LINEAR_FORCE_UNIT, load.StartMagnitude,
								ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);

							GraphicText text = new GraphicText();
							text.Paragraph = new string[1];
							text.Paragraph[0] = startValue;
							text.Location3D = memberLine.MidPoint().ToMediaPoint3D();

							// Places the label one text height and a bit past the member, plus an
							// arrow length when the load direction is not close to the line
							// between the member's end points, then converts from pixels to world
							// units.
							double offset = 1.1 * BaseVisual3D.TextHeight;

							IXRARIX.Core.Geometry.Vector3D vertical = new IXRARIX.Core.Geometry.Vector3D(
								load.MemberLocation.EndPoint, load.MemberLocation.StartPoint, true);
							if (Math.Abs(load.LoadDirection.Dot(vertical)) < .9)
							{
								offset += BaseVisual3D.loadArrowPixelLength;
							}
							offset *= BaseGraphics.PixelSize;

							System.Windows.Media.Media3D.Vector3D normalOffset = new System.Windows.Media.Media3D.Vector3D(load.LoadDirection.X,
												load.LoadDirection.Y, load.LoadDirection.Z);
							// The label follows the arrow side: a negative load flips it, and the
							// DrawLoadsAway setting flips it again below, matching the arrow
							// geometry.
							if (load.StartMagnitude < 0.0)
							{
								normalOffset = -normalOffset;
							}
							if (VAPreferences.DrawLoadsAway.BoolValue == false)
							{
								normalOffset = -normalOffset;
							}

							text.Location3D.X += offset * normalOffset.X;
							text.Location3D.Y += offset * normalOffset.Y;
							text.Location3D.Z += offset * normalOffset.Z;
							text.Vector = vertical;

							retval.Add(text);
						}
						else
						{
							// Varying loads show "start -> end" with the unit only once, after the
							// end value.
							string startValue = Unit.show(ETUnit.LINEAR_FORCE_UNIT, load.StartMagnitude,
								ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT);
							startValue += " -> ";
							startValue += Unit.show(ETUnit.LINEAR_FORCE_UNIT, load.EndMagnitude,
								ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);

							GraphicText text = new GraphicText();
							text.Paragraph = new string[1];
							text.Paragraph[0] = startValue;
							text.Location3D = memberLine.MidPoint().ToMediaPoint3D();

							double offset = 1.1 * BaseVisual3D.TextHeight;

							IXRARIX.Core.Geometry.Vector3D vertical = new IXRARIX.Core.Geometry.Vector3D(
								load.MemberLocation.EndPoint, load.MemberLocation.StartPoint, true);
							if (Math.Abs(load.LoadDirection.Dot(vertical)) < .9)
							{
								offset += BaseVisual3D.loadArrowPixelLength;
							}
							offset *= BaseGraphics.PixelSize;

							System.Windows.Media.Media3D.Vector3D normalOffset = new System.Windows.Media.Media3D.Vector3D(load.LoadDirection.X,
												load.LoadDirection.Y, load.LoadDirection.Z);
							// Both ends negative pulls the label almost onto the member (1% of the
							// offset); mixed signs, with arrows on both sides, put it at half the
							// offset.
							if (load.StartMagnitude < 0.0 && load.EndMagnitude < 0.0)
							{
								normalOffset *= .01;
							}
							else if (load.StartMagnitude * load.EndMagnitude < 0.0)
							{
								normalOffset /= 2.0;
							}
							if (VAPreferences.DrawLoadsAway.BoolValue == false)
							{
								normalOffset = -normalOffset;
							}

							text.Location3D.X += offset * normalOffset.X;
							text.Location3D.Y += offset * normalOffset.Y;
							text.Location3D.Z += offset * normalOffset.Z;
							text.Vector = vertical;

							retval.Add(text);
						}
					}

					var plateLoads = ServiceCase.GeneratedPlateLoads.Where(l => IsVisible(l, cutPlanes)).ToList();
					foreach (AreaPlateLoad load in plateLoads)
					{
						// Label range is the lowest and highest corner magnitude; equal values
						// show a single pressure, otherwise "min -> max".
						double magnitude = load.Magnitude(0);
						double minMagnitude = load.Magnitude(0);
						for (int i = 1; i < load.Plate.CornerPoints.Count(); i++)
						{
							magnitude = Math.Max(magnitude, load.Magnitude(i));
							minMagnitude = Math.Min(minMagnitude, load.Magnitude(i));
						}
						string text = Unit.show(ETUnit.PRESSURE_UNIT, minMagnitude, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
						if (!DoubleUtility.Equals(minMagnitude, magnitude))
						{
							text = Unit.show(ETUnit.PRESSURE_UNIT, minMagnitude, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT);
							text += " -> ";
							text += Unit.show(ETUnit.PRESSURE_UNIT, magnitude, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
						}

						// Plate labels always include the arrow length in the offset and are
						// measured from the plate centroid along the plate normal.
						double offset = (1.1 * BaseVisual3D.TextHeight + BaseVisual3D.loadArrowPixelLength) * BaseGraphics.PixelSize;

						GraphicText drawText = new GraphicText();
						drawText.Paragraph = new string[1];
						drawText.Paragraph[0] = text;
						drawText.Location3D = load.Plate.Centroid.ToMediaPoint3D();

						System.Windows.Media.Media3D.Vector3D normalOffset = new System.Windows.Media.Media3D.Vector3D(load.Plate.Normal.X,
												load.Plate.Normal.Y, load.Plate.Normal.Z);
						// All-negative corners move the label to the other side of the plate;
						// mixed signs keep it nearly on the plate (1% of the offset).
						if (magnitude < 0.0 && minMagnitude < 0.0)
						{
							normalOffset = -normalOffset;
						}
						else if (magnitude * minMagnitude < 0.0)
						{
							normalOffset *= .01;
						}
						if (VAPreferences.DrawLoadsAway.BoolValue == false)
						{
							normalOffset = -normalOffset;
						}

						drawText.Location3D.X += offset * normalOffset.X;
						drawText.Location3D.Y += offset * normalOffset.Y;
						drawText.Location3D.Z += offset * normalOffset.Z;

						// Text orientation follows the first plate edge, from corner 0 toward
						// corner 1.
						IXRARIX.Core.Geometry.Vector3D vertical = new IXRARIX.Core.Geometry.Vector3D(
							load.Plate.CornerPoints[1], load.Plate.CornerPoints[0], true);
						vertical.Normalize();
						drawText.Vector = vertical;

						retval.Add(drawText);
					}
				}

				return retval;
			}
		}


		/// <summary>Returns the information that should be shown for the visual when the mouse
		/// rests over the visual.</summary>
		public override string FlyOverText
		{
			get
			{
				string flyOver = null;
				// Returns null when no project is open or the service case has no generated loads,
				// so no hover text is shown then.
				if (HaveLoads)
				{
					flyOver = string.Format("Service Case: {0}\n{1} Generated Member Loads\n{2} Generated Plate Loads",
						ServiceCase.Name, ServiceCase.GeneratedMemberLoads.Count(), ServiceCase.GeneratedPlateLoads.Count());
				}
				return flyOver;
			}
		}
	}
}
