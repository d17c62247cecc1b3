/*
 * Draws the support symbol of a structural node in a 3D view. Meshes shared by all instances are
 * built from preferences by UpdateStaticObjects and CreateGeometry, and are rebuilt when the
 * global preferences change event fires: arrows for translational restraints, arc arrows for
 * rotational restraints, and pinned and fixed pictures for each possible vertical axis. Each
 * instance chooses one of these in RefreshGeometry from the drawing quality and the node's support
 * DOFs, and moves it to the node in SetTransformation. InitializeClass and Preferences build the
 * arrows the first time either finds XSupportArrow still null, so the arrows exist before
 * CreateMeshGeometry merges them.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media.Media3D;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;
using Ab3d.Meshes;

namespace IXRARIX.VisualAnalysis.Graphics
{
	public class NodalSupportVisual:VABaseVisual3D
	{
	    public static int supportSize;
		public static int supportArrowPixelLineThickness;
		public static System.Windows.Media.Color supportColor;
		private Node mNode;		
		public static UI.Graphics.BaseVisual3D.PreferenceData supportPreferences;

		/// <summary>
		/// Base length of the pinned and fixed pictures, read from SupportPictureSize; every box
		/// and pyramid size in FixedGeometry and PinnedGeometry is a fraction of it.
		/// </summary>
		protected static double GlobalShortLength;
		#region static objects

		/// <summary>
		/// assume node at (0,0,0);
		/// </summary>
		public static MeshGeometry3D pinnedGeometryX = null;
		/// <summary>
		/// One pinned and one fixed picture is kept per axis so that RefreshGeometry can match the
		/// project's vertical direction without rebuilding anything.
		/// </summary>
		public static MeshGeometry3D pinnedGeometryY = null;
		public static MeshGeometry3D pinnedGeometryZ = null;

		public static MeshGeometry3D fixedGeometryX = null;
		public static MeshGeometry3D fixedGeometryY = null;
		public static MeshGeometry3D fixedGeometryZ = null;

		/// <summary>
		/// Translational restraint arrows, one per global axis, built with supportSize and half the
		/// pixel line thickness, then frozen.
		/// </summary>
		public static MeshGeometry3D XSupportArrow = null;
		public static MeshGeometry3D YSupportArrow = null;
		public static MeshGeometry3D ZSupportArrow = null;


		/// <summary>
		/// Rotational restraint arc arrows, each sweeping a quarter turn about its axis.
		/// </summary>
		public static MeshGeometry3D XSupportArcArrow = null;
		public static MeshGeometry3D YSupportArcArrow = null;
		public static MeshGeometry3D ZSupportArcArrow = null;
		#endregion static objects
		/// <summary>
		/// supportColor has not yet been read from preferences here, so these brushes use its
		/// default value until UpdateStaticObjects replaces supportPreferences.
		/// </summary>
		static NodalSupportVisual()
		{
			supportPreferences = new BaseVisual3D.PreferenceData(2.5, new System.Windows.Media.SolidColorBrush(NodalSupportVisual.supportColor), new System.Windows.Media.SolidColorBrush(supportColor));
			GlobalShortLength = VAPreferences.SupportPictureSize.IntValue;			
			BaseGraphics.PreferencesChangedEvent += OnPreferencesChange;	
		}
		/// <summary>
		/// UpdateStaticObjects must run first because it refreshes GlobalShortLength, which
		/// CreateGeometry uses to size the pinned and fixed pictures.
		/// </summary>
		private static void OnPreferencesChange(object sender, EventArgs args)
		{
			UpdateStaticObjects();  //always need with change of main global preferences due to colors
			CreateGeometry();
		}

		/// <summary>
		/// The thickness passed to the arrow builders uses integer division, so a thickness of 3
		/// gives 1 and a thickness of 1 gives 0. Freezing makes each mesh read-only so that every
		/// instance can share it.
		/// </summary>
		public static void UpdateStaticObjects()
		{
			supportSize = VAGraphicSizes.NodeSupportLength;
            supportArrowPixelLineThickness = VAGraphicSizes.NodeSupportThickness;
			supportColor = VAColors.NodeSupportColorPreference.ColorValue.ToMediaColor();
			supportPreferences = new BaseVisual3D.PreferenceData(2.5, new System.Windows.Media.SolidColorBrush(NodalSupportVisual.supportColor), new System.Windows.Media.SolidColorBrush(supportColor));

			XSupportArrow = BottomArrow(new Vector3D(1, 0, 0), supportSize, supportArrowPixelLineThickness/2);
			XSupportArrow.Freeze();
			YSupportArrow = BottomArrow(new Vector3D(0, 1, 0), supportSize, supportArrowPixelLineThickness / 2);
			YSupportArrow.Freeze();
			ZSupportArrow = BottomArrow(new Vector3D(0, 0, 1), supportSize, supportArrowPixelLineThickness / 2);
			ZSupportArrow.Freeze();
			XSupportArcArrow = ArcArrow(new Vector3D(1, 0, 0), supportSize, supportArrowPixelLineThickness / 2,false,Math.PI / 2);
			XSupportArcArrow.Freeze();
            YSupportArcArrow = ArcArrow(new Vector3D(0, 1, 0), supportSize, supportArrowPixelLineThickness / 2, false, Math.PI / 2);
			YSupportArcArrow.Freeze();
            ZSupportArcArrow = ArcArrow(new Vector3D(0, 0, 1), supportSize, supportArrowPixelLineThickness / 2, false, Math.PI / 2);
			ZSupportArcArrow.Freeze();
			GlobalShortLength = VAPreferences.SupportPictureSize.IntValue;
		}

		public NodalSupportVisual (Node n, GraphicObjectLayer myLayer):base (n, VisualObjectType.MODEL_OBJECT, myLayer)
		{
			mNode = n;			
			// The line view transform also carries the selection expander, while the picture view
			// transform keeps only the pixel and offset parts.
			lineViewTransform = new VisualTransform((VisualTransform.ETTransformType.PIXEL_ALL_TRANFORM | VisualTransform.ETTransformType.SELECTION_ALL_EXPANDER | VisualTransform.ETTransformType.OFFSET_TRANSFORM));
			pictureViewTransform = new VisualTransform((VisualTransform.ETTransformType.PIXEL_ALL_TRANFORM | VisualTransform.ETTransformType.OFFSET_TRANSFORM));
			pictureViewVisuals.Transform = pictureViewTransform.Transform;
			lineViewVisuals.Transform = lineViewTransform.Transform;
		}


		/// <summary>
		/// The arrows are built only once, but the pinned and fixed pictures are rebuilt on every
		/// call.
		/// </summary>
		protected override void InitializeClass ()
		{
			if(XSupportArrow == null) 
				UpdateStaticObjects();
			CreateGeometry();
        }

		/// <summary>
		/// All six pictures are built whatever the current vertical direction is, so changing that
		/// direction only needs a RefreshGeometry.
		/// </summary>
		protected static void CreateGeometry()
		{
			pinnedGeometryX = PinnedGeometry(Cartesian.X);
			fixedGeometryX = FixedGeometry(Cartesian.X);
			pinnedGeometryY = PinnedGeometry(Cartesian.Y);
			fixedGeometryY = FixedGeometry(Cartesian.Y);
			pinnedGeometryZ = PinnedGeometry(Cartesian.Z);
			fixedGeometryZ = FixedGeometry(Cartesian.Z);
		}

		/// <summary>
		/// Preferences can be read before InitializeClass runs, so it triggers the same lazy build
		/// of the static objects.
		/// </summary>
		protected override BaseVisual3D.PreferenceData Preferences
		{
			get { 
				if(XSupportArrow == null) 
					UpdateStaticObjects();
				return supportPreferences; }
		}

		public Node Node
		{
			get { return mNode; }			
		}

		public override bool FilterVisible
		{
			get { 
				// The global ShowSupports switch hides every support before any of the base
				// visibility checks apply.
				if (!VAModelFilter.Filter.ShowSupports)
					return false;
			return base.FilterVisible; }			
		}

		 protected override void RefreshGeometry ()
		{
			// In the picture qualities, only an exact Fixed or Pinned DOF set gets a picture. Any
			// other combination falls through to the arrow mesh. A vertical direction that is
			// neither X nor Y uses the Z picture. pictureViewObject is reused across refreshes,
			// but its geometry and material are reset each time.
			if (this.DrawingQuality == GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY || this.DrawingQuality == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_PICTURE_VIEW_QUALITY)
			{
				pictureViewVisuals.Children.Clear();
				//draw geometry to pictureViewVisuals
				SupportDOFs type = mNode.Support.DOFs;
				if (type == SupportDOFs.Fixed)
				{
					if (pictureViewObject == null) 
						pictureViewObject = new GeometryModel3D();					
					if(VA.Controller.Project.Criteria.VerticalDirection==Cartesian.X)
						pictureViewObject.Geometry = fixedGeometryX;
					else if(VA.Controller.Project.Criteria.VerticalDirection==Cartesian.Y)
						pictureViewObject.Geometry = fixedGeometryY;
					else 
						pictureViewObject.Geometry = fixedGeometryZ;
					pictureViewObject.Material = Material;	
					pictureViewVisuals.Children.Add(pictureViewObject);
				}
				else if (type == SupportDOFs.Pinned)
				{
					if (pictureViewObject == null) 
						pictureViewObject = new GeometryModel3D();					
					if(VA.Controller.Project.Criteria.VerticalDirection==Cartesian.X)
						pictureViewObject.Geometry = pinnedGeometryX;
					else if(VA.Controller.Project.Criteria.VerticalDirection==Cartesian.Y)
						pictureViewObject.Geometry = pinnedGeometryY;
					else 
						pictureViewObject.Geometry = pinnedGeometryZ;
	
					pictureViewObject.Material = Material;	
					pictureViewVisuals.Children.Add(pictureViewObject);
				}
				else  //just draw the rest the same as without perspective
				{
					if (pictureViewObject == null) 
						pictureViewObject = new GeometryModel3D();
					// otherGeometry builds a new merged mesh on every read.
					pictureViewObject.Geometry = otherGeometry;
					pictureViewObject.Material = Material;	
					pictureViewVisuals.Children.Add(pictureViewObject);
				}
			}
			else
			{
				//draw geometry to lineViewVisuals
				lineViewVisuals.Children.Clear();
				// The line view always shows arrows and creates a new model on each refresh.
				GeometryModel3D supportsLines = new GeometryModel3D();
				supportsLines.Geometry = otherGeometry;
				supportsLines.Material = Material;
				lineViewLines = supportsLines;				
				lineViewVisuals.Children.Add(lineViewLines);					
			}
			base.RefreshGeometry();
		}

		 protected override void SetTransformation (BaseVisual3D.ETGraphicChangeType type)
        {			
			base.SetTransformation(type);
			// Only a Position change moves the visual to the node's current coordinates.
			if (type == BaseVisual3D.ETGraphicChangeType.Position)
			{
				CurrentTransform.UpdatePosition(mNode.X, mNode.Y, mNode.Z);
			}
		}

		 public override void Update ()
		{
			 RefreshGeometry();
			 // The geometry is rebuilt before the material is applied, so the new models receive
			 // it.
			 SetMaterial(false);
		}

		 /// <summary>
		 /// Each set DOF bit merges its arrow into one mesh. For example, UDX together with RDZ
		 /// gives the X arrow plus the Z arc arrow, and a state with no bits set returns an empty
		 /// mesh. The static arrows must already be built.
		 /// </summary>
		 public static MeshGeometry3D CreateMeshGeometry(SupportDOFs state)
		 {
			 MeshGeometry3D geo = new MeshGeometry3D();

             if ((state & SupportDOFs.UDX) > 0)
			 {
				 MergeMeshGeometries(XSupportArrow,ref geo);
			 }
			 if ((state & SupportDOFs.UDY) > 0)
			 {
				 MergeMeshGeometries(YSupportArrow, ref geo);
			 }
			 if ((state & SupportDOFs.UDZ) > 0)
			 {
				 MergeMeshGeometries(ZSupportArrow, ref geo);
			 }
			 if ((state & SupportDOFs.RDX) > 0)
			 {
				 MergeMeshGeometries(XSupportArcArrow, ref geo);
			 }
			 if ((state & SupportDOFs.RDY) > 0)
			 {
				 MergeMeshGeometries(YSupportArcArrow, ref geo);
			 }
			 if ((state & SupportDOFs.RDZ) > 0)
			 {
				 MergeMeshGeometries(ZSupportArcArrow, ref geo);
			 }
			 return geo;
		 }
		 private MeshGeometry3D otherGeometry
		 {
			 // The mesh is rebuilt from the node's current DOFs on each access.
			 get { return CreateMeshGeometry(mNode.Support.DOFs); }
		 }

		 public static MeshGeometry3D FixedGeometry(Cartesian dir)
		 {
			 double shortLength = GlobalShortLength;
			 // yOffset is half the node's pixel size and pushes the symbol below the node marker.
			 double yOffset = NodeVisual.nodePreferences.PixelSize / 2;
			 // The box is built below the node along -Y, and its top face is at -yOffset. With
			 // shortLength 40 and yOffset 5, the centre is at y=-15 and the height is 10, so the
			 // box spans -20 to -10.
			 MeshGeometry3D fixedGeometry= new BoxMesh3D(new Point3D(0,-shortLength/8-yOffset,0),
				new System.Windows.Media.Media3D.Size3D(shortLength,shortLength/4,shortLength), 1,1,1).Geometry;
			 if(dir==Cartesian.X)
			 {
				 // Rotating -90° about Z maps (0,-1,0) to (-1,0,0), so for X the box hangs along
				 // -X.
				 RotateTransform3D rotation = new RotateTransform3D(new AxisAngleRotation3D(new Vector3D(0,0,1),-90));
				 Point3D[] positions = fixedGeometry.Positions.ToArray();
				 rotation.Transform(positions);
				 fixedGeometry.Positions = new Point3DCollection(positions);
			 }
			 if (dir == Cartesian.Z)
			 {
				 // Rotating 90° about X maps (0,-1,0) to (0,0,-1), so for Z the box hangs along
				 // -Z. Y needs no rotation.
				 RotateTransform3D rotation = new RotateTransform3D(new AxisAngleRotation3D(new Vector3D(1, 0, 0), 90));
				 Point3D[] positions = fixedGeometry.Positions.ToArray();
				 rotation.Transform(positions);
				 fixedGeometry.Positions = new Point3DCollection(positions);
			 }
			 fixedGeometry.Freeze();
			 return fixedGeometry;
		 }
		 public static MeshGeometry3D PinnedGeometry(Cartesian dir)
		 {
			double shortLength = GlobalShortLength;
			double yOffset = NodeVisual.nodePreferences.PixelSize/2;
			// The pyramid is placed at y=-shortLength/4-yOffset, which is the top face of the
			// plate below it. With shortLength 40 and yOffset 5, the plate spans -30 to -20, and
			// the pyramid is placed at y=-15.
			MeshGeometry3D pyramidPiece = new PyramidMesh3D(new Point3D(0,-shortLength/4-yOffset,0),new System.Windows.Media.Media3D.Size3D(shortLength/4,shortLength/4,shortLength/4)).Geometry;
			MeshGeometry3D planePiece = new BoxMesh3D(new Point3D(0,-3*shortLength/8-yOffset,0),
				new System.Windows.Media.Media3D.Size3D(shortLength,shortLength/4,shortLength), 1,1,1).Geometry;
			// Both pieces get the same rotation so that they stay stacked after turning to the X
			// or Z axis.
			if(dir==Cartesian.X)
			{
				RotateTransform3D rotation = new RotateTransform3D(new AxisAngleRotation3D(new Vector3D(0,0,1),-90));
				Point3D[] positions = pyramidPiece.Positions.ToArray();
				rotation.Transform(positions);
				pyramidPiece.Positions = new Point3DCollection(positions);
				positions = planePiece.Positions.ToArray();
				rotation.Transform(positions);
				planePiece.Positions = new Point3DCollection(positions);
			}
			else if(dir == Cartesian.Z)
			{
				RotateTransform3D rotation = new RotateTransform3D(new AxisAngleRotation3D(new Vector3D(1,0,0),90));
				Point3D[] positions = pyramidPiece.Positions.ToArray();
				rotation.Transform(positions);
				pyramidPiece.Positions = new Point3DCollection(positions);
				positions = planePiece.Positions.ToArray();
				rotation.Transform(positions);
				planePiece.Positions = new Point3DCollection(positions);
			}
			// The two pieces are merged into one frozen mesh so that RefreshGeometry can show a
			// pinned support as a single model.
			MeshGeometry3D pinnedGeometry = new MeshGeometry3D();
			MergeMeshGeometries(pyramidPiece,ref pinnedGeometry);
			MergeMeshGeometries(planePiece,ref pinnedGeometry);
			pinnedGeometry.Freeze();
			return pinnedGeometry;
		 }

		 public override string FlyOverText
		 {
			 get
			 {				 
				// Hover text shows the node name and the support's short description on a second
				// line.
				return "Support for Node: " + mNode.Name + "\n Type: " + mNode.Support.ConciseSupportText;
			 }
		 } 
    }
}
