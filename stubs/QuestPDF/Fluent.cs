// Stand-in for QuestPDF (not served here): the fluent members Core calls to describe a document
// (Document, page, column, row, alignment, padding, text, text style). They build the layout tree of
// Layout.cs; Document.GeneratePdf draws it with PdfSharpCore (PdfOutput.cs).
using QuestPDF.Drawing;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;

namespace QuestPDF.Fluent
{
    public sealed class Document
    {
        private readonly DocumentContainer _container = new();

        private Document() { }

        public static Document Create(Action<IDocumentContainer> handler)
        {
            var document = new Document();
            handler(document._container);
            return document;
        }

        public void GeneratePdf(Stream stream) => PdfOutput.Write(_container.Pages, stream);
    }

    internal sealed class DocumentContainer : IDocumentContainer
    {
        public List<PageDescriptor> Pages { get; } = new();
    }

    public sealed class PageDescriptor
    {
        // A4 until Size is called.
        internal float WidthPt { get; private set; } = Units.ToPoints(210, Unit.Millimetre);
        internal float HeightPt { get; private set; } = Units.ToPoints(297, Unit.Millimetre);
        internal float MarginTopPt { get; private set; }
        internal float MarginBottomPt { get; private set; }
        internal float MarginLeftPt { get; private set; }
        internal float MarginRightPt { get; private set; }
        internal TextStyle TextStyle { get; private set; } = TextStyle.Default;
        internal Slot ContentSlot { get; } = new();

        internal PageDescriptor() { }

        public void Size(float width, float height, Unit unit = Unit.Point)
        {
            WidthPt = Units.ToPoints(width, unit);
            HeightPt = Units.ToPoints(height, unit);
        }

        public void MarginTop(float value, Unit unit = Unit.Point) => MarginTopPt = Units.ToPoints(value, unit);
        public void MarginBottom(float value, Unit unit = Unit.Point) => MarginBottomPt = Units.ToPoints(value, unit);
        public void MarginLeft(float value, Unit unit = Unit.Point) => MarginLeftPt = Units.ToPoints(value, unit);
        public void MarginRight(float value, Unit unit = Unit.Point) => MarginRightPt = Units.ToPoints(value, unit);

        public void DefaultTextStyle(Func<TextStyle, TextStyle> handler) => TextStyle = handler(TextStyle.Default);

        public IContainer Content() => ContentSlot;
    }

    public static class PageExtensions
    {
        public static void Page(this IDocumentContainer document, Action<PageDescriptor> handler)
        {
            var page = new PageDescriptor();
            handler(page);
            ((DocumentContainer)document).Pages.Add(page);
        }
    }

    public sealed class ColumnDescriptor
    {
        internal ColumnElement Column { get; } = new();

        internal ColumnDescriptor() { }

        public IContainer Item()
        {
            var slot = new Slot();
            Column.Items.Add(slot);
            return slot;
        }
    }

    public sealed class RowDescriptor
    {
        internal RowElement Row { get; } = new();

        internal RowDescriptor() { }

        public IContainer RelativeItem(float size = 1)
        {
            var slot = new Slot();
            Row.Items.Add(new RowItem(slot, IsAuto: false, Weight: size));
            return slot;
        }

        public IContainer AutoItem()
        {
            var slot = new Slot();
            Row.Items.Add(new RowItem(slot, IsAuto: true, Weight: 0));
            return slot;
        }
    }

    public sealed class TextSpanDescriptor
    {
        private readonly TextElement _text;

        internal TextSpanDescriptor(TextElement text) => _text = text;

        public TextSpanDescriptor Style(TextStyle style)
        {
            _text.Style = style;
            return this;
        }
    }

    public static class ElementExtensions
    {
        private static IContainer Wrap(IContainer container, Func<Slot, Element> make)
        {
            var inner = new Slot();
            ((Slot)container).Child = make(inner);
            return inner;
        }

        public static IContainer PaddingLeft(this IContainer container, float value, Unit unit = Unit.Point)
            => Wrap(container, inner => new PaddingElement(inner, Units.ToPoints(value, unit), 0, 0, 0));

        public static IContainer PaddingRight(this IContainer container, float value, Unit unit = Unit.Point)
            => Wrap(container, inner => new PaddingElement(inner, 0, 0, Units.ToPoints(value, unit), 0));

        public static IContainer AlignLeft(this IContainer container)
            => Wrap(container, inner => new AlignElement(inner, HorizontalAlign.Left));

        public static IContainer AlignCenter(this IContainer container)
            => Wrap(container, inner => new AlignElement(inner, HorizontalAlign.Center));

        public static IContainer AlignRight(this IContainer container)
            => Wrap(container, inner => new AlignElement(inner, HorizontalAlign.Right));

        public static void Column(this IContainer container, Action<ColumnDescriptor> handler)
        {
            var descriptor = new ColumnDescriptor();
            handler(descriptor);
            ((Slot)container).Child = descriptor.Column;
        }

        public static void Row(this IContainer container, Action<RowDescriptor> handler)
        {
            var descriptor = new RowDescriptor();
            handler(descriptor);
            ((Slot)container).Child = descriptor.Row;
        }

        public static TextSpanDescriptor Text(this IContainer container, string text)
        {
            var element = new TextElement(text ?? "");
            ((Slot)container).Child = element;
            return new TextSpanDescriptor(element);
        }
    }

    public static class TextStyleExtensions
    {
        public static TextStyle FontFamily(this TextStyle style, string family) => style with { Family = family };
        public static TextStyle FontSize(this TextStyle style, float size) => style with { Size = size };
        public static TextStyle LineHeight(this TextStyle style, float factor) => style with { LineHeightFactor = factor };
        /// <summary>
        /// The stub only marks the style as semibold, and Layout.cs then draws it with the bold
        /// face, whereas QuestPDF asks for font weight 600.
        /// </summary>
        public static TextStyle SemiBold(this TextStyle style) => style with { IsSemiBold = true };
        public static TextStyle Italic(this TextStyle style) => style with { IsItalic = true };
        public static TextStyle Underline(this TextStyle style) => style with { IsUnderlined = true };
    }
}
