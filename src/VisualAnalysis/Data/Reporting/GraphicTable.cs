using System;
using System.Windows.Media.Imaging;
using IXRARIX.Data.Report;

namespace IXRARIX.VisualAnalysis.Data.Reporting
{
    /// <summary>
    /// A picture in a report (a view copied and pasted into the report view): a report table of the
    /// Graphic group that holds an image under a title instead of rows of data. The table factory
    /// does not offer it, so it never appears among the tables a report can add.
    /// </summary>
    public class GraphicTable : ReportTable
    {
        /// <summary>The kind every picture shares: no columns, not a primary table.</summary>
        static readonly TableType sType = new TableType("Image", TableGroup.Graphic, typeof(GraphicTable), Array.Empty<TableColumn>(), false);

        public GraphicTable(string title, BitmapSource image)
            : base(sType)
        {
            Title = title;
            mImage = image;
        }

        /// <summary>The picture.</summary>
        public BitmapSource Image => mImage;

        public override string Description => "A picture pasted into the report.";

        /// <summary>A picture lists no objects.</summary>
        public override Type DataType => null;

        /// <summary>Another table with the same picture and the default title.</summary>
        public override ReportTable CloneDefault() => new GraphicTable(null, mImage);

        /// <summary>A picture makes no rows; it has something to show while it has an image.</summary>
        protected override bool GenerateRows(ITextReport report, bool testOnly) => mImage != null;

        /// <summary>The picture's title in brackets (a picture has no text rows).</summary>
        public new string AsDelimitedText(ITextReport report, char delimiter) => "[Image: " + Title + "]";

        readonly BitmapSource mImage;
    }
}
