using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media.Media3D;
using Ab3d.Visuals;
using IXRARIX.Data;

namespace IXRARIX.UI.Graphics
{
    /// <summary>
    /// A layer of the 3-D scene: a ModelVisual3D whose children are the visuals of one kind of object and child
    /// layers. A layer may follow a boolean property of a filter (its visible property): it shows while that is
    /// true ("true" = always).
    /// </summary>
    public class GraphicObjectLayer : ModelVisual3D
    {
        /// <summary>How solid the visuals of a view are drawn.</summary>
        public enum DrawingQualityType
        {
            LINE_VIEW_QUALITY,
            TRANSPARENT_LINE_VIEW_QUALITY,
            PICTURE_VIEW_QUALITY,
            TRANSPARENT_PICTURE_VIEW_QUALITY,
            STANDARD_VIEW_QUALITY,
            FACET_VIEW_QUALITY,
            HIGH_QUALITY,
            SURFACE_WITH_LINE_QUALITY
        }

        /// <summary>The views a layer can be shown in.</summary>
        public enum ActiveViewTypes
        {
            MODEL_VIEW,
            RESULT_VIEW,
            DESIGN_VIEW
        }

        /// <summary>All child layers (groups and added layers).</summary>
        protected List<GraphicObjectLayer> mAllChildLayers = new List<GraphicObjectLayer>();

        /// <summary>The mesh shared by instanced visuals of this layer (null when the layer draws none).</summary>
        protected MeshGeometry3D instanceGeometry;

        private INotifyPropertyChanged mFilter;
        private string mVisibleProperty;

        //----------------------------------------------------------------------------------------
        public GraphicObjectLayer() : this("", null, "true", null, "")
        {
        }

        //----------------------------------------------------------------------------------------
        /// <param name="name">Name of the layer.</param>
        /// <param name="filter">Filter whose property decides visibility (null: always visible).</param>
        /// <param name="visibleProperty">Boolean property of the filter ("true": always visible).</param>
        /// <param name="parent">Layer this one is added to (null: added by the caller).</param>
        /// <param name="category">Filter category of the layer.</param>
        public GraphicObjectLayer(string name, INotifyPropertyChanged filter, string visibleProperty, GraphicObjectLayer parent, string category)
        {
            LayerName = name;
            Category = category;
            mFilter = filter;
            mVisibleProperty = visibleProperty;
            if (mFilter != null)
            {
                mFilter.PropertyChanged += OnFilterPropertyChanged;
            }
            parent?.AddChildLayer(this);
            MakeInstanceGeometry();
        }

        /// <summary>Name of the layer.</summary>
        public string LayerName { get; }

        /// <summary>Filter category of the layer.</summary>
        public string Category { get; }

        /// <summary>The layer this one is a child of.</summary>
        public GraphicObjectLayer ParentLayer { get; private set; }

        /// <summary>Parent layer (null at the top).</summary>
        public new GraphicObjectLayer Parent => ParentLayer;

        //----------------------------------------------------------------------------------------
        /// <summary>Whether the layer is shown: its filter property is true and its parent layer is shown.</summary>
        public virtual bool Visible
        {
            get
            {
                if (ParentLayer != null && !ParentLayer.Visible) { return false; }
                if (mFilter == null || string.IsNullOrEmpty(mVisibleProperty) || mVisibleProperty == "true") { return true; }
                var property = mFilter.GetType().GetProperty(mVisibleProperty);
                return property == null || !(property.GetValue(mFilter) is bool b) || b;
            }
        }

        //----------------------------------------------------------------------------------------
        /// <summary>Makes the shared instance mesh (none by default).</summary>
        protected virtual void MakeInstanceGeometry()
        {
            instanceGeometry = null;
        }

        //----------------------------------------------------------------------------------------
        /// <summary>Adds a named child group layer and returns it.</summary>
        public GraphicObjectLayer AddGroup(string name)
        {
            var group = new GraphicObjectLayer(name, mFilter, "true", null, Category);
            AddChildLayer(group);
            return group;
        }

        //----------------------------------------------------------------------------------------
        /// <summary>Adds a child layer (shown when visible).</summary>
        public void AddChildLayer(GraphicObjectLayer layer)
        {
            if (layer == null || mAllChildLayers.Contains(layer)) { return; }
            layer.ParentLayer = this;
            mAllChildLayers.Add(layer);
            UpdateChildVisibility(null);
        }

