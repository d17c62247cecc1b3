/*
 * Renders a FlowDocument page by page into a temporary XPS file and returns a DocumentViewer that
 * shows the reloaded fixed pages. It also supplies helpers that build report content: floating
 * two-column result tables, anchored images, and paragraphs with one superscript character.
 * CreateViewer stores the header data and paginator in static fields and hooks DrawHeader and
 * DrawFooter into the page definition, so those callbacks read that shared state. The public
 * static fonts, color and brushes set the styling of tables, headers and footers built afterwards.
 */
using IXRARIX.Core;
using IXRARIX.Core.Licensing;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reporting;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Xps.Serialization;
using System.Windows.Xps.Packaging;
using System.Windows.Controls;
using Brush = System.Windows.Media.Brush;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Drawing.Color;
using FontFamily = System.Windows.Media.FontFamily;
using FontStyle = System.Windows.FontStyle;
using Image = System.Windows.Controls.Image;
using Point = System.Windows.Point;

namespace IXRARIX.UI.Reporting
{    
    /// <summary>
    /// Utility class that will render a FlowDocument into an XPS package
    /// and convert the .xps files to a viewer that can render the
    /// document easily in a window.
    /// </summary>
    public static class FlowDocumentUtilities
    {
        /// <summary>
        /// These are shared with DrawHeader and DrawFooter, which take no header argument. Each
        /// CreateViewer call overwrites both fields, so the callbacks read the header and paginator
        /// of the most recent call.
        /// </summary>
        static ReportHeaderFooter mHeader;
        static DocumentPaginator mPaginator;

        /// <summary>
        /// These System.Drawing styles are converted to WPF types at use. Colors go through
        /// BrushFromDrawingColor, and fonts are reduced to their family name, size in points and
        /// bold, italic, underline and strikeout flags.
        /// </summary>
        public static Color mTextColor = Color.Black;

        public static Font mTitleFont = new Font("Arial", 16);
        public static Font mTableHeadingFont = new Font("Arial", 13);
        public static Font mBodyFont = new Font("Arial", 11);
        public static Font mFooterFont = new Font("Arial", 9);

        public static Brush mFigureBorderBrush = Brushes.Gray;
        
        public static Brush mTableBackgroundBrush = Brushes.GhostWhite;
        public static Brush mTableBorderBrush = Brushes.Gray;
      
        /// <summary>
        /// Hooks the header and footer callbacks into d, paginates, and writes the pages to a new
        /// temp .xps file. It then reopens that file read-only and hands its fixed document
        /// sequence to a new viewer. If any step inside the try fails it shows a message box and
        /// returns null. Creating the paginator and counting pages happen before the try, so their
        /// exceptions reach the caller.
        /// </summary>
        public static FlowDocumentViewer CreateViewer(FlowDocument document, Paginator.Definition d, ReportHeaderFooter header)
        {
            mHeader = header;
            d.Header = DrawHeader;
            d.Footer = DrawFooter;
            mPaginator = new Paginator(document, d);
            // DrawFooter asserts that the page count is valid and prints "Page n of m", so the
            // count must exist before SaveAsXaml renders any page.
            mPaginator.ComputePageCount();
            FlowDocumentViewer viewer = new FlowDocumentViewer();
            string fileName = DataFolders.GetTempFile(".xps");
            try
            {                
                // The package and XpsDocument must be disposed, flushing the file, before the same
                // file is reopened for reading below.
                using (Package package = Package.Open(fileName, FileMode.Create))
                {                    
                    using (XpsDocument xpsDoc = new XpsDocument(package, System.IO.Packaging.CompressionOption.Maximum))
                    {                        
                        XpsSerializationManager rsm = new XpsSerializationManager(new XpsPackagingPolicy(xpsDoc), false);
                        rsm.SaveAsXaml(mPaginator);
                        rsm.Commit();
                    }
                }                

                // Reading the file back gives the viewer fixed pages rather than the live flow
                // document.
                XpsDocument xpsd = new XpsDocument(fileName, FileAccess.Read);                
                viewer.Document = xpsd.GetFixedDocumentSequence();                
            }
            catch (Exception e)
            {
                MessageBox.Show("Unable to create the .xps file for reporting.  Reason: " + e.Message,
                    Product.Information.Name,
                    MessageBoxButton.OK, MessageBoxImage.Exclamation);

                viewer = null;
            }
            return viewer;
        }

