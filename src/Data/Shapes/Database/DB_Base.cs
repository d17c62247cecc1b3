using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.ShapeCalculator;

namespace IXRARIX.Data.Shapes.Database
{
    /// <summary>
    /// One size from the shape database, such as a W16X31: its published dimensions and section
    /// properties, kept under the column names of the steel manuals' tables (A, d, bf, tw, tf, Ix,
    /// Zx, Sx, rx, Iy, Zy, Sy, ry, J, Cw, ...). Lengths are in inches (areas in in^2, moments of
    /// inertia in in^4, moduli in in^3, Cw in in^6); the nominal weight is in pounds per foot, as
    /// the tables give it. A shape never changes once read, so copies may share it.
    /// </summary>
    public abstract class DB_Base : ISection
    {
        private const int Version = 20240610;

        private readonly string mName;
        private readonly string mFamily;
        private readonly string mSource;
        private readonly ImmutableSortedDictionary<string, double> mValues;
        private SimpleProperties mProperties;
        private IReadOnlyList<ShapeEdge> mOutline;
        private IReadOnlyList<ShapeEdge> mHole;

        protected DB_Base(string name, string family, string source, IReadOnlyDictionary<string, double> values)
        {
            mName = name;
            mFamily = family;
            mSource = source;
            mValues = ImmutableSortedDictionary.CreateRange(StringComparer.Ordinal, values);
        }

        /// <summary>
        /// The name as the tables print it, such as "W16X31" or "HSS6X6X1/4".
        /// </summary>
        public string Name => mName;

        public string SectionName => mName;

        /// <summary>
        /// The family key of the data file ("W", "C", "L", "HSSRect", "HSSRound", "Pipe", "Round").
        /// </summary>
        public string Family => mFamily;

        /// <summary>
        /// Where the values come from, such as "AISC"; the first level of the category path.
        /// </summary>
        public string Source => mSource;

        /// <summary>
        /// The kind of shape as the user picks it, such as "Wide Flange".
        /// </summary>
        public abstract string DB_ShapeCategory { get; }

        /// <summary>
        /// The source and the category, such as "AISC\Wide Flange".
        /// </summary>
        public string CategoryPath => mSource + @"\" + DB_ShapeCategory;

        /// <summary>
        /// The shape's full name in the database, its category path and name ("AISC\Wide Flange\W16X31"),
        /// as ShapeDatabase.FindShape takes it.
        /// </summary>
        public string Path => CategoryPath + @"\" + mName;

        /// <summary>
        /// The published values by their column names.
        /// </summary>
        public IReadOnlyDictionary<string, double> Values => mValues;

        /// <summary>
        /// The value of a column, or NaN when the shape's table has no such column.
        /// </summary>
        public double Value(string column) => mValues.TryGetValue(column, out double value) ? value : double.NaN;

        public double Area => Value("A");

        public virtual double Depth => Value("d");

        /// <summary>
        /// The overall width: the flange width, the horizontal leg or the diameter.
        /// </summary>
        public virtual double Width => Value("bf");

        public double NominalWeight => Value("W");

        public double Ix => Value("Ix");

        public double Iy => Value("Iy");

        public double Sx => Value("Sx");

        public double Sy => Value("Sy");

        public double Zx => Value("Zx");

        public double Zy => Value("Zy");

        public double rx => Value("rx");

        public double ry => Value("ry");

        public double J => Value("J");

        /// <summary>
        /// The warping constant; NaN for the shapes whose tables give none (tubes, pipes, bars).
        /// </summary>
        public double Cw => Value("Cw");

        /// <summary>
        /// The section properties in the form the shape calculator gives them; the principal
        /// values and the moduli to each extreme fibre are worked out from the published ones and
        /// the outline.
        /// </summary>
        public SimpleProperties Properties => mProperties ?? (mProperties = CalculateProperties());

        /// <summary>
        /// The outline of the shape (without fillets), walked counterclockwise, with the centroid
        /// at the origin, x along the width and y along the depth.
        /// </summary>
        public IReadOnlyList<ShapeEdge> Outline => mOutline ?? (mOutline = MakeOutline());

        /// <summary>
        /// The inside of a tube, walked clockwise; null for a shape with no hole.
        /// </summary>
        public IReadOnlyList<ShapeEdge> Hole => mHole ?? (mHole = MakeHole());

        protected abstract IReadOnlyList<ShapeEdge> MakeOutline();

        protected virtual IReadOnlyList<ShapeEdge> MakeHole() => null;

        /// <summary>
        /// The centroid's distances from the left and the bottom extreme fibres.
        /// </summary>
        protected virtual double CentroidX => Width / 2;

        protected virtual double CentroidY => Depth / 2;

        /// <summary>
        /// The angle from the x axis to the major principal axis (radians); zero for the shapes
        /// symmetric about x or y.
        /// </summary>
        public virtual double PrincipalAngle => 0;

        /// <summary>
        /// The major and minor principal moments of inertia.
        /// </summary>
        protected virtual double I1 => Ix;

        protected virtual double I2 => Iy;

        /// <summary>
        /// A copy of this shape. The values are shared: a shape does not change.
        /// </summary>
        public DB_Base Clone() => (DB_Base)MemberwiseClone();

        /// <summary>
        /// True when the other shape is the same size from the same source with the same values.
        /// </summary>
        public bool IsSameShape(DB_Base other)
        {
            return other != null && other.GetType() == GetType() && other.mName == mName && other.mFamily == mFamily
                   && other.mSource == mSource && other.mValues.Count == mValues.Count
                   && mValues.All(kv => other.mValues.TryGetValue(kv.Key, out double v) && v.Equals(kv.Value));
        }

