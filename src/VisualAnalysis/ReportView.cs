using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using IXRARIX.Core.Utility.Reporting;
using IXRARIX.Data.Report;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Reporting;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Reporting;
using IXRARIX.VisualAnalysis.Dialogs;
using IXRARIX.VisualAnalysis.Management;
using VA = IXRARIX.VisualAnalysis.Management.VA;
using Table = System.Windows.Documents.Table;
using TableRow = System.Windows.Documents.TableRow;
using TableCell = System.Windows.Documents.TableCell;
using TableColumn = System.Windows.Documents.TableColumn;

namespace IXRARIX.VisualAnalysis
{
    /// <summary>
    /// The report document view: the active text report of the project (VA.Controller.ActiveTextReport)
    /// laid out as a flow document, one titled table for each report table that has rows, followed by
    /// the images pasted into the report. Clicking a table selects it in the report (the report panels
    /// then show its settings). The view prints, saves as PDF, finds text and copies the report text.
    /// </summary>
    public class ReportView : UserControl
    {
        /// <summary>
        /// The images pasted into the report. They are kept for the session (not in the project
        /// file) and shown after the tables by every report view.
        /// </summary>
        static readonly List<GraphicTable> sImages = new List<GraphicTable>();

        /// <summary>
        /// Raised when the pasted images change, so that the views rebuild.
        /// </summary>
        static event Action ImagesChanged;

        public ReportView()
        {
            mDocument = NewDocument();
            mViewer = new FlowDocumentScrollViewer
            {
                Document = mDocument,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
                IsToolBarVisible = false
            };
            Content = mViewer;

            mViewer.PreviewMouseLeftButtonUp += OnMouseLeftButtonUpInDocument;
            ImagesChanged += OnImagesChanged;
            IsVisibleChanged += (s, e) => { if (IsVisible && mDirty) Rebuild(); };
        }

        #region Called by the frame

        /// <summary>
        /// Rebuilds the document when the report, its tables or the project's data changed. While
        /// the view is hidden the rebuild waits until it is shown again.
        /// </summary>
        public void OnChange(Change change)
        {
            if (!VA.Controller.IsProjectOpen)
            {
                Clear();
                return;
            }

            switch (change.Type)
            {
                case ChangeType.Selection:
                case ChangeType.None:
                case ChangeType.NoAction:
                    return;
                case ChangeType.Window:
                    // a view switch: only catch up when this view is the one shown now
                    if (BaseGraphics.ActiveViewType == GraphicMode.ReportView && mDirty)
                        Rebuild();
                    return;
            }

            mDirty = true;
            if (IsVisible || BaseGraphics.ActiveViewType == GraphicMode.ReportView)
                Rebuild();
        }

        /// <summary>
        /// The index in the report's tables of the table under the mouse: a table dropped there is
        /// put before it. 0 when the mouse is above the first table, the number of tables when it is
        /// below the last one, -1 when the report shows no tables.
        /// </summary>
        public int TableAtMousePosition
        {
            get
            {
                var report = VA.Controller.IsProjectOpen ? VA.Controller.ActiveTextReport : null;
                if (report == null || mSections.Count == 0)
                    return -1;

                var scope = RenderScope();
                if (scope == null)
                    return -1;

                double y = Mouse.GetPosition(scope).Y;
                int found = -1;
                for (int i = 0; i < mSections.Count; i++)
                {
                    Rect top = mSections[i].Item1.ContentStart.GetCharacterRect(LogicalDirection.Forward);
                    if (top.IsEmpty || y < top.Top)
                        break;
                    found = i;
                }

                var included = report.IncludedTables.ToList();
                if (found < 0)
                    return included.IndexOf(mSections[0].Item2);

                int index = included.IndexOf(mSections[found].Item2);
                Rect bottom = mSections[found].Item1.ContentEnd.GetCharacterRect(LogicalDirection.Backward);
                // below the last table: the end of the report
                if (found == mSections.Count - 1 && !bottom.IsEmpty && y > bottom.Bottom)
                    return included.Count;
                return index;
            }
        }

