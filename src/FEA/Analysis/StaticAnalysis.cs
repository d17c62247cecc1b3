/*
 * Runs linear static analysis for an FEModel. The first Run call calls Prepare, which builds
 * member and plate elements and marks fixed and locked DOFs. Prepare then numbers equations in
 * node order, sizes a skyline profile, assembles K and factors it, keeping the matrix and the
 * DOF-to-equation map for every later case. Each Run builds the load vector and prescribed support
 * displacements, then solves the free equations. It then recovers element forces, spring forces
 * and support reactions, and finishes with a statics check. Every global DOF array is laid out
 * node-major as node index × 6 + DOF.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;
using IXRARIX.FEA.Interop;
using IXRARIX.FEA.Model;
using IXRARIX.FEA.Results;
using IXRARIX.FEA.Results.Engine;

namespace IXRARIX.FEA.Analysis
{
    /// <summary>
    /// Linear static analysis of an FEModel: assembles K once (nodes renumbered by reverse
    /// Cuthill-McKee, skyline storage, Cholesky), then solves K u = f for each load case and
    /// recovers node, member, plate and spring results. DOFs with no stiffness at all (e.g. the
    /// rotations of a node that only truss members reach) are locked and counted. A zero or
    /// negative pivot throws FEAStopException(NONPOSITIVE_DEFINITE_STIFFNESS) naming the node.
    /// </summary>
    public class StaticAnalysis
    {
        /// <summary>
        /// The model is read again on each call, so its nodes, elements and springs are expected to
        /// stay the same between the first Run and later ones.
        /// </summary>
        private readonly FEModel mModel;
        private readonly AnalysisPerformance mPerformance;
        private MemberElement[] mMembers;
        private PlateElement[] mPlates;
        /// <summary>
        /// Indexed by node × 6 + DOF; true for supported DOFs and for DOFs removed by the structure
        /// type.
        /// </summary>
        private bool[] mFixed;
        /// <summary>
        /// Maps each global DOF to its row in mMatrix, or to -1 when the DOF is fixed or locked.
        /// </summary>
        private int[] mEquation;
        /// <summary>
        /// Stays null until Prepare factors K without error, and is reset to null when factoring
        /// fails.
        /// </summary>
        private SkylineMatrix mMatrix;

        public StaticAnalysis(FEModel model, AnalysisPerformance performance = null)
        {
            mModel = model;
            mPerformance = performance ?? AnalysisPerformance.Default;
        }

        /// <summary>Counts and stiffness figures, frozen after the matrix is factored (null before).</summary>
        public AnalysisInformation Information { get; private set; }

        /// <summary>Storage figures of the factored matrix (null before).</summary>
        public matrixData MatrixData { get; private set; }

        /// <summary>Solves each case (the matrix is factored on the first call).</summary>
        public IReadOnlyList<FECaseResult> Run(IEnumerable<FELoadCase> cases, CancellationToken cancel = default)
            => cases.Select(c => Run(c, cancel)).ToList();

        public FECaseResult Run(FELoadCase loadCase, CancellationToken cancel = default)
        {
            // Because a failed Prepare leaves mMatrix null, each later Run tries the whole
            // preparation again.
            if (mMatrix == null)
                Prepare(cancel);
            CheckCancel(cancel);
            int nodes = mModel.Nodes.Count;
            double[] gravity = GravityOf(loadCase);

            // Loads and prescribed displacements in global node DOFs.
            double[] nodal = NodalLoads(mModel, loadCase);
            // The load pieces and plate load dictionaries are kept, because recovery must subtract
            // the same equivalent loads that went into f.
            double[] f = LoadVector(mModel, mMembers, mPlates, loadCase, out List<MemberElement.Piece>[] pieces,
                                    out Dictionary<FEPlate, double[]> plateLoads, out Dictionary<FEPlate, (double Strain, double Curvature)> plateThermal);
            var u = new double[nodes * 6];
            // Prescribed displacements on DOFs that are not fixed are ignored, and repeated
            // entries for one DOF add up.
            foreach (var (node, dof, value) in loadCase.SupportDisplacements)
                if (mFixed[node.Index * 6 + (int)dof])
                    u[node.Index * 6 + (int)dof] += value;

            // Right-hand side: loads on the free DOFs less the effect of support displacements.
            double[] ku = u.Any(v => v != 0) ? MultiplyK(u) : new double[u.Length];
            // The solve is sized by equations only; fixed and locked DOFs have no row.
            var rhs = new double[mMatrix.Size];
            for (int d = 0; d < u.Length; d++)
                if (mEquation[d] >= 0)
                    rhs[mEquation[d]] = f[d] - ku[d];
            // The solution is read back from rhs, so rhs holds u on exit.
            mMatrix.Solve(rhs);
            // Fixed DOFs keep their prescribed values and locked DOFs stay zero.
            for (int d = 0; d < u.Length; d++)
                if (mEquation[d] >= 0)
                    u[d] = rhs[mEquation[d]];
            CheckCancel(cancel);

            // Recovery: the forces every element needs from its nodes (K u less its equivalent loads)
            // add up to the nodal loads plus the reactions.
            var internalForces = new double[u.Length];
            var members = new FEMemberResult[mMembers.Length];
            for (int m = 0; m < mMembers.Length; m++)
            {
                int[] mn = MemberNodes(mMembers[m]);
                // g holds the member's end forces in global DOFs, and Scatter adds them into the
                // node totals.
                MemberRecovery r = mMembers[m].Recover(pieces[m], Gather(u, mn), out double[] g);
                Scatter(internalForces, g, mn);
                ETMemberType type = LoadType(pieces[m], mMembers[m].Length);
                members[m] = new FEMemberResult(mMembers[m].Member, type, mPerformance.ResultLocations(type), r);
            }
            var plates = new FEPlateResult[mPlates.Length];
            for (int p = 0; p < mPlates.Length; p++)
            {
                int[] pn = mPlates[p].Plate.Nodes.Select(n => n.Index).ToArray();
                double[] up = Gather(u, pn);
                // A plate's node forces are its k·u less its equivalent loads, matching how
                // members report g.
                double[] g = DenseMatrix.Multiply(mPlates[p].GlobalStiffness, up);
                // An unloaded plate gets a null pressure array and a default thermal pair of (0,
                // 0).
                plateLoads.TryGetValue(mPlates[p].Plate, out double[] pl);
                plateThermal.TryGetValue(mPlates[p].Plate, out var t);
                double[] eq = mPlates[p].NodalLoads(pl, gravity, t.Strain, t.Curvature);
                for (int i = 0; i < g.Length; i++)
                    g[i] -= eq[i];
                Scatter(internalForces, g, pn);
                // Results are recovered from the plate's own displacements and its thermal strain
                // and curvature, with no pressure input.
                mPlates[p].Recover(up, out double[][] nodeForces, out double[] centre, t.Strain, t.Curvature);
                plates[p] = new FEPlateResult(mPlates[p].Plate, nodeForces, centre, g);
            }
            var springs = new FESpringResult[mModel.Springs.Count];
            var springReactions = new List<(IPoint3D, double[])>();
            foreach (FESpring s in mModel.Springs)
            {
                // The spring's displacement is the node's translation, or rotation for a
                // rotational spring, projected onto its unit direction.
                double[] d = s.UnitDirection();
                int o = s.Node.Index * 6 + (s.IsRotational ? 3 : 0);
                double delta = d[0] * u[o] + d[1] * u[o + 1] + d[2] * u[o + 2];
                // This relies on each spring's Index being its position in mModel.Springs.
                springs[s.Index] = new FESpringResult(s, delta);
                var reaction = new double[6];
                for (int i = 0; i < 3; i++)
                    reaction[(s.IsRotational ? 3 : 0) + i] = -s.Stiffness * delta * d[i];
                springReactions.Add((s.Node, reaction));
            }

            var nodeResults = new FENodeResult[nodes];
            var applied = new List<(IPoint3D, double[])>();
            // Spring reactions are listed first, so the statics check counts springs as supports
            // alongside the fixed DOFs.
            var reactions = new List<(IPoint3D, double[])>(springReactions);
            for (int n = 0; n < nodes; n++)
            {
                var disp = new double[6];
                var reac = new double[6];
                var load = new double[6];
                for (int i = 0; i < 6; i++)
                {
                    int d = n * 6 + i;
                    disp[i] = u[d];
                    // The applied load shown includes equivalent element loads, not just the
                    // direct nodal loads.
                    load[i] = f[d];
                    if (mFixed[d])
                        reac[i] = internalForces[d] - nodal[d] - SpringForce(n, i, u);
                }
                nodeResults[n] = new FENodeResult(mModel.Nodes[n], disp, reac);
                applied.Add((mModel.Nodes[n], load));
                reactions.Add((mModel.Nodes[n], reac));
            }
            return new FECaseResult(loadCase, nodeResults, members, plates, springs, StaticsCheck.FromPointForces(applied, reactions));
        }

        /// <summary>Throws FEAStopException(Cancel) once the analysis is cancelled.</summary>
        internal static void CheckCancel(CancellationToken cancel)
        {
            if (cancel.IsCancellationRequested)
                throw new FEAStopException("The analysis was cancelled.", ETTaskError.Cancel);
        }

        /// <summary>
        /// Node1 is placed first, matching the order MemberElement's 12-entry vectors use here.
        /// </summary>
        private static int[] MemberNodes(MemberElement m) => new[] { m.Member.Node1.Index, m.Member.Node2.Index };

        /// <summary>
        /// Adds, never overwrites, so contributions from elements sharing a node accumulate.
        /// </summary>
        private static void Scatter(double[] target, double[] values, int[] nodes)
        {
            for (int a = 0; a < nodes.Length; a++)
                for (int i = 0; i < 6; i++)
                    target[nodes[a] * 6 + i] += values[a * 6 + i];
        }

        /// <summary>
        /// Copies the 6 DOFs of each listed node into a compact element vector, in the same order
        /// as the node list.
        /// </summary>
        private static double[] Gather(double[] source, int[] nodes)
        {
            var v = new double[nodes.Length * 6];
            for (int a = 0; a < nodes.Length; a++)
                Array.Copy(source, nodes[a] * 6, v, a * 6, 6);
            return v;
        }

        // The force the springs at node n need in global DOF i (k d dᵀ u).
        private double SpringForce(int n, int i, double[] u)
        {
            // Every spring is scanned for each (n, i) pair, so MultiplyK's cost grows with nodes ×
            // springs.
            double s = 0;
            foreach (FESpring sp in mModel.Springs)
            {
                // A translational spring affects only DOFs 0–2 and a rotational one only DOFs 3–5.
                if (sp.Node.Index != n || (i >= 3) != sp.IsRotational)
                    continue;
                double[] d = sp.UnitDirection();
                int o = n * 6 + (sp.IsRotational ? 3 : 0);
                s += sp.Stiffness * d[i % 3] * (d[0] * u[o] + d[1] * u[o + 1] + d[2] * u[o + 2]);
            }
            return s;
        }

        private static ETMemberType LoadType(List<MemberElement.Piece> pieces, double length)
        {
            // Kind codes of 1 or below win first. Kinds 2 and 5 are then tested for their extent.
            if (pieces.Any(p => p.Kind <= 1))
                return ETMemberType.POINT_MEMBERTYPE;
            // A tolerance of 1e-9 × length is used. For length 5, a piece from 0 to 4 ends before
            // 5·(1 − 1e-9), so it is partial.
            if (pieces.Any(p => (p.Kind == 2 || p.Kind == 5) && (p.A > 1e-9 * length || p.B < length * (1 - 1e-9))))
                return ETMemberType.PARTIAL_MEMBERTYPE;
            return pieces.Any(p => p.Kind == 2 || p.Kind == 5) ? ETMemberType.UNIFORM_MEMBERTYPE : ETMemberType.NOLOAD_MEMBERTYPE;
        }

        /// <summary>K·u over all node DOFs (element by element).</summary>
        private double[] MultiplyK(double[] u)
        {
            // Springs are added here through SpringForce rather than MultiplyElements, so this
            // list of element matrices must leave them out.
            double[] r = MultiplyElements(Elements(mModel, mMembers, mPlates), u);
            for (int n = 0; n < mModel.Nodes.Count; n++)
                for (int i = 0; i < 6; i++)
                    r[n * 6 + i] += SpringForce(n, i, u);
            return r;
        }

        /// <summary>Σ k·u over the elements, in all node DOFs (nodes × 6).</summary>
        internal static double[] MultiplyElements(IEnumerable<(double[,] K, int[] Nodes)> elements, double[] u)
        {
            var r = new double[u.Length];
            foreach (var (k, nodes) in elements)
                Scatter(r, DenseMatrix.Multiply(k, Gather(u, nodes)), nodes);
            return r;
        }

        /// <summary>The global stiffness and nodes of each member, plate and spring of the model.</summary>
        internal static IEnumerable<(double[,] K, int[] Nodes)> Elements(FEModel model, MemberElement[] members, PlateElement[] plates)
        {
            // Members come first, then plates, then springs. Prepare assembles in this same order.
            foreach (MemberElement m in members)
                yield return (m.GlobalStiffness, MemberNodes(m));
            foreach (PlateElement p in plates)
                yield return (p.GlobalStiffness, p.Plate.Nodes.Select(n => n.Index).ToArray());
            foreach (FESpring s in model.Springs)
            {
                double[] d = s.UnitDirection();
                // A spring becomes a one-node 6×6 matrix with stiffness · d·dᵀ in its
                // translational or rotational block. For example, stiffness 1000 along d = (0, 0,
                // 1) fills only k[2,2] or k[5,5].
                var k = new double[6, 6];
                int o = s.IsRotational ? 3 : 0;
                for (int i = 0; i < 3; i++)
                    for (int j = 0; j < 3; j++)
                        k[o + i, o + j] = s.Stiffness * d[i] * d[j];
                yield return (k, new[] { s.Node.Index });
            }
        }

        /// <summary>The gravity acceleration of a load case as {X, Y, Z}; null for none.</summary>
        internal static double[] GravityOf(FELoadCase loadCase)
            => loadCase.Gravity == null ? null : new[] { loadCase.Gravity.X, loadCase.Gravity.Y, loadCase.Gravity.Z };

        /// <summary>The nodal loads of a load case in global node DOFs (nodes × 6).</summary>
        internal static double[] NodalLoads(FEModel model, FELoadCase loadCase)
        {
            var f = new double[model.Nodes.Count * 6];
            foreach (var (node, dof, value) in loadCase.NodalLoads)
                f[node.Index * 6 + (int)dof] += value;
            return f;
        }

        /// <summary>
        /// The global nodal loads (nodes × 6) of a load case: nodal loads plus the loads equivalent
        /// to the member, plate and self-weight loads.
        /// </summary>
        internal static double[] LoadVector(FEModel model, MemberElement[] members, PlateElement[] plates, FELoadCase loadCase)
            => LoadVector(model, members, plates, loadCase, out _, out _, out _);

        /// <summary>
        /// The global nodal loads (nodes × 6) of a load case, with the load pieces of each member and
        /// the pressures and thermal strain/curvature of each loaded plate that make them.
        /// </summary>
        internal static double[] LoadVector(FEModel model, MemberElement[] members, PlateElement[] plates, FELoadCase loadCase,
                                            out List<MemberElement.Piece>[] pieces, out Dictionary<FEPlate, double[]> plateLoads,
                                            out Dictionary<FEPlate, (double Strain, double Curvature)> plateThermal)
        {
            double[] f = NodalLoads(model, loadCase);
            double[] gravity = GravityOf(loadCase);
            var memberLoads = loadCase.MemberLoads.ToLookup(l => l.Member);
            pieces = new List<MemberElement.Piece>[members.Length];
            for (int m = 0; m < members.Length; m++)
            {
                pieces[m] = members[m].Pieces(memberLoads[members[m].Member], gravity);
                // A member with no load pieces adds nothing.
                if (pieces[m].Count > 0)
                    Scatter(f, members[m].EquivalentNodalLoads(pieces[m]), MemberNodes(members[m]));
            }
            plateLoads = new Dictionary<FEPlate, double[]>();
            plateThermal = new Dictionary<FEPlate, (double Strain, double Curvature)>();
            foreach (FEPlateLoad l in loadCase.PlateLoads)
            {
                if (!plateLoads.TryGetValue(l.Plate, out double[] p))
                    plateLoads[l.Plate] = p = new double[l.Plate.Nodes.Count];
                // Pressures are summed by node position. Extra values beyond the plate's node
                // count are dropped, and missing ones count as zero.
                for (int i = 0; i < p.Length && i < l.Pressures.Count; i++)
                    p[i] += l.Pressures[i];
                // Thermal terms are stored only when non-zero, so a plate with no thermal load
                // keeps the default (0, 0).
                if (l.Strain != 0 || l.Curvature != 0)
                {
                    plateThermal.TryGetValue(l.Plate, out var t);
                    plateThermal[l.Plate] = (t.Strain + l.Strain, t.Curvature + l.Curvature);
                }
            }
            foreach (PlateElement plate in plates)
            {
                plateLoads.TryGetValue(plate.Plate, out double[] p);
                plateThermal.TryGetValue(plate.Plate, out var t);
                // A plate with no load entry still contributes self-weight when gravity is given
                // and its density is non-zero.
                if (p != null || (gravity != null && plate.Plate.Density != 0))
                    Scatter(f, plate.NodalLoads(p, gravity, t.Strain, t.Curvature), plate.Plate.Nodes.Select(n => n.Index).ToArray());
            }
            return f;
        }

        /// <summary>Builds the elements, numbers the equations, assembles and factors K.</summary>
        private void Prepare(CancellationToken cancel)
        {
            int nodes = mModel.Nodes.Count;
            // Checked first, because every later step uses node Index directly as an array
            // position.
            CheckNodeNumbers(mModel);
            mMembers = mModel.Members.Select(m => new MemberElement(m)).ToArray();
            mPlates = mModel.Plates.Select(p => new PlateElement(p)).ToArray();
            var elements = Elements(mModel, mMembers, mPlates).ToList();
            CheckCancel(cancel);

            // The order matters: locking needs the fixed flags, equation numbering needs both, and
            // the profile needs the equation numbers.
            mFixed = FixedDofs(mModel);
            bool[] locked = LockedDofs(mModel, elements, mFixed);
            int lockedCount = locked.Count(l => l);
            mEquation = NumberEquations(elements, mFixed, locked, out int count);
            int[] first = Profile(elements, mEquation, count);
            mMatrix = new SkylineMatrix(first);
            // Only the lower triangle of each element matrix is visited. When two local DOFs map
            // to one equation, which happens only if an element lists a node twice, the term is
            // doubled to stand in for its unvisited mirror.
            foreach (var (k, en) in elements)
                for (int a = 0; a < en.Length * 6; a++)
                {
                    int ea = mEquation[en[a / 6] * 6 + a % 6];
                    if (ea < 0)
                        continue;
                    for (int b = 0; b <= a; b++)
                    {
                        int eb = mEquation[en[b / 6] * 6 + b % 6];
                        if (eb >= 0 && k[a, b] != 0)
                            mMatrix.Add(ea, eb, (ea == eb && a != b) ? 2 * k[a, b] : k[a, b]);
                    }
                }
            CheckCancel(cancel);

            // The diagonal extremes are read before Factor is called, from the assembled values.
            var info = new AnalysisInformation
            {
                TotalDegreesOfFreedom = count,
                NumberOfTermsInStiffnessMatrix = (int)Math.Min(int.MaxValue, mMatrix.Terms),
                NumberOfNodesInFEMModel = nodes,
                NumberOfMembersInFEModel = mMembers.Length,
                NumberOfUniqueMembersInFEModel = mMembers.Length,
                NumberOfPlatesInFEModel = mPlates.Length,
                NumberOfUniquePlatesInFEModel = mPlates.Length,
                NumberOfSpringsInFEModel = mModel.Springs.Count,
                MaximumStiffnessDiagonal = count > 0 ? Enumerable.Range(0, count).Max(mMatrix.Diagonal) : 0,
                MinimumStiffnessDiagonal = count > 0 ? Enumerable.Range(0, count).Min(mMatrix.Diagonal) : 0,
                DOFSThatWereLocked = lockedCount
            };
            // Factor reports the equation of the first bad pivot, or a negative value when every
            // pivot is positive.
            int bad = mMatrix.Factor();
            if (bad >= 0)
            {
                // Array.IndexOf maps the equation back to its global DOF, which gives the node (d
                // / 6) and the DOF (d % 6) named in the message.
                int d = Array.IndexOf(mEquation, bad);
                FENode node = mModel.Nodes[d / 6];
                var e = new FEAStopException("The structure is unstable (a mechanism) at node " + node.Name + ", " + (GlobalDOF)(d % 6) + ".",
                                             ETTaskError.NONPOSITIVE_DEFINITE_STIFFNESS, node);
                e.AddErrorDetail("Node {0}, {1}: the stiffness matrix pivot is zero or negative.", node.Name, (GlobalDOF)(d % 6));
                // Clearing the matrix leaves Information and MatrixData unset and makes the next
                // Run prepare again.
                mMatrix = null;
                throw e;
            }
            info.Freeze();
            Information = info;
            MatrixData = new matrixData
            {
                mStiffnessStorageType = StiffnessStorageType.Banded,
                mDofs = count,
                mBandWidth = mMatrix.HalfBandwidth,
                mMasterDofCount = count
            };
        }

        /// <summary>Throws FEAStopException(BAD_MODEL) unless node n of the model has Index n.</summary>
        internal static void CheckNodeNumbers(FEModel model)
        {
            for (int n = 0; n < model.Nodes.Count; n++)
                if (model.Nodes[n].Index != n)
                    throw new FEAStopException("The model's nodes are not numbered in order.", ETTaskError.BAD_MODEL, model.Nodes[n]);
        }

        /// <summary>Whether each global node DOF (node × 6 + dof) is supported or removed by the structure type.</summary>
        internal static bool[] FixedDofs(FEModel model)
        {
            var fixedDofs = new bool[model.Nodes.Count * 6];
            for (int n = 0; n < model.Nodes.Count; n++)
                for (int i = 0; i < 6; i++)
                {
                    // PlaneFrame removes DOFs 2, 3 and 4 at every node, and SpaceTruss removes
                    // DOFs 3–5.
                    bool structural = (model.StructureType == FEStructureType.PlaneFrame && (i == 2 || i == 3 || i == 4))
                                      || (model.StructureType == FEStructureType.SpaceTruss && i >= 3);
                    fixedDofs[n * 6 + i] = structural || model.Nodes[n].IsFixed((GlobalDOF)i);
                }
            return fixedDofs;
        }

        /// <summary>The free DOFs with no stiffness at all (diagonal at most 1e-13 of the largest translational or rotational one): they are locked, unless the model's LockZeroStiffness is off.</summary>
        internal static bool[] LockedDofs(FEModel model, List<(double[,] K, int[] Nodes)> elements, bool[] fixedDofs)
        {
            // When locking is off, all flags come back false, and zero-stiffness DOFs are left for
            // Factor to reject.
            if (!model.LockZeroStiffness)
                return new bool[fixedDofs.Length];
            var diagonal = new double[fixedDofs.Length];
            // Only the diagonals of the element matrices are summed, giving each DOF's total
            // direct stiffness.
            foreach (var (k, en) in elements)
                for (int a = 0; a < en.Length; a++)
                    for (int i = 0; i < 6; i++)
                        diagonal[en[a] * 6 + i] += k[a * 6 + i, a * 6 + i];
            // Translations and rotations use separate maxima because their stiffness scales
            // differ.
            double maxT = 0, maxR = 0;
            for (int d = 0; d < diagonal.Length; d++)
                if (d % 6 < 3)
                    maxT = Math.Max(maxT, diagonal[d]);
                else
                    maxR = Math.Max(maxR, diagonal[d]);
            var locked = new bool[fixedDofs.Length];
            for (int d = 0; d < diagonal.Length; d++)
                locked[d] = !fixedDofs[d] && diagonal[d] <= 1e-13 * (d % 6 < 3 ? maxT : maxR);
            return locked;
        }

        /// <summary>The equation of each global node DOF in reverse Cuthill-McKee node order; -1 for fixed and locked DOFs.</summary>
        internal static int[] NumberEquations(List<(double[,] K, int[] Nodes)> elements, bool[] fixedDofs, bool[] locked, out int count)
        {
            var equation = new int[fixedDofs.Length];
            count = 0;
            // Each node's six DOFs get consecutive equations, in the node order from NodeOrder,
            // which keeps coupled equations close together.
            foreach (int n in NodeOrder(elements, fixedDofs.Length / 6))
                for (int i = 0; i < 6; i++)
                {
                    int d = n * 6 + i;
                    equation[d] = fixedDofs[d] || locked[d] ? -1 : count++;
                }
            return equation;
        }

        /// <summary>The skyline profile: the first equation that shares an element with each equation.</summary>
        internal static int[] Profile(List<(double[,] K, int[] Nodes)> elements, int[] equation, int count)
        {
            var first = new int[count];
            // Each equation starts with only its own diagonal in the profile.
            for (int i = 0; i < count; i++)
                first[i] = i;
            foreach (var (_, en) in elements)
            {
                // An element whose DOFs are all fixed or locked leaves low at int.MaxValue and
                // changes nothing.
                int low = int.MaxValue;
                foreach (int n in en)
                    for (int i = 0; i < 6; i++)
                        if (equation[n * 6 + i] >= 0)
                            low = Math.Min(low, equation[n * 6 + i]);
                // Every equation of an element reaches down to that element's lowest equation. For
                // example, equations {4, 5, 9} set first[9] to 4.
                foreach (int n in en)
                    for (int i = 0; i < 6; i++)
                        if (equation[n * 6 + i] >= 0)
                            first[equation[n * 6 + i]] = Math.Min(first[equation[n * 6 + i]], low);
            }
            return first;
        }

        /// <summary>Reverse Cuthill-McKee order of the nodes over the element connectivity.</summary>
        internal static List<int> NodeOrder(List<(double[,] K, int[] Nodes)> elements, int nodes)
        {
            var adjacent = new HashSet<int>[nodes];
            for (int n = 0; n < nodes; n++)
                adjacent[n] = new HashSet<int>();
            // Nodes that share any element, springs included, count as adjacent.
            foreach (var (_, en) in elements)
                foreach (int a in en)
                    foreach (int b in en)
                        if (a != b)
                            adjacent[a].Add(b);
            var order = new List<int>(nodes);
            var seen = new bool[nodes];
            // Each unvisited node of least degree starts a breadth-first sweep, so disconnected
            // parts and nodes without elements still get a place.
            foreach (int start in Enumerable.Range(0, nodes).OrderBy(n => adjacent[n].Count))
            {
                if (seen[start])
                    continue;
                var queue = new Queue<int>();
                queue.Enqueue(start);
                seen[start] = true;
                while (queue.Count > 0)
                {
                    int n = queue.Dequeue();
                    order.Add(n);
                    // Neighbours are queued in order of increasing degree.
                    foreach (int next in adjacent[n].Where(x => !seen[x]).OrderBy(x => adjacent[x].Count))
                    {
                        seen[next] = true;
                        queue.Enqueue(next);
                    }
                }
            }
            // Reversing the Cuthill-McKee order gives the reverse Cuthill-McKee numbering used for
            // the equations.
            order.Reverse();
            return order;
        }
    }
}
