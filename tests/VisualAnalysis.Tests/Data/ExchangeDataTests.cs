/*
 * Checks three data-exchange helpers: a color preference's text form and parsing, the built-in
 * steel deck table, and the error messages of the cold-formed shape CSV import. The instance owns
 * a temporary folder for the import files, and Dispose deletes it with its contents.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using IXRARIX.Data.Manufacturers;
using IXRARIX.Data.Preferences;
using IXRARIX.Data.Shapes.Database;
using Xunit;

namespace VisualAnalysis.Tests.Data
{
    public class ExchangeDataTests : IDisposable
    {
        private readonly string mFolder = Directory.CreateTempSubdirectory("io").FullName;

        public void Dispose() => Directory.Delete(mFolder, true);

        [Fact]
        public void ColorPreferenceSavesItsArgbAndReadsHexOrNames()
        {
            var preference = new ColorPreference("Member", Color.FromArgb(255, 70, 130, 180));
            // ValueText is eight hex digits, AARRGGBB: 255, 70, 130, 180 become FF, 46, 82, B4.
            Assert.Equal("FF4682B4", preference.ValueText);

            // Six digits are read with an opaque alpha of FF. A leading # is accepted, and so are
            // known color names.
            Assert.True(preference.SetValue("00FF00"));
            Assert.Equal(Color.FromArgb(255, 0, 255, 0).ToArgb(), preference.ColorValue.ToArgb());
            Assert.True(preference.SetValue("#80FF0000"));
            Assert.Equal(Color.FromArgb(128, 255, 0, 0).ToArgb(), preference.ColorValue.ToArgb());
            Assert.True(preference.SetValue("Blue"));
            Assert.Equal(Color.Blue.ToArgb(), preference.ColorValue.ToArgb());

            // Text that is rejected returns false and keeps the previous color, here still Blue.
            Assert.False(preference.SetValue("not a colour"));
            Assert.Equal(Color.Blue.ToArgb(), preference.ColorValue.ToArgb());

            // The saved text alone restores Blue after a reset to the default, so ValueText is
            // enough to persist the preference.
            var saved = preference.ValueText;
            preference.ResetDefault();
            Assert.Equal("FF4682B4", preference.ValueText);
            Assert.True(preference.SetValue(saved));
            Assert.Equal(Color.Blue.ToArgb(), preference.ColorValue.ToArgb());
        }

        [Fact]
        public void SteelDeckingHasTheCompositeDecksWithWeightsAsPressures()
        {
            SteelDecking.LoadDecking();
            var deck = SteelDecking.Decks.First(d => d.Name.StartsWith("3 in"));
            Assert.Equal(3.0, deck.Item.RibHeight);
            Assert.Equal(6.0, deck.Item.RibWidth);
            Assert.Equal(12.0, deck.Item.RibSpacing);
            // 2.14 psf in kip/in^2.
            Assert.Equal(2.14 / 144000.0, deck.Item.Weight, 12);
            // No deck name appears twice in the list.
            Assert.Equal(SteelDecking.Decks.Count, SteelDecking.Decks.Select(d => d.Name).Distinct().Count());
        }

        [Fact]
        public void LoadCFSRefusesMissingFilesAndFilesWithoutShapes()
        {
            Assert.Contains("was not found", LoadCFS.Import(Path.Combine(mFolder, "missing.csv"), p => true));

            var empty = Path.Combine(mFolder, "empty.csv");
            // A header line plus one row of empty fields contains no shapes.
            File.WriteAllLines(empty, new[] { "Family,Source,Name,d", ",,," });
            Assert.Contains("No shapes were found", LoadCFS.Import(empty, p => true));
        }
    }
}