        /// <summary>
        /// Prints the report: the printer is chosen in the print dialog; each page gets the report's
        /// name in its header and its page number in the footer.
        /// </summary>
        public void Print()
        {
            var report = VA.Controller.IsProjectOpen ? VA.Controller.ActiveTextReport : null;
            if (report == null)
                return;

            var dialog = new PrintDialog();
            if (dialog.ShowDialog() != true)
                return;

            var document = NewDocument();
            Fill(document, report, false);
            document.PageWidth = dialog.PrintableAreaWidth;
            document.PageHeight = dialog.PrintableAreaHeight;
            document.ColumnWidth = dialog.PrintableAreaWidth;

            string title = report.Name;
            string file = VA.Controller.FullFileNameAndPath;
            var definition = new Paginator.Definition
            {
                Header = (dc, rect, page) => DrawText(dc, title, rect, TextAlignment.Left),
                Footer = (dc, rect, page) => DrawText(dc, string.Format(CultureInfo.CurrentCulture, "{0}    Page {1}", file, page + 1), rect, TextAlignment.Right)
            };
            dialog.PrintDocument(new Paginator(document, definition), title);
        }

        /// <summary>
        /// Writes the report's text pages as a PDF file. Returns a message saying what was done (or
        /// why nothing was).
        /// </summary>
        public string SaveAsPDF(string path)
        {
            var report = VA.Controller.IsProjectOpen ? VA.Controller.ActiveTextReport : null;
            if (report == null)
                return "No report to export.";
            if (string.IsNullOrWhiteSpace(path))
                return "No file name given for the report.";

            try
            {
                var pdf = new PlainPdfWriter(report.Name);
                foreach (var line in ReportLines(report))
                    pdf.AddLine(line);
                pdf.Save(path);
                return "Report saved to " + path + ".";
            }
            catch (Exception e)
            {
                return "Failed to save the report to " + path + ": " + e.Message;
            }
        }

        /// <summary>
        /// Opens the find dialog over this report (one at a time).
        /// </summary>
        public void OnFind()
        {
            if (mFindDialog != null)
            {
                mFindDialog.Activate();
                return;
            }

            mFindDialog = new ReportFindDialog(Window.GetWindow(this) ?? Application.Current?.MainWindow, this);
            mFindDialog.Closed += (s, e) => mFindDialog = null;
            mFindDialog.Show();
        }

        /// <summary>
        /// Selects the next occurrence of the text after the current selection (from the start again
        /// when there is none below) and scrolls it into view. False when the report does not hold it.
        /// </summary>
        public bool FindNext(string text, bool caseSensitive, bool matchWholeWord)
        {
            if (string.IsNullOrEmpty(text))
                return false;

            var comparison = caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            var runs = Runs(mDocument).ToList();
            TextPointer after = mViewer.Selection != null && !mViewer.Selection.IsEmpty ? mViewer.Selection.End : null;

            // two passes: below the selection, then from the top
            for (int pass = 0; pass < 2; pass++)
            {
                foreach (var run in runs)
                {
                    string s = run.Text;
                    int start = 0;
                    while ((start = s.IndexOf(text, start, comparison)) >= 0)
                    {
                        int end = start + text.Length;
                        bool whole = !matchWholeWord || ((start == 0 || !char.IsLetterOrDigit(s[start - 1])) && (end == s.Length || !char.IsLetterOrDigit(s[end])));
                        if (whole)
                        {
                            TextPointer from = run.ContentStart.GetPositionAtOffset(start);
                            TextPointer to = run.ContentStart.GetPositionAtOffset(end);
                            if (pass == 1 || after == null || from.CompareTo(after) >= 0)
                            {
                                mViewer.Selection?.Select(from, to);
                                (run.Parent as FrameworkContentElement)?.BringIntoView();
                                return true;
                            }
                        }
                        start = end;
                    }
                }
                if (after == null)
                    break;
            }
            return false;
        }