        /// <summary>
        /// Walks the category tree depth-first. Each category with results becomes its own table
        /// floated into p, followed by the tables of its subcategories, so all tables share one
        /// paragraph at tableWidth. Categories without results add no table but are still searched.
        /// For example, the heading "Overall Beam Properties" becomes the title "Beam".
        /// </summary>
        public static void AddTwoColumnTable(Paragraph p, ReportCategory category, double tableWidth)
        {
            Debugging.AssertObject(p, "paragraph");
            Debugging.AssertObject(category, "category");
            Debugging.AssertCondition(tableWidth > 0, "tableWidth");

            if (category.HasResults)
            {
                Table table = CreateTwoColumnTable();

                String title = category.Heading.Replace(" Properties", "");
                title = title.Replace("Overall ", "");

                // The title row and the result rows go into the single row group that
                // AddTableTitle returns.
                AddReportResults(AddTableTitle(table, title), category.Results);

                FloatAndInsertTable(p, table, tableWidth);
            }

            foreach (ReportCategory subCategory in category.SubCategories)
            {
                AddTwoColumnTable(p, subCategory, tableWidth);
            }
        }
        /// <summary>
        /// Loads the bitmap from imageName, which must be an absolute URI or path. The image is
        /// appended to the end of the document in a new paragraph, as a figure of the given size
        /// anchored to the column's right side at the top of the content. The figure has a one-unit
        /// border in mFigureBorderBrush.
        /// </summary>
        public static void InsertImage(FlowDocument document, String imageName, Double width, Double height)
        {
            Image image = new Image();
            BitmapImage bi = new BitmapImage(new Uri(imageName, UriKind.Absolute));
            image.Source = bi;
            image.Width =  width;
            image.Height = height;

            Figure figure = new Figure(new BlockUIContainer(image))
            {
                Width = new FigureLength(width),
                Height = new FigureLength(height),
                HorizontalAnchor = FigureHorizontalAnchor.ColumnRight,
                VerticalAnchor = FigureVerticalAnchor.ContentTop,
                BorderThickness = new Thickness(1),
                BorderBrush = mFigureBorderBrush
            };
                
            Paragraph p = new Paragraph(figure);

            document.Blocks.Add(p);
        }
        /// <summary>
        /// Only the single character right after the first '^' is superscripted, and the caret
        /// itself is dropped: "m^2/s" gives the runs "m", a raised "2" and "/s". Any later carets
        /// stay as literal text. Text without a '^' becomes one plain run.
        /// </summary>
        public static Paragraph CreateParagraphWithSuperscript(string text)
        {            
            Paragraph p;

            int index = text.IndexOf('^');

            if (index >= 0)
            {
                int start = index;
                p = new Paragraph(new Run(text.Substring(0, start)));

                Run run = new Run(text.Substring(start + 1, 1));
                run.SetValue(Typography.VariantsProperty, FontVariants.Superscript);                
                p.Inlines.Add(run);

                // This skips the caret and its superscript character; for "m^2" (length 3)
                // remaining is 3, so no trailing run is added.
                int remaining = start + 2;
                if (text.Length > remaining)
                {
                    Run remainder = new Run(text.Substring(remaining));                    
                    p.Inlines.Add(remainder);
                }
            }
            else
            {
                p = new Paragraph(new Run(text));
            }                

            return p;
        }

