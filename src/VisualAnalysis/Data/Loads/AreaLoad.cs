using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// A pressure over an area, which the load generation spreads onto the members (or the
    /// plates) the area covers. Its magnitude data is uniform (a field pressure and a corridor
    /// pressure for the area's load regions), linear along a global axis, or an ASCE 7 wind
    /// pressure.
    /// </summary>
    public class AreaLoad : Load
    {
        /// <summary>
        /// The magnitudes of an area load. Immutable; the With methods return changed copies.
        /// </summary>
        public abstract class Magnitudes
        {
            internal abstract byte Kind { get; }

            internal abstract void Write(BinaryWriter stream);

            internal abstract Magnitudes Scaled(double factor, double increment);

            internal abstract bool IsSame(Magnitudes other);

            internal static Magnitudes Read(BinaryReader stream)
            {
                byte kind = stream.ReadByte();
                switch (kind)
                {
                    case 1: return new Uniform(stream.ReadDouble(), stream.ReadDouble());
                    case 2: return new Linear((Cartesian)stream.ReadInt32(), stream.ReadDouble(), stream.ReadDouble(), stream.ReadDouble(), stream.ReadDouble(), stream.ReadBoolean());
                    case 3: return new Wind(stream.ReadBoolean(), (WindLoadParameters.WindAreaType)stream.ReadInt32());
                    default: throw new IXRARIXException("The file is damaged: unknown area load data " + kind);
                }
            }
        }

        /// <summary>
        /// A uniform pressure over the area (Field) and over its load regions (Corridor).
        /// </summary>
        public class Uniform : Magnitudes
        {
            public Uniform(double field, double corridor)
            {
                Field = field;
                Corridor = corridor;
            }

            public static Uniform Default { get; } = new Uniform(0.0, 0.0);

            public double Field { get; }

            public double Corridor { get; }

            public Uniform WithFieldMagnitude(double value) => new Uniform(value, Corridor);

            public Uniform WithCorridorMagnitude(double value) => new Uniform(Field, value);

            internal override byte Kind => 1;

            internal override void Write(BinaryWriter stream)
            {
                stream.Write(Kind);
                stream.Write(Field);
                stream.Write(Corridor);
            }

            internal override Magnitudes Scaled(double factor, double increment) => new Uniform(Field * factor + increment, Corridor * factor + increment);

            internal override bool IsSame(Magnitudes other) => other is Uniform u && DoubleUtility.Equals(u.Field, Field) && DoubleUtility.Equals(u.Corridor, Corridor);
        }

        /// <summary>
        /// A pressure varying linearly along a global axis from Start (StartPressure) to End
        /// (EndPressure); BetweenEnds makes Start and End the area's extent along the axis.
        /// </summary>
        public class Linear : Magnitudes
        {
            public Linear(Cartesian axis, double start, double end, double startPressure, double endPressure, bool betweenEnds)
            {
                LinearAxis = axis;
                Start = start;
                End = end;
                StartPressure = startPressure;
                EndPressure = endPressure;
                BetweenEnds = betweenEnds;
            }

            public Cartesian LinearAxis { get; }
            public double Start { get; }
            public double End { get; }
            public double StartPressure { get; }
            public double EndPressure { get; }
            public bool BetweenEnds { get; }

            /// <summary>
            /// The global axes a linear load can vary along: those not along the area's normal.
            /// </summary>
            public static IEnumerable<Cartesian> PossibleLinearAxes(IVector3D normal)
            {
                foreach (Cartesian axis in new[] { Cartesian.X, Cartesian.Y, Cartesian.Z })
                {
                    double along = axis == Cartesian.X ? normal.X : axis == Cartesian.Y ? normal.Y : normal.Z;
                    if (Math.Abs(along) < 0.999)
                        yield return axis;
                }
            }

            /// <summary>
            /// A zero load along the first possible axis, between the area's ends.
            /// </summary>
            public static Linear Default(IVector3D normal) => new Linear(PossibleLinearAxes(normal).First(), 0.0, 0.0, 0.0, 0.0, true);

            /// <summary>
            /// The extent of the area's boundary along an axis.
            /// </summary>
            public static void GetDirectionBounds(Area area, Cartesian axis, out double start, out double end)
            {
                var values = area.OutsideBoundary.CornerPoints.Select(p => axis == Cartesian.X ? p.X : axis == Cartesian.Y ? p.Y : p.Z).ToList();
                start = values.Count == 0 ? 0.0 : values.Min();
                end = values.Count == 0 ? 0.0 : values.Max();
            }

            /// <summary>
            /// The part of the load's area outline between Start and End along the axis (the whole
            /// outline when they span it), as one polygon; none when nothing is left.
            /// </summary>
            public IEnumerable<IPolygon3D> LoadBoundary(AreaLoad load)
            {
                var corners = load?.Area?.OutsideBoundary.CornerPoints.Select(c => (IPoint3D)new Point3D(c.X, c.Y, c.Z)).ToList() ?? new List<IPoint3D>();
                double low = Math.Min(Start, End), high = Math.Max(Start, End);
                corners = Clip(corners, p => Coordinate(p) - low);
                corners = Clip(corners, p => high - Coordinate(p));
                var polygon = Polygon3D.TryConstructPolygon3D(corners);
                return polygon == null ? Enumerable.Empty<IPolygon3D>() : new IPolygon3D[] { polygon };
            }

            private double Coordinate(IPoint3D p) => LinearAxis == Cartesian.X ? p.X : LinearAxis == Cartesian.Y ? p.Y : p.Z;

            /// <summary>
            /// The polygon cut to where the side function is not negative (Sutherland-Hodgman).
            /// </summary>
            private static List<IPoint3D> Clip(List<IPoint3D> polygon, Func<IPoint3D, double> side)
            {
                var result = new List<IPoint3D>();
                for (int i = 0; i < polygon.Count; i++)
                {
                    IPoint3D a = polygon[i], b = polygon[(i + 1) % polygon.Count];
                    double sa = side(a), sb = side(b);
                    if (sa >= 0)
                        result.Add(a);
                    if ((sa >= 0) != (sb >= 0))
                    {
                        double t = sa / (sa - sb);
                        result.Add(new Point3D(a.X + t * (b.X - a.X), a.Y + t * (b.Y - a.Y), a.Z + t * (b.Z - a.Z)));
                    }
                }
                return result;
            }

            /// <summary>
            /// The pressure at a coordinate along the axis, held at the end values beyond them.
            /// </summary>
            public double PressureAt(double coordinate)
            {
                double span = End - Start;
                if (DoubleUtility.IsZero(span))
                    return StartPressure;
                double ratio = Math.Max(0.0, Math.Min(1.0, (coordinate - Start) / span));
                return StartPressure + ratio * (EndPressure - StartPressure);
            }

            /// <summary>
            /// The force of the load over a polygon: the pressure integrated over its part between
            /// the ends, and, unless the load stops at its ends, over the parts beyond them at the
            /// end pressures.
            /// </summary>
            internal double ForceOver(IEnumerable<IPoint3D> outline)
            {
                var corners = outline.Select(c => (IPoint3D)new Point3D(c.X, c.Y, c.Z)).ToList();
                double low = Math.Min(Start, End), high = Math.Max(Start, End);
                double force = PieceForce(Clip(Clip(corners, p => Coordinate(p) - low), p => high - Coordinate(p)), null);
                if (!BetweenEnds)
                {
                    force += PieceForce(Clip(corners, p => low - Coordinate(p)), low);
                    force += PieceForce(Clip(corners, p => Coordinate(p) - high), high);
                }
                return force;
            }

            /// <summary>
            /// The force over one piece on which the pressure is linear: its area times the pressure
            /// at its centroid (or at the given coordinate, where the pressure is held constant).
            /// </summary>
            private double PieceForce(List<IPoint3D> corners, double? at)
            {
                var piece = Polygon3D.TryConstructPolygon3D(corners);
                if (piece == null)
                    return 0.0;
                return piece.Area * PressureAt(at ?? Coordinate(piece.Center()));
            }

            public Linear WithStart(double value) => new Linear(LinearAxis, value, End, StartPressure, EndPressure, false);
            public Linear WithEnd(double value) => new Linear(LinearAxis, Start, value, StartPressure, EndPressure, false);
            public Linear WithStartPressure(double value) => new Linear(LinearAxis, Start, End, value, EndPressure, BetweenEnds);
            public Linear WithEndPressure(double value) => new Linear(LinearAxis, Start, End, StartPressure, value, BetweenEnds);
            public Linear WithLinearAxisAndLimits(Cartesian axis, double start, double end) => new Linear(axis, start, end, StartPressure, EndPressure, BetweenEnds);
            public Linear WithBetweenEnds(bool betweenEnds, double start, double end) => new Linear(LinearAxis, start, end, StartPressure, EndPressure, betweenEnds);

            internal override byte Kind => 2;

            internal override void Write(BinaryWriter stream)
            {
                stream.Write(Kind);
                stream.Write((int)LinearAxis);
                stream.Write(Start);
                stream.Write(End);
                stream.Write(StartPressure);
                stream.Write(EndPressure);
                stream.Write(BetweenEnds);
            }

            internal override Magnitudes Scaled(double factor, double increment)
                => new Linear(LinearAxis, Start, End, StartPressure * factor + increment, EndPressure * factor + increment, BetweenEnds);

            internal override bool IsSame(Magnitudes other) => other is Linear l && l.LinearAxis == LinearAxis && DoubleUtility.Equals(l.Start, Start)
                && DoubleUtility.Equals(l.End, End) && DoubleUtility.Equals(l.StartPressure, StartPressure)
                && DoubleUtility.Equals(l.EndPressure, EndPressure) && l.BetweenEnds == BetweenEnds;
        }

        /// <summary>
        /// An ASCE 7 wind pressure on a building surface, from the case's wind parameters and the
        /// project's wind criteria; positive toward the surface.
        /// </summary>
        public class Wind : Magnitudes
        {
            public Wind(bool outwardAreaNormal, WindLoadParameters.WindAreaType areaType)
            {
                OutwardAreaNormal = outwardAreaNormal;
                AreaType = areaType;
            }

            public static Wind Default { get; } = new Wind(true, WindLoadParameters.WindAreaType.WindwardWall);

            /// <summary>
            /// Whether the area's normal points out of the building.
            /// </summary>
            public bool OutwardAreaNormal { get; }

            public WindLoadParameters.WindAreaType AreaType { get; }

            public Wind With(bool outwardAreaNormal) => new Wind(outwardAreaNormal, AreaType);

            public Wind With(WindLoadParameters.WindAreaType areaType) => new Wind(OutwardAreaNormal, areaType);

            /// <summary>
            /// The external pressure coefficient Cp of the surface (ASCE 7 Figure 27.3-1: windward
            /// 0.8, leeward -0.5, side -0.7, roof -0.9 or -0.18).
            /// </summary>
            private double Cp(WindLoadParameters parameters)
            {
                switch (AreaType)
                {
                    case WindLoadParameters.WindAreaType.WindwardWall: return 0.8;
                    case WindLoadParameters.WindAreaType.LeewardWall: return -0.5;
                    case WindLoadParameters.WindAreaType.SideWall: return -0.7;
                    default: return parameters.RoofValue == WindLoadParameters.WindRoofValue.Minimum ? -0.18 : -0.9;
                }
            }

            private static double GCpi(WindLoadParameters parameters)
            {
                double value;
                switch (parameters.EnclosureCategory)
                {
                    case WindLoadParameters.WindEnclosure.Open: value = 0.0; break;
                    case WindLoadParameters.WindEnclosure.PartiallyEnclosed: value = 0.55 * parameters.DetermineRi(); break;
                    default: value = 0.18; break;
                }
                return parameters.InternalPressure == WindLoadParameters.WindInternalPressure.Positive ? value : -value;
            }

            /// <summary>
            /// The design pressure p = q·G·Cp − qh·GCpi (ASCE 7 Eq. 27.3-1) with
            /// q = 0.00256·Kz·Kzt·Kd·V² psf at the mean roof height, in ksi, positive toward the
            /// surface along the area's inward normal.
            /// </summary>
            public double Magnitude(AreaLoad load, VACriteria criteria)
            {
                var parameters = (load.Parent as ServiceCase)?.WindLoadParameters ?? new WindLoadParameters();
                var wind = criteria?.WindCriteria ?? new WindCriteria();
                double h = wind.MeanRoofHeight;
                double kzt = parameters.DetermineKzt(h, out _, out _, out _);
                double density = parameters.AirDensityAdjustment ? parameters.AirDensity / 0.0765 : 1.0;
                double qPsf = 0.00256 * density * parameters.Kz(h) * kzt * parameters.Kd * wind.WindSpeed * wind.WindSpeed;
                double p = qPsf * wind.GustFactor * Cp(parameters) - qPsf * GCpi(parameters);
                return p / 144.0 / 1000.0;
            }

            internal override byte Kind => 3;

            internal override void Write(BinaryWriter stream)
            {
                stream.Write(Kind);
                stream.Write(OutwardAreaNormal);
                stream.Write((int)AreaType);
            }

            internal override Magnitudes Scaled(double factor, double increment) => this;

            internal override bool IsSame(Magnitudes other) => other is Wind w && w.OutwardAreaNormal == OutwardAreaNormal && w.AreaType == AreaType;
        }

        private Area mArea;
        private AreaLoadDirection mDirection = AreaLoadDirection.Normal;
        private Magnitudes mMagnitudeData = Uniform.Default;
        private bool mLoadPlates;

        public AreaLoad()
        {
        }

        public AreaLoad(Area area)
        {
            mArea = area;
        }

        /// <summary>
        /// A copy with the same ID, case, area and values.
        /// </summary>
        public AreaLoad(AreaLoad other)
            : base(other)
        {
            mArea = other.mArea;
            mDirection = other.mDirection;
            mMagnitudeData = other.mMagnitudeData;
            mLoadPlates = other.mLoadPlates;
        }

        public Area Area
        {
            get => mArea;
            set => mArea = value;
        }

        /// <summary>
        /// The loaded area (another name of <see cref="Area"/>).
        /// </summary>
        public Area Element => mArea;

        public AreaLoadDirection Direction
        {
            get => mDirection;
            set => mDirection = value;
        }

        /// <summary>
        /// The unit vector of the load's direction.
        /// </summary>
        public ImmutableVector DirectionVector
        {
            get
            {
                switch (mDirection)
                {
                    case AreaLoadDirection.GlobalX: return ImmutableVector.GlobalX;
                    case AreaLoadDirection.GlobalY: return ImmutableVector.GlobalY;
                    case AreaLoadDirection.GlobalZ: return ImmutableVector.GlobalZ;
                    default:
                        var n = mArea.NormalDirection;
                        double length = Math.Sqrt(n.X * n.X + n.Y * n.Y + n.Z * n.Z);
                        return length > 0.0 ? new ImmutableVector(n.X / length, n.Y / length, n.Z / length) : ImmutableVector.GlobalY;
                }
            }
        }

        /// <summary>
        /// The directions worth offering: the normal and the global axes not in the area's plane.
        /// </summary>
        public IEnumerable<AreaLoadDirection> SmartDirections
        {
            get
            {
                yield return AreaLoadDirection.Normal;
                var n = mArea.NormalDirection;
                if (Math.Abs(n.X) > 1e-6) yield return AreaLoadDirection.GlobalX;
                if (Math.Abs(n.Y) > 1e-6) yield return AreaLoadDirection.GlobalY;
                if (Math.Abs(n.Z) > 1e-6) yield return AreaLoadDirection.GlobalZ;
            }
        }

        public Magnitudes MagnitudeData
        {
            get => mMagnitudeData;
            set => mMagnitudeData = value ?? Uniform.Default;
        }

        /// <summary>
        /// The pressure of largest size anywhere on the area (sign kept): the larger of the field and corridor
        /// pressures, of the two end pressures of a linear load, or the wind design pressure under the criteria.
        /// </summary>
        public double ExtremePressure(VACriteria criteria)
        {
            switch (mMagnitudeData)
            {
                case Uniform u:
                    return Math.Abs(u.Corridor) > Math.Abs(u.Field) ? u.Corridor : u.Field;
                case Linear l:
                    return Math.Abs(l.EndPressure) > Math.Abs(l.StartPressure) ? l.EndPressure : l.StartPressure;
                case Wind w:
                    return w.Magnitude(this, criteria);
                default:
                    return 0.0;
            }
        }

        /// <summary>
        /// The pressure at each corner of the loaded outline, one flat list for all its polygons in
        /// order: the area's outline, or the part of it between the ends of a linear load limited
        /// to them (<see cref="Linear.LoadBoundary"/>). A uniform load gives its field pressure and
        /// a wind load its design pressure under the criteria at every corner.
        /// </summary>
        public IEnumerable<double> CornerPressures(VACriteria criteria)
        {
            IEnumerable<IPolygon3D> boundaries = mMagnitudeData is Linear limited && limited.BetweenEnds
                ? limited.LoadBoundary(this)
                : mArea != null ? new[] { mArea.OutsideBoundary } : Enumerable.Empty<IPolygon3D>();
            foreach (var boundary in boundaries)
            {
                foreach (var corner in boundary.CornerPoints)
                {
                    switch (mMagnitudeData)
                    {
                        case Uniform u: yield return u.Field; break;
                        case Linear l: yield return l.PressureAt(l.LinearAxis == Cartesian.X ? corner.X : l.LinearAxis == Cartesian.Y ? corner.Y : corner.Z); break;
                        case Wind w: yield return w.Magnitude(this, criteria); break;
                        default: yield return 0.0; break;
                    }
                }
            }
        }

        /// <summary>
        /// The total force of the load: its pressure integrated over the area less its holes (for a
        /// uniform load, the corridor pressure over the load regions and the field pressure over the rest).
        /// </summary>
        public double CalculateResultant(VACriteria criteria)
        {
            if (mArea == null)
                return 0.0;
            switch (mMagnitudeData)
            {
                case Uniform u:
                    return u.Field * (mArea.NetArea - mArea.CorridorArea) + u.Corridor * mArea.CorridorArea;
                case Linear l:
                    return l.ForceOver(mArea.OutsideBoundary.CornerPoints)
                        - mArea.Embeds.Where(e => e.IsHole).Sum(e => l.ForceOver(e.OutsideBoundary.CornerPoints));
                case Wind w:
                    return w.Magnitude(this, criteria) * mArea.NetArea;
                default:
                    return 0.0;
            }
        }

        /// <summary>
        /// Whether the load goes onto the plates of the area's mesh rather than its members.
        /// </summary>
        public bool LoadPlates
        {
            get => mLoadPlates;
            set => mLoadPlates = value;
        }

        public override IXRARIX.Data.IBaseData DataElement => mArea;

        public override string ElementName => mArea?.Name;

        public override bool CanBeUserLoad => mMagnitudeData is Uniform;

        protected override void ApplyUserLoad(UserLoadHelper helper)
        {
            var uniform = mMagnitudeData as Uniform ?? Uniform.Default;
            mMagnitudeData = uniform.WithFieldMagnitude(helper.SignedPressure);
        }

        public override Load Clone() => new AreaLoad(this);

        public override void Assign(Load template)
        {
            base.Assign(template);
            var other = (AreaLoad)template;
            mDirection = other.mDirection;
            mMagnitudeData = other.mMagnitudeData;
            mLoadPlates = other.mLoadPlates;
        }

        public override void Scale(double factor, double increment)
        {
            base.Scale(factor, increment);
            mMagnitudeData = mMagnitudeData.Scaled(factor, increment);
        }

        public override bool IsSameLoad(Load other)
        {
            return base.IsSameLoad(other) && other is AreaLoad a && a.mDirection == mDirection && a.mLoadPlates == mLoadPlates && a.mMagnitudeData.IsSame(mMagnitudeData);
        }

        protected override void SetElement(LoadTargets targets, string name) => mArea = targets.Area(name);

        protected override void WriteData(BinaryWriter stream)
        {
            stream.Write((int)mDirection);
            stream.Write(mLoadPlates);
            mMagnitudeData.Write(stream);
        }

        protected override void ReadData(BinaryReader stream, int version)
        {
            mDirection = (AreaLoadDirection)stream.ReadInt32();
            mLoadPlates = stream.ReadBoolean();
            mMagnitudeData = Magnitudes.Read(stream);
        }
    }
}