        /// <summary>
        /// Copies report text to the clipboard: the text selected in the view, or else the selected
        /// table (else every table), with its columns separated by the delimiter.
        /// </summary>
        public void CopyTextToClipboard(char delimiter)
        {
            string text = null;
            if (mViewer.Selection != null && !mViewer.Selection.IsEmpty)
            {
                text = mViewer.Selection.Text;
            }
            else
            {
                var report = VA.Controller.IsProjectOpen ? VA.Controller.ActiveTextReport : null;
                if (report != null)
                {
                    if (report.SelectedTable != null)
                        text = report.SelectedTable.AsDelimitedText(report, delimiter);
                    else
                        text = string.Join(Environment.NewLine + Environment.NewLine, report.GetGeneratedReportTables().Select(t => t.AsDelimitedText(report, delimiter)));
                }
            }

            if (string.IsNullOrEmpty(text))
                return;

            try
            {
                Clipboard.Clear();
                Clipboard.SetText(text);
            }
            catch
            {
                // the clipboard may be held by another program; the copy is then dropped
            }
        }

        /// <summary>
        /// Pastes the image on the clipboard into the report, under the name given (a number is
        /// added when the report already has an image of that name).
        /// </summary>
        public static void PasteClipboard(string imageName)
        {
            if (!Clipboard.ContainsImage())
                return;

            BitmapSource image = Clipboard.GetImage();
            if (image == null)
                return;

            string name = string.IsNullOrWhiteSpace(imageName) ? "Image" : imageName.Trim();
            string unique = name;
            for (int n = 2; sImages.Any(i => i.Title == unique); n++)
                unique = name + " " + n.ToString(CultureInfo.InvariantCulture);

            if (image.CanFreeze)
                image.Freeze();
            sImages.Add(new GraphicTable(unique, image));
            ImagesChanged?.Invoke();
        }

        /// <summary>
        /// Closes the view with its project: the find dialog closes, the document and the pasted
        /// images are dropped.
        /// </summary>
        public void Close()
        {
            mFindDialog?.Close();
            mFindDialog = null;
            ImagesChanged -= OnImagesChanged;
            sImages.Clear();
            Clear();
        }

        #endregion

        #region Document

        void Clear()
        {
            mSections.Clear();
            mDocument.Blocks.Clear();
            mDirty = false;
        }

        void Rebuild()
        {
            mDirty = false;
            mSections.Clear();
            mDocument.Blocks.Clear();

            var report = VA.Controller.IsProjectOpen ? VA.Controller.ActiveTextReport : null;
            if (report == null)
                return;

            Fill(mDocument, report, true);
        }

        static FlowDocument NewDocument()
        {
            return new FlowDocument
            {
                FontFamily = new FontFamily("Arial"),
                FontSize = 11,
                PagePadding = new Thickness(24),
                ColumnWidth = double.PositiveInfinity,
                TextAlignment = TextAlignment.Left
            };
        }

        /// <summary>
        /// Lays the report out in the document: its name, each table that has rows, the pasted
        /// images. With <paramref name="interactive"/> the tables are remembered for clicks and
        /// drops, and the selected one is marked.
        /// </summary>
        void Fill(FlowDocument document, IVATextReport report, bool interactive)
        {
            document.Blocks.Add(new Paragraph(new Run(report.Name)) { FontSize = 16, FontWeight = FontWeights.Bold });

            var tables = report.GetGeneratedReportTables().ToList();
            if (!tables.Any())
                document.Blocks.Add(new Paragraph(new Run("The report has no tables with data. Add tables or check the report's filters.")) { FontStyle = FontStyles.Italic });

            foreach (var table in tables)
            {
                var section = TableSection(table, interactive && table == report.SelectedTable);
                document.Blocks.Add(section);
                if (interactive)
                    mSections.Add(Tuple.Create(section, table));
            }

            foreach (var image in sImages)
            {
                document.Blocks.Add(new Paragraph(new Run(image.Title)) { FontSize = 13, FontWeight = FontWeights.Bold, KeepWithNext = true });
                var picture = new Image { Source = image.Image, Stretch = Stretch.Uniform, MaxWidth = image.Image.Width, HorizontalAlignment = HorizontalAlignment.Left };
                document.Blocks.Add(new BlockUIContainer(picture));
            }
        }