        /// <summary>
        /// The star widths split the table width 40:60, giving the name column 40% and the value
        /// column 60%.
        /// </summary>
        static Table CreateTwoColumnTable()
        {
            Table table = new Table();

            for (int i = 1; i <= 2; i++)
            {
                TableColumn column = new TableColumn();
                if (1 == i)
                {
                    column.Width = new GridLength(40, GridUnitType.Star);
                }
                else
                {
                    column.Width = new GridLength(60, GridUnitType.Star);
                }
                table.Columns.Add(column);
            }

            table.Background = mTableBackgroundBrush;
            table.Padding = new Thickness(2);
            table.CellSpacing = 0;
            table.BorderBrush = mTableBorderBrush;
            table.BorderThickness = new Thickness(1);

            return table;
        }
        /// <summary>
        /// Adds a new row group whose first row holds the underlined heading, in mTableHeadingFont,
        /// in one cell spanning both columns. It returns the group so that result rows are appended
        /// below the heading.
        /// </summary>
        static TableRowGroup AddTableTitle(Table table, string heading)
        {
            TableRowGroup group = new TableRowGroup();
            table.RowGroups.Add(group);

            // Add the header row.
            TableRow row = new TableRow();
            group.Rows.Add(row);


            ApplyFontToTableRow(row, mTableHeadingFont, mTextColor);

            row.Cells.Add(new TableCell(
                                new Paragraph(
                                    new Underline(
                                        new Run(heading)))));
            row.Cells[0].ColumnSpan = 2;

            return group;
        }
        /// <summary>
        /// The Floater places the table inline in p at a fixed width, aligned left with a 2-unit
        /// margin, so consecutive tables can sit next to each other when the column is wide enough.
        /// </summary>
        static void FloatAndInsertTable(Paragraph p, Table table, Double width)
        {            
            Floater floater = new Floater();
            floater.Width = width;
            floater.HorizontalAlignment = HorizontalAlignment.Left;
            floater.Blocks.Add(table);

            floater.Margin = new Thickness(2);

            p.Inlines.Add(floater);
        }

        /// <summary>
        /// Cell text goes through the superscript parser, so a name like "Area (m^2)" shows a
        /// raised 2. Zero margin and padding keep the rows compact.
        /// </summary>
        static TableCell CreateTableCell(String text)
        {
            Paragraph paragraph = CreateParagraphWithSuperscript(text);
            paragraph.Margin = new Thickness(0);
            paragraph.Padding = new Thickness(0);

            return new TableCell(paragraph);
        }
        /// <summary>
        /// Adds one row per result: the name on the left and the value right-aligned, both in
        /// mBodyFont and mTextColor. An empty results sequence adds no rows.
        /// </summary>
        static void AddReportResults(TableRowGroup rowGroup, IEnumerable<ReportResult> results)
        {           
            foreach (ReportResult result in results)
            {
                TableRow row = new TableRow();
                rowGroup.Rows.Add(row);
                ApplyFontToTableRow(row, mBodyFont, mTextColor);
                
                TableCell cell1 = CreateTableCell(result.Name);
                row.Cells.Add(cell1);

                TableCell cell2 = CreateTableCell(result.Value);
                cell2.TextAlignment = TextAlignment.Right;
                row.Cells.Add(cell2);
            }
        }
       
