// Stand-in for PdfiumViewer (not served here): the members ReceiptPdfiumPrinter calls to load a PDF,
// read its page sizes and render a page to a System.Drawing image. PDFium does the work, through the
// Docnet.Core package (which ships the native library for Windows, Linux and macOS).
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Docnet.Core;
using Docnet.Core.Models;

namespace PdfiumViewer;

[Flags]
public enum PdfRenderFlags
{
    /// <summary>Render as for a printer (PDFium's printing mode).</summary>
    ForPrinting = 0x800,
}

public sealed class PdfDocument : IDisposable
{
    // Page sizes are read at this scale and divided back, so they keep two decimals of a point.
    private const double SizeScale = 100.0;

    private readonly byte[] _pdf;

    private PdfDocument(byte[] pdf)
    {
        _pdf = pdf;
        using var reader = DocLib.Instance.GetDocReader(_pdf, new PageDimensions(SizeScale));
        PageCount = reader.GetPageCount();

        var sizes = new List<SizeF>(PageCount);
        for (int i = 0; i < PageCount; i++)
        {
            using var page = reader.GetPageReader(i);
            sizes.Add(new SizeF((float)(page.GetPageWidth() / SizeScale), (float)(page.GetPageHeight() / SizeScale)));
        }
        PageSizes = sizes.AsReadOnly();
    }

    public static PdfDocument Load(string path) => new(File.ReadAllBytes(path));

    public int PageCount { get; }

    /// <summary>Size of each page in points (1/72 inch).</summary>
    public IList<SizeF> PageSizes { get; }

    /// <summary>
    /// Renders one page onto a white bitmap of <paramref name="width"/> × <paramref name="height"/> pixels
    /// whose resolution is set to the given DPI.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public Image Render(int page, int width, int height, float dpiX, float dpiY, PdfRenderFlags flags)
    {
        var pageSize = PageSizes[page];
        double scale = pageSize.Width > 0 ? width / pageSize.Width : 1.0;

        using var reader = DocLib.Instance.GetDocReader(_pdf, new PageDimensions(scale));
        using var pageReader = reader.GetPageReader(page);
        int w = pageReader.GetPageWidth();
        int h = pageReader.GetPageHeight();

        var renderFlags = RenderFlags.RenderAnnotations;
        if (flags.HasFlag(PdfRenderFlags.ForPrinting)) renderFlags |= RenderFlags.RenderForPrinting;
        byte[] bgra = pageReader.GetImage(renderFlags);

        using var rendered = new Bitmap(w, h, PixelFormat.Format32bppArgb);
        var data = rendered.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
        try
        {
            for (int row = 0; row < h; row++)
                Marshal.Copy(bgra, row * w * 4, data.Scan0 + row * data.Stride, w * 4);
        }
        finally
        {
            rendered.UnlockBits(data);
        }

        // PDFium leaves the page background transparent: lay it on white at exactly the size asked for.
        var result = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        result.SetResolution(dpiX, dpiY);
        using (var g = Graphics.FromImage(result))
        {
            g.Clear(Color.White);
            g.DrawImage(rendered, new Rectangle(0, 0, width, height));
        }
        return result;
    }

    public void Dispose()
    {
        // The PDF is held in memory only; each call opens and closes its own PDFium document.
    }
}
