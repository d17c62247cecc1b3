using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Results
{
    /// <summary>
    /// The results of a plate at its corner nodes (3 or 4, in the order of the plate's nodes) and
    /// at its centroid. Values inside the plate are interpolated linearly from the corners.
    /// </summary>
    public class PlateResult : Result, IPlateResult
    {
        public PlateResult(Plate plate, IReadOnlyList<IPoint3D> corners, IReadOnlyList<PlateResultLocation> cornerResults, PlateResultLocation centroid)
            : base(plate)
        {
            if (corners.Count != cornerResults.Count)
                throw new ArgumentException("A plate result needs one result per corner.");
            ModelObject = plate;
            mCorners = corners.ToArray();
            mCornerResults = cornerResults.ToArray();
            mCentroid = centroid;
        }

        /// <summary>The factored sum of results of the same plate.</summary>
        public static PlateResult Combine(IEnumerable<(PlateResult Result, double Factor)> parts)
        {
            var list = parts.Where(p => p.Result != null).ToList();
            if (list.Count == 0)
                return null;
            var first = list[0].Result;
            var corners = Enumerable.Range(0, first.mCornerResults.Length)
                .Select(i => PlateResultLocation.Combine(list.Select(p => (p.Result.mCornerResults[i], p.Factor)))).ToArray();
            return new PlateResult(first.ModelObject, first.mCorners, corners, PlateResultLocation.Combine(list.Select(p => (p.Result.mCentroid, p.Factor))));
        }

        /// <summary>The highest or lowest stored values, location by location, of results of the same plate.</summary>
        public static PlateResult Envelope(IEnumerable<PlateResult> results, bool high)
        {
            var list = results.Where(r => r != null).ToList();
            if (list.Count == 0)
                return null;
            var first = list[0];
            var corners = Enumerable.Range(0, first.mCornerResults.Length)
                .Select(i => PlateResultLocation.Envelope(list.Select(r => r.mCornerResults[i]), high)).ToArray();
            return new PlateResult(first.ModelObject, first.mCorners, corners, PlateResultLocation.Envelope(list.Select(r => r.mCentroid), high));
        }

        /// <summary>The plate (or meshed plate).</summary>
        public Plate ModelObject { get; }

        public string Name => ModelObject.Name;

        /// <summary>The corner results followed by the centroid result.</summary>
        public IReadOnlyList<IPlateResultLocation> AllLocations => mCornerResults.Cast<IPlateResultLocation>().Append(mCentroid).ToList();

        /// <summary>The result at corner <paramref name="i"/>.</summary>
        public IPlateResultLocation Result(int i) => mCornerResults[i];

        public IReadOnlyList<double> Forces(PlateLocalForce force) => mCornerResults.Select(r => r[force]).ToList();

        public IReadOnlyList<double> Forces(PlateGlobalForce force) => mCornerResults.Select(r => r[force]).ToList();

        public IReadOnlyList<double> Stresses(PlateLocalStress stress, PlatePlane plane) => mCornerResults.Select(r => r[stress, plane]).ToList();

        public IReadOnlyList<double> Stresses(PlateGlobalStress stress, PlatePlane plane) => mCornerResults.Select(r => r[stress, plane]).ToList();

        public IReadOnlyList<double> Stresses(PlatePrincipalStress stress, PlatePlane plane) => mCornerResults.Select(r => r[stress, plane]).ToList();

        public IReadOnlyList<double> Displacements(PlateDisplacement displacement) => mCornerResults.Select(r => r[displacement]).ToList();

        /// <summary>The bearing pressures at the corners.</summary>
        public IReadOnlyList<double> BearingPressures() => mCornerResults.Select(r => r.BearingPressure).ToList();

        /// <summary>The range of the bearing pressure over the corners and centroid.</summary>
        public ResultRange BearingPressureRange(string id)
            => ResultRange.FromValues(AllLocations.Select(l => l.BearingPressure), ETUnit.PRESSURE_UNIT, id ?? Name);

        public double? Force(PlateLocalForce force, PlanarLocation location) => At(location)?[force];

        public double? Force(PlateGlobalForce force, PlanarLocation location) => At(location)?[force];

        public double? Stress(PlateLocalStress stress, PlanarLocation location, PlatePlane plane) => At(location)?[stress, plane];

        public double? Stress(PlateGlobalStress stress, PlanarLocation location, PlatePlane plane) => At(location)?[stress, plane];

        public double? Stress(PlatePrincipalStress stress, PlanarLocation location, PlatePlane plane) => At(location)?[stress, plane];

        public double? Displacement(PlateDisplacement displacement, PlanarLocation location) => At(location)?[displacement];

        public double? BearingPressure(PlanarLocation location) => At(location)?.BearingPressure;

        /// <summary>
        /// The results at a point of the plate, interpolated linearly over the triangle (a quad is
        /// split along its first diagonal) that holds the point's projection on the plate; null
        /// when the point is off the plate.
        /// </summary>
        public IPlateResultLocation ResultAtPoint(double x, double y, double z)
        {
            var p = new[] { x, y, z };
            for (int t = 0; t + 2 < mCorners.Length; t++)
            {
                int a = 0, b = t + 1, c = t + 2;
                var w = Barycentric(p, mCorners[a], mCorners[b], mCorners[c]);
                if (w != null)
                    return PlateResultLocation.Combine(new[] { (mCornerResults[a], w[0]), (mCornerResults[b], w[1]), (mCornerResults[c], w[2]) });
            }
            return null;
        }

        private PlateResultLocation At(PlanarLocation location)
        {
            if (location == PlanarLocation.Centroid)
                return mCentroid;
            int i = location - PlanarLocation.Node1;
            return i < mCornerResults.Length ? mCornerResults[i] : null;
        }

        /// <summary>Weights of the corners for the point's projection, or null outside the triangle.</summary>
        private static double[] Barycentric(double[] p, IPoint3D a, IPoint3D b, IPoint3D c)
        {
            double[] v0 = { b.X - a.X, b.Y - a.Y, b.Z - a.Z };
            double[] v1 = { c.X - a.X, c.Y - a.Y, c.Z - a.Z };
            double[] v2 = { p[0] - a.X, p[1] - a.Y, p[2] - a.Z };
            double Dot(double[] u, double[] v) => u[0] * v[0] + u[1] * v[1] + u[2] * v[2];
            double d00 = Dot(v0, v0), d01 = Dot(v0, v1), d11 = Dot(v1, v1), d20 = Dot(v2, v0), d21 = Dot(v2, v1);
            double denominator = d00 * d11 - d01 * d01;
            if (Math.Abs(denominator) <= double.Epsilon)
                return null;
            double v = (d11 * d20 - d01 * d21) / denominator;
            double w = (d00 * d21 - d01 * d20) / denominator;
            double u = 1 - v - w;
            const double tolerance = -1e-9;
            if (u < tolerance || v < tolerance || w < tolerance)
                return null;
            return new[] { u, v, w };
        }

        private readonly IPoint3D[] mCorners;
        private readonly PlateResultLocation[] mCornerResults;
        private readonly PlateResultLocation mCentroid;
    }
}