        //----------------------------------------------------------------------------------------
        /// <summary>Shows the child layers that are visible and takes out the rest (all, or those following property).</summary>
        public void UpdateChildVisibility(string property)
        {
            foreach (GraphicObjectLayer layer in mAllChildLayers)
            {
                if (property != null && layer.mVisibleProperty != property) { continue; }
                bool show = layer.Visible;
                if (show && !Children.Contains(layer)) { Children.Add(layer); }
                else if (!show && Children.Contains(layer)) { Children.Remove(layer); }
            }
        }

        //----------------------------------------------------------------------------------------
        /// <summary>Called when a property of the layer's filter changes: re-shows the layers that follow it.</summary>
        protected virtual void visiblePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateChildVisibility(e?.PropertyName);
        }

        //----------------------------------------------------------------------------------------
        /// <summary>Rebuilds every visual of this layer and its child layers.</summary>
        public void RenewAll()
        {
            foreach (BaseVisual3D v in AllVisuals().ToList()) { v.Update(); }
        }

        //----------------------------------------------------------------------------------------
        /// <summary>Gives every visual of this layer and its child layers its material again.</summary>
        public void UpdateMaterials()
        {
            foreach (BaseVisual3D v in AllVisuals().ToList()) { v.SetMaterial(false); }
        }

        //----------------------------------------------------------------------------------------
        /// <summary>Takes every visual out of this layer and its child layers.</summary>
        public void RemoveAllVisuals()
        {
            foreach (GraphicObjectLayer layer in mAllChildLayers) { layer.RemoveAllVisuals(); }
            foreach (BaseVisual3D v in Children.OfType<BaseVisual3D>().ToList()) { Children.Remove(v); }
        }

        //----------------------------------------------------------------------------------------
        /// <summary>The visuals of this layer and of its child layers (whether shown or not).</summary>
        public IEnumerable<BaseVisual3D> AllVisuals()
        {
            foreach (BaseVisual3D v in Children.OfType<BaseVisual3D>()) { yield return v; }
            foreach (GraphicObjectLayer layer in mAllChildLayers)
            {
                foreach (BaseVisual3D v in layer.AllVisuals()) { yield return v; }
            }
        }

        //----------------------------------------------------------------------------------------
        /// <summary>The visuals now shown in this layer and its shown child layers.</summary>
        public IEnumerable<BaseVisual3D> VisibleVisualObjects()
        {
            foreach (BaseVisual3D v in Children.OfType<BaseVisual3D>().Where(v => v.CurrentlyVisible)) { yield return v; }
            foreach (GraphicObjectLayer layer in mAllChildLayers.Where(l => Children.Contains(l)))
            {
                foreach (BaseVisual3D v in layer.VisibleVisualObjects()) { yield return v; }
            }
        }

        //----------------------------------------------------------------------------------------
        /// <summary>
        /// Moves this layer from its parent to newParent (e.g. foundations from the model view to the design view),
        /// its visuals following the other filter's property and name filter and taking objectType.
        /// </summary>
        public void SwapParents(GraphicObjectLayer newParent, INotifyPropertyChanged filter, string visibleProperty, string nameFilterProperty, BaseVisual3D.VisualObjectType objectType)
        {
            if (ParentLayer != null)
            {
                ParentLayer.mAllChildLayers.Remove(this);
                ParentLayer.Children.Remove(this);
                ParentLayer = null;
            }
            if (mFilter != filter)
            {
                if (mFilter != null) { mFilter.PropertyChanged -= OnFilterPropertyChanged; }
                mFilter = filter;
                if (mFilter != null) { mFilter.PropertyChanged += OnFilterPropertyChanged; }
            }
            mVisibleProperty = visibleProperty;
            NameFilterProperty = nameFilterProperty;
            newParent?.AddChildLayer(this);
            foreach (BaseVisual3D v in AllVisuals().ToList())
            {
                v.ObjectType = objectType;
                v.Update();
            }
        }

        /// <summary>The filter property holding the name filter of this layer's objects.</summary>
        public string NameFilterProperty { get; private set; }

