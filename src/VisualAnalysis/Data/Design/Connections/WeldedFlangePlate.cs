/*
 * Shear-tab variant, exposed as one shared instance, that needs the connected end fixed in DY and
 * RZ and a support of I, channel or rectangular tube section.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Data.Shapes;
using IXRARIX.Data.Shapes.Parametric;
using System.Linq;
using IXRARIX.Core.Engineering;

// ReSharper disable InconsistentNaming

namespace IXRARIX.VisualAnalysis.Data.Design.Connections
{
    internal class WeldedFlangePlate : ShearTab
    {
        public static WeldedFlangePlate Instance { get; }

        static WeldedFlangePlate()
        {
            // With the private constructor, this is the only instance created.
            Instance = new WeldedFlangePlate();
        }

        override public string Name => nameof(WeldedFlangePlate);

        WeldedFlangePlate() {}

        protected override bool ValidReleases(Connection connection)
        {
            // A release in either DY or RZ rejects the connection.
            return MoreLinq.Enumerate(GlobalDOF.DY, GlobalDOF.RZ).All(dof => !connection.Member.IsReleased(connection.MemberEnd - 1, dof));
        }

        protected override bool IsValidSupportSection(ISection section)
        {
            return section is I_IShape || section is IChannel || section is IRectangularTube;
        }
    }
}
