// Stand-in for QuestPDF (not served here): the layout tree behind the fluent calls. Each element
// measures itself for a given width and draws itself with PdfSharpCore's XGraphics.
using PdfSharpCore.Drawing;
using QuestPDF.Infrastructure;

namespace QuestPDF.Drawing
{
    internal readonly record struct Extent(float Width, float Height);

    internal abstract class Element
    {
        /// <summary>Natural size of the element when it may use at most <paramref name="width"/>.</summary>
        public abstract Extent Measure(RenderContext ctx, float width);

        public abstract void Draw(RenderContext ctx, float x, float y, float width, float height);

        /// <summary>
        /// Pieces that, stacked top to bottom, draw the same as this element at this width, so a page
        /// break may fall between them; null when the element cannot be split.
        /// </summary>
        public virtual IReadOnlyList<Element>? SplitRows(RenderContext ctx, float width) => null;
    }

    /// <summary>A container slot: empty, or holding the one element put into it.</summary>
    internal sealed class Slot : Element, IContainer
    {
        /// <summary>
        /// Setting this replaces any element already in the slot, whereas QuestPDF throws when a
        /// second child is put into a single-child container.
        /// </summary>
        public Element? Child { get; set; }

        public override Extent Measure(RenderContext ctx, float width)
            => Child?.Measure(ctx, width) ?? new Extent(0, 0);

        public override void Draw(RenderContext ctx, float x, float y, float width, float height)
            => Child?.Draw(ctx, x, y, width, height);

        public override IReadOnlyList<Element>? SplitRows(RenderContext ctx, float width)
            => Child?.SplitRows(ctx, width);
    }

    internal sealed class PaddingElement(Element child, float left, float top, float right, float bottom) : Element
    {
        public override Extent Measure(RenderContext ctx, float width)
        {
            var inner = child.Measure(ctx, Math.Max(0, width - left - right));
            return new Extent(inner.Width + left + right, inner.Height + top + bottom);
        }

        public override void Draw(RenderContext ctx, float x, float y, float width, float height)
            => child.Draw(ctx, x + left, y + top, Math.Max(0, width - left - right), Math.Max(0, height - top - bottom));

        public override IReadOnlyList<Element>? SplitRows(RenderContext ctx, float width)
        {
            var pieces = child.SplitRows(ctx, Math.Max(0, width - left - right));
            if (pieces == null) return null;
            var result = new List<Element>(pieces.Count);
            for (int i = 0; i < pieces.Count; i++)
            {
                result.Add(new PaddingElement(pieces[i], left, i == 0 ? top : 0, right, i == pieces.Count - 1 ? bottom : 0));
            }
            return result;
        }
    }

    internal enum HorizontalAlign { Left, Center, Right }

    /// <summary>Gives the child its natural width and places it left, centred or right in the space drawn.</summary>
    internal sealed class AlignElement(Element child, HorizontalAlign align) : Element
    {
        public override Extent Measure(RenderContext ctx, float width) => child.Measure(ctx, width);

        public override void Draw(RenderContext ctx, float x, float y, float width, float height)
        {
            var size = child.Measure(ctx, width);
            float childWidth = Math.Min(size.Width, width);
            float offset = align switch
            {
                HorizontalAlign.Center => (width - childWidth) / 2f,
                HorizontalAlign.Right => width - childWidth,
                _ => 0f,
            };
            child.Draw(ctx, x + offset, y, childWidth, size.Height);
        }
    }

    internal sealed class ColumnElement : Element
    {
        public List<Element> Items { get; } = new();

        public override Extent Measure(RenderContext ctx, float width)
        {
            float w = 0, h = 0;
            foreach (var item in Items)
            {
                var size = item.Measure(ctx, width);
                w = Math.Max(w, size.Width);
                h += size.Height;
            }
            return new Extent(w, h);
        }

        public override void Draw(RenderContext ctx, float x, float y, float width, float height)
        {
            foreach (var item in Items)
            {
                var size = item.Measure(ctx, width);
                item.Draw(ctx, x, y, width, size.Height);
                y += size.Height;
            }
        }

