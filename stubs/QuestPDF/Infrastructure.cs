// Stand-in for QuestPDF (not served here): the licence setting, units, container interfaces and text
// style that Core and the Gerenciador use. The work is done on PdfSharpCore (see Layout.cs, PdfOutput.cs).
namespace QuestPDF
{
    using QuestPDF.Infrastructure;

    public static class Settings
    {
        /// <summary>The licence the caller declares; it is held as set.</summary>
        public static LicenseType? License { get; set; }
    }
}

namespace QuestPDF.Infrastructure
{
    public enum LicenseType
    {
        Community
    }

    public enum Unit
    {
        Point,
        Millimetre
    }

    /// <summary>A slot in the layout tree that receives one element.</summary>
    public interface IContainer
    {
    }

    /// <summary>The document being composed: a list of page sets.</summary>
    public interface IDocumentContainer
    {
    }

    /// <summary>
    /// An immutable text style. Unset values (null) are taken from the style below it: the span's style
    /// over the page's default style over the built-in defaults.
    /// </summary>
    public sealed record TextStyle
    {
        public static TextStyle Default { get; } = new();

        internal string? Family { get; init; }
        internal float? Size { get; init; }
        internal float? LineHeightFactor { get; init; }
        internal bool? IsSemiBold { get; init; }
        internal bool? IsItalic { get; init; }
        internal bool? IsUnderlined { get; init; }

        internal TextStyle Over(TextStyle below) => new()
        {
            Family = Family ?? below.Family,
            Size = Size ?? below.Size,
            LineHeightFactor = LineHeightFactor ?? below.LineHeightFactor,
            IsSemiBold = IsSemiBold ?? below.IsSemiBold,
            IsItalic = IsItalic ?? below.IsItalic,
            IsUnderlined = IsUnderlined ?? below.IsUnderlined,
        };
    }
}

namespace QuestPDF.Helpers
{
    using QuestPDF.Infrastructure;

    internal static class Units
    {
        public static float ToPoints(float value, Unit unit) => unit switch
        {
            Unit.Millimetre => value / 25.4f * 72f,
            _ => value,
        };
    }
}
