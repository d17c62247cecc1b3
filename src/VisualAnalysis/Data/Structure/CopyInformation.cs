using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.VisualAnalysis.Data.Loads;

namespace IXRARIX.VisualAnalysis.Data.Structure
{
    /// <summary>
    /// What the user chose in the copy dialog: the objects and loads to copy and the pattern
    /// (rectangular, circular, mirror or linear) that places the copies. Each copy is a mapping of
    /// the original points (<see cref="Placements"/>).
    /// </summary>
    public class CopyInformation
    {
        public enum CopyMethod
        {
            Rectangular,
            Circular,
            Mirror,
            Linear
        }

        /// <param name="objects">The model objects to copy.</param>
        /// <param name="loads">The loads offered for copying.</param>
        /// <param name="points">The model's points the circular and mirror patterns can refer to.</param>
        public CopyInformation(IEnumerable<StructureObject> objects, IEnumerable<Load> loads, IReadOnlyList<INamedPoint> points)
        {
            Objects = objects?.ToList() ?? new List<StructureObject>();
            Loads = loads?.ToList() ?? new List<Load>();
            points = points ?? new List<INamedPoint>();
            Rectangular = new RectangularPattern();
            Circular = new CircularPattern(points);
            Mirror = new MirrorPattern(points);
            Linear = new LinearPattern();
        }

        public List<StructureObject> Objects { get; }

        public List<Load> Loads { get; }

        public CopyMethod Method { get; set; }

        public RectangularPattern Rectangular { get; }

        public CircularPattern Circular { get; }

        public MirrorPattern Mirror { get; }

        public LinearPattern Linear { get; }

        /// <summary>
        /// Null when the chosen pattern can make copies, otherwise why not.
        /// </summary>
        public string IsValid()
        {
            if (!Objects.Any())
            {
                return "Please select something to copy.";
            }
            switch (Method)
            {
                case CopyMethod.Circular: return Circular.IsValid();
                case CopyMethod.Mirror: return Mirror.IsValid() ?? (Mirror.Plane == null ? "Please specify the mirror plane." : null);
                case CopyMethod.Linear: return Linear.IsValid();
                default: return Rectangular.IsValid();
            }
        }

        /// <summary>
        /// True when circular copies turn the beta angle of members parallel to the axis.
        /// </summary>
        public bool RotatesBeta => Method == CopyMethod.Circular && Circular.RotateBetaAngle;

        /// <summary>
        /// The unit axis circular copies turn about.
        /// </summary>
        public Vector3D CircularAxis => Circular.RotationAxis == Cartesian.X ? new Vector3D(1, 0, 0) : Circular.RotationAxis == Cartesian.Y ? new Vector3D(0, 1, 0) : new Vector3D(0, 0, 1);

        /// <summary>
        /// One mapping per copy: where each original point goes; with the rotation angle of the
        /// copy (zero but for circular copies).
        /// </summary>
        public List<Tuple<Func<IPoint3D, Point3D>, double>> Placements()
        {
            var placements = new List<Tuple<Func<IPoint3D, Point3D>, double>>();
            switch (Method)
            {
                case CopyMethod.Rectangular:
                    for (int i = 0; i <= Rectangular.CopiesX; i++)
                        for (int j = 0; j <= Rectangular.CopiesY; j++)
                            for (int k = 0; k <= Rectangular.CopiesZ; k++)
                                if (i + j + k > 0)
                                    placements.Add(Offset(i * Rectangular.SpacingX, j * Rectangular.SpacingY, k * Rectangular.SpacingZ));
                    break;
                case CopyMethod.Linear:
                    for (int i = 1; i <= Linear.Copies; i++)
                        placements.Add(Offset(i * Linear.SpacingX, i * Linear.SpacingY, i * Linear.SpacingZ));
                    break;
                case CopyMethod.Mirror:
                    var plane = Mirror.Plane;
                    placements.Add(Tuple.Create<Func<IPoint3D, Point3D>, double>(p => plane.Mirror(p), 0.0));
                    break;
                case CopyMethod.Circular:
                    var c = Circular.CenterPoint;
                    var center = new Point3D(c.X, c.Y, c.Z);
                    var axis = CircularAxis;
                    for (int i = 1; i <= Circular.Copies; i++)
                    {
                        double angle = i * Circular.IncrementAngle;
                        placements.Add(Tuple.Create<Func<IPoint3D, Point3D>, double>(p => Rotate(p, center, axis, angle), angle));
                    }
                    break;
            }
            return placements;
        }

        private static Tuple<Func<IPoint3D, Point3D>, double> Offset(double x, double y, double z)
            => Tuple.Create<Func<IPoint3D, Point3D>, double>(p => new Point3D(p.X + x, p.Y + y, p.Z + z), 0.0);

        /// <summary>
        /// The point turned by the angle (radians) about the unit axis through the center.
        /// </summary>
        public static Point3D Rotate(IPoint3D p, IPoint3D center, Vector3D u, double angle)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            double x = p.X - center.X, y = p.Y - center.Y, z = p.Z - center.Z;
            double d = u.X * x + u.Y * y + u.Z * z;
            double cx = u.Y * z - u.Z * y, cy = u.Z * x - u.X * z, cz = u.X * y - u.Y * x;
            return new Point3D(center.X + x * c + cx * s + u.X * d * (1 - c),
                               center.Y + y * c + cy * s + u.Y * d * (1 - c),
                               center.Z + z * c + cz * s + u.Z * d * (1 - c));
        }
    }
}