        public override string ToString() => mName;

        /// <summary>
        /// Writes the whole shape, so that a project keeps its sections even when the database
        /// changes.
        /// </summary>
        public void Write(BinaryWriter stream)
        {
            stream.Write(Version);
            stream.Write(mFamily);
            stream.Write(mName);
            stream.Write(mSource);
            stream.Write(mValues.Count);
            foreach (var kv in mValues)
            {
                stream.Write(kv.Key);
                stream.Write(kv.Value);
            }
            stream.Write(Version);
        }

        /// <summary>
        /// Reads a shape that <see cref="Write"/> wrote, as the kind its family names.
        /// </summary>
        public static DB_Base Read(BinaryReader stream)
        {
            int version = ReadFile.CheckVersion(stream, "Database Shape", Version);
            string family = stream.ReadString();
            string name = stream.ReadString();
            string source = stream.ReadString();
            int count = stream.ReadInt32();
            var values = new Dictionary<string, double>();
            for (int i = 0; i < count; i++)
            {
                string key = stream.ReadString();
                values[key] = stream.ReadDouble();
            }
            ReadFile.DoubleCheckVersion(stream, version);
            return ShapeDatabase.Create(family, name, source, values);
        }

        private SimpleProperties CalculateProperties()
        {
            var props = new SimpleProperties.Builder();
            props[Prop.Depth] = Depth;
            props[Prop.Width] = Width;
            props[Prop.Area] = Area;
            props[Prop.Ix] = Ix;
            props[Prop.Iy] = Iy;
            props[Prop.rx] = rx;
            props[Prop.ry] = ry;
            props[Prop.CentroidX] = CentroidX;
            props[Prop.CentroidY] = CentroidY;
            props[Prop.Perimeter] = Outline.Concat(Hole ?? Enumerable.Empty<ShapeEdge>()).Sum(e => e.Length);

            // The moduli to each extreme fibre: above and below the centroid, right and left of it.
            var points = OutlinePoints().ToList();
            double top = points.Max(p => p.Y), bottom = -points.Min(p => p.Y);
            double right = points.Max(p => p.X), left = -points.Min(p => p.X);
            props[Prop.SxPlus] = Ix / top;
            props[Prop.SxMinus] = Ix / bottom;
            props[Prop.SyPlus] = Iy / right;
            props[Prop.SyMinus] = Iy / left;

            // Principal values: the major axis at PrincipalAngle from x.
            double angle = PrincipalAngle;
            double cos = Math.Cos(angle), sin = Math.Sin(angle);
            var along1 = points.Select(p => -p.X * sin + p.Y * cos).ToList();
            var along2 = points.Select(p => p.X * cos + p.Y * sin).ToList();
            props[Prop.PrincipalAngle] = angle;
            props[Prop.I1] = I1;
            props[Prop.I2] = I2;
            props[Prop.r1] = Math.Sqrt(I1 / Area);
            props[Prop.r2] = Math.Sqrt(I2 / Area);
            props[Prop.S1Plus] = I1 / along1.Max();
            props[Prop.S1Minus] = I1 / -along1.Min();
            props[Prop.S2Plus] = I2 / along2.Max();
            props[Prop.S2Minus] = I2 / -along2.Min();
            props[Prop.Ixy] = ProductOfInertia;
            props[Prop.Ip] = Ix + Iy;
            props[Prop.rp] = Math.Sqrt((Ix + Iy) / Area);
            if (!double.IsNaN(Zx))
                props[PlasticProp.Zx] = Zx;
            if (!double.IsNaN(Zy))
                props[PlasticProp.Zy] = Zy;
            return props.ToImmutable();
        }

        /// <summary>
        /// The product of inertia about the centroidal x and y axes; zero for the shapes symmetric
        /// about either.
        /// </summary>
        protected virtual double ProductOfInertia => 0;

        /// <summary>
        /// The corners of the outline, and the quarter points of its arcs, relative to the
        /// centroid.
        /// </summary>
        private IEnumerable<Point3D> OutlinePoints()
        {
            foreach (var edge in Outline)
            {
                for (int i = 0; i <= (edge.IsArc ? 8 : 0); i++)
                {
                    edge.At(i / 8.0, out double x, out double y, out _, out _);
                    yield return new Point3D(x, y);
                }
                yield return edge.End;
            }
        }

        /// <summary>
        /// A closed polygon through the corners, in order; the corners are relative to the bottom
        /// left, and are moved so that the centroid is at the origin.
        /// </summary>
        protected IReadOnlyList<ShapeEdge> Polygon(params double[] xy)
        {
            var edges = new List<ShapeEdge>();
            int n = xy.Length / 2;
            for (int i = 0; i < n; i++)
            {
                int j = (i + 1) % n;
                edges.Add(new ShapeEdge(new Point3D(xy[2 * i] - CentroidX, xy[2 * i + 1] - CentroidY),
                                        new Point3D(xy[2 * j] - CentroidX, xy[2 * j + 1] - CentroidY)));
            }
            return edges;
        }

        /// <summary>
        /// A circle about the centroid, as two half arcs, counterclockwise or (for a hole)
        /// clockwise.
        /// </summary>
        protected static IReadOnlyList<ShapeEdge> Circle(double radius, bool clockwise)
        {
            var center = new Point3D(0, 0);
            var right = new Point3D(radius, 0);
            var left = new Point3D(-radius, 0);
            var sweep = clockwise ? Sweep.Clockwise : Sweep.CounterClockwise;
            return new List<ShapeEdge> { new ShapeEdge(right, left, center, sweep), new ShapeEdge(left, right, center, sweep) };
        }
    }
}
