using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Results
{
    /// <summary>
    /// The six global displacements and six global reactions of a node, and in a time history
    /// step its six global velocities and accelerations (zero elsewhere).
    /// </summary>
    public class NodeResult : Result, INodeResult
    {
        /// <summary>
        /// Results of <paramref name="node"/>; <paramref name="displacements"/> and
        /// <paramref name="reactions"/> hold DX..RZ (missing values are zero).
        /// </summary>
        public NodeResult(Node node, IReadOnlyList<double> displacements, IReadOnlyList<double> reactions)
            : base(node)
        {
            ModelObject = node;
            UndisplacedLocation = new Point3D(node.X, node.Y, node.Z);
            mDisplacements = Six(displacements);
            mReactions = Six(reactions);
        }

        /// <summary>
        /// The factored sum of results of the same node (combinations and superposition).
        /// </summary>
        public static NodeResult Combine(IEnumerable<(NodeResult Result, double Factor)> parts)
        {
            var list = parts.Where(p => p.Result != null).ToList();
            if (list.Count == 0)
                return null;
            var d = new double[6];
            var r = new double[6];
            var v = new double[6];
            var a = new double[6];
            foreach (var (result, factor) in list)
            {
                for (int i = 0; i < 6; i++)
                {
                    d[i] += factor * result.mDisplacements[i];
                    r[i] += factor * result.mReactions[i];
                    v[i] += factor * result.mVelocities[i];
                    a[i] += factor * result.mAccelerations[i];
                }
            }
            var combined = new NodeResult(list[0].Result.ModelObject, d, r);
            combined.SetMotion(v, a);
            return combined;
        }

        /// <summary>
        /// The highest (<paramref name="high"/>) or lowest value of each displacement and reaction.
        /// </summary>
        public static NodeResult Envelope(IEnumerable<NodeResult> results, bool high)
        {
            var list = results.Where(r => r != null).ToList();
            if (list.Count == 0)
                return null;
            double Pick(IEnumerable<double> v) => high ? v.Max() : v.Min();
            var d = Enumerable.Range(0, 6).Select(i => Pick(list.Select(r => r.mDisplacements[i]))).ToArray();
            var r2 = Enumerable.Range(0, 6).Select(i => Pick(list.Select(r => r.mReactions[i]))).ToArray();
            var envelope = new NodeResult(list[0].ModelObject, d, r2);
            envelope.SetMotion(Enumerable.Range(0, 6).Select(i => Pick(list.Select(r => r.mVelocities[i]))).ToArray(),
                               Enumerable.Range(0, 6).Select(i => Pick(list.Select(r => r.mAccelerations[i]))).ToArray());
            return envelope;
        }

        /// <summary>The node.</summary>
        public Node ModelObject { get; }

        /// <summary>The node's name.</summary>
        public string NodeName => ModelObject.Name;

        /// <summary>The node location before displacement.</summary>
        public IPoint3D UndisplacedLocation { get; }

        public double Displacement(GlobalDOF dof) => mDisplacements[(int)dof];

        public double Reaction(GlobalDOF dof) => mReactions[(int)dof];

        /// <summary>The velocity along or about a global axis (time history steps; zero otherwise).</summary>
        public double Velocity(GlobalDOF dof) => mVelocities[(int)dof];

        /// <summary>The acceleration along or about a global axis (time history steps; zero otherwise).</summary>
        public double Acceleration(GlobalDOF dof) => mAccelerations[(int)dof];

        /// <summary>
        /// Gives the node its velocities and accelerations (DX..RZ; missing values are zero), as a
        /// time history step finds them.
        /// </summary>
        public void SetMotion(IReadOnlyList<double> velocities, IReadOnlyList<double> accelerations)
        {
            mVelocities = Six(velocities);
            mAccelerations = Six(accelerations);
        }

        public double DX() => mDisplacements[0];

        public double DY() => mDisplacements[1];

        public double DZ() => mDisplacements[2];

        /// <summary>A displacement or a reaction by its result name.</summary>
        public double this[NodeResults result] => result.IsDisplacement() ? Displacement(result.DOF()) : Reaction(result.DOF());

        /// <summary>The node location moved by its (unscaled) translations.</summary>
        public IPoint3D DisplacedLocation()
            => new Point3D(UndisplacedLocation.X + DX(), UndisplacedLocation.Y + DY(), UndisplacedLocation.Z + DZ());

        private static double[] Six(IReadOnlyList<double> values)
        {
            var result = new double[6];
            for (int i = 0; values != null && i < 6 && i < values.Count; i++)
                result[i] = values[i];
            return result;
        }

        private readonly double[] mDisplacements;
        private readonly double[] mReactions;
        private double[] mVelocities = new double[6];
        private double[] mAccelerations = new double[6];
    }
}