        /// <summary>
        /// Draws two text lines into the header band. The top line has the company at the left, the
        /// project title centred on the band's midpoint, and the date right-aligned to the right
        /// edge in the small font. The line starting at half height has the engineer at the left
        /// and, when set, the project file path right-aligned. The page number is unused.
        /// </summary>
        static void DrawHeader(DrawingContext drawingContext, Rect bounds, int ignoredPageNumber)
        {                
            Debugging.AssertObject(mHeader, "CreateFlowDocument not called, mHeaderStrings is undefined");
            Debugging.AssertCondition(bounds.Width > 0, "bounds have no width");

            double logoWidth = 0;

            // The logo is scaled to the band height keeping its aspect ratio. A 200x50 logo in a
            // 40-high band gives a scalar of 0.8 and a width of 160, and the left-hand texts start
            // at 176 after the 10% gap added below.
            if (mHeader.CustomerLogo != null)
            {                
                double scalar = bounds.Height / mHeader.CustomerLogo.Height;

                logoWidth = mHeader.CustomerLogo.Width * scalar;
                var rect = new Rect(bounds.X, bounds.Y, logoWidth, bounds.Height);

                drawingContext.DrawImage(mHeader.CustomerLogo, rect);

                logoWidth *= 1.1;
            }

            double halfWidth = 0.5 * bounds.Width;
            double halfHeight = 0.5 * bounds.Height;

            Point p = new Point(bounds.X + logoWidth, bounds.Y);           
            DrawHeaderText(drawingContext, p, TextAlignment.Left, LicenseeInformation.Company, false);

            p.X = bounds.X + halfWidth;
            DrawHeaderText(drawingContext, p, TextAlignment.Center, mHeader.ProjectTitle, false);

            // With right alignment and no maximum width, FormattedText ends at its origin, so an x
            // at the right edge aligns the text against that edge.
            p.X = bounds.X + bounds.Width;
            DrawHeaderText(drawingContext, p, TextAlignment.Right, mHeader.Date, true);

            Point l = new Point(bounds.X + logoWidth, bounds.Y + halfHeight);
            DrawHeaderText(drawingContext, l, TextAlignment.Left, LicenseeInformation.Engineer, false);

            if (!string.IsNullOrWhiteSpace(mHeader.ProjectFilePath))
            {
                l.X = bounds.X + bounds.Width;
                DrawHeaderText(drawingContext, l, TextAlignment.Right, mHeader.ProjectFilePath, true);
            }

            drawingContext.Close();
        }
        /// <summary>
        /// smallFont picks mFooterFont instead of mTitleFont. The font's italic, bold, underline
        /// and strikeout flags are copied onto the text.
        /// </summary>
        static void DrawHeaderText(DrawingContext drawingContext, Point location, TextAlignment alignment, string text, bool smallFont)
        {
            Font font = mTitleFont;
            if (smallFont)
            {
                font = mFooterFont;
            }

            FormattedText t = CreateFormattedText(text, font, mTextColor);
            t.SetFontStyle(GetFontItalics(font));
            t.SetFontWeight(GetFontBold(font));
            t.SetTextDecorations(GetDecorations(font));
            t.TextAlignment = alignment;                        

            drawingContext.DrawText(t, location);
        }
        /// <summary>
        /// Draws the footer band for the zero-based pageIndex. The product logo is scaled to the
        /// band height, followed by the product name and version with a fixed web address on the
        /// line below, both offset 10% past the logo. An optional footnote sits right-aligned above
        /// the band.
        /// </summary>
        static void DrawFooter(DrawingContext drawingContext, Rect bounds, int pageIndex)
        {
            Debugging.AssertObject(mHeader, "CreateFlowDocument not called, mHeader is undefined");
            Debugging.AssertCondition(bounds.Width > 0, "bounds have no width");
            Debugging.AssertObject(mPaginator, "mPaginator is not defined?");
            Debugging.AssertCondition(mPaginator.IsPageCountValid, "mPaginator page count is not valid");

            double logoWidth = 0;            

            if (mHeader.IXRARIXLogo != null)
            {                
                double scalar = bounds.Height / mHeader.IXRARIXLogo.Height;

                logoWidth = mHeader.IXRARIXLogo.Width * scalar;
                var rect = new Rect(bounds.X, bounds.Y, logoWidth, bounds.Height);

                drawingContext.DrawImage(mHeader.IXRARIXLogo, rect);
            }


            FormattedText v = CreateFormattedText(Product.Information.ProductNameAndVersion, mFooterFont, mTextColor);

            // The height of the first footer line sets both the second line's offset and the
            // footnote's lift.
            double fontHeight = v.Height;
            if (!String.IsNullOrEmpty(mHeader.Footnote))
            {
                FormattedText footnote = CreateFormattedText(mHeader.Footnote, mFooterFont, mTextColor);
                footnote.TextAlignment = TextAlignment.Right;
                // The footnote is lifted two footer-font lines above bounds.Y, so it is drawn
                // above the band's top edge rather than inside the band.
                Point p = new Point(bounds.X + bounds.Width, bounds.Y - (2 * fontHeight));
                drawingContext.DrawText(footnote, p);
            }
                        
            Point a = new Point(bounds.X + 1.1 * logoWidth, bounds.Y );
            drawingContext.DrawText(v, a);            

            FormattedText u = CreateFormattedText("www.vendor-site.example", mFooterFont, mTextColor);
               
            Point b = new Point(bounds.X + 1.1 * logoWidth, bounds.Y + fontHeight);
            drawingContext.DrawText(u, b);

            int pageCount = mPaginator.PageCount;
            // pageIndex is zero-based, so page index 2 of 5 prints "Page 3 of 5". Nothing is
            // printed when the count is exactly 1.
            int pageNumber = pageIndex + 1;
            if (pageCount != 1)
            {
                FormattedText t = CreateFormattedText(string.Format("Page {0} of {1}", pageNumber, pageCount), mFooterFont, mTextColor);
                t.TextAlignment = TextAlignment.Right;                
                Point c = new Point(bounds.X + bounds.Width, bounds.Y + fontHeight);  
                
                drawingContext.DrawText(t, c);
            }
                    
            drawingContext.Close();           
        }

