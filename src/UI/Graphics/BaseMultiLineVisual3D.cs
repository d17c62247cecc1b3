using System.Windows.Media;
using System.Windows.Media.Media3D;
using Ab3d.Visuals;

namespace IXRARIX.UI.Graphics
{
    /// <summary>
    /// Line segments (two Positions each) of a model visual, LineThickness pixels wide. Its Parent is the model
    /// visual that owns them, so that a pick on a line finds the object.
    /// </summary>
    public class BaseMultiLineVisual3D : ModelVisual3D
    {
        /// <summary>The drawn lines: their Parent is the BaseMultiLineVisual3D.</summary>
        public class MyModelVisual3D : MultiLineVisual3D
        {
            public MyModelVisual3D(BaseMultiLineVisual3D parent)
            {
                Parent = parent;
            }

            public new BaseMultiLineVisual3D Parent { get; }
        }

        private readonly MyModelVisual3D mLines;

        public BaseMultiLineVisual3D(ModelVisual3D owner)
        {
            Parent = owner;
            mLines = new MyModelVisual3D(this);
            Children.Add(mLines);
        }

        /// <summary>The model visual that owns the lines.</summary>
        public new ModelVisual3D Parent { get; }

        public Point3DCollection Positions
        {
            get => mLines.Positions;
            set => mLines.Positions = value;
        }

        public Color LineColor
        {
            get => mLines.LineColor;
            set => mLines.LineColor = value;
        }

        public double LineThickness
        {
            get => mLines.LineThickness;
            set => mLines.LineThickness = value;
        }

        public bool IsVisible
        {
            get => mLines.IsVisible;
            set => mLines.IsVisible = value;
        }
    }
}
