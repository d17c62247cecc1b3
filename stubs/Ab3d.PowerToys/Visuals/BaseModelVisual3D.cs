// Part of the stand-in for the outside 3D toolkit (Ab3d.PowerToys), written from its callers: base of the solid
// shape visuals (a mesh with Material/BackMaterial that is rebuilt when a shape property changes).
using System.Windows;
using System.Windows.Media.Media3D;

namespace Ab3d.Visuals
{
    /// <summary>A visual holding one GeometryModel3D built from the shape's properties.</summary>
    public abstract class BaseModelVisual3D : ModelVisual3D
    {
        public static readonly DependencyProperty MaterialProperty = DependencyProperty.Register(nameof(Material),
            typeof(Material), typeof(BaseModelVisual3D), new PropertyMetadata(null, OnMaterialChanged));

        public static readonly DependencyProperty BackMaterialProperty = DependencyProperty.Register(nameof(BackMaterial),
            typeof(Material), typeof(BaseModelVisual3D), new PropertyMetadata(null, OnMaterialChanged));

        private readonly GeometryModel3D mModel = new GeometryModel3D();

        public Material Material
        {
            get => (Material)GetValue(MaterialProperty);
            set => SetValue(MaterialProperty, value);
        }

        public Material BackMaterial
        {
            get => (Material)GetValue(BackMaterialProperty);
            set => SetValue(BackMaterialProperty, value);
        }

        protected BaseModelVisual3D()
        {
            Content = mModel;
        }

        private static void OnMaterialChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var visual = (BaseModelVisual3D)d;
            visual.mModel.Material = visual.Material;
            visual.mModel.BackMaterial = visual.BackMaterial;
        }

        protected static void OnShapeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((BaseModelVisual3D)d).RebuildGeometry();
        }

        /// <summary>Builds the mesh of the shape.</summary>
        protected abstract MeshGeometry3D CreateGeometry();

        protected void RebuildGeometry()
        {
            mModel.Geometry = CreateGeometry();
        }
    }
}
