using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data.Load
{
    /// <summary>
    /// The building codes whose load combinations a project can enable: the ASCE 7-16 strength
    /// and allowable-stress combinations of the program's load sources, plus any codes in the
    /// XML files of the "Building Codes" data folders. A file holds
    /// &lt;BuildingCode Name="..."&gt; elements with &lt;Combination Type="Strength"&gt;1.2 D + 1.6 L&lt;/Combination&gt;
    /// children (terms "factor symbol", symbols as in <see cref="LoadSourceExtensions.Symbol"/>).
    /// </summary>
    public class BuildingCodes : BaseDatabase
    {
        private static BuildingCodes mDB;

        private readonly List<BuildingCode> mCodes = new List<BuildingCode>(BuiltIn());

        private BuildingCodes()
            : base("Building Codes")
        {
        }

        /// <summary>
        /// Reads the codes (the built-in codes are always there); returns the read errors.
        /// </summary>
        public static IReadOnlyList<BaseDataError> LoadDatabase()
        {
            mDB = new BuildingCodes();
            return mDB.ReadDatabase();
        }

        /// <summary>
        /// Every code, the built-in codes first. Before <see cref="LoadDatabase"/> only the
        /// built-in codes.
        /// </summary>
        public static IReadOnlyList<BuildingCode> Codes => (IReadOnlyList<BuildingCode>)mDB?.mCodes ?? BuiltIn();

        /// <summary>
        /// The code of the name, or null.
        /// </summary>
        public static BuildingCode Find(string name) => Codes.FirstOrDefault(c => c.Name == name);

        public override int ItemCount => mCodes.Count;

        protected override void SetData(bool user, XElement data, FileInfo fileInfo)
        {
            foreach (var code in data.DescendantsAndSelf("BuildingCode"))
            {
                string name = (string)code.Attribute("Name");
                var equations = code.Elements("Combination")
                    .Select(c => new CodeEquation((string)c.Attribute("Type") ?? "Strength", ParseTerms(c.Value)))
                    .ToList();
                mCodes.RemoveAll(c => c.Name == name);
                mCodes.Add(new BuildingCode(name, equations));
            }
        }

        protected override void SetNeedToClose(IEnumerable<BaseDataError> errors)
        {
        }

        /// <summary>
        /// Parses "1.2 D + 1.6 L" into its terms.
        /// </summary>
        public static IReadOnlyList<(LoadSource Source, double Factor)> ParseTerms(string equation)
        {
            var terms = new List<(LoadSource, double)>();
            foreach (var part in equation.Split('+').Select(p => p.Trim()).Where(p => p.Length > 0))
            {
                var words = part.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                double factor = 1.0;
                string symbol = words.Last();
                if (words.Length > 1)
                    factor = double.Parse(words[0], CultureInfo.InvariantCulture);
                var source = EnumHelpers.EnumerateEnum<LoadSource>().Where(s => s.Symbol() == symbol).Cast<LoadSource?>().FirstOrDefault();
                if (source == null)
                    throw new IXRARIXException("Unknown load symbol in a combination: " + symbol);
                terms.Add((source.Value, factor));
            }
            return terms;
        }

        private static IReadOnlyList<BuildingCode> mBuiltIn;

        private static IReadOnlyList<BuildingCode> BuiltIn()
        {
            if (mBuiltIn == null)
            {
                // ASCE 7-16 2.3.1 and 2.3.6 (atmospheric ice), with the load sources of this
                // program: D, L, Di (ice weight) and Wi (wind on ice, one direction at a time).
                var strength = new BuildingCode("ASCE 7-16 Strength", new[]
                {
                    new CodeEquation("Strength", ParseTerms("1.4 D")),
                    new CodeEquation("Strength", ParseTerms("1.2 D + 1.6 L")),
                    new CodeEquation("Strength", ParseTerms("1.2 D + 1.0 L + 1.0 Di + 1.0 Wi")),
                    new CodeEquation("Strength", ParseTerms("0.9 D + 1.0 Di + 1.0 Wi")),
                });
                // ASCE 7-16 2.4.1 and 2.4.3 (atmospheric ice).
                var allowable = new BuildingCode("ASCE 7-16 ASD", new[]
                {
                    new CodeEquation("Allowable", ParseTerms("1.0 D")),
                    new CodeEquation("AllowableAndDeflections", ParseTerms("1.0 D + 1.0 L")),
                    new CodeEquation("Allowable", ParseTerms("1.0 D + 0.7 Di")),
                    new CodeEquation("Allowable", ParseTerms("1.0 D + 1.0 L + 0.7 Di")),
                    new CodeEquation("Allowable", ParseTerms("1.0 D + 0.7 Di + 0.7 Wi")),
                    new CodeEquation("Allowable", ParseTerms("0.6 D + 0.7 Di + 0.7 Wi")),
                    new CodeEquation("Deflections", ParseTerms("1.0 L")),
                });
                mBuiltIn = new[] { strength, allowable };
            }
            return mBuiltIn;
        }
    }
}
