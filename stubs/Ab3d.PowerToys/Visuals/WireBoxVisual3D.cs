// Part of the stand-in for the outside 3D toolkit (Ab3d.PowerToys), written from its callers.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Media3D;

namespace Ab3d.Visuals
{
    /// <summary>The twelve edges of a box as lines.</summary>
    public class WireBoxVisual3D : LineVisual3DBase
    {
        public static readonly DependencyProperty CenterPositionProperty = DependencyProperty.Register(nameof(CenterPosition),
            typeof(Point3D), typeof(WireBoxVisual3D), new PropertyMetadata(new Point3D(), OnLinePropertyChanged));

        public static readonly DependencyProperty SizeProperty = DependencyProperty.Register(nameof(Size),
            typeof(Size3D), typeof(WireBoxVisual3D), new PropertyMetadata(new Size3D(1, 1, 1), OnLinePropertyChanged));

        public Point3D CenterPosition
        {
            get => (Point3D)GetValue(CenterPositionProperty);
            set => SetValue(CenterPositionProperty, value);
        }

        public Size3D Size
        {
            get => (Size3D)GetValue(SizeProperty);
            set => SetValue(SizeProperty, value);
        }

        public WireBoxVisual3D()
        {
        }

        protected override IList<Point3D> GetSegmentPositions()
        {
            Point3D c = CenterPosition;
            double x = Size.X / 2, y = Size.Y / 2, z = Size.Z / 2;
            var corners = new Point3D[8];
            for (int i = 0; i < 8; i++)
            {
                corners[i] = new Point3D(c.X + ((i & 1) == 0 ? -x : x), c.Y + ((i & 2) == 0 ? -y : y), c.Z + ((i & 4) == 0 ? -z : z));
            }
            var result = new List<Point3D>();
            for (int i = 0; i < 8; i++)
            {
                // Each edge joins two corners that differ in one bit; listed once from the lower corner.
                foreach (int bit in new[] { 1, 2, 4 })
                {
                    if ((i & bit) == 0)
                    {
                        result.Add(corners[i]);
                        result.Add(corners[i | bit]);
                    }
                }
            }
            return result;
        }
    }
}
