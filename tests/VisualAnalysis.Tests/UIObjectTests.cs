/*
 * Checks that UIObject builds its property-grid view from the attributes on a subclass's
 * properties: display name, category, description, units, boolean text, read-only and browsable.
 * The first test shows that the same attributes feed a report grouped by category. The second test
 * shows that edits made through the grid's property objects and its dictionary setter raise
 * PropertyChanged.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using Xunit;

namespace VisualAnalysis.Tests
{
    public class UIObjectTests
    {
        /// <summary>
        /// The class-level DisplayName becomes the report heading.
        /// </summary>
        [DisplayName("Beam")]
        private class Sample : UIObject
        {
            /// <summary>
            /// The stored value is in inches; the Units attribute makes it display as feet, so 120
            /// is shown as "10 ft".
            /// </summary>
            [Category("Geometry"), DisplayName("Span"), Description("Clear span."), Units(ETUnit.LENGTH_LARGE_UNIT)]
            public double Span { get; set; } = 120;

            /// <summary>
            /// BooleanText supplies the text shown for true and for false; ReadOnly(true) is what
            /// IsPropertyReadOnly reports.
            /// </summary>
            [Category("Geometry"), BooleanText("Braced", "Free"), ReadOnly(true)]
            public bool Braced { get; set; } = true;

            /// <summary>
            /// Browsable(false) keeps this property out of BrowsableProperties and so out of the
            /// expected list.
            /// </summary>
            [Browsable(false)]
            public int Hidden { get; set; }

            [Category("Levels"), Units(ETUnit.LENGTH_LARGE_UNIT)]
            public Dictionary<string, double> Heights { get; } = new Dictionary<string, double> { { "Level 1", 144 } };
        }

        [Fact]
        public void DefaultsComeFromTheAttributes()
        {
            var sample = new Sample();
            // The order follows the declaration order, with Hidden left out.
            Assert.Equal(new[] { "Span", "Braced", "Heights" }, sample.BrowsableProperties().Select(p => p.ID));
            Assert.Equal("Geometry", sample.Category("Span"));
            Assert.Equal("Clear span.", sample.Description("Span"));
            // 120 in = 10 ft.
            Assert.Equal("10 ft", sample.DisplayValue("Span", true));
            Assert.Equal("Braced", sample.DisplayValue("Braced", true));
            Assert.True(sample.IsPropertyReadOnly("Braced"));
            Assert.False(sample.IsPropertyReadOnly("Span"));

            // One sub-category per grid category; a dictionary gives a row per entry (144 in = 12 ft).
            var report = sample.BuildReport();
            Assert.Equal("Beam", report.Heading);
            Assert.Equal(new[] { "Geometry", "Levels" }, report.SubCategories.Select(c => c.Heading));
            Assert.Equal("12 ft", report.SubCategories[1].Results.Single(r => r.Name == "Level 1").Value);
        }

        [Fact]
        public void EditsThroughTheGridNotifyTheChange()
        {
            var sample = new Sample();
            var changed = new List<string>();
            sample.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            bool invalid = false;
            // InvalidateCategories calls this callback and then raises PropertyChanged under the
            // CategoriesInvalid name, which is why that name is the last entry in changed.
            sample.CategoriesInvalid = () => invalid = true;

            // Setting a value through the grid's property object writes it to Span and raises
            // PropertyChanged for "Span".
            sample.BrowsableProperties().Single(p => p.ID == "Span").SetValue(240.0);
            // Writing one dictionary entry raises PropertyChanged with the dictionary property's
            // name, "Heights", not with the key.
            sample.SetDynamicValue("Heights", "Level 1", 168.0);
            sample.InvalidateCategories();

            Assert.Equal(240, sample.Span);
            Assert.Equal(168, sample.Heights["Level 1"]);
            Assert.True(invalid);
            Assert.Equal(new[] { "Span", "Heights", nameof(UIObject.CategoriesInvalid) }, changed);
        }
    }
}
