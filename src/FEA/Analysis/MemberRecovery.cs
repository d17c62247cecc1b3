using System.Collections.Generic;

namespace IXRARIX.FEA.Analysis
{
    /// <summary>
    /// What a member's results are recovered from in one load case: its local load pieces, the
    /// forces and displacements at the start of its flexible part, its end forces and its nodes'
    /// global displacements.
    /// </summary>
    internal sealed class MemberRecovery
    {
        public MemberRecovery(MemberElement element, List<MemberElement.Piece> pieces, double[] segmentForces1, double[] segmentDisplacements1,
                              double[] endForces1, double[] endForces2, double[] node1Displacements, double[] node2Displacements)
        {
            Element = element;
            Pieces = pieces;
            SegmentForces1 = segmentForces1;
            SegmentDisplacements1 = segmentDisplacements1;
            EndForces1 = endForces1;
            EndForces2 = endForces2;
            Node1Displacements = node1Displacements;
            Node2Displacements = node2Displacements;
        }

        public MemberElement Element { get; }

        public List<MemberElement.Piece> Pieces { get; }

        public double[] SegmentForces1 { get; }

        public double[] SegmentDisplacements1 { get; }

        public double[] EndForces1 { get; }

        public double[] EndForces2 { get; }

        public double[] Node1Displacements { get; }

        public double[] Node2Displacements { get; }
    }
}