        /// <summary>
        /// One report table: its title, then a grid with a heading row and one row per data row.
        /// </summary>
        static Section TableSection(IReportTable table, bool selected)
        {
            var section = new Section { Margin = new Thickness(0, 8, 0, 8) };
            section.Blocks.Add(new Paragraph(new Run(table.Title)) { FontSize = 13, FontWeight = FontWeights.Bold, KeepWithNext = true, Margin = new Thickness(0, 0, 0, 2) });

            DataTable data = DataOf(table);
            var columns = table.IncludedColumns;
            var grid = new Table
            {
                CellSpacing = 0,
                BorderBrush = selected ? Brushes.SteelBlue : FlowDocumentUtilities.mTableBorderBrush,
                BorderThickness = new Thickness(selected ? 2 : 1),
                Background = FlowDocumentUtilities.mTableBackgroundBrush
            };
            for (int c = 0; c < data.Columns.Count; c++)
                grid.Columns.Add(new TableColumn());

            var group = new TableRowGroup();
            var heading = new TableRow { FontWeight = FontWeights.Bold, Background = Brushes.Gainsboro };
            for (int c = 0; c < data.Columns.Count; c++)
                heading.Cells.Add(Cell(data.Columns[c].Caption, TextAlignment.Center));
            group.Rows.Add(heading);

            foreach (DataRow row in data.Rows)
            {
                var line = new TableRow();
                for (int c = 0; c < data.Columns.Count; c++)
                    line.Cells.Add(Cell(row[c] as string, AlignmentOf(table, columns, c)));
                group.Rows.Add(line);
            }
            grid.RowGroups.Add(group);
            section.Blocks.Add(grid);
            return section;
        }

        static TableCell Cell(string text, TextAlignment alignment)
        {
            return new TableCell(new Paragraph(new Run(text ?? string.Empty)) { TextAlignment = alignment, Margin = new Thickness(0) })
            {
                BorderBrush = Brushes.LightGray,
                BorderThickness = new Thickness(0, 0, 1, 1),
                Padding = new Thickness(3, 1, 3, 1)
            };
        }

        static TextAlignment AlignmentOf(IReportTable table, IReadOnlyList<ITableColumn> columns, int column)
        {
            if (column >= columns.Count)
                return TextAlignment.Left;
            switch (table.ColumnJustification(columns[column]))
            {
                case Justification.Center: return TextAlignment.Center;
                case Justification.Right: return TextAlignment.Right;
                default: return TextAlignment.Left;
            }
        }

        /// <summary>
        /// The table's generated rows as text with its column captions (units included).
        /// </summary>
        static DataTable DataOf(IReportTable table)
        {
            if (table is ReportTable rt)
                return rt.AsDataTable(true, int.MaxValue);

            // any other kind of table: read back from its delimited text
            var report = VA.Controller.ActiveTextReport;
            var lines = table.AsDelimitedText(report, '\t').Split(new[] { Environment.NewLine, "\n" }, StringSplitOptions.None).Skip(1).ToList();
            var data = new DataTable(table.Title);
            if (lines.Count == 0)
                return data;
            foreach (var caption in lines[0].Split('\t'))
                data.Columns.Add(new DataColumn("C" + data.Columns.Count.ToString(CultureInfo.InvariantCulture), typeof(string)) { Caption = caption });
            foreach (var line in lines.Skip(1))
                data.Rows.Add(line.Split('\t').Take(data.Columns.Count).Cast<object>().ToArray());
            return data;
        }