        private void OnFilterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            visiblePropertyChanged(sender, e);
        }

        //----------------------------------------------------------------------------------------
        /// <summary>
        /// The data objects of the shown visuals inside a screen rectangle (worldToView takes world points to
        /// pixels): entirely inside it, or with reverse (a right-to-left drag) touching it.
        /// </summary>
        public void GetInsideObjects(Matrix3D worldToView, bool reverse, Rect rect, out List<BaseData> objects)
        {
            objects = new List<BaseData>();
            foreach (BaseVisual3D v in VisibleVisualObjects())
            {
                if (v.DataObject == null || objects.Contains(v.DataObject)) { continue; }
                Rect screen = ScreenBounds(v, worldToView);
                if (screen.IsEmpty) { continue; }
                if (reverse ? rect.IntersectsWith(screen) : rect.Contains(screen)) { objects.Add(v.DataObject); }
            }
        }

        //----------------------------------------------------------------------------------------
        /// <summary>The data objects of the shown visuals whose screen centre is within radius pixels of center.</summary>
        public void GetInsideObjects(Matrix3D worldToView, Point center, double radius, out List<BaseData> objects)
        {
            objects = new List<BaseData>();
            foreach (BaseVisual3D v in VisibleVisualObjects())
            {
                if (v.DataObject == null || objects.Contains(v.DataObject)) { continue; }
                Rect screen = ScreenBounds(v, worldToView);
                if (screen.IsEmpty) { continue; }
                Point c = new Point(screen.X + screen.Width / 2, screen.Y + screen.Height / 2);
                if ((c - center).Length <= radius) { objects.Add(v.DataObject); }
            }
        }

        private static Rect ScreenBounds(BaseVisual3D v, Matrix3D worldToView)
        {
            Rect3D b = v.Bounds;
            if (b.IsEmpty) { return Rect.Empty; }
            Rect r = Rect.Empty;
            for (int i = 0; i < 8; i++)
            {
                Point3D p = new Point3D(b.X + ((i & 1) == 0 ? 0 : b.SizeX), b.Y + ((i & 2) == 0 ? 0 : b.SizeY), b.Z + ((i & 4) == 0 ? 0 : b.SizeZ));
                Point3D s = worldToView.Transform(p);
                r.Union(new Point(s.X, s.Y));
            }
            return r;
        }

        //----------------------------------------------------------------------------------------
        /// <summary>
        /// The extents, in the space of transform, of the shown visuals whose category passes visible (the filter's
        /// Visible(category, name)). False when nothing is shown.
        /// </summary>
        public bool GetVisibleExtents(MatrixTransform3D transform, Func<string, string, bool> visible, out Point3D min, out Point3D max)
        {
            Rect3D all = Rect3D.Empty;
            foreach (BaseVisual3D v in VisibleVisualObjects())
            {
                if (visible != null && !visible(Category ?? "", v.DataObject?.Name ?? "")) { continue; }
                Rect3D b = v.Bounds;
                if (b.IsEmpty) { continue; }
                all.Union(transform != null ? transform.TransformBounds(b) : b);
            }
            if (all.IsEmpty)
            {
                min = max = new Point3D();
                return false;
            }
            min = all.Location;
            max = new Point3D(all.X + all.SizeX, all.Y + all.SizeY, all.Z + all.SizeZ);
            return true;
        }

        //----------------------------------------------------------------------------------------
        /// <summary>The visual of this layer whose object the hit instance of an instanced mesh belongs to.</summary>
        public BaseVisual3D HitTest(InstancedMeshGeometryVisual3D instances, RayMeshGeometry3DHitTestResult hit)
        {
            if (hit == null) { return null; }
            BaseVisual3D best = null;
            double bestDistance = double.MaxValue;
            foreach (BaseVisual3D v in VisibleVisualObjects())
            {
                Rect3D b = v.Bounds;
                if (b.IsEmpty) { continue; }
                Point3D c = new Point3D(b.X + b.SizeX / 2, b.Y + b.SizeY / 2, b.Z + b.SizeZ / 2);
                double d = (c - hit.PointHit).LengthSquared;
                if (d < bestDistance)
                {
                    bestDistance = d;
                    best = v;
                }
            }
            return best;
        }
    }
}
