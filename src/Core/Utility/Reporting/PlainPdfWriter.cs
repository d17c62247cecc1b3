using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace IXRARIX.Core.Utility.Reporting
{
    /// <summary>
    /// Writes the plainest PDF of a text report: letter-size pages of lines in the Courier font (one of
    /// the fonts every PDF reader has, so nothing is embedded). The lines are broken into pages; the
    /// font is made smaller for pages whose widest line would not fit (down to 5 pt, longer lines are
    /// cut). Each page gets a footer "Page n of m".
    /// </summary>
    public class PlainPdfWriter
    {
        // Points, 72 to the inch.
        const double kPageWidth = 612;
        const double kPageHeight = 792;
        const double kMargin = 36;
        const double kFooterHeight = 18;
        const double kFontSize = 9;
        const double kMinFontSize = 5;
        // Courier's characters are all 0.6 em wide.
        const double kCharWidth = 0.6;
        const double kLineSpacing = 1.2;

        /// <summary>
        /// Starts an empty document with a title (written into the document information).
        /// </summary>
        public PlainPdfWriter(string title)
        {
            mTitle = title ?? string.Empty;
        }

        /// <summary>
        /// Adds a line of text; it goes on the current page, or on a new one when that is full.
        /// </summary>
        public void AddLine(string line)
        {
            mLines.Add((line ?? string.Empty).Replace("\t", "    "));
        }

        /// <summary>
        /// Makes the next line start a new page.
        /// </summary>
        public void NewPage()
        {
            mLines.Add(null);
        }

        /// <summary>
        /// The lines of each page, once broken into pages.
        /// </summary>
        public IReadOnlyList<IReadOnlyList<string>> Pages()
        {
            int perPage = (int)((kPageHeight - 2 * kMargin - kFooterHeight) / (kFontSize * kLineSpacing));
            var pages = new List<IReadOnlyList<string>>();
            var page = new List<string>();
            foreach (var line in mLines)
            {
                if (line == null || page.Count == perPage)
                {
                    if (page.Count > 0)
                        pages.Add(page);
                    page = new List<string>();
                    if (line == null)
                        continue;
                }
                page.Add(line);
            }
            if (page.Count > 0 || pages.Count == 0)
                pages.Add(page);
            return pages;
        }

        /// <summary>
        /// Writes the document to a file.
        /// </summary>
        public void Save(string path)
        {
            using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write))
                Write(stream);
        }

        /// <summary>
        /// Writes the document as PDF 1.4 to the stream.
        /// </summary>
        public void Write(Stream stream)
        {
            var pages = Pages();
            var objects = new List<string>();   // object n is objects[n - 1]

            // 1: catalog, 2: page tree, 3: font, 4: info; then a page and its content for each page
            int firstPage = 5;
            var kids = string.Join(" ", Enumerable.Range(0, pages.Count).Select(i => $"{firstPage + 2 * i} 0 R"));
            objects.Add("<< /Type /Catalog /Pages 2 0 R >>");
            objects.Add($"<< /Type /Pages /Kids [{kids}] /Count {pages.Count} >>");
            objects.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Courier /Encoding /WinAnsiEncoding >>");
            objects.Add($"<< /Title ({Escape(mTitle)}) /Producer (IXRARIX) /CreationDate (D:{DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture)}) >>");

            for (int i = 0; i < pages.Count; i++)
            {
                string content = PageContent(pages[i], i + 1, pages.Count);
                objects.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {Num(kPageWidth)} {Num(kPageHeight)}] /Resources << /Font << /F1 3 0 R >> >> /Contents {firstPage + 2 * i + 1} 0 R >>");
                objects.Add($"<< /Length {Latin1.GetByteCount(content)} >>\nstream\n{content}\nendstream");
            }

            var offsets = new List<long>();
            long position = 0;
            void Put(string s)
            {
                var bytes = Latin1.GetBytes(s);
                stream.Write(bytes, 0, bytes.Length);
                position += bytes.Length;
            }

            Put("%PDF-1.4\n");
            for (int n = 0; n < objects.Count; n++)
            {
                offsets.Add(position);
                Put($"{n + 1} 0 obj\n{objects[n]}\nendobj\n");
            }

            long xref = position;
            var table = new StringBuilder();
            table.Append($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
            foreach (var offset in offsets)
                table.Append(offset.ToString("D10", CultureInfo.InvariantCulture)).Append(" 00000 n \n");
            table.Append($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R /Info 4 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            Put(table.ToString());
            stream.Flush();
        }

        /// <summary>
        /// The drawing commands of one page: its lines from the top, and the footer.
        /// </summary>
        static string PageContent(IReadOnlyList<string> lines, int pageNumber, int pageCount)
        {
            double usable = kPageWidth - 2 * kMargin;
            int widest = lines.Count == 0 ? 0 : lines.Max(l => l.Length);
            double size = kFontSize;
            if (widest > 0 && widest * kCharWidth * size > usable)
                size = Math.Max(kMinFontSize, usable / (widest * kCharWidth));
            int fits = (int)(usable / (kCharWidth * size));
            double leading = kFontSize * kLineSpacing;

            var sb = new StringBuilder();
            sb.Append("BT\n");
            sb.Append($"/F1 {Num(size)} Tf\n{Num(leading)} TL\n");
            sb.Append($"{Num(kMargin)} {Num(kPageHeight - kMargin - kFontSize)} Td\n");
            foreach (var line in lines)
            {
                string text = line.Length > fits ? line.Substring(0, fits) : line;
                sb.Append('(').Append(Escape(text)).Append(") Tj T*\n");
            }
            sb.Append("ET\n");

            string footer = $"Page {pageNumber} of {pageCount}";
            double footerSize = 8;
            double x = (kPageWidth - footer.Length * kCharWidth * footerSize) / 2;
            sb.Append($"BT\n/F1 {Num(footerSize)} Tf\n{Num(x)} {Num(kMargin)} Td\n({Escape(footer)}) Tj\nET");
            return sb.ToString();
        }

        /// <summary>
        /// A string literal's text: backslash, parentheses escaped; characters outside Latin-1 become '?'.
        /// </summary>
        static string Escape(string s)
        {
            var sb = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                if (c == '\\' || c == '(' || c == ')')
                    sb.Append('\\').Append(c);
                else if (c < 32)
                    sb.Append(' ');
                else if (c > 255)
                    sb.Append('?');
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        static string Num(double v) => v.ToString("0.##", CultureInfo.InvariantCulture);

        static readonly Encoding Latin1 = Encoding.Latin1;

        readonly string mTitle;
        readonly List<string> mLines = new List<string>();
    }
}