        /// <summary>
        /// The report as lines of text: its name, then each table as aligned columns under its
        /// title, then the names of the pasted images.
        /// </summary>
        static IEnumerable<string> ReportLines(IVATextReport report)
        {
            yield return report.Name;
            yield return string.Empty;

            foreach (var table in report.GetGeneratedReportTables())
            {
                DataTable data = DataOf(table);
                var columns = table.IncludedColumns;
                int n = data.Columns.Count;
                var widths = new int[n];
                for (int c = 0; c < n; c++)
                {
                    widths[c] = data.Columns[c].Caption.Length;
                    foreach (DataRow row in data.Rows)
                        widths[c] = Math.Max(widths[c], (row[c] as string ?? string.Empty).Length);
                }

                yield return table.Title;
                yield return string.Join("  ", Enumerable.Range(0, n).Select(c => Pad(data.Columns[c].Caption, widths[c], TextAlignment.Center)));
                yield return string.Join("  ", widths.Select(w => new string('-', w)));
                foreach (DataRow row in data.Rows)
                    yield return string.Join("  ", Enumerable.Range(0, n).Select(c => Pad(row[c] as string, widths[c], AlignmentOf(table, columns, c))));
                yield return string.Empty;
            }

            foreach (var image in sImages)
                yield return image.AsDelimitedText(report, '\t');
        }

        static string Pad(string text, int width, TextAlignment alignment)
        {
            text = text ?? string.Empty;
            switch (alignment)
            {
                case TextAlignment.Right: return text.PadLeft(width);
                case TextAlignment.Center: return text.PadLeft((width + text.Length) / 2).PadRight(width);
                default: return text.PadRight(width);
            }
        }

        static void DrawText(DrawingContext dc, string text, Rect rect, TextAlignment alignment)
        {
            var formatted = new FormattedText(text ?? string.Empty, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface("Arial"), 10, Brushes.Black, 1.0)
            {
                MaxTextWidth = Math.Max(1, rect.Width),
                TextAlignment = alignment,
                Trimming = TextTrimming.CharacterEllipsis,
                MaxLineCount = 1
            };
            dc.DrawText(formatted, new Point(rect.Left, rect.Top + (rect.Height - formatted.Height) / 2));
        }

        static IEnumerable<Run> Runs(FlowDocument document)
        {
            for (TextPointer p = document.ContentStart; p != null && p.CompareTo(document.ContentEnd) < 0; p = p.GetNextContextPosition(LogicalDirection.Forward))
            {
                if (p.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.ElementStart && p.GetAdjacentElement(LogicalDirection.Forward) is Run run)
                    yield return run;
            }
        }

        /// <summary>
        /// The element the document's pages are laid out in (what GetCharacterRect measures from).
        /// </summary>
        UIElement RenderScope()
        {
            var host = mViewer.Template?.FindName("PART_ContentHost", mViewer) as ScrollViewer;
            return host?.Content as UIElement ?? (UIElement)host;
        }

        #endregion

        #region Events

        void OnMouseLeftButtonUpInDocument(object sender, MouseButtonEventArgs e)
        {
            if (!VA.Controller.IsProjectOpen || mSections.Count == 0)
                return;

            // a click (not a text selection) in a table makes it the report's selected table
            if (mViewer.Selection != null && !mViewer.Selection.IsEmpty)
                return;

            int index = TableAtMousePosition;
            var report = VA.Controller.ActiveTextReport;
            if (report == null || index < 0 || index >= report.IncludedTables.Count)
                return;

            var table = report.IncludedTables[index];
            if (table != report.SelectedTable)
                VA.Controller.SetActiveReportTable(table.Title);
        }

        void OnImagesChanged()
        {
            if (VA.Controller.IsProjectOpen)
            {
                mDirty = true;
                if (IsVisible)
                    Rebuild();
            }
        }

        #endregion

        readonly FlowDocument mDocument;
        readonly FlowDocumentScrollViewer mViewer;
        /// <summary>The shown tables' sections, in report order, with their tables.</summary>
        readonly List<Tuple<Section, IReportTable>> mSections = new List<Tuple<Section, IReportTable>>();
        Window mFindDialog;
        bool mDirty;
    }
}
