using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Mesher
{
    /// <summary>
    /// Meshes a flat region into triangles: an outer boundary, holes, embedded regions with their
    /// own element size, line constraints (the mesh has nodes and edges along them) and fixed
    /// points (the mesh has a node there). Each element is at most the maximum element area of its
    /// region and, where it can be reached, has no angle under the minimum (or over the maximum)
    /// angle of the options.
    /// The method is a conforming Delaunay triangulation (incremental Bowyer-Watson insertion)
    /// refined by Ruppert's rule: the boundaries and lines are divided at the constraint spacing,
    /// a boundary piece that another node encroaches on is split at its middle, and each element
    /// that is too large or badly shaped gets a node at its circumcentre. The triangulation is the
    /// same for each <see cref="MesherOptions.Algorithm"/>; smoothing moves the free nodes toward
    /// the middle of their neighbours.
    /// Points are taken in the plane given to the constructor; the mesh is made in its local x-y
    /// coordinates, so each element's corners run counter-clockwise about the plane's normal.
    /// </summary>
    public class AreaMesher
    {
        /// <summary>
        /// Quality refinement beyond this minimum angle may not end, so a larger option is capped.
        /// </summary>
        private static readonly double mAngleCap = 30 * Math.PI / 180;

        private const int mPointLimit = 400000;

        /// <summary>
        /// A triangle of the triangulation, its corners counter-clockwise.
        /// </summary>
        private class Tri
        {
            public int A, B, C;
            public bool Dead;

            /// <summary>
            /// -1 outside the meshed region, 0 the area, k the k-th embedded region.
            /// </summary>
            public int Region;
        }

        private readonly Plane3D mPlane;
        private readonly MesherOptions mOptions;
        private readonly double mTolerance;

        private List<(double X, double Y)> mOuter = new List<(double X, double Y)>();
        private double mOuterMaxArea = double.PositiveInfinity;
        private readonly List<List<(double X, double Y)>> mHoles = new List<List<(double X, double Y)>>();
        private readonly List<List<(double X, double Y)>> mRegions = new List<List<(double X, double Y)>>();
        private readonly List<double> mRegionMaxArea = new List<double>();
        private readonly List<((double X, double Y) A, (double X, double Y) B)> mLines = new List<((double X, double Y) A, (double X, double Y) B)>();
        private readonly List<(double X, double Y)> mPoints = new List<(double X, double Y)>();

        private readonly List<double> mX = new List<double>();
        private readonly List<double> mY = new List<double>();
        private readonly List<bool> mFixed = new List<bool>();
        private readonly List<Tri> mTris = new List<Tri>();
        private readonly Dictionary<long, Tri> mEdges = new Dictionary<long, Tri>();
        private readonly HashSet<long> mSubsegments = new HashSet<long>();
        private readonly List<Tri> mCreated = new List<Tri>();
        private Tri mLast;
        private int mDeadCount;
        private double mTol;
        private double mMinSegment;

        private List<MeshNode> mNodes = new List<MeshNode>();
        private List<MeshElement> mElements = new List<MeshElement>();

        /// <param name="plane">The plane of the region; points off it are projected onto it.</param>
        /// <param name="options">The angle, spacing and smoothing options.</param>
        /// <param name="tolerance">Points closer than this are one node.</param>
        public AreaMesher(Plane3D plane, MesherOptions options, double tolerance)
        {
            mPlane = plane;
            mOptions = options ?? MesherOptions.Default;
            mTolerance = tolerance;
        }

        /// <summary>
        /// The nodes of the mesh made by <see cref="Generate"/>.
        /// </summary>
        public IReadOnlyList<MeshNode> Nodes => mNodes;

        /// <summary>
        /// The triangles made by <see cref="Generate"/>; the corners are <see cref="MeshNode"/>s and
        /// the OwnerID is the region: 0 for the area, else the number <see cref="AddRegion"/> gave.
        /// </summary>
        public IReadOnlyList<MeshElement> Elements => mElements;

        #region Input

        private (double X, double Y) Local(IPoint3D p)
        {
            Point3D l = mPlane.GlobalToLocal(p);
            return (l.X, l.Y);
        }

        private List<(double X, double Y)> LocalLoop(IEnumerable<IPoint3D> loop)
        {
            var list = new List<(double X, double Y)>();
            foreach (var p in loop)
            {
                var l = Local(p);
                if (list.Count == 0 || Dist(list[list.Count - 1], l) > mTolerance)
                    list.Add(l);
            }
            if (list.Count > 1 && Dist(list[0], list[list.Count - 1]) <= mTolerance)
                list.RemoveAt(list.Count - 1);
            return list;
        }

        /// <summary>
        /// The outer boundary of the region and the largest element area inside it.
        /// </summary>
        public void SetBoundary(IEnumerable<IPoint3D> loop, double maxElementArea)
        {
            mOuter = LocalLoop(loop);
            mOuterMaxArea = maxElementArea > 0 ? maxElementArea : double.PositiveInfinity;
        }

        /// <summary>
        /// A hole: nothing inside it is meshed.
        /// </summary>
        public void AddHole(IEnumerable<IPoint3D> loop)
        {
            var l = LocalLoop(loop);
            if (l.Count >= 3)
                mHoles.Add(l);
        }

        /// <summary>
        /// A region inside the area meshed with its own largest element area; its outline is kept
        /// in the mesh. Returns the region's number (the OwnerID of its elements).
        /// </summary>
        public int AddRegion(IEnumerable<IPoint3D> loop, double maxElementArea)
        {
            mRegions.Add(LocalLoop(loop));
            mRegionMaxArea.Add(maxElementArea > 0 ? maxElementArea : double.PositiveInfinity);
            return mRegions.Count;
        }

        /// <summary>
        /// A line the mesh follows (the part of it inside the region): nodes fall on it and
        /// element edges run along it.
        /// </summary>
        public void AddLine(IPoint3D start, IPoint3D end)
        {
            var a = Local(start);
            var b = Local(end);
            if (Dist(a, b) > mTolerance)
                mLines.Add((a, b));
        }

        /// <summary>
        /// A point that becomes a node of the mesh when it lies in the region.
        /// </summary>
        public void AddPoint(IPoint3D point)
        {
            mPoints.Add(Local(point));
        }

        #endregion

        #region Geometry

        private static double Dist((double X, double Y) a, (double X, double Y) b) => Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));

        private static double Orient(double ax, double ay, double bx, double by, double cx, double cy) => (bx - ax) * (cy - ay) - (by - ay) * (cx - ax);

        private static double SignedArea(IReadOnlyList<(double X, double Y)> loop)
        {
            double a = 0;
            for (int i = 0; i < loop.Count; i++)
            {
                var p = loop[i];
                var q = loop[(i + 1) % loop.Count];
                a += p.X * q.Y - q.X * p.Y;
            }
            return a / 2;
        }

        /// <summary>
        /// Crossing-number test; points on the boundary may go either way.
        /// </summary>
        private static bool Contains(IReadOnlyList<(double X, double Y)> loop, double x, double y)
        {
            bool inside = false;
            for (int i = 0, j = loop.Count - 1; i < loop.Count; j = i++)
            {
                var p = loop[i];
                var q = loop[j];
                if ((p.Y > y) != (q.Y > y) && x < (q.X - p.X) * (y - p.Y) / (q.Y - p.Y) + p.X)
                    inside = !inside;
            }
            return inside;
        }

        private static bool IsOnLoop(IReadOnlyList<(double X, double Y)> loop, double x, double y, double tol)
        {
            for (int i = 0; i < loop.Count; i++)
            {
                if (SegmentDistance(loop[i], loop[(i + 1) % loop.Count], x, y) <= tol)
                    return true;
            }
            return false;
        }

        private static double SegmentDistance((double X, double Y) a, (double X, double Y) b, double x, double y)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y;
            double len2 = dx * dx + dy * dy;
            double t = len2 > 0 ? Math.Max(0, Math.Min(1, ((x - a.X) * dx + (y - a.Y) * dy) / len2)) : 0;
            double ex = a.X + t * dx - x, ey = a.Y + t * dy - y;
            return Math.Sqrt(ex * ex + ey * ey);
        }

        /// <summary>
        /// The region of a point: -1 outside the area or in a hole, 0 the area, k the k-th
        /// embedded region (the last one added wins where they overlap).
        /// </summary>
        private int RegionAt(double x, double y)
        {
            if (!Contains(mOuter, x, y))
                return -1;
            if (mHoles.Any(h => Contains(h, x, y)))
                return -1;
            for (int i = mRegions.Count - 1; i >= 0; i--)
            {
                if (mRegions[i].Count >= 3 && Contains(mRegions[i], x, y))
                    return i + 1;
            }
            return 0;
        }

        private double MaxAreaOf(int region) => region <= 0 ? mOuterMaxArea : mRegionMaxArea[region - 1];

        /// <summary>
        /// The spacing of nodes along boundaries and lines for a largest element area: the option
        /// when set, else the side of an equilateral triangle of that area.
        /// </summary>
        private double SpacingFor(double maxArea)
        {
            if (mOptions.SegmentConstraintSpacing.HasValue)
                return mOptions.SegmentConstraintSpacing.Value;
            if (double.IsInfinity(maxArea))
                return double.PositiveInfinity;
            return Math.Sqrt(4 * maxArea / Math.Sqrt(3));
        }

        #endregion

        #region Triangulation

        private static long Key(int a, int b) => ((long)a << 32) | (uint)b;

        private static long SegmentKey(int a, int b) => a < b ? Key(a, b) : Key(b, a);

        private bool HasEdge(int a, int b) => mEdges.ContainsKey(Key(a, b)) || mEdges.ContainsKey(Key(b, a));

        private Tri AddTri(int a, int b, int c)
        {
            var t = new Tri { A = a, B = b, C = c };
            mTris.Add(t);
            mEdges[Key(a, b)] = t;
            mEdges[Key(b, c)] = t;
            mEdges[Key(c, a)] = t;
            mCreated.Add(t);
            mLast = t;
            return t;
        }

        private void KillTri(Tri t)
        {
            t.Dead = true;
            mDeadCount++;
            RemoveEdge(t.A, t.B, t);
            RemoveEdge(t.B, t.C, t);
            RemoveEdge(t.C, t.A, t);
        }

        private void RemoveEdge(int a, int b, Tri t)
        {
            if (mEdges.TryGetValue(Key(a, b), out Tri owner) && owner == t)
                mEdges.Remove(Key(a, b));
        }

        private bool InCircle(Tri t, double px, double py)
        {
            double adx = mX[t.A] - px, ady = mY[t.A] - py;
            double bdx = mX[t.B] - px, bdy = mY[t.B] - py;
            double cdx = mX[t.C] - px, cdy = mY[t.C] - py;
            double det = (adx * adx + ady * ady) * (bdx * cdy - cdx * bdy)
                       + (bdx * bdx + bdy * bdy) * (cdx * ady - adx * cdy)
                       + (cdx * cdx + cdy * cdy) * (adx * bdy - bdx * ady);
            return det > 0;
        }

        private double OrientOf(int a, int b, double px, double py) => Orient(mX[a], mY[a], mX[b], mY[b], px, py);

        /// <summary>
        /// A triangle holding the point: a walk from the last triangle made, or a search of all.
        /// </summary>
        private Tri Locate(double x, double y)
        {
            Tri t = mLast != null && !mLast.Dead ? mLast : mTris.LastOrDefault(tr => !tr.Dead);
            for (int step = 0; t != null && step < 4 * mTris.Count + 10; step++)
            {
                int[] v = { t.A, t.B, t.C };
                Tri next = null;
                for (int k = 0; k < 3 && next == null; k++)
                {
                    int i = (k + step) % 3;
                    int a = v[i], b = v[(i + 1) % 3];
                    if (OrientOf(a, b, x, y) < 0)
                    {
                        mEdges.TryGetValue(Key(b, a), out next);
                        if (next == null)
                            break;
                    }
                }
                if (next == null)
                {
                    if (OrientOf(t.A, t.B, x, y) >= 0 && OrientOf(t.B, t.C, x, y) >= 0 && OrientOf(t.C, t.A, x, y) >= 0)
                        return t;
                    break;
                }
                t = next;
            }
            Tri best = null;
            double bestValue = double.NegativeInfinity;
            foreach (var tr in mTris)
            {
                if (tr.Dead)
                    continue;
                double m = Math.Min(OrientOf(tr.A, tr.B, x, y), Math.Min(OrientOf(tr.B, tr.C, x, y), OrientOf(tr.C, tr.A, x, y)));
                if (m > bestValue)
                {
                    bestValue = m;
                    best = tr;
                }
            }
            return best;
        }

        /// <summary>
        /// Adds a point to the triangulation (Bowyer-Watson) and returns its node number; a point
        /// within the tolerance of a corner of the triangle holding it is that corner.
        /// </summary>
        private int Insert(double x, double y, bool isFixed)
        {
            mCreated.Clear();
            Tri t = Locate(x, y);
            foreach (int v in new[] { t.A, t.B, t.C })
            {
                if ((mX[v] - x) * (mX[v] - x) + (mY[v] - y) * (mY[v] - y) <= mTol * mTol)
                {
                    mFixed[v] |= isFixed;
                    return v;
                }
            }
            int p = mX.Count;
            mX.Add(x);
            mY.Add(y);
            mFixed.Add(isFixed);

            var cavity = new HashSet<Tri> { t };
            var stack = new Stack<Tri>();
            stack.Push(t);
            while (stack.Count > 0)
            {
                Tri c = stack.Pop();
                foreach (var (a, b) in new[] { (c.A, c.B), (c.B, c.C), (c.C, c.A) })
                {
                    if (mEdges.TryGetValue(Key(b, a), out Tri n) && !cavity.Contains(n) && InCircle(n, x, y))
                    {
                        cavity.Add(n);
                        stack.Push(n);
                    }
                }
            }

            // The cavity must be star-shaped from the point: a triangle whose outer edge the point
            // does not see is left out (this happens only through rounding).
            List<(int A, int B)> boundary;
            while (true)
            {
                boundary = new List<(int A, int B)>();
                Tri wrong = null;
                foreach (var c in cavity)
                {
                    foreach (var (a, b) in new[] { (c.A, c.B), (c.B, c.C), (c.C, c.A) })
                    {
                        if (mEdges.TryGetValue(Key(b, a), out Tri n) && cavity.Contains(n))
                            continue;
                        boundary.Add((a, b));
                        if (OrientOf(a, b, x, y) <= 0 && c != t)
                            wrong = c;
                    }
                }
                if (wrong == null)
                    break;
                cavity.Remove(wrong);
            }

            foreach (var c in cavity)
                KillTri(c);
            mCreated.Clear();
            foreach (var (a, b) in boundary)
                AddTri(a, b, p);
            foreach (var n in mCreated)
                n.Region = Classify(n);
            if (mTris.Count > 64 && mDeadCount > mTris.Count / 2)
            {
                mTris.RemoveAll(tr => tr.Dead);
                mDeadCount = 0;
            }
            return p;
        }

        private int Classify(Tri t)
        {
            if (t.A < 3 || t.B < 3 || t.C < 3)
                return -1;
            return RegionAt((mX[t.A] + mX[t.B] + mX[t.C]) / 3, (mY[t.A] + mY[t.B] + mY[t.C]) / 3);
        }

        #endregion

        #region Constraints

        /// <summary>
        /// The boundary, hole, region and line segments split where they cross or touch each other
        /// or a given point, each with the spacing of the region it lies in.
        /// </summary>
        private List<((double X, double Y) A, (double X, double Y) B, double Spacing)> ConstraintSegments()
        {
            var segs = new List<((double X, double Y) A, (double X, double Y) B, double Spacing)>();
            void AddLoop(List<(double X, double Y)> loop, double spacing)
            {
                for (int i = 0; i < loop.Count; i++)
                    segs.Add((loop[i], loop[(i + 1) % loop.Count], spacing));
            }
            double outerSpacing = SpacingFor(mOuterMaxArea);
            AddLoop(mOuter, outerSpacing);
            foreach (var h in mHoles)
                AddLoop(h, outerSpacing);
            for (int i = 0; i < mRegions.Count; i++)
                AddLoop(mRegions[i], Math.Min(outerSpacing, SpacingFor(mRegionMaxArea[i])));
            foreach (var line in mLines)
            {
                foreach (var piece in ClipToRegion(line.A, line.B))
                {
                    int region = RegionAt((piece.A.X + piece.B.X) / 2, (piece.A.Y + piece.B.Y) / 2);
                    segs.Add((piece.A, piece.B, SpacingFor(MaxAreaOf(Math.Max(0, region)))));
                }
            }

            var splits = segs.Select(s => new List<double>()).ToList();
            for (int i = 0; i < segs.Count; i++)
            {
                for (int j = i + 1; j < segs.Count; j++)
                    Intersect(segs[i], segs[j], splits[i], splits[j]);
                foreach (var p in mPoints)
                {
                    double t = InnerParameter(segs[i].A, segs[i].B, p);
                    if (!double.IsNaN(t))
                        splits[i].Add(t);
                }
            }

            var result = new List<((double X, double Y) A, (double X, double Y) B, double Spacing)>();
            for (int i = 0; i < segs.Count; i++)
            {
                var (a, b, spacing) = segs[i];
                var ts = new List<double> { 0 };
                ts.AddRange(splits[i].OrderBy(t => t));
                ts.Add(1);
                double len = Dist(a, b);
                (double X, double Y) At(double t) => (a.X + t * (b.X - a.X), a.Y + t * (b.Y - a.Y));
                for (int k = 0; k + 1 < ts.Count; k++)
                {
                    if ((ts[k + 1] - ts[k]) * len > mTol)
                        result.Add((At(ts[k]), At(ts[k + 1]), spacing));
                }
            }
            return result;
        }

        /// <summary>
        /// The parameter along a-b of a point lying on the segment away from its ends, else NaN.
        /// </summary>
        private double InnerParameter((double X, double Y) a, (double X, double Y) b, (double X, double Y) p)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y;
            double len2 = dx * dx + dy * dy;
            if (len2 <= 0)
                return double.NaN;
            double t = ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / len2;
            double len = Math.Sqrt(len2);
            if (t * len <= mTol || (1 - t) * len <= mTol)
                return double.NaN;
            return SegmentDistance(a, b, p.X, p.Y) <= mTol ? t : double.NaN;
        }

        private void Intersect(((double X, double Y) A, (double X, double Y) B, double S) s1, ((double X, double Y) A, (double X, double Y) B, double S) s2,
            List<double> splits1, List<double> splits2)
        {
            double d1x = s1.B.X - s1.A.X, d1y = s1.B.Y - s1.A.Y;
            double d2x = s2.B.X - s2.A.X, d2y = s2.B.Y - s2.A.Y;
            double den = d1x * d2y - d1y * d2x;
            double l1 = Math.Sqrt(d1x * d1x + d1y * d1y), l2 = Math.Sqrt(d2x * d2x + d2y * d2y);
            if (Math.Abs(den) > 1e-12 * l1 * l2)
            {
                double ex = s2.A.X - s1.A.X, ey = s2.A.Y - s1.A.Y;
                double t = (ex * d2y - ey * d2x) / den;
                double u = (ex * d1y - ey * d1x) / den;
                bool onFirst = t * l1 >= -mTol && (1 - t) * l1 >= -mTol;
                bool onSecond = u * l2 >= -mTol && (1 - u) * l2 >= -mTol;
                if (onFirst && onSecond)
                {
                    if (t * l1 > mTol && (1 - t) * l1 > mTol)
                        splits1.Add(t);
                    if (u * l2 > mTol && (1 - u) * l2 > mTol)
                        splits2.Add(u);
                }
                return;
            }
            // Parallel: where they overlap, each one's ends split the other.
            foreach (var p in new[] { s2.A, s2.B })
            {
                double t = InnerParameter(s1.A, s1.B, p);
                if (!double.IsNaN(t))
                    splits1.Add(t);
            }
            foreach (var p in new[] { s1.A, s1.B })
            {
                double u = InnerParameter(s2.A, s2.B, p);
                if (!double.IsNaN(u))
                    splits2.Add(u);
            }
        }

        /// <summary>
        /// The pieces of the line inside the area and outside its holes.
        /// </summary>
        private IEnumerable<((double X, double Y) A, (double X, double Y) B)> ClipToRegion((double X, double Y) a, (double X, double Y) b)
        {
            var ts = new List<double> { 0, 1 };
            foreach (var loop in new[] { mOuter }.Concat(mHoles))
            {
                for (int i = 0; i < loop.Count; i++)
                {
                    var l1 = new List<double>();
                    Intersect((a, b, 0), (loop[i], loop[(i + 1) % loop.Count], 0), l1, new List<double>());
                    ts.AddRange(l1);
                }
            }
            ts.Sort();
            double len = Dist(a, b);
            for (int k = 0; k + 1 < ts.Count; k++)
            {
                if ((ts[k + 1] - ts[k]) * len <= mTol)
                    continue;
                double tm = (ts[k] + ts[k + 1]) / 2;
                double mx = a.X + tm * (b.X - a.X), my = a.Y + tm * (b.Y - a.Y);
                bool onEdge = IsOnLoop(mOuter, mx, my, mTol) || mHoles.Any(h => IsOnLoop(h, mx, my, mTol));
                if (onEdge || RegionAt(mx, my) >= 0)
                    yield return ((a.X + ts[k] * (b.X - a.X), a.Y + ts[k] * (b.Y - a.Y)), (a.X + ts[k + 1] * (b.X - a.X), a.Y + ts[k + 1] * (b.Y - a.Y)));
            }
        }

        /// <summary>
        /// True when a node lies strictly inside the circle on the subsegment as diameter, or the
        /// subsegment is not an edge of the triangulation.
        /// </summary>
        private bool IsEncroached(int a, int b)
        {
            if (!HasEdge(a, b))
                return true;
            foreach (var key in new[] { Key(a, b), Key(b, a) })
            {
                if (!mEdges.TryGetValue(key, out Tri t))
                    continue;
                int v = t.A != a && t.A != b ? t.A : t.B != a && t.B != b ? t.B : t.C;
                if (v < 3)
                    continue;
                if (Encroaches(a, b, mX[v], mY[v]))
                    return true;
            }
            return false;
        }

        private bool Encroaches(int a, int b, double x, double y)
        {
            double dot = (mX[a] - x) * (mX[b] - x) + (mY[a] - y) * (mY[b] - y);
            double len2 = (mX[a] - mX[b]) * (mX[a] - mX[b]) + (mY[a] - mY[b]) * (mY[a] - mY[b]);
            return dot < -1e-9 * len2;
        }

        private double Length(int a, int b) => Math.Sqrt((mX[a] - mX[b]) * (mX[a] - mX[b]) + (mY[a] - mY[b]) * (mY[a] - mY[b]));

        /// <summary>
        /// Splits the subsegment at its middle; false when it is too short to split.
        /// </summary>
        private bool SplitSubsegment(int a, int b)
        {
            if (Length(a, b) <= mMinSegment)
                return false;
            mSubsegments.Remove(SegmentKey(a, b));
            int m = Insert((mX[a] + mX[b]) / 2, (mY[a] + mY[b]) / 2, true);
            if (m != a && m != b)
            {
                mSubsegments.Add(SegmentKey(a, m));
                mSubsegments.Add(SegmentKey(m, b));
            }
            return true;
        }

        private static (int A, int B) Decode(long key) => ((int)(key >> 32), (int)(key & 0xffffffff));

        #endregion

        #region Refinement

        private double TriArea(Tri t) => Orient(mX[t.A], mY[t.A], mX[t.B], mY[t.B], mX[t.C], mY[t.C]) / 2;

        /// <summary>
        /// The smallest and largest angle and shortest side of a triangle.
        /// </summary>
        private (double Min, double Max, double Shortest) Angles(Tri t)
        {
            double a = Length(t.B, t.C), b = Length(t.C, t.A), c = Length(t.A, t.B);
            double Angle(double opposite, double s1, double s2) => Math.Acos(Math.Max(-1, Math.Min(1, (s1 * s1 + s2 * s2 - opposite * opposite) / (2 * s1 * s2))));
            double aa = Angle(a, b, c), bb = Angle(b, c, a), cc = Math.PI - aa - bb;
            return (Math.Min(aa, Math.Min(bb, cc)), Math.Max(aa, Math.Max(bb, cc)), Math.Min(a, Math.Min(b, c)));
        }

        private bool IsBad(Tri t)
        {
            if (TriArea(t) > MaxAreaOf(t.Region) * (1 + 1e-9))
                return true;
            var (min, max, shortest) = Angles(t);
            if (shortest <= 2 * mMinSegment)
                return false;
            if (min < Math.Min(mOptions.MinimumAngle, mAngleCap) - 1e-9)
                return true;
            return mOptions.MaximumAngle.HasValue && max > Math.Max(mOptions.MaximumAngle.Value, 2 * Math.PI / 3) + 1e-9;
        }

        private (double X, double Y) Circumcentre(Tri t)
        {
            double ax = mX[t.A], ay = mY[t.A];
            double bx = mX[t.B] - ax, by = mY[t.B] - ay;
            double cx = mX[t.C] - ax, cy = mY[t.C] - ay;
            double d = 2 * (bx * cy - by * cx);
            double b2 = bx * bx + by * by, c2 = cx * cx + cy * cy;
            return (ax + (cy * b2 - by * c2) / d, ay + (bx * c2 - cx * b2) / d);
        }

        private bool Refine(Func<bool> isCancelled)
        {
            var queue = new Queue<Tri>(mTris.Where(t => !t.Dead && t.Region >= 0));
            int steps = 0;
            while (queue.Count > 0 && mX.Count < mPointLimit)
            {
                if ((++steps & 255) == 0 && isCancelled != null && isCancelled())
                    return false;
                Tri t = queue.Dequeue();
                if (t.Dead || t.Region < 0 || !IsBad(t))
                    continue;
                var c = Circumcentre(t);
                var encroached = mSubsegments.Select(Decode).Where(s => Encroaches(s.A, s.B, c.X, c.Y)).ToList();
                if (encroached.Count > 0)
                {
                    var made = new List<Tri>();
                    foreach (var s in encroached)
                    {
                        if (SplitSubsegment(s.A, s.B))
                            made.AddRange(mCreated);
                    }
                    if (made.Count == 0)
                        continue;
                    foreach (var n in made.Where(n => !n.Dead && n.Region >= 0))
                        queue.Enqueue(n);
                    if (!t.Dead)
                        queue.Enqueue(t);
                    continue;
                }
                if (RegionAt(c.X, c.Y) < 0 || double.IsNaN(c.X))
                    c = ((mX[t.A] + mX[t.B] + mX[t.C]) / 3, (mY[t.A] + mY[t.B] + mY[t.C]) / 3);
                int before = mX.Count;
                Insert(c.X, c.Y, false);
                if (mX.Count == before)
                    continue;
                foreach (var n in mCreated.Where(n => n.Region >= 0).ToList())
                    queue.Enqueue(n);
            }
            return true;
        }

        /// <summary>
        /// Moves each free node toward the middle of its neighbours where that keeps its elements
        /// turned the right way and within their largest area.
        /// </summary>
        private void Smooth()
        {
            var star = new Dictionary<int, List<Tri>>();
            foreach (var t in mTris.Where(t => !t.Dead))
            {
                foreach (int v in new[] { t.A, t.B, t.C })
                {
                    if (!star.TryGetValue(v, out var list))
                        star[v] = list = new List<Tri>();
                    list.Add(t);
                }
            }
            for (int pass = 0; pass < 3; pass++)
            {
                foreach (var pair in star)
                {
                    int v = pair.Key;
                    if (v < 3 || mFixed[v] || pair.Value.Any(t => t.Region < 0))
                        continue;
                    var neighbours = pair.Value.SelectMany(t => new[] { t.A, t.B, t.C }).Where(n => n != v).Distinct().ToList();
                    double ox = mX[v], oy = mY[v];
                    double minBefore = pair.Value.Min(t => Angles(t).Min);
                    mX[v] = neighbours.Average(n => mX[n]);
                    mY[v] = neighbours.Average(n => mY[n]);
                    bool ok = pair.Value.All(t => TriArea(t) > 0 && TriArea(t) <= MaxAreaOf(t.Region) * (1 + 1e-9))
                              && pair.Value.Min(t => Angles(t).Min) >= minBefore;
                    if (!ok)
                    {
                        mX[v] = ox;
                        mY[v] = oy;
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Makes the mesh. Returns false (and no mesh) when cancelled or when the boundary has
        /// fewer than three corners.
        /// </summary>
        public bool Generate(Func<bool> isCancelled = null)
        {
            mNodes = new List<MeshNode>();
            mElements = new List<MeshElement>();
            if (mOuter.Count < 3)
                return false;

            double minX = mOuter.Min(p => p.X), maxX = mOuter.Max(p => p.X);
            double minY = mOuter.Min(p => p.Y), maxY = mOuter.Max(p => p.Y);
            double size = Math.Max(maxX - minX, maxY - minY);
            mTol = Math.Max(mTolerance, size * 1e-9);
            double cx = (minX + maxX) / 2, cy = (minY + maxY) / 2;
            foreach (var (x, y) in new[] { (cx - 20 * size, cy - 10 * size), (cx + 20 * size, cy - 10 * size), (cx, cy + 20 * size) })
            {
                mX.Add(x);
                mY.Add(y);
                mFixed.Add(true);
            }
            AddTri(0, 1, 2).Region = -1;

            var segments = ConstraintSegments();
            double finest = segments.Count > 0 ? segments.Min(s => s.Spacing) : double.PositiveInfinity;
            mMinSegment = Math.Max(mTol * 4, (double.IsInfinity(finest) ? size : finest) / 64);

            foreach (var (a, b, spacing) in segments)
            {
                double len = Dist(a, b);
                int n = double.IsInfinity(spacing) ? 1 : Math.Max(1, (int)Math.Ceiling(len / spacing - 1e-6));
                int prev = Insert(a.X, a.Y, true);
                for (int k = 1; k <= n; k++)
                {
                    double t = (double)k / n;
                    int next = Insert(a.X + t * (b.X - a.X), a.Y + t * (b.Y - a.Y), true);
                    if (next != prev)
                        mSubsegments.Add(SegmentKey(prev, next));
                    prev = next;
                }
                if (isCancelled != null && isCancelled())
                    return false;
            }
            foreach (var p in mPoints)
            {
                if (RegionAt(p.X, p.Y) >= 0 || IsOnLoop(mOuter, p.X, p.Y, mTol) || mHoles.Any(h => IsOnLoop(h, p.X, p.Y, mTol)))
                    Insert(p.X, p.Y, true);
            }

            // Make every boundary piece an edge of the mesh.
            for (bool changed = true; changed && mX.Count < mPointLimit;)
            {
                changed = false;
                foreach (var key in mSubsegments.ToList())
                {
                    var (a, b) = Decode(key);
                    if (mSubsegments.Contains(key) && IsEncroached(a, b) && SplitSubsegment(a, b))
                        changed = true;
                }
                if (isCancelled != null && isCancelled())
                    return false;
            }
            foreach (var t in mTris.Where(t => !t.Dead))
                t.Region = Classify(t);

            if (!Refine(isCancelled))
                return false;
            if (mOptions.SmoothMesh)
                Smooth();

            var nodeOf = new Dictionary<int, MeshNode>();
            MeshNode NodeOf(int v)
            {
                if (!nodeOf.TryGetValue(v, out MeshNode n))
                {
                    Point3D g = mPlane.LocalToGlobal(new Point3D(mX[v], mY[v], 0));
                    n = new MeshNode(g.X, g.Y, g.Z, mNodes.Count, mFixed[v]);
                    nodeOf.Add(v, n);
                    mNodes.Add(n);
                }
                return n;
            }
            foreach (var t in mTris.Where(t => !t.Dead && t.Region >= 0))
            {
                t.Region = Classify(t);
                if (t.Region >= 0)
                    mElements.Add(new MeshElement(new IPoint3D[] { NodeOf(t.A), NodeOf(t.B), NodeOf(t.C) }, t.Region));
            }
            return true;
        }

        /// <summary>
        /// A mesh for drawing a flat area: its boundary (inset by the shrink length) less its holes
        /// (grown by it), in as few triangles as the shape allows. Null when the boundary has no area.
        /// </summary>
        public static BasicMesh DrawingMesh(IEnumerable<IPoint3D> outline, IEnumerable<IEnumerable<IPoint3D>> holes, double shrinkLength)
        {
            var corners = outline.ToList();
            Plane3D plane = null;
            for (int i = 2; i < corners.Count && plane == null; i++)
                plane = Plane3D.TryConstructPlane3D(corners[0], corners[1], corners[i]);
            if (plane == null)
                return null;
            var mesher = new AreaMesher(plane, MesherOptions.Default.WithMinAngle(0).WithSmoothMesh(false), 0);
            var outer = mesher.LocalLoop(corners);
            if (SignedArea(outer) < 0)
                outer.Reverse();
            mesher.mOuter = Offset(outer, shrinkLength);
            foreach (var hole in holes)
            {
                var h = mesher.LocalLoop(hole);
                if (h.Count < 3)
                    continue;
                if (SignedArea(h) > 0)
                    h.Reverse();
                mesher.mHoles.Add(Offset(h, shrinkLength));
            }
            if (!mesher.Generate())
                return null;
            var index = mesher.Nodes.Select((n, i) => (n, i)).ToDictionary(p => p.n, p => p.i);
            return new BasicMesh(mesher.Nodes, mesher.Elements.SelectMany(e => e.CornerPoints.Select(c => index[(MeshNode)c])));
        }

        /// <summary>
        /// The loop with each side moved to its left by the distance (mitred corners, each corner
        /// moved at most three times the distance); the loop itself when the result turns over.
        /// </summary>
        private static List<(double X, double Y)> Offset(List<(double X, double Y)> loop, double distance)
        {
            if (distance <= 0 || loop.Count < 3)
                return loop;
            var result = new List<(double X, double Y)>();
            for (int i = 0; i < loop.Count; i++)
            {
                var p = loop[(i + loop.Count - 1) % loop.Count];
                var v = loop[i];
                var q = loop[(i + 1) % loop.Count];
                (double X, double Y) LeftNormal((double X, double Y) a, (double X, double Y) b)
                {
                    double l = Dist(a, b);
                    return l > 0 ? (-(b.Y - a.Y) / l, (b.X - a.X) / l) : (0, 0);
                }
                var n1 = LeftNormal(p, v);
                var n2 = LeftNormal(v, q);
                double f = 1 + n1.X * n2.X + n1.Y * n2.Y;
                double mx = f > 1e-9 ? (n1.X + n2.X) / f : n1.X, my = f > 1e-9 ? (n1.Y + n2.Y) / f : n1.Y;
                double m = Math.Sqrt(mx * mx + my * my);
                if (m > 3)
                {
                    mx *= 3 / m;
                    my *= 3 / m;
                }
                result.Add((v.X + distance * mx, v.Y + distance * my));
            }
            double before = SignedArea(loop), after = SignedArea(result);
            return Math.Sign(before) == Math.Sign(after) && Math.Abs(after) > 0 ? result : loop;
        }
    }
}
