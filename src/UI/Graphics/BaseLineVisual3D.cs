using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Ab3d.Visuals;

namespace IXRARIX.UI.Graphics
{
    /// <summary>
    /// One line (StartPosition to EndPosition) of a model visual, LineThickness pixels wide. Its Parent is the model
    /// visual that owns it, so that a pick on the line finds the object.
    /// </summary>
    public class BaseLineVisual3D : ModelVisual3D
    {
        /// <summary>The drawn line: its Parent is the BaseLineVisual3D.</summary>
        public class MyModelVisual3D : MultiLineVisual3D
        {
            public MyModelVisual3D(BaseLineVisual3D parent)
            {
                Parent = parent;
            }

            public new BaseLineVisual3D Parent { get; }
        }

        private readonly MyModelVisual3D mLine;

        public BaseLineVisual3D(ModelVisual3D owner)
        {
            Parent = owner;
            mLine = new MyModelVisual3D(this);
            Children.Add(mLine);
        }

        /// <summary>The model visual that owns the line.</summary>
        public new ModelVisual3D Parent { get; }

        public Point3D StartPosition
        {
            get => mStart;
            set { mStart = value; UpdatePositions(); }
        }

        public Point3D EndPosition
        {
            get => mEnd;
            set { mEnd = value; UpdatePositions(); }
        }

        private Point3D mStart, mEnd;

        public Color LineColor
        {
            get => mLine.LineColor;
            set => mLine.LineColor = value;
        }

        public double LineThickness
        {
            get => mLine.LineThickness;
            set => mLine.LineThickness = value;
        }

        public bool IsVisible
        {
            get => mLine.IsVisible;
            set => mLine.IsVisible = value;
        }

        private void UpdatePositions()
        {
            mLine.Positions = new Point3DCollection { mStart, mEnd };
        }
    }
}