        public override IReadOnlyList<Element>? SplitRows(RenderContext ctx, float width) => Items;
    }

    internal sealed record RowItem(Element Content, bool IsAuto, float Weight);

    /// <summary>
    /// Auto items take their natural width; relative items share what is left by weight. The row is as
    /// tall as its tallest item.
    /// </summary>
    internal sealed class RowElement : Element
    {
        public List<RowItem> Items { get; } = new();

        private float[] Widths(RenderContext ctx, float width)
        {
            var widths = new float[Items.Count];
            float used = 0, weights = 0;
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].IsAuto)
                {
                    widths[i] = Math.Min(Items[i].Content.Measure(ctx, width).Width, Math.Max(0, width - used));
                    used += widths[i];
                }
                else
                {
                    weights += Items[i].Weight;
                }
            }

            float rest = Math.Max(0, width - used);
            for (int i = 0; i < Items.Count; i++)
            {
                if (!Items[i].IsAuto)
                    widths[i] = weights > 0 ? rest * Items[i].Weight / weights : 0;
            }
            return widths;
        }

        public override Extent Measure(RenderContext ctx, float width)
        {
            var widths = Widths(ctx, width);
            float h = 0;
            for (int i = 0; i < Items.Count; i++)
                h = Math.Max(h, Items[i].Content.Measure(ctx, widths[i]).Height);

            bool hasRelative = Items.Any(i => !i.IsAuto);
            return new Extent(hasRelative ? width : widths.Sum(), h);
        }

        public override void Draw(RenderContext ctx, float x, float y, float width, float height)
        {
            var widths = Widths(ctx, width);
            for (int i = 0; i < Items.Count; i++)
            {
                Items[i].Content.Draw(ctx, x, y, widths[i], height);
                x += widths[i];
            }
        }
    }

    /// <summary>A run of text in one style, wrapped at spaces (or inside a word too long for a line).</summary>
    internal sealed class TextElement(string text) : Element
    {
        public TextStyle Style { get; set; } = TextStyle.Default;

        public override Extent Measure(RenderContext ctx, float width)
        {
            var font = ctx.Resolve(Style);
            var lines = Wrap(ctx, font, width);
            float w = lines.Count == 0 ? 0 : lines.Max(l => ctx.MeasureWidth(l, font));
            return new Extent(w, Math.Max(1, lines.Count) * font.LineHeight);
        }

        public override void Draw(RenderContext ctx, float x, float y, float width, float height)
        {
            var font = ctx.Resolve(Style);
            foreach (var line in Wrap(ctx, font, width))
            {
                ctx.DrawLine(line, font, x, y);
                y += font.LineHeight;
            }
        }

        public override IReadOnlyList<Element>? SplitRows(RenderContext ctx, float width)
        {
            var lines = Wrap(ctx, ctx.Resolve(Style), width);
            if (lines.Count < 2) return null;
            return lines.Select(l => (Element)new TextElement(l) { Style = Style }).ToList();
        }

        private List<string> Wrap(RenderContext ctx, ResolvedFont font, float width)
        {
            var result = new List<string>();
            foreach (var paragraph in text.Replace("\r\n", "\n").Split('\n'))
                WrapParagraph(ctx, font, width, paragraph, result);
            return result;
        }

        private static void WrapParagraph(RenderContext ctx, ResolvedFont font, float width, string paragraph, List<string> result)
        {
            const float Tolerance = 0.01f;
            bool Fits(string s) => ctx.MeasureWidth(s, font) <= width + Tolerance;

            if (Fits(paragraph))
            {
                result.Add(paragraph);
                return;
            }

            string line = "";
            int i = 0;
            while (i < paragraph.Length)
            {
                // Next token: a run of spaces, or a run of other characters.
                int start = i;
                bool space = paragraph[i] == ' ';
                while (i < paragraph.Length && (paragraph[i] == ' ') == space) i++;
                string token = paragraph[start..i];

                if (Fits(line + token))
                {
                    line += token;
                    continue;
                }

                if (space)
                {
                    // Spaces where the line breaks are dropped.
                    result.Add(line);
                    line = "";
                    continue;
                }

                if (line.TrimEnd().Length > 0)
                {
                    result.Add(line.TrimEnd());
                    line = "";
                }

                // A word longer than the line is cut; each line keeps at least one character.
                foreach (char c in token)
                {
                    if (line.Length > 0 && !Fits(line + c))
                    {
                        result.Add(line);
                        line = "";
                    }
                    line += c;
                }
            }

            if (line.Length > 0 || result.Count == 0)
                result.Add(line);
        }
    }

    /// <summary>A text style made concrete: the PdfSharpCore font and the line height in points.</summary>
    internal sealed record ResolvedFont(XFont Font, float Size, float LineHeight, float Ascent, float Descent, bool Underline);

    /// <summary>Fonts, measuring and the page being drawn, shared by the elements of one document.</summary>
    internal sealed class RenderContext : IDisposable
    {
        private const string DefaultFamily = "DejaVu Sans";
        private const float DefaultSize = 12f;

        private readonly XGraphics _measure =
            XGraphics.CreateMeasureContext(new XSize(10000, 10000), XGraphicsUnit.Point, XPageDirection.Downwards);
        private readonly Dictionary<(string, float, bool, bool, bool, float?), ResolvedFont> _fonts = new();

        public TextStyle PageStyle { get; set; } = TextStyle.Default;
        public XGraphics? Page { get; set; }

        public ResolvedFont Resolve(TextStyle style)
        {
            var s = style.Over(PageStyle);
            string family = string.IsNullOrWhiteSpace(s.Family) ? DefaultFamily : s.Family!;
            float size = s.Size ?? DefaultSize;
            bool bold = s.IsSemiBold ?? false, italic = s.IsItalic ?? false, underline = s.IsUnderlined ?? false;
            var key = (family, size, bold, italic, underline, s.LineHeightFactor);
            if (_fonts.TryGetValue(key, out var found)) return found;

            var xstyle = (bold ? XFontStyle.Bold : 0) | (italic ? XFontStyle.Italic : 0);
            var font = new XFont(family, size, xstyle, new XPdfFontOptions(PdfSharpCore.Pdf.PdfFontEncoding.Unicode));
            var m = font.Metrics;
            float ascent = m.Ascent * size / m.UnitsPerEm;
            float descent = Math.Abs(m.Descent) * size / m.UnitsPerEm;
            float lineHeight = s.LineHeightFactor is float f ? size * f : (float)font.GetHeight();

            found = new ResolvedFont(font, size, lineHeight, ascent, descent, underline);
            _fonts[key] = found;
            return found;
        }

        public float MeasureWidth(string s, ResolvedFont font)
            => s.Length == 0 ? 0 : (float)_measure.MeasureString(s, font.Font).Width;

        /// <summary>Draws one line of text whose line box has its top-left corner at (x, y).</summary>
        public void DrawLine(string s, ResolvedFont font, float x, float y)
        {
            if (Page == null || s.Length == 0) return;
            float baseline = y + (font.LineHeight - (font.Ascent + font.Descent)) / 2f + font.Ascent;
            Page.DrawString(s, font.Font, XBrushes.Black, x, baseline, XStringFormats.BaseLineLeft);

            if (font.Underline)
            {
                var m = font.Font.Metrics;
                float offset = -m.UnderlinePosition * font.Size / m.UnitsPerEm;
                float thickness = Math.Max(0.25f, m.UnderlineThickness * font.Size / m.UnitsPerEm);
                float width = MeasureWidth(s, font);
                Page.DrawLine(new XPen(XColors.Black, thickness), x, baseline + offset, x + width, baseline + offset);
            }
        }

        public void Dispose() => _measure.Dispose();
    }
}