        static SolidColorBrush BrushFromDrawingColor(Color drawingColor)
        {
            return new SolidColorBrush(System.Windows.Media.Color.FromArgb(drawingColor.A, drawingColor.R, drawingColor.G, drawingColor.B));
        }
        /// <summary>
        /// Always uses the en-US culture, left-to-right flow, a typeface built from the family name
        /// alone, the size in points as the em size, and 1 pixel per DIP. Only DrawHeaderText
        /// applies weight, style and decorations afterwards.
        /// </summary>
        static FormattedText CreateFormattedText(string text, Font drawingFont, Color drawingColor)
        {
            return new FormattedText(text, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(drawingFont.FontFamily.Name), drawingFont.SizeInPoints, BrushFromDrawingColor(drawingColor), 1d);
        }
        static FontStyle GetFontItalics(Font drawingFont)
        {
            if (drawingFont.Italic)
            {
                return FontStyles.Italic;
            }
            return FontStyles.Normal;
        }
        static FontWeight GetFontBold(Font drawingFont)
        {
            if (drawingFont.Bold)
            {
                return FontWeights.Bold;
            }
            return FontWeights.Normal;
        }
        /// <summary>
        /// Returns an empty collection when neither underline nor strikeout is set. Strikeout is
        /// read from the Style flags.
        /// </summary>
        static TextDecorationCollection GetDecorations(Font drawingFont)
        {
            TextDecorationCollection decorations = new TextDecorationCollection();

            if (drawingFont.Underline)
            {
                decorations.Add(TextDecorations.Underline);
            }

            if ((drawingFont.Style & System.Drawing.FontStyle.Strikeout) != 0)
            {
                decorations.Add(TextDecorations.Strikethrough);
            }

            return decorations;
        }
        /// <summary>
        /// Cells in the row inherit this family, size, weight, style and foreground.
        /// </summary>
        static void ApplyFontToTableRow(TableRow row, Font font, Color color)
        {
            row.FontStyle = GetFontItalics(font);
            row.FontWeight = GetFontBold(font);
            row.FontFamily = new FontFamily(font.FontFamily.Name);

            float fontSize = font.SizeInPoints;
            row.FontSize = fontSize;

            row.Foreground = BrushFromDrawingColor(color);
        }
    }

    /// <summary>
    /// XPS document viewer.
    /// </summary>
    public partial class FlowDocumentViewer : DocumentViewer
    {
        public FlowDocumentViewer()
        {
            InitializeComponent();
        }        
    }
}
