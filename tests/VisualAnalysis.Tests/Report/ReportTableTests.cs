/*
 * Checks the library's report tables against a small report of four named values. Init registers
 * one Items table type with the program-wide TableFactory, so each test calls it first and then
 * asks the factory for a table by name. The table builds its rows from an ItemReport through
 * ItemTable.GenerateRows, and the tests then sort, filter, lay out columns or write text. The last
 * test writes a whole report to bytes, reads it into an empty report and writes it again to
 * compare.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Data.Report;
using Xunit;

namespace VisualAnalysis.Tests.Report
{
    /// <summary>
    /// The report table machinery of the library: table kinds from the factory, sorting,
    /// extremes, columns, delimited text, and reading back what a report writes.
    /// </summary>
    public class ReportTableTests
    {
        /// <summary>A row source for the test table: a name and a value.</summary>
        public class Item
        {
            public Item(string name, double value) { Name = name; Value = value; }
            public string Name { get; }
            public double Value { get; }
        }

        /// <summary>A report that holds the items its test table lists.</summary>
        public class ItemReport : BaseTextReport
        {
            public ItemReport(IEnumerable<Item> items) : base("Items", ReportStatus.SystemReport)
            {
                Items = items.ToList();
            }

            public List<Item> Items { get; }

            public int Setting { get; set; }

            /// <summary>
            /// ReadSettings reads the same Int32 back, so the two must stay in step for a written
            /// report to read back byte for byte.
            /// </summary>
            protected override void WriteSettings(BinaryWriter stream) { stream.Write(Setting); }

            protected override void ReadSettings(BinaryReader stream) { Setting = stream.ReadInt32(); }
        }

        public class ItemTable : ReportTable
        {
            public override string Description => "Items";
            public override Type DataType => typeof(Item);
            public override ReportTable CloneDefault() => new ItemTable();

            /// <summary>
            /// Each item becomes a row that holds the item as its data object, with cells 0 to 2
            /// for the three declared columns in order: name, value and name length. In test-only
            /// mode the first item returns true before any row is added, and an empty report
            /// returns false either way.
            /// </summary>
            protected override bool GenerateRows(ITextReport report, bool testOnly)
            {
                bool any = false;
                foreach (var item in ((ItemReport)report).Items)
                {
                    if (testOnly) { return true; }
                    var row = AddRow(item);
                    row.AddCell(0, item.Name, "");
                    row.AddCell(1, item.Value, "");
                    row.AddCell(2, item.Name.Length.ToString(), "");
                    any = true;
                }
                return any;
            }
        }

        private static void Init()
        {
            // The third column, Length, passes false, and the first test finds only two columns
            // included at first, so Length is available but left out until chosen.
            TableFactory.InitializeTableFactory(new[]
            {
                new TableType("Items", TableGroup.Results, typeof(ItemTable), new[]
                {
                    new TableColumn("Name"), new TableColumn("Value", ETUnit.UNITLESS_UNIT), new TableColumn("Length", null, false)
                })
            });
        }

        /// <summary>
        /// The names make natural and plain text order differ: N10 sorts after N2 naturally but
        /// before it character by character. The values 5, -3, 1 and 2 give one clear maximum and
        /// one clear minimum.
        /// </summary>
        private static ItemReport Report() => new ItemReport(new[] { new Item("N10", 5), new Item("N2", -3), new Item("N1", 1), new Item("A", 2) });

        [Fact]
        public void TablesSortNaturallyAndToggleOrder()
        {
            Init();
            // The lower-case name still finds the Items type.
            var table = TableFactory.Instance.Create("items");
            Assert.NotNull(table);
            Assert.Equal(2, table.IncludedColumns.Count);
            var report = Report();
            table.Generate(report);
            // Rows come sorted by the first column, Name, in natural order.
            Assert.Equal(new[] { "A", "N1", "N2", "N10" }, table.GeneratedRows.Select(r => ((Item)r.DataObject).Name));

            table.SortColumn = 1;
            // Toggling turns the ascending order descending: values 5, 2, 1 and -3 give N10, A,
            // N1, N2.
            table.ToggleSortOrder();
            table.Generate(report);
            Assert.Equal(new[] { "N10", "A", "N1", "N2" }, table.GeneratedRows.Select(r => ((Item)r.DataObject).Name));
        }

        [Fact]
        public void ExtremesKeepOnlyTheRowsWithAColumnsMaximumOrMinimum()
        {
            Init();
            var table = TableFactory.Instance.Create("Items");
            table.ExtremeFilter = new ExtremeFilter(true);
            table.Generate(Report());
            // Value's maximum 5 belongs to N10 and its minimum -3 to N2; every other row is
            // dropped, and the two rows keep their name order.
            Assert.Equal(new[] { "N2", "N10" }, table.GeneratedRows.Select(r => ((Item)r.DataObject).Name));
        }

        [Fact]
        public void WouldGenerateRowsAddsNoRows()
        {
            Init();
            var table = TableFactory.Instance.Create("Items");
            // This only asks whether rows would come; the table still has no generated rows
            // afterwards.
            Assert.True(table.WouldGenerateRows(Report()));
            Assert.False(table.HaveGeneratedRows);
            Assert.False(table.WouldGenerateRows(new ItemReport(new Item[0])));
        }

        [Fact]
        public void DelimitedTextHasTitleHeadingsAndRows()
        {
            Init();
            var table = TableFactory.Instance.Create("Items");
            // Length is AvailableColumns[2] and Name is [0]; the order given here is the order
            // written.
            table.SetIncludedColumns(new ITableColumn[] { table.AvailableColumns[2], table.AvailableColumns[0] });
            var text = table.AsDelimitedText(Report(), '\t').Split(Environment.NewLine);
            Assert.Equal("Items", text[0]);
            Assert.Equal("Length\tName", text[1]);
            Assert.Equal("1\tA", text[2]);
            // The title line, the heading line and one line for each of the four items.
            Assert.Equal(6, text.Length);
        }

        [Fact]
        public void MoveColumnsFollowsTheHeadings()
        {
            Init();
            var table = TableFactory.Instance.Create("Items");
            table.MoveColumns(new List<string> { "Value", "Name" });
            Assert.Equal(new[] { "Value", "Name" }, table.IncludedColumns.Select(c => c.Header));
            // Before Generate there are no rows to copy, so the data table is empty.
            var data = table.AsDataTable(false, 2);
            Assert.Equal(0, data.Rows.Count);
            table.Generate(Report());
            data = table.AsDataTable(false, 2);
            // Four rows were generated but only two come out, the number passed as the second
            // argument.
            Assert.Equal(2, data.Rows.Count);
            Assert.Equal("Value", data.Columns[0].Caption);
        }

        [Fact]
        public void AReportReadsBackWhatItWrote()
        {
            Init();
            var report = Report();
            report.Name = "Mine";
            report.Setting = 7;
            var table = TableFactory.Instance.Create("Items");
            table.Title = "Renamed";
            table.SortColumn = 1;
            table.SortOrder = ColumnSortOrder.Descending;
            table.WidthType = TableWidthType.Half;
            table.ExtremeFilter = new ExtremeFilter(true);
            // Widths 1 and 3 are kept as shares of their total, so the second reads back as 3 / (1
            // + 3) = 0.75.
            table.ChangeColumnWidths(new[] { 1.0, 3.0 });
            table.SetColumnJustification(table.AvailableColumns[0], Justification.Center);
            report.AddTable(table);
            report.AddTable(TableFactory.Instance.Create("Items"), 0);

            var first = Bytes(report);
            var copy = new ItemReport(new Item[0]);
            using (var reader = new BinaryReader(new MemoryStream(first)))
            {
                copy.Read(reader);
            }
            // Writing the read copy gives the same bytes, so nothing written was lost or read
            // differently.
            Assert.Equal(first, Bytes(copy));
            Assert.Equal("Mine", copy.Name);
            Assert.Equal(7, copy.Setting);
            Assert.Equal(new[] { "Items", "Renamed" }, copy.IncludedTables.Select(t => t.Title));
            var read = (ReportTable)copy.IncludedTables[1];
            Assert.Equal(0.75, read.ColumnWidths[1], 6);
            Assert.Equal(Justification.Center, read.ColumnJustification(read.AvailableColumns[0]));
            // After reading, the selected table is the first one, the unrenamed table that was
            // inserted at 0.
            Assert.Same(copy.IncludedTables[0], copy.SelectedTable);
        }

        private static byte[] Bytes(ITextReport report)
        {
            using (var memory = new MemoryStream())
            {
                // The writer is disposed before ToArray so its bytes are flushed;
                // MemoryStream.ToArray still works after the stream is closed.
                using (var writer = new BinaryWriter(memory))
                {
                    report.Write(writer);
                }
                return memory.ToArray();
            }
        }
    }
}
