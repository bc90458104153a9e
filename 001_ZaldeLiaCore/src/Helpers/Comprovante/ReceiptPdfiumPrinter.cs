/*
 * Prints a PDF by rasterizing each page with PDFium and drawing the bitmaps onto a System.Drawing
 * PrintDocument aimed at a named printer. Both entry points check the file and the printer name,
 * then call ResolverEConfigurarPdfiumDll before loading the document, so the native library is
 * found before any render. PrintPdf sets paper size, zero margins and portrait itself and draws
 * each page at its PDF size. PrintPdfLivre leaves page setup to the driver and stretches each page
 * into PageBounds. In both, the PrintPage handler shares a captured pageIndex that advances one
 * page per call until HasMorePages turns false.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;

namespace ZaldeLia.Core.Helpers.Comprovante
{
    public static class ReceiptPdfiumPrinter
    {
        /// <summary>
        /// Win32 call that adds a folder to the process's native DLL search path, so pdfium.dll and
        /// anything it loads resolve from the folder where it was found.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        private static extern bool SetDllDirectory(string lpPathName);
        /// <summary>
        /// Raster resolution used by default: a 58 mm page is about 164.41 pt wide, so the render
        /// is round(164.41 / 72 * 300) = 685 px wide.
        /// </summary>
        private const int DefaultDpi = 300;


        /// <summary>
        /// Order of work: validate inputs, set up the DLL path, load the PDF, configure printer and
        /// paper, attach the page handler, then Print.
        /// </summary>
        public static void PrintPdf(
            string pdfPath,
            string printerName,
            string documentName,
            int larguraMm,
            int margemEsquerdaMm = 0,
            int margemDireitaMm = 0,
            int margemTopoMm = 0,
            int margemBaixoMm = 0,
            int renderDpi = DefaultDpi,
            Action<string>? debugLog = null)
        {
            // Checked before touching PDFium, so a missing file fails with FileNotFoundException
            // and nothing is spooled.
            if (!File.Exists(pdfPath))
                throw new FileNotFoundException("PDF não encontrado.", pdfPath);

            if (string.IsNullOrWhiteSpace(printerName))
                throw new ArgumentException("Impressora inválida.", nameof(printerName));

            // 1. Resolve e configura procura pela pdfium.dll antes de qualquer render
            var dllUsada = ResolverEConfigurarPdfiumDll();
            // debugLog is optional; with null, every log call is skipped through the
            // null-conditional.
            debugLog?.Invoke($"PDFium DLL utilizada: {dllUsada}");

            // The document stays open until the method returns, which is after the synchronous
            // Print call, so the PrintPage handler can still render from it.
            using var doc = PdfiumViewer.PdfDocument.Load(pdfPath);
            if (doc.PageCount <= 0)
                throw new InvalidOperationException("PDF não possui páginas.");

            debugLog?.Invoke($"PDF carregado: {doc.PageCount} página(s)");

            using var pd = new PrintDocument();

            // 3. Impressora
            pd.PrinterSettings.PrinterName = printerName;
            // IsValid is false when the name matches no installed printer; throwing here avoids
            // starting a print job.
            if (!pd.PrinterSettings.IsValid)
                throw new InvalidOperationException($"Impressora inválida ou inacessível: '{printerName}'.");

            // A blank documentName falls back to the PDF file name without its extension.
            pd.DocumentName = string.IsNullOrWhiteSpace(documentName)
                ? Path.GetFileNameWithoutExtension(pdfPath)
                : documentName;

            // 4. OriginAtMargins = false → origem (0,0) é o canto físico top-left do papel.
            //    Isso evita o deslocamento de HardMargin que causava área branca na lateral direita.
            pd.OriginAtMargins = false;

            // 5. Margens zeradas — o PDF já tem MediaBox = tamanho real do papel térmico
            pd.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);

            // 6. Orientação retrato
            pd.DefaultPageSettings.Landscape = false;

            // 7. Cópia única
            pd.PrinterSettings.Copies = 1;

            // 8. PaperSize dinâmico: largura fixa, altura baseada no primeiro PDF
            //    Calcula ANTES de imprimir para o spooler gerar spool do tamanho correto
            var primeiraPag        = doc.PageSizes[0];

            // PDF points to hundredths of an inch: 164.41 pt / 72 * 100 = 228.35, rounded up to
            // 229. Math.Max keeps the width at least 1.
            int paperW100 = Math.Max(1, (int)Math.Ceiling(primeiraPag.Width / 72.0 * 100.0));
            // Height is the first page's height or 3000 mm (11811 hundredths), whichever is
            // larger; a 400 pt page (556) becomes 11811.
            int paperH100 = Math.Max((int)Math.Ceiling(primeiraPag.Height / 72.0 * 100.0), MmToHundredthsOfInch(3000));

            // The name carries the dimensions, for example ZaldeLia_229x11811.
            var paperSize = new PaperSize($"ZaldeLia_{paperW100}x{paperH100}", paperW100, paperH100);
            pd.DefaultPageSettings.PaperSize = paperSize;
            // The same PaperSize goes into both the document defaults and the printer settings
            // defaults.
            pd.PrinterSettings.DefaultPageSettings.PaperSize = paperSize;

            debugLog?.Invoke($"PaperSize definido: {paperW100}x{paperH100} (hundredths-of-inch)");

            // Captured by the handler below; it must start at 0 because each PrintPage call
            // renders doc page pageIndex.
            int pageIndex = 0;

            pd.PrintPage += (_, e) =>
            {
                // Captura dimensões reais da página a partir do PDF
                var pag        = doc.PageSizes[pageIndex];

                // Pixel size for the render is points / 72 * dpi, kept at least 1 px in each
                // direction.
                int renderW = Math.Max(1, (int)Math.Round(pag.Width  / 72.0 * renderDpi));
                int renderH = Math.Max(1, (int)Math.Round(pag.Height / 72.0 * renderDpi));

                // A fresh bitmap per page, disposed when the handler returns.
                using var bmp = (Bitmap)doc.Render(
                    pageIndex,
                    renderW,
                    renderH,
                    renderDpi,
                    renderDpi,
                    PdfiumViewer.PdfRenderFlags.ForPrinting
                );

                debugLog?.Invoke($"Página {pageIndex} renderizada: {renderW}x{renderH}px @ {renderDpi} DPI");

                // Configurações de entrega parra maxima qualidade na impressão
                e.Graphics.PageUnit           = GraphicsUnit.Display;
                // These settings control how the high-DPI bitmap is resampled when DrawImage
                // scales it down to the destination size.
                e.Graphics.SmoothingMode      = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                e.Graphics.InterpolationMode  = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                e.Graphics.PixelOffsetMode    = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                e.Graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;

                // Usa PAGE BOUNDS dinâmico em hundredths-of-inch; o DrawImage escala do render para esta área.
                float pointsWidth = (float)(pag.Width / 72.0 * 100.0);
                // With PageUnit set to Display, printer units are hundredths of an inch, so the
                // page is drawn at its physical PDF size whatever renderDpi is.
                float pointsHeight = (float)(pag.Height / 72.0 * 100.0);
                debugLog?.Invoke($"DrawImage destino: {pointsWidth:F1}x{pointsHeight:F1} (hundredths-of-inch)");

                // Drawn at the origin with no margin offset; the image keeps the PDF page's
                // proportions.
                e.Graphics.DrawImage(bmp, 0, 0, pointsWidth, pointsHeight);

                pageIndex++;
                // Keeps the print job asking for pages until every PDF page has been drawn.
                e.HasMorePages = pageIndex < doc.PageCount;
            };

            debugLog?.Invoke("Enviando ao PrintDocument...");
            // Print blocks and raises PrintPage once per page before returning.
            pd.Print();
            debugLog?.Invoke("PrintDocument concluído.");
        }
        /// <summary>
        /// Same flow as PrintPdf but without paper size, margins, orientation or OriginAtMargins,
        /// so the page setup comes from the driver's defaults.
        /// </summary>
        public static void PrintPdfLivre(string pdfPath, string printerName, string documentName, int renderDpi = DefaultDpi, Action<string>? debugLog = null)
        {
            if (!File.Exists(pdfPath))
                throw new FileNotFoundException("PDF não encontrado.", pdfPath);

            if (string.IsNullOrWhiteSpace(printerName))
                throw new ArgumentException("Impressora inválida.", nameof(printerName));

            // 1. Resolve e configura procura pela pdfium.dll antes de qualquer render
            var dllUsada = ResolverEConfigurarPdfiumDll();
            debugLog?.Invoke($"PDFium DLL utilizada: {dllUsada}");

            using var doc = PdfiumViewer.PdfDocument.Load(pdfPath);
            if (doc.PageCount <= 0)
                throw new InvalidOperationException("PDF não possui páginas.");

            debugLog?.Invoke($"PDF carregado: {doc.PageCount} página(s)");

            using var pd = new PrintDocument();

            // 3. Impressora
            pd.PrinterSettings.PrinterName = printerName;
            if (!pd.PrinterSettings.IsValid)
                throw new InvalidOperationException($"Impressora inválida ou inacessível: '{printerName}'.");

            pd.DocumentName = string.IsNullOrWhiteSpace(documentName)
                ? Path.GetFileNameWithoutExtension(pdfPath)
                : documentName;

            // Only the copy count is forced here.
            pd.PrinterSettings.Copies = 1;

            int pageIndex = 0;

            pd.PrintPage += (_, e) =>
            {
                // Captura dimensões reais da página a partir do PDF

                var pag = doc.PageSizes[pageIndex];


                int renderW = Math.Max(1, (int)Math.Round(pag.Width / 72.0 * renderDpi));
                int renderH = Math.Max(1, (int)Math.Round(pag.Height / 72.0 * renderDpi));

                using var bmp = (Bitmap)doc.Render(
                    pageIndex,
                    renderW,
                    renderH,
                    renderDpi,
                    renderDpi,
                    PdfiumViewer.PdfRenderFlags.ForPrinting
                );

                debugLog?.Invoke($"Página {pageIndex} renderizada: {renderW}x{renderH}px @ {renderDpi} DPI");

                // Configurações de entrega parra maxima qualidade na impressão
                e.Graphics.SmoothingMode      = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                e.Graphics.InterpolationMode  = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                e.Graphics.PixelOffsetMode    = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                e.Graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;

                // PageBounds is the driver's full page rectangle; DrawImage stretches the bitmap
                // to fill it, so the proportions change when the driver's paper shape differs from
                // the PDF page.
                var pb = e.PageBounds;
                debugLog?.Invoke($"PageBounds (driver): X={pb.X}, Y={pb.Y}, W={pb.Width}, H={pb.Height}");
                e.Graphics.DrawImage(bmp, pb);

                pageIndex++;
                e.HasMorePages = pageIndex < doc.PageCount;
            };

            debugLog?.Invoke("Enviando ao PrintDocument (livre)...");
            pd.Print();
            debugLog?.Invoke("PrintDocument (livre) concluído.");
        }


            /// <summary>
            /// Looks for pdfium.dll in a fixed install folder, then in the application base
            /// directory, and registers the folder of the first match.
            /// </summary>
            private static string ResolverEConfigurarPdfiumDll()
            {
                var tentativas = new[]
                {
                    @"C:\ZaldeLia\ZaldeLia.Servico\pdfium.dll",
                    System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "pdfium.dll"),
                };

                // The first existing path wins, so the fixed folder takes precedence over the base
                // directory.
                foreach (var fullPath in tentativas)
                {
                    if (System.IO.File.Exists(fullPath))
                    {
                        // Diz ao Windows para procurar dependências da pdfium.dll na mesma pasta dela
                        SetDllDirectory(System.IO.Path.GetDirectoryName(fullPath)!);
                        return fullPath;
                    }
                }

                // No candidate exists: the message lists every path tried and the exception's
                // FileName is the first one.
                throw new System.IO.FileNotFoundException(
                    "pdfium.dll não encontrada. Caminhos verificados:\n" + string.Join("\n", tentativas) +
                    "\n\nCertifique-se de que o ZaldeLia.Automation está instalado em C:\\ZaldeLia\\ZaldeLia.Servico\\.",
                    tentativas[0]);
            }

        /// <summary>
        /// Rounds millimetres to hundredths of an inch: 3000 / 25.4 * 100 = 11811.02, giving 11811.
        /// </summary>
        private static int MmToHundredthsOfInch(int mm) => (int)Math.Round(mm / 25.4 * 100.0);
    }
}
