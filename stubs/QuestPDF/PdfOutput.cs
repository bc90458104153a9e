// Stand-in for QuestPDF (not served here): writes the composed pages as a PDF with PdfSharpCore.
// Content that does not fit one page goes on to further pages of the same size, breaking between
// column items and between wrapped lines of text.
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;
using QuestPDF.Fluent;

namespace QuestPDF.Drawing
{
    internal static class PdfOutput
    {
        public static void Write(IReadOnlyList<PageDescriptor> pageSets, Stream stream)
        {
            ReceiptFontResolver.Install();

            using var pdf = new PdfDocument();
            using var ctx = new RenderContext();

            foreach (var set in pageSets)
            {
                ctx.PageStyle = set.TextStyle;
                float contentWidth = Math.Max(0, set.WidthPt - set.MarginLeftPt - set.MarginRightPt);
                float contentHeight = Math.Max(0, set.HeightPt - set.MarginTopPt - set.MarginBottomPt);

                var pieces = new List<Element>();
                Flatten(ctx, set.ContentSlot, contentWidth, pieces);

                // Greedy filling: a piece that does not fit what is left starts a new page; a piece taller
                // than a whole page is put on a page of its own.
                var pages = new List<List<(Element Piece, float Height)>> { new() };
                float used = 0;
                foreach (var piece in pieces)
                {
                    float h = piece.Measure(ctx, contentWidth).Height;
                    if (used + h > contentHeight + 0.01f && pages[^1].Count > 0)
                    {
                        pages.Add(new());
                        used = 0;
                    }
                    pages[^1].Add((piece, h));
                    used += h;
                }

                foreach (var content in pages)
                {
                    var page = pdf.AddPage();
                    page.Width = XUnit.FromPoint(set.WidthPt);
                    page.Height = XUnit.FromPoint(set.HeightPt);

                    using var gfx = XGraphics.FromPdfPage(page, XGraphicsUnit.Point);
                    ctx.Page = gfx;
                    float y = set.MarginTopPt;
                    foreach (var (piece, h) in content)
                    {
                        piece.Draw(ctx, set.MarginLeftPt, y, contentWidth, h);
                        y += h;
                    }
                    ctx.Page = null;
                }
            }

            pdf.Save(stream, false);
        }

        private static void Flatten(RenderContext ctx, Element element, float width, List<Element> into)
        {
            var parts = element.SplitRows(ctx, width);
            if (parts == null)
            {
                into.Add(element);
                return;
            }
            foreach (var part in parts)
                Flatten(ctx, part, width, into);
        }
    }
}
