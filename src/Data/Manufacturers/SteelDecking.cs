using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using IXRARIX.Core.Utility;
using static IXRARIX.Data.Manufacturers.SteelDecks;

namespace IXRARIX.Data.Manufacturers
{
    /// <summary>
    /// The steel deck profiles a composite beam's deck can be taken from: the common composite
    /// floor decks (1.5, 2 and 3 inch ribs), plus any decks in the XML files of the "Steel Decks"
    /// data folders. A file holds &lt;SteelDeck Name="..." RibHeight="in" RibWidth="in"
    /// RibSpacing="in" Weight="psf"/&gt; elements; RibWidth is the average rib width. A deck of the
    /// same name as an earlier one replaces it.
    /// </summary>
    public class SteelDecking : BaseDatabase
    {
        private static SteelDecking mDB;

        private readonly List<NamedObject<SteelDeck>> mDecks = new List<NamedObject<SteelDeck>>(BuiltIn());

        private SteelDecking()
            : base("Steel Decks")
        {
        }

        /// <summary>
        /// Reads the decks (the built-in decks are always there); returns the read errors.
        /// </summary>
        public static IReadOnlyList<BaseDataError> LoadDecking()
        {
            mDB = new SteelDecking();
            return mDB.ReadDatabase();
        }

        /// <summary>
        /// Every deck with its name, the built-in decks first. Before <see cref="LoadDecking"/>
        /// only the built-in decks.
        /// </summary>
        public static IReadOnlyList<NamedObject<SteelDeck>> Decks => (IReadOnlyList<NamedObject<SteelDeck>>)mDB?.mDecks ?? BuiltIn();

        public override int ItemCount => mDecks.Count;

        /// <summary>
        /// Composite floor decks: rib height, average rib width and rib spacing in inches, and the
        /// weight in psf (kept as kip/in^2).
        /// </summary>
        private static List<NamedObject<SteelDeck>> BuiltIn()
        {
            return new List<NamedObject<SteelDeck>>
            {
                Deck("1.5 in Composite Deck, 20 ga", 1.5, 2.125, 6.0, 2.14),
                Deck("1.5 in Composite Deck, 18 ga", 1.5, 2.125, 6.0, 2.84),
                Deck("2 in Composite Deck, 20 ga", 2.0, 6.0, 12.0, 2.14),
                Deck("2 in Composite Deck, 18 ga", 2.0, 6.0, 12.0, 2.84),
                Deck("3 in Composite Deck, 20 ga", 3.0, 6.0, 12.0, 2.14),
                Deck("3 in Composite Deck, 18 ga", 3.0, 6.0, 12.0, 2.84),
            };
        }

        private static NamedObject<SteelDeck> Deck(string name, double ribHeight, double ribWidth, double ribSpacing, double psf)
        {
            return new NamedObject<SteelDeck>(name, new SteelDeck(ribHeight, ribWidth, ribSpacing, psf / 144000.0));
        }

        protected override void SetData(bool user, XElement data, FileInfo fileInfo)
        {
            foreach (var deck in data.DescendantsAndSelf("SteelDeck"))
            {
                string name = (string)deck.Attribute("Name");
                if (string.IsNullOrWhiteSpace(name))
                    throw new IXRARIXException("a steel deck needs a name.");
                var read = Deck(name, Value(deck, "RibHeight"), Value(deck, "RibWidth"), Value(deck, "RibSpacing"), Value(deck, "Weight"));
                mDecks.RemoveAll(d => d.Name == name);
                mDecks.Add(read);
            }
        }

        private static double Value(XElement deck, string attribute)
        {
            string text = (string)deck.Attribute(attribute);
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double value) || value <= 0)
                throw new IXRARIXException($"the {attribute} of steel deck \"{(string)deck.Attribute("Name")}\" is not a positive number.");
            return value;
        }

        /// <summary>
        /// A deck file that cannot be read never closes the program: the built-in decks remain.
        /// </summary>
        protected override void SetNeedToClose(IEnumerable<BaseDataError> errors)
        {
        }
    }
}
