/*
 * Runs the user load library against files in a private folder. Each test points XDG_CONFIG_HOME
 * at a new temporary directory, so ApplicationData resolves there. LoadDatabase then reloads
 * UserLoadDatabase.DB from that folder. The first test reads an older file with units, finds,
 * replaces, deletes and rereads what was written. The second adds loads from the load helper's
 * text form.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Load;
using IXRARIX.Data.Load.ASCE7;
using IXRARIX.VisualAnalysis.Dialogs;
using Xunit;

namespace VisualAnalysis.Tests.Loads
{
    public class UserLoadDatabaseTests
    {
        [Fact]
        public void ReadsListsFindsAddsReplacesDeletesAndReadsBackWhatItWrites()
        {
            // The user's data folder (ApplicationData) follows XDG_CONFIG_HOME here, so the test gets its own.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName);
            // The folder has to exist before the file is written into it.
            var folder = Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "IXRARIX", "User Loads"));
            // A file of the older format, without a version: magnitudes carry their unit (1 psf = 1/144000 ksi).
            File.WriteAllText(Path.Combine(folder.FullName, "UserLoads.xml"),
                "<UserLoads><UserLoad><Name>Office</Name><Source>Live Loads</Source><TotalLoad>50 psf</TotalLoad></UserLoad>" +
                "<UserLoad><Name>Slab</Name><Source>Dead Loads</Source><TotalLoad>60 psf</TotalLoad><ContributingLoads>" +
                "<Load><Name>Concrete</Name><Magnitude>50 psf</Magnitude></Load><Load><Name>Finishes</Name><Magnitude>10 psf</Magnitude></Load>" +
                "</ContributingLoads></UserLoad></UserLoads>");
            // LoadDatabase returns an empty collection for this file, and the loads are then
            // reached through DB.
            Assert.Empty(UserLoadDatabase.LoadDatabase());
            var db = UserLoadDatabase.DB;
            Assert.Equal(new[] { "Office" }, db.LiveLoads.Select(l => l.Name));
            // "SLAB" finds "Slab", so the search ignores case.
            var slab = db.FindLoadByName(LoadSource.Dead_Loads, "SLAB");
            // 60 psf becomes 60 / 144000 ≈ 4.17e-4 ksi.
            Assert.Equal(60 / 144000.0, slab.Magnitude, 12);
            // Each component keeps its name and its magnitude in ksi.
            Assert.Equal(("Finishes", 10 / 144000.0), slab.Components[1]);

            // Same name and source as Slab but a new total, given as a plain number with no unit.
            var heavier = new UserLoad(XElement.Parse("<UserLoad><Name>Slab</Name><Source>Dead Loads</Source><TotalLoad>0.0005</TotalLoad></UserLoad>"), false);
            try
            {
                // A false answer declines the replacement: AddLoad returns non-null and the old
                // Slab stays.
                MessageBoxLink.Answerer = (message, caption, kind) => false;
                Assert.NotNull(db.AddLoad(heavier));
                Assert.Same(slab, db.FindLoadByName(heavier));
                MessageBoxLink.Answerer = (message, caption, kind) => true;
                // A true answer lets the new load replace the old one, and AddLoad returns null.
                Assert.Null(db.AddLoad(heavier));
            }
            finally
            {
                // Resetting in finally keeps this answer from reaching message boxes in later
                // tests.
                MessageBoxLink.Answerer = null;
            }
            Assert.Same(heavier, db.FindLoadByName(heavier));
            // After Office is deleted, only the replaced Slab is left in the library.
            Assert.True(db.DeleteLoad(db.LiveLoads.Single()));

            // A second read gets the file as written, in the current format.
            UserLoadDatabase.LoadDatabase();
            // Rereading the file gives back only the loads still held, so every change is written
            // through to the file.
            Assert.Equal(new[] { heavier }, UserLoadDatabase.DB.AllLoads);
            Assert.Equal(0.0005, UserLoadDatabase.DB.AllLoads[0].Magnitude, 12);
        }

        [Fact]
        public void LoadHelperBuildsAUserLoadTheLibraryKeeps()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName);
            UserLoadDatabase.LoadDatabase();

            // A line without a colon between name and magnitude is refused with a non-null result.
            Assert.NotNull(LoadHelperTabbedWindow.AddLoad(LoadSource.Dead_Loads, "Roof", "Deck 3 psf"));
            // Components are one per line, with blank space trimmed, and 3 psf + 2 psf give the 5
            // psf total.
            Assert.Null(LoadHelperTabbedWindow.AddLoad(LoadSource.Dead_Loads, "Roof", "Deck: 3 psf\n Insulation: 2 psf "));

            UserLoadDatabase.LoadDatabase();
            var roof = UserLoadDatabase.DB.FindLoadByName(LoadSource.Dead_Loads, "Roof");
            Assert.Equal(5 / 144000.0, roof.Magnitude, 12);
            Assert.Equal(new[] { ("Deck", 3 / 144000.0), ("Insulation", 2 / 144000.0) }, roof.Components);
        }
    }
}
