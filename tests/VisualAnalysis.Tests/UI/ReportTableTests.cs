/*
 * Checks tables built from objects by reflection and the slot-by-slot TableData behind them.
 * ReflectionTable makes a column for each displayable property of Beam and fills TableData with
 * headings, unit sub-headings and text for each value. TableData gives rows back only once all its
 * slots are set.
 */
using System.Collections.Generic;
using System.ComponentModel;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.UI.Reporting;
using Xunit;

namespace VisualAnalysis.Tests.UI
{
    public class ReportTableTests
    {
        private class Beam : UIObject
        {
            public string Name { get; set; }

            [DisplayName("Span Length"), Units(ETUnit.LENGTH_LARGE_UNIT)]
            public double Span { get; set; }

            [BooleanText("Yes", "No")]
            public bool Braced { get; set; }

            [Browsable(false)]
            public int Hidden { get; set; }

            public List<int> NotAValue { get; } = new List<int>();
        }

        [Fact]
        public void TableHasAColumnPerDisplayablePropertyWithItsNameUnitAndValues()
        {
            var table = new ReflectionTable("Beams", typeof(Beam));
            table.SetData(new[] { new Beam { Name = "B1", Span = 120, Braced = true }, new Beam { Name = "B2", Span = 90 } });
            var data = table.TableData;
            // Hidden, marked not browsable, and the list get no column, and Span's heading comes
            // from DisplayName.
            Assert.Equal(new[] { "Name", "Span Length", "Braced" }, data.GetHeadingTitles());
            Assert.Equal(new[] { "", "ft", "" }, data.GetSubHeadings());
            // 120 in = 10 ft, 90 in = 7.5 ft.
            Assert.Equal(new[] { "B1", "10", "Yes" }, data.GetDataRow(0));
            Assert.Equal(new[] { "B2", "7.5", "No" }, data.GetDataRow(1));
            // A row past the data gives an array of three nulls, not an error.
            Assert.Equal(new string[3], data.GetDataRow(2));

            // The unknown name Missing is dropped, and the others keep the order given.
            table.SetVisiblePropertyNames(new[] { "Braced", "Missing", "Name" });
            Assert.Equal(new[] { "Braced", "Name" }, table.TableData.GetHeadingTitles());
            Assert.Equal(new[] { "No", "B2" }, table.TableData.GetDataRow(1));
        }

        [Fact]
        public void TableReadsNothingUntilEverySlotIsFilled()
        {
            // Two columns by one row, and each SetData fills the next slot.
            var data = new TableData("T", 2, 1);
            data.SetHeading("A");
            data.SetHeading("B");
            data.SetSubHeading("in");
            data.SetSubHeading("");
            data.SetData("1");
            Assert.Equal(new string[2], data.GetDataRow(0));
            data.SetData("2");
            data.SetData("3");    // beyond the last slot: ignored
            Assert.Equal(new[] { "1", "2" }, data.GetDataRow(0));
            Assert.Equal(new[] { "1", "2" }, new TableData(data).GetDataRow(0));
        }
    }
}
