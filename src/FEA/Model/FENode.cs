using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.FEA.Model
{
    /// <summary>
    /// A node of the engine model: a point with six global degrees of freedom (GlobalDOF order).
    /// A fixed degree of freedom is a support; support settlements and rotations are given per load
    /// case (FELoadCase.AddSupportDisplacement) and act only where the node is fixed.
    /// </summary>
    public class FENode : FEAData, IPoint3D
    {
        private readonly bool[] mFixed = new bool[6];

        public FENode(string name, double x, double y, double z)
        {
            Name = name;
            X = x;
            Y = y;
            Z = z;
        }

        public string Name { get; set; }

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        /// <summary>The position of the node in FEModel.Nodes (set when it is added).</summary>
        public int Index { get; internal set; } = -1;

        public bool IsFixed(GlobalDOF dof) => mFixed[(int)dof];

        public void SetFixed(GlobalDOF dof, bool isFixed) => mFixed[(int)dof] = isFixed;

        /// <summary>Fixes or frees the three translations and the three rotations.</summary>
        public void SetSupport(bool translations, bool rotations)
        {
            for (int i = 0; i < 3; i++)
            {
                mFixed[i] = translations;
                mFixed[i + 3] = rotations;
            }
        }

        public override string ToString() => "Node " + Name;
    }
}
