using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using IXRARIX.Data.Report;

namespace IXRARIX.VisualAnalysis.Data.Reporting
{
    /// <summary>
    /// A picture in a report (a view copied and pasted into the report view): a report item of the
    /// Graphic group that holds an image under a title instead of rows of data.
    /// </summary>
    public class GraphicTable : IReportTable
    {
        public GraphicTable(string title, BitmapSource image)
        {
            mTitle = title ?? string.Empty;
            mImage = image;
        }

        /// <summary>The picture.</summary>
        public BitmapSource Image => mImage;

        public string Title => mTitle;

        public string Description => "A picture pasted into the report.";

        public TableGroup Group => TableGroup.Graphic;

        /// <summary>A picture lists no objects.</summary>
        public Type DataType => null;

        public bool IsPrimary => false;

        public IReadOnlyList<ITableColumn> AvailableColumns => Array.Empty<ITableColumn>();

        public IReadOnlyList<ITableColumn> IncludedColumns => Array.Empty<ITableColumn>();

        public bool IsColumnIncluded(ITableColumn column) => false;

        public int SortColumn => -1;

        public ColumnSortOrder SortOrder => ColumnSortOrder.Ascending;

        public TableWidthType WidthType => TableWidthType.Full;

        public int MemberResultLocations => ReportTable.DefaultMemberResultLocations;

        public ExtremeFilter ExtremeFilter => ExtremeFilter.ShowAllDefault;

        public bool CouldShowExtremesOnly => false;

        public Conciseness ConcisenessLevel => Conciseness.Typical;

        public bool EchoInput => false;

        public bool HasSubTables => false;

        public PlaneFilter PlatePlaneFilter => PlaneFilter.MidPlane;

        public bool NeedsPlaneFilter => false;

        public Justification ColumnJustification(ITableColumn column) => Justification.Left;

        /// <summary>True while the picture has an image to show.</summary>
        public bool WouldGenerateRows(ITextReport report) => mImage != null;

        /// <summary>A picture has no data table to start a new one from: null.</summary>
        public ReportTable CloneDefault() => null;

        /// <summary>The picture's title in brackets (a picture has no text rows).</summary>
        public string AsDelimitedText(ITextReport report, char delimiter) => "[Image: " + mTitle + "]";

        readonly string mTitle;
        readonly BitmapSource mImage;
    }
}
