using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace IXRARIX.UI.Reporting
{
    /// <summary>
    /// Pages a flow document onto pages (US Letter unless set) with half-inch margins, drawing a header band
    /// above the text and a footer band below it on every page. The definition's header and
    /// footer are handed an open drawing context, the band and the zero-based page number, and
    /// close the context when done.
    /// </summary>
    public class Paginator : DocumentPaginator
    {
        /// <summary>
        /// What is drawn in the header and footer bands.
        /// </summary>
        public class Definition
        {
            public Action<DrawingContext, Rect, int> Header { get; set; }

            public Action<DrawingContext, Rect, int> Footer { get; set; }
        }

        // Device-independent units, 96 to the inch.
        private const double mMargin = 48;
        private const double mHeaderHeight = 48;
        private const double mFooterHeight = 36;

        private readonly DocumentPaginator mPaginator;
        private readonly Definition mDefinition;
        private Size mPageSize = new Size(8.5 * 96, 11 * 96);

        public Paginator(FlowDocument document, Definition definition)
        {
            mDefinition = definition;
            mPaginator = ((IDocumentPaginatorSource)document).DocumentPaginator;
            PageSize = mPageSize;
        }

        public override bool IsPageCountValid => mPaginator.IsPageCountValid;

        public override int PageCount => mPaginator.PageCount;

        public override Size PageSize
        {
            get { return mPageSize; }
            set
            {
                mPageSize = value;
                mPaginator.PageSize = Content.Size;
            }
        }

        public override IDocumentPaginatorSource Source => mPaginator.Source;

        public override void ComputePageCount() => mPaginator.ComputePageCount();

        public override DocumentPage GetPage(int pageNumber)
        {
            DocumentPage text = mPaginator.GetPage(pageNumber);
            var page = new ContainerVisual();
            var body = new ContainerVisual { Transform = new TranslateTransform(mMargin, mMargin + mHeaderHeight) };
            body.Children.Add(text.Visual);
            page.Children.Add(body);

            page.Children.Add(Band(mDefinition.Header, new Rect(mMargin, mMargin, Content.Width, mHeaderHeight), pageNumber));
            page.Children.Add(Band(mDefinition.Footer, new Rect(mMargin, Content.Bottom, Content.Width, mFooterHeight), pageNumber));
            return new DocumentPage(page, mPageSize, new Rect(mPageSize), Content);
        }

        /// <summary>
        /// The part of the page the text flows into, between the margins and the bands.
        /// </summary>
        private Rect Content => new Rect(mMargin, mMargin + mHeaderHeight, Math.Max(0, mPageSize.Width - 2 * mMargin),
            Math.Max(0, mPageSize.Height - 2 * mMargin - mHeaderHeight - mFooterHeight));

        private static DrawingVisual Band(Action<DrawingContext, Rect, int> draw, Rect bounds, int pageNumber)
        {
            var band = new DrawingVisual();
            DrawingContext context = band.RenderOpen();
            if (draw != null)
                draw(context, bounds, pageNumber);
            else
                context.Close();
            return band;
        }
    }
}
