namespace IXRARIX.Data.Manufacturers
{
    /// <summary>
    /// The manufacturers' steel deck profiles a composite beam's deck can be picked from.
    /// </summary>
    public static class SteelDecks
    {
        /// <summary>
        /// One deck profile: rib height, average rib width and rib spacing (lengths), and its
        /// weight (a pressure).
        /// </summary>
        public sealed class SteelDeck
        {
            private readonly double mRibHeight;
            private readonly double mRibWidth;
            private readonly double mRibSpacing;
            private readonly double mWeight;

            public SteelDeck(double ribHeight, double ribWidth, double ribSpacing, double weight)
            {
                mRibHeight = ribHeight;
                mRibWidth = ribWidth;
                mRibSpacing = ribSpacing;
                mWeight = weight;
            }

            public double RibHeight => mRibHeight;

            public double RibWidth => mRibWidth;

            public double RibSpacing => mRibSpacing;

            public double Weight => mWeight;
        }
    }
}
