// Stand-in for the maker's licence client (IXRARIX.Core.Licensing): a feature the simple (2-D) design level lacks.

namespace IXRARIX.Core.Licensing
{
    /// <summary>
    /// A feature every product level may use except the simple design level (2-D design).
    /// </summary>
    public class SimpleDesignProhibits : Feature
    {
        public SimpleDesignProhibits(string name, bool isUsed)
            : base(name, isUsed)
        {
        }

        public override bool IsAllowed(ProductLevel level) => level != ProductLevel.TwoDDesign;

        public override string Requirement => "not available at the " + LicenseeInformation.LevelText(ProductLevel.TwoDDesign) + " level";
    }
}
