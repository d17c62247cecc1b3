/*
 * Serves as the shared base for 3D visuals in this application. It caches colors and sizes from
 * preferences in static fields. These are refreshed whenever preferences change, and also on the
 * first construction if no refresh has happened yet. Visibility, the active filter and the drawing
 * brush are chosen by ObjectType (model, result or design) against the matching global filter and
 * the active view. It also rebuilds snap points for members, plates and areas, limits how many
 * load arrows are drawn, and pushes the instance material into unfrozen geometry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows;
using System.Windows.Media.Media3D;
using IXRARIX.Core.Licensing;
using IXRARIX.Data;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Management;
using Point3D = System.Windows.Media.Media3D.Point3D;


namespace IXRARIX.VisualAnalysis.Graphics
{
	public abstract class VABaseVisual3D : BaseVisual3D
	{
        /// <summary>
        /// Lets the first constructed instance load the static values, in case no preference change
        /// has fired yet.
        /// </summary>
        private static bool HaveSetStatic = false;

        //----------------------------------------------------------------------------------------
        private static void OnPreferencesChange(object sender, EventArgs args)
        {
            UpdateStaticObjects();
        }

        //----------------------------------------------------------------------------------------
        static VABaseVisual3D()
        {
            // Because the subscription is made in the static constructor, it happens once per
            // type. Every later preference change then refreshes the cached values that all
            // instances share.
            BaseGraphics.PreferencesChangedEvent += OnPreferencesChange;
        }

        //----------------------------------------------------------------------------------------
        public static void UpdateStaticObjects()
        {
            HaveSetStatic = true;
            selectedMaterialColor = VAColors.SelectedMaterialColorPreference.ColorValue.ToMediaColor ();
            highlightedColor = VAColors.HighlightedColorPreference.ColorValue.ToMediaColor();
            adornerColor = VAColors.AdornerColorPreference.ColorValue.ToMediaColor();
            AdornerPixelSize = VAGraphicSizes.AdornerSize;
            loadArrowPixelLength = VAGraphicSizes.LoadArrowLength;
            loadArrowPixelLineThickness = VAGraphicSizes.LoadArrowThickness;
            // The base class refresh runs after this class's own values have been set.
            BaseVisual3D.UpdateStaticObjects();       //In case any derived classes have some common static objects to re-create, don't have to keep creating those for every object or in every constructor.
        }

        //----------------------------------------------------------------------------------------
        public VABaseVisual3D(BaseData o, VisualObjectType type, GraphicObjectLayer layer) : base(o, type, layer)
        {
            if (!HaveSetStatic)
            {
                UpdateStaticObjects();
            }
        }

        //----------------------------------------------------------------------------------------
        public override GraphicMode ActiveViewType => BaseGraphics.ActiveViewType;

        //----------------------------------------------------------------------------------------
        protected override Point GetTextCanvasPoint(Point3D pt)
        {
            return ((MainWindow)Application.Current.MainWindow).TabbedWindowFrame.GraphicController.GetTextCanvasPoint (pt);
        }

        //----------------------------------------------------------------------------------------
		public override bool FilterVisible 
		{
			get 
			{
				switch (ObjectType)
				{
				  case VisualObjectType.MODEL_OBJECT:
					// Each object type is checked against its own global filter; any other type
					// counts as visible.
					return (VAModelFilter.Filter.Visible((IBaseData)dataObject));
				  case VisualObjectType.RESULT_OBJECT:
					return (VAResultFilter.Filter.Visible((IBaseData)dataObject));
				  case VisualObjectType.DESIGN_OBJECT:
					return (VADesignFilter.Filter.Visible((IBaseData)dataObject));
				}
				return true;
			}
		}

        //----------------------------------------------------------------------------------------
        public override GraphicQuality ModelDrawingQuality => VAModelFilter.Filter.DrawingQuality;

        //----------------------------------------------------------------------------------------
        public override void UpdateSnapPoints()
        {
            // Transparent qualities return before the clear below, so any snap points already made
            // are kept.
            if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_LINE_VIEW_QUALITY || DrawingQuality == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_PICTURE_VIEW_QUALITY) { return; }

            var pointsIn = new List<Point3D>();
            // Old snap points are cleared first. As a result, an object whose filter count is now
            // zero ends up with none.
            if (HaveSnapPoints) { CreateSnapPoints(null, 0); }

            if (dataObject is Member && VAModelFilter.Filter.MemberSnapPoints > 0)
            {
                Member m = (Member)dataObject;
                // For a member, the snap points come from the ends of its offset center line
                // rather than the raw node coordinates.
                pointsIn.Add(MemberCenterLineLocation(m, 0));
                pointsIn.Add(MemberCenterLineLocation(m, 1));
                CreateSnapPoints(pointsIn, VAModelFilter.Filter.MemberSnapPoints);
            }
            else
            if (dataObject is Plate && VAModelFilter.Filter.PlateSnapPoints > 0)
            {
                Plate pl = (Plate)dataObject;
                var nodes = pl.ReferencedNodes.ToList();
                IXRARIX.VisualAnalysis.Data.Structure.Node n0 = nodes[0];
                IXRARIX.VisualAnalysis.Data.Structure.Node n1 = nodes[1];
                IXRARIX.VisualAnalysis.Data.Structure.Node n2 = nodes[2];
                IXRARIX.VisualAnalysis.Data.Structure.Node n3 = null;
                // A fourth node is read only when one exists. It is used only for a plate that is
                // not a triangle.
                if (nodes.Count == 4) { n3 = nodes[3]; }
                pointsIn.Add(new Point3D(n0.X, n0.Y, n0.Z));
                pointsIn.Add(new Point3D(n1.X, n1.Y, n1.Z));
                pointsIn.Add(new Point3D(n2.X, n2.Y, n2.Z));
                if (pl.IsATriangle == false) { pointsIn.Add(new Point3D(n3.X, n3.Y, n3.Z)); }
                CreateSnapPoints(pointsIn, VAModelFilter.Filter.PlateSnapPoints);
            }
            else
            if (dataObject is Area && VAModelFilter.Filter.AreaSnapPoints > 0)
            {
                var pl = (Area)dataObject;
                // For an area, only the corner points of the outside boundary are used; inner
                // boundaries add no snap points.
                var nodes = pl.OutsideBoundary.CornerPoints.ToList();
                foreach (var pt in nodes)
                {
                    Point3D pt1 = new Point3D (pt.X, pt.Y, pt.Z);
                    pointsIn.Add(pt1);
                }
                CreateSnapPoints(pointsIn, VAModelFilter.Filter.AreaSnapPoints);
            }
        }

        //----------------------------------------------------------------------------------------
        protected override bool HaveSnapPoints => this.dataObject is Member || this.dataObject is Plate || this.dataObject is Area;

        //----------------------------------------------------------------------------------------
        public override bool CurrentlyVisible
		{
			get 
			{
				if (FilterVisible && IsLayerVisible(myLayer))
				{
					switch (ObjectType)
					{
					  case VisualObjectType.MODEL_OBJECT:
						// Model objects show in Model view, or in Results view when undisplaced
						// geometry is turned on. A load object shows only if its parent is the
						// visible service case.
						if (ActiveViewType == GraphicMode.Model || (ActiveViewType == GraphicMode.Results && VAResultFilter.Filter.ShowUnDisplaced))
						{
							Load ld = dataObject as Load;
							return (ld == null || ld.Parent == VAModelFilter.Filter.VisibleServiceCase);
  						}
						return false;
					  case VisualObjectType.RESULT_OBJECT:
						if (ActiveViewType == GraphicMode.Results)
						{
							Result res = dataObject as Result;
							if (res != null)
							{
								// A Result shows only when it belongs to the visible result case,
								// and never when no project is open. Other result objects show
								// whenever the Results view is active.
								ResultCase rc = VA.Controller.IsProjectOpen ? VA.Controller.Project.FindCase(res) : null;
								return (rc != null && rc == VAResultFilter.Filter.VisibleResultCase);
							}
							return true;
						}
						return false;
					  case VisualObjectType.DESIGN_OBJECT:
						return (ActiveViewType == GraphicMode.Design);
					}
				}
				return false;
			}
		}
		 
        //----------------------------------------------------------------------------------------
        public override bool DrawLoadsAway => VAPreferences.DrawLoadsAway.BoolValue;

        //----------------------------------------------------------------------------------------
        protected override double DisplacementAmplificationFactor =>
            (myLayer != null && myLayer.Parent != null) ? (myLayer.Parent is ResultLayers) ? ((ResultLayers)myLayer.Parent).DisplacementAmplificationFactor : 0 : 0;


        //----------------------------------------------------------------------------------------
        override public int loadArrowCount(double loadLength, double loadArrowLength)
        {
            // The starting count is 2 when the visible service case holds more than 100 member and
            // plate loads; otherwise it is the maximum. If that spacing is shorter than one arrow,
            // the count drops to the rounded length ratio. The result is never below 3. For
            // example, length 10 and arrow 4 give (int)(2.5 + 0.5) = 3. When there are more than
            // 100 loads, the result is always 3.
            int n;
            if ((VAModelFilter.Filter.VisibleServiceCase != null) &&
                ((VAModelFilter.Filter.VisibleServiceCase.MemberLoads.Count() + VAModelFilter.Filter.VisibleServiceCase.PlateLoads.Count() ) > 100))
            {
                n = 2;
            }
            else
            {
                n = maximumLoadArrowCount;
            }
            if (loadLength / n < loadArrowLength)
            {
                n = (int)((loadLength / loadArrowLength) + 0.5);
            }
            return Math.Max(3, n);
        }


        //----------------------------------------------------------------------------------------
        public override IBaseFilter Filter 
		{
			get 
			{
                switch (ObjectType)
                {
                    case VisualObjectType.MODEL_OBJECT:
                        return VAModelFilter.Filter;
                    case VisualObjectType.RESULT_OBJECT:
                        return VAResultFilter.Filter;
                    case VisualObjectType.DESIGN_OBJECT:
                        return VADesignFilter.Filter;
                }
                // An unexpected object type triggers an assertion and falls back to the model
                // filter.
                Debugging.AssertCondition(false, "Filter");
                return VAModelFilter.Filter;
			}
		}

        //----------------------------------------------------------------------------------------
        override protected Brush DrawingBrush
        {
            get
            {
                // Material mode falls back to the normal brush when no material brush is set. Name
                // mode colors only StructureObject data. Any other mode uses the line brush at
                // line-view quality, and the normal brush otherwise.
                switch(Filter.ColorMode)
                {
                    case ColorMode.Material_Colors:
                        return Preferences.MaterialBrush != null ? Preferences.MaterialBrush : Preferences.NormalBrush;
                    case ColorMode.Name_Colors:
                        StructureObject obj = dataObject as StructureObject;
                        if (obj != null) { return VAModelFilter.Filter.NamedColorBrush(dataObject.Name, Preferences.NormalBrush); }
                        return Preferences.NormalBrush;

                }
                if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.LINE_VIEW_QUALITY) { return Preferences.LineBrush; }
                return Preferences.NormalBrush;
            }
        }

        //----------------------------------------------------------------------------------------
		virtual public void UpdateResult (Result r)
		{
			// This base version only asserts, so every derived visual that receives results must
			// override it.
			Debugging.AssertCondition(false, "Derived classes need to implement");
		}

        //----------------------------------------------------------------------------------------
        protected static Point3D MemberCenterLineLocation(Member m, int zeroBasedNode) => m.OffsetCenterLineLocation(zeroBasedNode,
            VA.Controller.Project.Criteria.BeamTopAtNodes, 
			VA.Controller.Project.Criteria.IgnoreOffsets, 
			VA.Controller.Project.Criteria.VerticalDirection).ToMediaPoint3D();

        //----------------------------------------------------------------------------------------
        protected static Line3D MemberCenterLine (Member m) => m.OffsetCenterLine(VA.Controller.Project.Criteria.BeamTopAtNodes, VA.Controller.Project.Criteria.IgnoreOffsets, VA.Controller.Project.Criteria.VerticalDirection);

        #region Graphics Implementation

        //----------------------------------------------------------------------------------------
        protected override void AssignMaterial(Model3D m3)
        {
            // Groups are walked recursively. A geometry model receives the instance material only
            // when its own material is missing or frozen, the model itself is not frozen, and the
            // visual is not a PlateVisual. Any unfrozen material that is already set is kept.
            if (m3 is Model3DGroup)
            {
                foreach (Model3D child in (m3 as Model3DGroup).Children)
                {
                    AssignMaterial(child);
                }
            }
            else
            if (m3 is GeometryModel3D)
            {
                GeometryModel3D gm = m3 as GeometryModel3D;
                if (gm.Material == null || gm.Material.IsFrozen)
                {
                    if (gm.IsFrozen == false && gm.Material != this.myMaterial && (this is PlateVisual == false))
                    {
                        gm.Material = this.myMaterial;
                    }
                }
            }
        }
        #endregion Graphics Implementation

    }

}
