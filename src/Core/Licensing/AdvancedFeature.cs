// Stand-in for the maker's licence client (IXRARIX.Core.Licensing): a feature of the advanced level.

namespace IXRARIX.Core.Licensing
{
    /// <summary>
    /// A feature only the Advanced product level may use.
    /// </summary>
    public class AdvancedFeature : Feature
    {
        public AdvancedFeature(string name, bool isUsed)
            : base(name, isUsed)
        {
        }

        public override bool IsAllowed(ProductLevel level) => level >= ProductLevel.Advanced;

        public override string Requirement => "requires the " + LicenseeInformation.LevelText(ProductLevel.Advanced) + " level";
    }
}
