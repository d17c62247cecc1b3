// Part of the stand-in for the outside 3D toolkit (Ab3d.PowerToys), written from its callers.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Media3D;

namespace Ab3d.Visuals
{
    /// <summary>Separate line segments: Positions holds two points per segment.</summary>
    public class MultiLineVisual3D : LineVisual3DBase
    {
        public static readonly DependencyProperty PositionsProperty = DependencyProperty.Register(nameof(Positions),
            typeof(Point3DCollection), typeof(MultiLineVisual3D), new PropertyMetadata(null, OnLinePropertyChanged));

        public Point3DCollection Positions
        {
            get => (Point3DCollection)GetValue(PositionsProperty);
            set => SetValue(PositionsProperty, value);
        }

        public MultiLineVisual3D()
        {
        }

        protected override IList<Point3D> GetSegmentPositions() => Positions;
    }
}
