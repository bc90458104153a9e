/*
 * Builds the text of an order receipt and outputs it either to a Windows printer through GDI+ or
 * to a PDF file through PdfSharpCore; it can also ask WMI whether a named printer is ready. Both
 * output paths run the same steps in the same order. They pick a font size from the paper width,
 * measure a monospace character, and derive body and centered column counts from both that
 * measurement and a per-roll table. They then build the receipt as plain text lines with
 * MontarComprovanteModelo1, draw an optional logo, and draw each line top to bottom in bold or
 * regular as DeveNegrito decides. All wrapping, centering and right alignment is done in the text
 * with spaces, so the drawing code only places whole lines and never wraps them.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.IO;
using System.Management;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZaldeLia.Core.DTOs;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;

namespace ZaldeLia.Core.Helpers
{
    /// <summary>
    /// Static class with no fields; the only values its members share are the literal logo path and
    /// the column and font tables, so calls do not depend on each other.
    /// </summary>
    public static class ImpressaoModelo1
    {
        #region IMPRESSÃO TÉRMICA (GDI+)

        /// <summary>
        /// Impressão usando GDI+ / System.Drawing, forçando DPI 100% e evitando margens da impressora.
        /// </summary>
        public static void Imprimir(
            PedidoJsonDTO pedido,
            string impressora = "",
            string nomeEmpresa = null,
            string enderecoEmpresa = null,
            FontSizeKind fonteTamanho = FontSizeKind.Media,
            int? larguraMm = null,
            int? numeroVia = null,
            string documentName = null,
            string numeroComanda = null)
        {
            // The try also covers pd.Print, which runs the PrintPage handler, so an error thrown
            // while drawing surfaces here and is rethrown with the order number and the original
            // as inner exception.
            try
            {
                using PrintDocument pd = new PrintDocument();

                // An empty or blank name leaves PrintDocument on its default printer.
                if (!string.IsNullOrWhiteSpace(impressora))
                    pd.PrinterSettings.PrinterName = impressora;

                pd.PrinterSettings.Copies = 1;
                // The generated name joins the order number, the copy number (1 when none is
                // given) and the time down to milliseconds, so jobs for the same order still get
                // distinct names in the queue.
                pd.DocumentName = string.IsNullOrWhiteSpace(documentName)
                    ? $"ZaldeLia_{pedido.numero_pedido}_VIA{(numeroVia ?? 1)}_{DateTime.Now:HHmmssfff}"
                    : documentName;

                // ⚙️ 100% DPI, zera margens e origem
                pd.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);
                // Zero margins are set on both the document's page defaults and the printer's page
                // defaults; OriginAtMargins false keeps drawing relative to the page rather than
                // the margin box.
                pd.PrinterSettings.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);
                pd.OriginAtMargins = false;

                // Papel personalizado opcional, em HUNDREDTH_INCH (1/100")
                PaperSize? custom = null;
                // Without a width the printer's current paper size is kept, and the receipt width
                // is later derived from that paper's width.
                if (larguraMm.HasValue)
                {
                    // Example: 80 mm gives round(80 / 25.4 × 100) = 315 hundredths of an inch, and
                    // the 1000 mm height gives 3937.
                    int w = MmToHundredthInch(larguraMm.Value);
                    int h = MmToHundredthInch(1000f); // altura longa para evitar cortes no térmico
                    custom = new PaperSize($"{larguraMm.Value}mm", w, h);

                    pd.DefaultPageSettings.PaperSize = custom;
                    pd.PrinterSettings.DefaultPageSettings.PaperSize = custom;
                    // QueryPageSettings is raised before the page is printed, and this handler
                    // re-applies the custom paper, zero margins and portrait so the per-page
                    // settings match the defaults set above.
                    pd.QueryPageSettings += (s, e) =>
                    {
                        e.PageSettings.PaperSize = custom;
                        e.PageSettings.Margins = new Margins(0, 0, 0, 0);
                        e.PageSettings.Landscape = false;
                    };
                }

                // Everything is drawn in this one handler and HasMorePages is never set, so each
                // job prints a single page.
                pd.PrintPage += (sender, e) =>
                {
                    // Mantém X hard-margin para alinhar colunas
                    float hardMarginX = e.PageSettings.HardMarginX;
                    float hardMarginY = e.PageSettings.HardMarginY;

                    // Traduz para origem efetiva (0,0) do papel
                    e.Graphics.TranslateTransform(-HiToPxX(e.Graphics, hardMarginX), -HiToPxY(e.Graphics, hardMarginY));

                    // Qualidade
                    e.Graphics.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
                    // Together with the single-bit text hint above, these settings draw glyphs and
                    // edges without antialiasing.
                    e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                    e.Graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;

                    // Dimensões em HI (1/100")
                    int paperWidthHI = e.PageSettings.PaperSize.Width;  // total papel
                    int paperHeightHI = e.PageSettings.PaperSize.Height; // alto total
                    var pa = e.PageSettings.PrintableArea;               // área imprimível (HI)

                    // Margem de segurança direita (mm → HI)
                    const float GAP_MM = 0.8f;
                    // Example: a printable area starting at 0 with width 280 gives right edge 280,
                    // gap 3 (0.8 mm rounded), usable right 277 and inner width 277 × 0.97 ≈ 268.7;
                    // inner width never drops below 20.
                    float printableLeftHI = pa.Left;
                    float printableRightHI = pa.Left + pa.Width;
                    float gapPx = MmToHundredthInch(GAP_MM);
                    float usableRightHI = printableRightHI - gapPx;
                    float innerWidthHI = Math.Max(20f, (usableRightHI - printableLeftHI) * 0.97f);

                    // Conversões para PX na origem (0,0)
                    float leftPx = HiToPxX(e.Graphics, printableLeftHI);
                    float innerWidthPx = HiToPxX(e.Graphics, innerWidthHI);
                    float pageHeightPx = HiToPxY(e.Graphics, paperHeightHI);

                    // Fontes e colunas
                    float basePt = ResolverPontosPorLargura(larguraMm ?? (int)Math.Round(HundredthInchToMm(paperWidthHI)), fonteTamanho);
                    // The fallback flag is true when Consolas could not be created and Courier New
                    // was used; it is read below to narrow the columns.
                    var (fontRegular, usouFallback) = CriarFonte(basePt, FontStyle.Regular);
                    var (fontBold, _) = CriarFonte(basePt, FontStyle.Bold);

                    // Usa o valor digitado (se houver) para o comprovante
                    float effectiveMm = larguraMm ?? HundredthInchToMm(paperWidthHI);

                    // The wider of the regular and bold glyph widths is used so that bold lines
                    // stay within the same column count.
                    float charWidthRegular = Math.Max(
                        MedirLarguraCaractereHI(e.Graphics, fontRegular),
                        MedirLarguraCaractereHI(e.Graphics, fontBold));

                    // Columns held back from the measured and modelled widths; larger fonts
                    // reserve more.
                    int safetyCols = fonteTamanho switch
                    {
                        FontSizeKind.Grande => 6,
                        FontSizeKind.Media => 4,
                        FontSizeKind.Pequena => 2,
                        _ => 4
                    };

                    // Columns added to the per-roll table value; smaller fonts get more, because
                    // more characters fit at a smaller size.
                    int adjustCols = fonteTamanho switch
                    {
                        FontSizeKind.Grande => 0,
                        FontSizeKind.Media => 2,
                        FontSizeKind.Pequena => 4,
                        _ => 0
                    };

                    // Two limits are computed, one from measurement and one from the roll table,
                    // and each is held at a floor of 10 columns.
                    int maxColsFit = Math.Max(10, (int)Math.Floor(innerWidthHI / charWidthRegular));
                    int maxColsModel = Math.Max(10, MaxColsPorBobina(effectiveMm) + adjustCols);

                    int wBodyFit = Math.Max(10, maxColsFit - safetyCols);
                    int wBodyModel = Math.Max(10, maxColsModel - safetyCols);
                    // Example for 80 mm, medium font: table 42 + 2 = 44, minus 4 safety = 40; if
                    // measurement allows more, wBody = min(…, 40) − 1 = 39 and wCenter = 37.
                    int wBody = Math.Max(10, Math.Min(wBodyFit, wBodyModel)) - 1;
                    int wCenter = Math.Max(10, wBody - 2);

                    // Example: the Consolas fallback turns 39/37 into 37/35; the floors of 8 and 6
                    // apply only on very narrow paper.
                    if (usouFallback)
                    {
                        wBody = Math.Max(8, wBody - 2);
                        wCenter = Math.Max(6, wCenter - 2);
                    }

                    // StringFormat cru
                    var raw = new StringFormat
                    {
                        Alignment = StringAlignment.Near,
                        LineAlignment = StringAlignment.Near,
                        Trimming = StringTrimming.None,
                        FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.LineLimit
                    };

                    // The finally disposes the StringFormat even if building or drawing the text
                    // throws.
                    try
                    {
                        // The vertical position is tracked in hundredths of an inch starting at
                        // the printable top; the logo helper returns the position below the logo
                        // in the same unit.
                        float yHi = pa.Top;

                        // Foto no topo (alinhada à esquerda da área útil)
                        try
                        {
                            // The two half-sums in areaWidthHI cancel, so the paper width is
                            // passed; the right margin is the distance from the usable right edge
                            // to the paper's right edge.
                            yHi = DesenharLogoAreaUtilHI(e.Graphics,
                                                        areaWidthHI: paperWidthHI - (printableLeftHI + printableRightHI) / 2 + ((printableLeftHI + printableRightHI) / 2),
                                                        margemEsqHI: printableLeftHI,
                                                        margemDirHI: paperWidthHI - usableRightHI,
                                                        yHI: yHi,
                                                        alinharEsquerda: true);
                        }
                        catch
                        {
                            // Ignora erro de logo e segue imprimindo o comprovante
                        }

                        // Y inicial na origem efetiva (px)
                        float y = HiToPxY(e.Graphics, yHi);

                        // QUEBRA MANUAL DE LINHA
                        string[] linhasParaImprimir = MontarComprovanteModelo1(
                                pedido,
                                nomeEmpresa ?? "ZaldeLia",
                                enderecoEmpresa,
                                wCenter,
                                wBody,
                                numeroVia,
                                numeroComanda)
                            .ToString()
                            .Replace("\r\n", "\n")
                            .Replace('\r', '\n')
                            .Split('\n');

                        // This value is used as the rectangle width, measured from leftPx, not as
                        // an absolute right coordinate.
                        float rightEdgePx = Math.Max(0f, innerWidthPx - 0.5f);
                        // One fixed line height, taken from the taller of the two fonts, keeps
                        // bold and regular lines on the same pitch.
                        float lineHeightPx = Math.Max(fontRegular.GetHeight(e.Graphics), fontBold.GetHeight(e.Graphics));

                        // Lines arrive already wrapped and padded, and the NoWrap and LineLimit
                        // flags stop GDI+ from rewrapping or drawing partial lines.
                        foreach (string rawLine in linhasParaImprimir)
                        {
                            string lineTrimmed = rawLine ?? string.Empty;

                            // The bold choice is made per line by matching the text against
                            // headings and bullets, because the builder returns plain text with no
                            // styling.
                            bool bold = DeveNegrito(lineTrimmed, nomeEmpresa);
                            var font = bold ? fontBold : fontRegular;

                            var rect = new RectangleF(leftPx, y, rightEdgePx, lineHeightPx);
                            e.Graphics.DrawString(lineTrimmed, font, Brushes.Black, rect, raw);
                            // After each line, the loop stops if the next line would pass the page
                            // height; any remaining lines are not printed.
                            y += lineHeightPx;

                            // Segurança contra quebra de página acidental
                            if (y + lineHeightPx > pageHeightPx)
                                break;
                        }
                    }
                    finally
                    {
                        raw.Dispose();
                    }
                };

                // StandardPrintController sends the job without the print-progress dialog.
                pd.PrintController = new StandardPrintController();
                // Print runs synchronously and raises QueryPageSettings and PrintPage on this
                // thread before it returns.
                pd.Print();
            }
            catch (Exception ex)
            {
                // The rethrown exception keeps the original as InnerException and prefixes the
                // order number to its message.
                throw new Exception($"Erro ao imprimir pedido {pedido.numero_pedido}: {ex.Message}", ex);
            }
        }

        #endregion

        #region PDF NATIVO (PdfSharpCore)

        /// <summary>
        /// Gera PDF nativo com preenchimento correto da largura disponível (Xprinter native-friendly).
        /// </summary>
        public static void ImprimirComoPdf(
            PedidoJsonDTO pedido,
            string nomeEmpresa = null,
            string enderecoEmpresa = null,
            FontSizeKind fonteTamanho = FontSizeKind.Media,
            int larguraMm = 58,
            int? numeroVia = null,
            string numeroComanda = null)
        {
            // As in the GDI path, any failure is rethrown with the order number in the message.
            try
            {
                var doc = new PdfDocument();
                var page = doc.AddPage();

                // ⚙️ Página com largura correspondente ao papel térmico
                page.Width = XUnit.FromMillimeter(larguraMm);
                // A single 1000 mm page is used, and its height is never trimmed to the content.
                page.Height = XUnit.FromMillimeter(1000); // altura longa para evitar cortes

                using (var gfx = XGraphics.FromPdfPage(page))
                {
                    // 🔹 Fonte proporcional
                    double basePt = ResolverPontosPdf(larguraMm, fonteTamanho);
                    var (fontRegular, usouFallback) = CriarFontePdf(basePt, XFontStyle.Regular);
                    var (fontBold, _) = CriarFontePdf(basePt, XFontStyle.Bold);

                    // Margens físicas (ajustadas conforme tamanho de fonte)
                    double leftPt = XUnit.FromMillimeter(1).Point;
                    // Example for 58 mm: page width ≈ 164.4 pt, minus two 1 mm margins (≈ 2.83 pt
                    // each) ≈ 158.7 pt, then × 0.95 for medium ≈ 150.8 pt; the minimum of 20
                    // applies before the factor.
                    double minInner = 20;
                    double innerWidthPt = Math.Max(minInner, page.Width.Point - 2 * leftPt);

                    double safetyFactor = fonteTamanho switch
                    {
                        FontSizeKind.Grande => 0.97,
                        FontSizeKind.Media => 0.95,
                        FontSizeKind.Pequena => 0.93,
                        _ => 0.95
                    };
                    innerWidthPt *= safetyFactor;

                    // Points subtracted from each line's rectangle width on the right; smaller
                    // fonts reserve more.
                    double reservedMarginRight = fonteTamanho switch
                    {
                        FontSizeKind.Grande => 1.0,
                        FontSizeKind.Media => 1.5,
                        FontSizeKind.Pequena => 2.0,
                        _ => 1.5
                    };

                    // 🔹 Cálculo de colunas reais
                    double charWidthPdf = Math.Max(
                        MedirCharWidthPdf(gfx, fontRegular),
                        MedirCharWidthPdf(gfx, fontBold));

                    int safetyCols = fonteTamanho switch
                    {
                        FontSizeKind.Grande => 6,
                        FontSizeKind.Media => 4,
                        FontSizeKind.Pequena => 2,
                        _ => 4
                    };

                    int adjustCols = fonteTamanho switch
                    {
                        FontSizeKind.Grande => 0,
                        FontSizeKind.Media => 2,
                        FontSizeKind.Pequena => 4,
                        _ => 0
                    };

                    // Same column rules as the GDI path; for 58 mm medium the table gives 36 + 2 −
                    // 4 = 34, so wBody is at most 33 and wCenter 31.
                    int maxColsInner = Math.Max(10, (int)Math.Floor(innerWidthPt / charWidthPdf));
                    int maxColsModel = Math.Max(10, MaxColsPorBobina(larguraMm) + adjustCols);

                    int wBodyFit = Math.Max(10, maxColsInner - safetyCols);
                    int wBodyModel = Math.Max(10, maxColsModel - safetyCols);
                    int wBody = Math.Max(10, Math.Min(wBodyFit, wBodyModel)) - 1;
                    int wCenter = Math.Max(10, wBody - 2);

                    if (usouFallback)
                    {
                        wBody = Math.Max(8, wBody - 2);
                        wCenter = Math.Max(6, wCenter - 2);
                    }

                    // 🔹 Monta o conteúdo
                    string[] linhasParaImprimir = MontarComprovanteModelo1(
                            pedido,
                            nomeEmpresa ?? "ZaldeLia",
                            enderecoEmpresa,
                            wCenter,
                            wBody,
                            numeroVia,
                            numeroComanda)
                        .ToString()
                        .Replace("\r\n", "\n")
                        .Replace('\r', '\n')
                        .Split('\n');

                    // 🔹 Renderização
                    double y = 0;

                    // Foto do logo no topo (alinhada à esquerda da área útil)
                    y = DesenharLogoPdf(gfx, innerWidthPt, y, leftPt, larguraMm);

                    // "Mg" covers an ascender and a descender, and the taller of the two fonts
                    // sets a fixed line pitch.
                    double lineHeight = Math.Max(gfx.MeasureString("Mg", fontRegular).Height,
                                                 gfx.MeasureString("Mg", fontBold).Height);

                    // The PDF loop has no page-height check; each line is drawn one lineHeight
                    // below the previous one.
                    foreach (var line in linhasParaImprimir)
                    {
                        var lt = line ?? string.Empty;
                        bool bold = DeveNegrito(lt, nomeEmpresa);
                        var font = bold ? fontBold : fontRegular;

                        // The rectangle starts at the 1 mm left margin and its width is shortened
                        // by the reserved right margin, never below 0.
                        var rect = new XRect(leftPt, y, Math.Max(0, innerWidthPt - reservedMarginRight), lineHeight);
                        gfx.DrawString(lt, font, XBrushes.Black, rect, XStringFormats.TopLeft);
                        y += lineHeight;
                    }

                    // Salva arquivo
                    Directory.CreateDirectory(@"C:\ZALDELIA\pedidos");
                    // The file name depends only on the order number and the copy number (1 when
                    // none is given), so calls with the same pair target the same file.
                    string output = Path.Combine(@"C:\ZALDELIA\pedidos", $"pedido_{pedido.numero_pedido}_via{(numeroVia ?? 1)}.pdf");
                    doc.Save(output);
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"Erro ao gerar PDF do pedido {pedido.numero_pedido}: {ex.Message}", ex);
            }
        }

        #endregion

        #region STATUS IMPRESSORA

        /// <summary>
        /// Returns true only when WMI reports a printer with this exact name that is not set to
        /// work offline and whose PrinterStatus is 3 or 4; a missing printer, any query error or a
        /// null name gives false.
        /// </summary>
        public static bool ImpressoraPronta(string nomeImpressora)
        {
            try
            {
                // Backslashes and single quotes in the name are escaped before it is put inside
                // the quoted WQL string.
                string query = $"SELECT * FROM Win32_Printer WHERE Name = '{nomeImpressora.Replace("\\", "\\\\").Replace("'", "\\'")}'";
                using var searcher = new ManagementObjectSearcher(query);
                foreach (var p in searcher.Get())
                {
                    // The direct bool cast expects WorkOffline to be present as a boolean; any
                    // cast failure is caught below and gives false.
                    bool offline = (bool)p["WorkOffline"];
                    int statusCode = Convert.ToInt32(p["PrinterStatus"]);
                    // In Win32_Printer, PrinterStatus 3 is Idle and 4 is Printing; every other
                    // status counts as not ready.
                    if (!offline && (statusCode == 3 || statusCode == 4))
                        return true;
                }
            }
            catch
            {
                // silêncio total, não altera seu comportamento atual
            }
            // Also reached when no printer matched the name.
            return false;
        }

        #endregion

        #region HELPERS DE MEDIDAS (HI, MM, PX)

        /// <summary>
        /// Hundredths of an inch to device pixels: at a DpiX of 203, 315 HI → 3.15 × 203 ≈ 639 px.
        /// </summary>
        private static float HiToPxX(Graphics g, float hi) => (hi / 100f) * g.DpiX; // CENTÉSIMO_DE_POLEGADA -> px
        private static float HiToPxY(Graphics g, float hi) => (hi / 100f) * g.DpiY;
        /// <summary>
        /// Inverse of HiToPxY, used to report the Y position after the logo in hundredths of an
        /// inch.
        /// </summary>
        private static float PxToHiY(Graphics g, float px) => (px / g.DpiY) * 100f; // px -> HI
        /// <summary>
        /// Rounds to whole hundredths: 0.8 mm → 3.15 → 3, 58 mm → 228.35 → 228.
        /// </summary>
        private static int MmToHundredthInch(float mm) => (int)Math.Round(mm / 25.4f * 100f); // mm -> CENTÉSIMO_DE_POLEGADA
        /// <summary>
        /// 228 HI × 0.254 = 57.912 mm, so a round trip through MmToHundredthInch can lose a
        /// fraction of a millimetre.
        /// </summary>
        private static float HundredthInchToMm(int hi) => hi * 0.254f; // CENTÉSIMO_DE_POLEGADA -> mm

        /// <summary>
        /// Returns the average width of one 'W' in hundredths of an inch, converted from the
        /// measured width through DpiX; 'W' is wide, so the column count derived from it is on the
        /// low side.
        /// </summary>
        private static float MedirLarguraCaractereHI(Graphics g, Font fonte)
        {
            using var sfGeneric = StringFormat.GenericTypographic;
            sfGeneric.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            string sample = new string('W', 100);
            // Measuring 100 characters in one call and dividing spreads the per-string padding
            // across them; the generic typographic format and trailing-space flag keep extra
            // spacing out of the measurement.
            float widthPx = g.MeasureString(sample, fonte, int.MaxValue, sfGeneric).Width / 100f;
            if (widthPx <= 0)
                widthPx = g.MeasureString("W", fonte).Width;
            // Dividing by DpiX and multiplying by 100 turns the per-character width into
            // hundredths of an inch, the unit of innerWidthHI.
            return (widthPx / g.DpiX) * 100f;
        }

        /// <summary>
        /// Average width of one 'W' in points, taken from a 100-character run and floored at 1 pt
        /// so the column division never divides by zero.
        /// </summary>
        private static double MedirCharWidthPdf(XGraphics gfx, XFont font)
        {
            var size = gfx.MeasureString(new string('W', 100), font);
            return Math.Max(1.0, size.Width / 100.0);
        }

        //* Colunas de referência por largura de bobina térmica (58mm - 36, 80mm - 42) *//
        private static int MaxColsPorBobina(float mm)
        {
            // Table by roll width: below 59 mm → 36 columns, 59–69.99 → 32, 70–89.99 → 42, 90 and
            // over → 48.
            if (mm < 59f) return 36;
            if (mm < 70f) return 32;
            if (mm < 90f) return 42;
            return 48;
        }

        /// <summary>
        /// Returns a Consolas font, or Courier New with the fallback flag set when creating
        /// Consolas throws; the size is clamped to 5–12 pt.
        /// </summary>
        private static (Font font, bool fallback) CriarFonte(float tamanhoPt, FontStyle estilo)
        {
            float size = Math.Clamp(tamanhoPt, 5f, 12f);
            try
            {
                var font = new Font(new FontFamily("Consolas"), size, estilo, GraphicsUnit.Point);
                return (font, false);
            }
            catch
            {
                // Also reached when Consolas creation fails, for example when the font family is
                // not installed.
                var font = new Font("Courier New", size, estilo, GraphicsUnit.Point);
                return (font, true);
            }
        }

        /// <summary>
        /// PDF counterpart of CriarFonte, with the same 5–12 pt clamp and the same
        /// Consolas-then-Courier New order.
        /// </summary>
        private static (XFont font, bool fallback) CriarFontePdf(double tamanhoPt, XFontStyle estilo)
        {
            double size = Math.Clamp(tamanhoPt, 5.0, 12.0);
            try
            {
                var font = new XFont("Consolas", size, estilo);
                return (font, false);
            }
            catch
            {
                var font = new XFont("Courier New", size, estilo);
                return (font, true);
            }
        }

        /// <summary>
        /// Chooses a point size from the paper width band and the small/medium/large setting; an
        /// unknown setting falls back to the medium size.
        /// </summary>
        private static float ResolverPontosPorLargura(int larguraMm, FontSizeKind kind)
        {
            float ptPequeno, ptMedio, ptGrande;

            // Bands: up to 60 mm → 6/7/8 pt, up to 85 → 7/8/9, up to 105 → 8/9/10, above →
            // 8.5/9.5/10.5.
            if (larguraMm <= 60)
            {
                ptPequeno = 6f;
                ptMedio = 7f;
                ptGrande = 8f;
            }
            else if (larguraMm <= 85)
            {
                ptPequeno = 7f;
                ptMedio = 8f;
                ptGrande = 9f;
            }
            else if (larguraMm <= 105)
            {
                ptPequeno = 8f;
                ptMedio = 9f;
                ptGrande = 10f;
            }
            else
            {
                ptPequeno = 8.5f;
                ptMedio = 9.5f;
                ptGrande = 10.5f;
            }

            float pick = kind switch
            {
                FontSizeKind.Pequena => ptPequeno,
                FontSizeKind.Media => ptMedio,
                FontSizeKind.Grande => ptGrande,
                _ => ptMedio
            };

            // Every table value is already within 5–12 pt; the clamp matches the one applied again
            // when the fonts are created.
            return Math.Clamp(pick, 5f, 12f);
        }

        /// <summary>
        /// The PDF uses the same point table as the GDI path, converted to double.
        /// </summary>
        private static double ResolverPontosPdf(int larguraMm, FontSizeKind kind)
            => ResolverPontosPorLargura(larguraMm, kind);

        /// <summary>
        /// Desenha o logo BMP (C:\ZALDELIA\ZaldeLia.Servico\img\logo.bmp) no topo do comprovante, em GDI.
        /// Faz fallback silencioso se o arquivo não existir.
        /// </summary>
        private static float DesenharLogoAreaUtilHI(
            Graphics g,
            float areaWidthHI,          // largura total do papel em HI
            float margemEsqHI,          // borda esquerda imprimível (HI)
            float margemDirHI,          // "folga" à direita (HI) — usamos para calcular o max width
            float yHI,                  // Y atual (em HI) onde começará o logo
            bool alinharEsquerda)       // true = alinhado à esquerda da área útil; false = centralizado
        {
            // When the file is missing, the Y position is returned unchanged and no space is
            // reserved for a logo.
            string logoPath = "C:\\\\ZALDELIA\\\\ZaldeLia.Servico\\\\img\\\\logo.bmp";
            if (!File.Exists(logoPath))
                return yHI;

            // A bitmap that cannot be loaded throws here; in Imprimir the caller's catch swallows
            // it and printing continues from the printable top.
            using var bmp = new Bitmap(logoPath);
            if (bmp.Width == 0 || bmp.Height == 0)
                return yHI;

            // The maximum logo width is the paper width minus the left and right margins,
            // converted to pixels.
            float maxWidthPx = HiToPxX(g, areaWidthHI - margemEsqHI - margemDirHI);
            float leftPx = HiToPxX(g, margemEsqHI);
            float topPx = HiToPxY(g, yHI);

            float natW = bmp.Width;
            float natH = bmp.Height;
            // Scales down to fit both the width and a 100 px height; example: a 600×300 image with
            // 400 px of room gives min(0.667, 0.333) = 0.333 → 200×100 px.
            float scale = Math.Min(maxWidthPx / natW, 100f / natH); // limita altura a 100 px
            // Images are never enlarged beyond their natural pixel size.
            if (scale > 1f) scale = 1f;

            float drawW = natW * scale;
            float drawH = natH * scale;

            // Centering places the image in the middle of the maximum width; left alignment puts
            // it at the printable left edge.
            float x = alinharEsquerda
                ? leftPx
                : leftPx + (maxWidthPx - drawW) / 2f;

            g.DrawImage(bmp, x, topPx, drawW, drawH);

            // Converte a altura em px para HI
            float heightHI = PxToHiY(g, topPx + drawH + 10);
            // The returned value is the bottom of the logo plus 10 px, converted to hundredths of
            // an inch, so the text starts just below the image.
            return heightHI;
        }

        /// <summary>
        /// Desenha o logo BMP no topo do PDF (PdfSharpCore).
        /// Retorna o 'y' atualizado (em pontos), ou o mesmo 'y' em caso de falha.
        /// </summary>
        private static double DesenharLogoPdf(
            XGraphics gfx,
            double innerWidthPt,   // largura útil da página em pontos
            double y,              // y atual em pontos
            double leftPt,         // margem esquerda física em pontos
            int larguraMm)         // largura do comprovante (58, 80, 108…)
        {
            // A missing file, an empty image or any load or draw error returns y unchanged, so the
            // PDF is still produced without a logo.
            string logoPath = "C:\\\\ZALDELIA\\\\ZaldeLia.Servico\\\\img\\\\logo.bmp";
            if (!File.Exists(logoPath))
                return y;

            try
            {
                using XImage img = XImage.FromFile(logoPath);

                // Ajusta altura máxima conforme bobina
                double maxHeightPt = larguraMm switch
                {
                    <= 60 => 18,
                    <= 85 => 22,
                    _ => 26
                };

                // Converte mm -> pontos PDF
                maxHeightPt = maxHeightPt * 72.0 / 25.4;

                // The logo may use the full inner width, which already includes the font-based
                // safety factor.
                double maxWidthPt = innerWidthPt * 1.0; // pode expandir até o limite da página

                double natW = img.PixelWidth;
                double natH = img.PixelHeight;
                if (natW <= 0 || natH <= 0)
                    return y;

                // The height limits of 18/22/26 mm become about 51/62.4/73.7 pt; example: at 58
                // mm, a 384×200 image with 150.8 pt of width gives min(0.393, 0.255) = 0.255 →
                // about 98×51 pt.
                double scale = Math.Min(maxWidthPt / natW, maxHeightPt / natH);
                if (scale > 1.0) scale = 1.0;

                double drawW = natW * scale;
                double drawH = natH * scale;

                // 🔥 FICA ALINHADO A ESQUERDA
                double x = leftPt;
                gfx.DrawImage(img, x, y, drawW, drawH);

                // The text starts 8 pt below the drawn logo.
                return y + drawH + 8; // pequena folga abaixo do logo
            }
            catch
            {
                // Se der qualquer erro de imagem, não quebra o PDF
                return y;
            }
        }
        #endregion

        #region AUXILIARES DE TEXTO / QUEBRA / ALINHAMENTO

        //* COMPONENTE PARA IMPRESSÃO DO COMPROVANTE *//
        private static void EscreverCentralizadoWrap(StringBuilder sb, string texto, int largura)
        {
            // A blank text adds no lines at all, not even an empty one.
            if (string.IsNullOrWhiteSpace(texto)) return;
            foreach (var parte in QuebrarEmLinhas(texto, largura))
                sb.AppendLine(CentralizarCols(parte, largura));
        }

        /// <summary>
        /// Writes "LABEL: value", wrapping the value to the width left after the prefix and
        /// indenting continuation lines by two spaces; a blank value still writes the bare "LABEL:"
        /// line.
        /// </summary>
        private static void EscreverCampo(StringBuilder sb, string label, string valor, int largura)
        {
            if (string.IsNullOrWhiteSpace(valor))
            {
                sb.AppendLine($"{label}:");
                return;
            }

            string prefixo = $"{label}: ";
            // Example: label "CLIENTE" and width 31 leave 31 − 9 = 22 characters per value line;
            // the value width is never below 1.
            int largValor = Math.Max(1, largura - prefixo.Length);
            var linhas = QuebrarEmLinhas(valor, largValor);
            // QuebrarEmLinhas always returns at least one entry, so indexing the first one is
            // valid.
            sb.AppendLine(prefixo + linhas[0]);
            for (int i = 1; i < linhas.Count; i++)
                sb.AppendLine("  " + linhas[i]);
        }

        /// <summary>
        /// Yields lines with the left text wrapped and the right text kept whole at the right end
        /// of the first line. Both sides are trimmed first, so leading spaces in the left text
        /// don't survive.
        /// </summary>
        private static IEnumerable<string> WrapEsqDireita(string left, string right, int largura)
        {
            left = left?.Trim() ?? "";
            right = right?.Trim() ?? "";

            // With no right text, the left text is simply wrapped to the full width; an empty left
            // then yields no lines.
            if (string.IsNullOrEmpty(right))
            {
                // Apenas a esquerda
                string restoL = left;
                while (restoL.Length > 0)
                {
                    var (linhaL, r) = TakeLine(restoL, largura);
                    yield return linhaL;
                    restoL = r;
                }
                yield break;
            }

            // Preserva o valor da direita (ex.: "R$ 26.80"); cabe o quanto der na esquerda
            int larguraEsquerda = Math.Max(1, largura - right.Length - 1);
            // Example at width 32 with right "R$ 54.90": the left gets 23 columns, so "2 x PIZZAS
            // (G) - Meia a Meia" splits into "2 x PIZZAS (G) - Meia a" plus one space and the
            // price (32 columns), then "  Meia".
            var (linhaLeft, restLeft) = TakeLine(left, larguraEsquerda);

            // Calcula espaços entre a primeira linha da esquerda e o valor da direita
            int espacos = Math.Max(1, (largura - right.Length - linhaLeft.Length));

            // Primeira linha: esquerda + espaços + direita
            yield return linhaLeft + new string(' ', espacos) + right;

            // Se sobrou texto da esquerda, continua recuado em 2 espaços (bloco à esquerda)
            while (restLeft.Length > 0)
            {
                // Continuation lines are indented two spaces, so they wrap at two columns less to
                // keep the same total width.
                var (linha2, r2) = TakeLine(restLeft, largura - 2);
                yield return "  " + linha2;
                restLeft = r2;
            }
        }

        /// <summary>
        /// Puts a label and an "R$" amount on one line padded to the width, or on two lines when
        /// they don't fit with at least one space between them.
        /// </summary>
        private static string LinhaValorColunas(string rotulo, decimal valor, int largura)
        {
            // F2 formats with two decimals in the current culture, so the decimal separator
            // follows the machine's locale.
            string valorStr = $"R$ {valor:F2}";
            // Example: "SUBTOTAL:" (9) and "R$ 50.00" (8) at width 37 fit, with 37 − 9 − 8 = 20
            // spaces between them.
            if ((rotulo.Length + 1 + valorStr.Length) <= largura)
            {
                return rotulo + new string(' ', largura - rotulo.Length - valorStr.Length) + valorStr;
            }
            else
            {
                var left = rotulo;
                var right = valorStr;
                // The embedded newline is later split into separate lines by the callers, which
                // turn every CR and LF into a line break before drawing.
                return left + Environment.NewLine + AlinharDireita(right, largura);
            }
        }

        /// <summary>
        /// Decides boldness from the text alone: the company name, fixed headings, lines starting
        /// with "NÚMERO:", "CLIENTE:" or "TOTAL GERAL:", and "• " bullets other than "•
        /// Complementos:". Matching ignores case.
        /// </summary>
        private static bool DeveNegrito(string lineTrimmed, string nomeEmpresa)
        {
            if (string.IsNullOrWhiteSpace(lineTrimmed)) return false;

            // Trimming lets centered headings and indented flavor bullets match even though the
            // text builder padded them with spaces.
            lineTrimmed = lineTrimmed.Trim();

            if (!string.IsNullOrWhiteSpace(nomeEmpresa) &&
               string.Equals(lineTrimmed, nomeEmpresa.Trim(), StringComparison.OrdinalIgnoreCase)) return true;

            if (string.Equals(lineTrimmed, "COMPROVANTE DE PEDIDO", StringComparison.OrdinalIgnoreCase)) return true;
            if (lineTrimmed.StartsWith("NÚMERO:", StringComparison.OrdinalIgnoreCase)) return true;
            if (lineTrimmed.StartsWith("CLIENTE:", StringComparison.OrdinalIgnoreCase)) return true;
            if (string.Equals(lineTrimmed, "ITENS:", StringComparison.OrdinalIgnoreCase)) return true;
            if (string.Equals(lineTrimmed, "OBSERVAÇÕES:", StringComparison.OrdinalIgnoreCase)) return true;
            if (string.Equals(lineTrimmed, "ENTREGA PARA:", StringComparison.OrdinalIgnoreCase)) return true;
            if (string.Equals(lineTrimmed, "RETIRADA NO BALCÃO", StringComparison.OrdinalIgnoreCase)) return true;
            if (lineTrimmed.StartsWith("TOTAL GERAL:", StringComparison.OrdinalIgnoreCase)) return true;

            // Flavor lines such as "    • 1-Calabresa" become bold after trimming, while the
            // general complements heading stays regular.
            if (lineTrimmed.StartsWith("• ", StringComparison.Ordinal) &&
                !lineTrimmed.StartsWith("• Complementos:", StringComparison.OrdinalIgnoreCase))
                return true;

            return false;
        }

        /// <summary>
        /// Monta o texto do comprovante (Modelo 1):
        /// cabeçalho centralizado, itens com quebra de linha e valores alinhados à direita.
        /// </summary>
        public static StringBuilder MontarComprovanteModelo1(
            PedidoJsonDTO pedido,
            string nomeEmpresa,
            string enderecoEmpresa,
            int larguraBody,
            int larguraCenter,
            int? numeroVia = null,
            string numeroComanda = null)
        {
            // Lines are appended with AppendLine, so they end in Environment.NewLine; the drawing
            // callers normalise line endings and split on LF.
            var sb = new StringBuilder();
            // The separator matches the centered width so it spans the same columns as the
            // headings.
            string sep = new string('-', larguraCenter);

            // ===== Cabeçalho (centralizado) =====
            EscreverCentralizadoWrap(sb, nomeEmpresa, larguraCenter);
            // The address lines are added only when the address is present; the company name is
            // centered unconditionally, and a blank one adds nothing.
            if (!string.IsNullOrWhiteSpace(enderecoEmpresa))
                EscreverCentralizadoWrap(sb, enderecoEmpresa, larguraCenter);

            EscreverCentralizadoWrap(sb, "COMPROVANTE DE PEDIDO", larguraCenter);



            // The order number line may carry the command number after " - ", trimmed.
            string numeroPedidoLinha = $"Nº Pedido: {pedido.numero_pedido}";
            if (!string.IsNullOrWhiteSpace(numeroComanda))
                numeroPedidoLinha += $" - {numeroComanda.Trim()}";

            // The star box ends with an empty AppendLine, and the length cut below removes exactly
            // that trailing newline, so the customer field follows the box directly.
            EscreverStarBoxCentralizado(sb, numeroPedidoLinha, larguraCenter);

            // remove a última quebra de linha para não ter linha em branco antes do cliente
            sb.Length -= Environment.NewLine.Length;

            // ===== Identificação do cliente =====

            EscreverCampo(sb, "CLIENTE", pedido.cliente.nome, larguraBody);
            // The phone line is written only when present; CPF requires both the cpf_na_nota flag
            // and a non-blank value.
            if (!string.IsNullOrWhiteSpace(pedido.cliente.telefone))
                EscreverCampo(sb, "TEL", pedido.cliente.telefone, larguraBody);
            if (pedido.cliente.cpf_na_nota && !string.IsNullOrWhiteSpace(pedido.cliente.cpf))
                EscreverCampo(sb, "CPF", pedido.cliente.cpf, larguraBody);
            sb.AppendLine(sep);

            // ===== Tipo de entrega =====
            string tipo = (pedido.tipo_entrega ?? "").Trim().ToLowerInvariant();
            // Numeric code 1 or the text "entrega" means delivery, code 3 or "consumo_local" means
            // dine-in, and anything else prints as counter pickup; delivery is checked first when
            // both match.
            bool ehEntrega = pedido.codigo_tipo == 1 || tipo == "entrega";
            bool ehConsumoLocal = pedido.codigo_tipo == 3 || tipo == "consumo_local";

            if (ehEntrega)
            {
                sb.AppendLine("ENTREGA PARA:");

                // Null address parts concatenate as empty strings, and each wrapped line is
                // indented two spaces, which can push it up to two columns past the width.
                foreach (var l in QuebrarEmLinhas(pedido.entrega?.endereco + ", " + pedido.entrega?.numero, larguraBody))
                    sb.AppendLine("  " + l);

                if (!string.IsNullOrWhiteSpace(pedido.entrega?.complemento))
                    sb.AppendLine("  " + pedido.entrega.complemento);

                // Neighbourhood, city and state share one wrapped line group, in the form "bairro
                // - cidade/UF".
                foreach (var l in QuebrarEmLinhas($"{pedido.entrega?.bairro} - {pedido.entrega?.cidade}/{pedido.entrega?.uf}", larguraBody))
                    sb.AppendLine("  " + l);

                if (!string.IsNullOrWhiteSpace(pedido.entrega?.cep))
                    EscreverCampo(sb, "CEP", pedido.entrega.cep, larguraBody);
            }
            else if (ehConsumoLocal)
            {
                // A blank table name prints as "Mesa".
                string nomeMesa = string.IsNullOrWhiteSpace(pedido.mesa) ? "Mesa" : pedido.mesa.Trim();
                sb.AppendLine($"CONSUMO LOCAL - {nomeMesa}");
            }
            else
            {
                sb.AppendLine("RETIRADA NO BALCÃO");
            }

            sb.AppendLine(sep);

            // ===== Itens =====
            sb.AppendLine("ITENS:");

            decimal subtotal = 0m;
            // A null item list prints the "ITENS:" heading with no items and leaves the subtotal
            // at 0.
            foreach (var it in pedido.itens ?? Enumerable.Empty<item>())
            {
                // A blank group becomes "Produto", and any group name containing "pizza" becomes
                // "PIZZAS" through NormalizarGrupo.
                var grupo = NormalizarGrupo(string.IsNullOrWhiteSpace(it?.grupo) ? "Produto" : it.grupo);
                // Only positive combo numbers add the prefix, for example "Combo #2 - PIZZAS".
                if (it?.combo_numero is int comboNum && comboNum > 0)
                    grupo = $"Combo #{comboNum} - {grupo}";

                var tam = !string.IsNullOrWhiteSpace(it?.nome_tamanho) ? $" ({it.nome_tamanho})" : "";
                var divisao = ObterNomeDivisao(it);

                // Example: quantity 2, group PIZZAS, size "G" and two flavors give "2 x PIZZAS (G)
                // - Meia a Meia".
                string left = $"{it?.quantidade} x {grupo}{tam} - {divisao}";
                // The item total comes from valor_total when set (non-zero); otherwise it is unit
                // price × quantity. Null values count as 0.
                decimal lineTotal = it?.valor_total is decimal vt && vt != 0m ? vt : ((it?.valor_unitario ?? 0m) * (it?.quantidade ?? 0));
                string right = $"R$ {lineTotal:F2}";

                // The item's left text and price are laid out by WrapEsqDireita at the centered
                // width.
                foreach (var l in WrapEsqDireita(left, right, larguraCenter))
                    sb.AppendLine(l);

                // The subtotal is the sum of the printed item totals; extras add nothing to it.
                subtotal += lineTotal;

                // Flavors with blank names are dropped before numbering, so the printed numbers
                // run 1, 2, 3 … with no gaps.
                var sabores = (it?.produto ?? Enumerable.Empty<produto>())
                    .Where(p => !string.IsNullOrWhiteSpace(p?.nome))
                    .Select((p, idx) => new
                    {
                        Cod = idx + 1,
                        Nome = p.nome!.Trim(),
                        Cod3 = SaborCodigoOuIndice(p, idx + 1)
                    })
                    .ToList();

                // Per-flavor extras are grouped by their linked flavor name, trimmed and
                // upper-cased through Key. Extras whose linked name matches none of the listed
                // flavors are not printed under any flavor.
                var extrasPorSabor = (it?.extras ?? Enumerable.Empty<extra>())
                    .Where(e => !e.ehextrageral)
                    .GroupBy(e => Key(e.nomesaborvinculado))
                    .ToDictionary(g => g.Key, g => g.ToList());

                foreach (var s in sabores)
                {
                    sb.AppendLine($"    • {s.Cod}-{s.Nome}");
                    // Flavor and extra names are compared through the same Key normalisation, so
                    // case and surrounding spaces don't matter.
                    if (extrasPorSabor.TryGetValue(Key(s.Nome), out var lst))
                    {
                        foreach (var ex in lst)
                        {
                            // A quantity of 1 or less prints no multiplier; 3 prints " x3".
                            var qtd = ex.quantidade > 1 ? $" x{ex.quantidade}" : "";
                            var L = ("+ " + ex.nome + qtd);
                            var valorStr = ""; // extras têm valor zero
                            foreach (var lineL in WrapEsqDireita("       " + L, valorStr, larguraCenter))
                                sb.AppendLine(lineL);
                        }
                    }
                }

                // General extras are listed under one heading, sorted by extra group and then by
                // name, with null values treated as empty strings.
                var extrasGerais = (it?.extras ?? Enumerable.Empty<extra>())
                    .Where(e => e.ehextrageral)
                    .OrderBy(e => e.grupo_extra ?? "")
                    .ThenBy(e => e.nome ?? "")
                    .ToList();

                if (extrasGerais.Any())
                {
                    sb.AppendLine("    • Complementos:");
                    foreach (var ex in extrasGerais)
                    {
                        var qtd = ex.quantidade > 1 ? $" x{ex.quantidade}" : "";
                        var L = ("+ " + ex.nome + qtd);
                        var valorStr = "";
                        foreach (var lineL in WrapEsqDireita("       " + L, valorStr, larguraCenter))
                            sb.AppendLine(lineL);
                    }
                }

                // The observation wraps at two columns less than the width to make room for the
                // two-space indent.
                if (!string.IsNullOrWhiteSpace(it?.observacao))
                {
                    foreach (var part in QuebrarEmLinhas("Obs.: " + it.observacao.Trim(), larguraCenter - 2))
                        sb.AppendLine("  " + part);
                }

                // Each item ends with a separator line, including the last one, before the totals.
                sb.AppendLine(sep);
            }

            // ===== Totais =====
            decimal taxaEntrega = pedido.valor_taxa_entrega ?? 0m;
            // Negative discounts are treated as 0, so they neither print nor raise the total.
            decimal descontoAplicado = Math.Max(0m, pedido.valor_desconto ?? 0m);
            decimal taxaFormaPgto = pedido.valor_taxa_forma_pagamento ?? 0m;

            // The order's own total wins when it is positive; otherwise it is recomputed, for
            // example subtotal 50 + delivery 5 + fee 0 − discount 10 = 45.
            decimal totalGeral = pedido.valor_total_pedido;
            if (totalGeral <= 0)
                totalGeral = subtotal + taxaEntrega + taxaFormaPgto - descontoAplicado;

            // The subtotal line is always printed; discount, payment fee and delivery fee lines
            // appear only when positive.
            sb.AppendLine(LinhaValorColunas("SUBTOTAL:", subtotal, larguraCenter));
            // The coupon code is printed, trimmed and upper-cased, only together with a positive
            // discount.
            if (descontoAplicado > 0m)
            {
                foreach (var l in WrapEsqDireita("Desconto:", $"-R$ {descontoAplicado:F2}", larguraCenter))
                    sb.AppendLine(l);

                if (!string.IsNullOrWhiteSpace(pedido.cupom_codigo))
                    sb.AppendLine("CUPOM: " + pedido.cupom_codigo.Trim().ToUpperInvariant());
            }
            if (taxaFormaPgto > 0m)
                sb.AppendLine(LinhaValorColunas("TAXA FORMA PGTO:", taxaFormaPgto, larguraCenter));
            if (taxaEntrega > 0m)
                sb.AppendLine(LinhaValorColunas("TAXA ENTREGA:", taxaEntrega, larguraCenter));
            sb.AppendLine(LinhaValorColunas("TOTAL GERAL:", totalGeral, larguraCenter));

            // ===== Pagamento =====

            EscreverCampo(sb, "FORMA PAGTO", pedido.pagamento.codigo + "-" + pedido.pagamento.forma_pagamento, larguraBody);
            // The change line uses valor_troco as given, only when the customer asked for change.
            if (pedido.pagamento.quer_troco)
                sb.AppendLine(LinhaValorColunas("TROCO P/", pedido.pagamento.valor_troco, larguraCenter));

            sb.AppendLine(sep);

            // ===== Rodapé (centralizado) =====
            EscreverCentralizadoWrap(sb, "Obrigado pela preferência!", larguraCenter);
            EscreverCentralizadoWrap(sb, "Sistema ZaldeLia", larguraCenter);

            // The date uses two-digit day, month and year and a 24-hour clock, followed by "h".
            sb.AppendLine($"Data/Hora: {pedido.data_pedido:dd/MM/yy HH:mm}h");
            // The copy banner is added only when a copy number was passed.
            if (numeroVia.HasValue)
            {
                EscreverBannerVia(sb, larguraCenter, numeroVia.Value);
            }

            return sb;
        }

        //* Normaliza o nome do grupo do item; grupos de pizza viram "PIZZAS"
        private static string NormalizarGrupo(string nomeGrupo)
        {
            // Null or blank input becomes "Produto"; any name containing "pizza" in any case, such
            // as "Pizza Grande", becomes "PIZZAS".
            var nome = (nomeGrupo ?? "").Trim();
            if (nome.Length == 0) return "Produto";
            if (nome.IndexOf("pizza", StringComparison.OrdinalIgnoreCase) >= 0) return "PIZZAS";
            return nome;
        }

        //* Criação dos Starbox uma caixa de asteriscos simples que envolve o texto
        private static void EscreverStarBoxCentralizado(StringBuilder sb, string texto, int larguraCenter)
        {
            // garante uma largura mínima decente pra "caixinha" não ficar feia em 58mm
            int larguraCaixa = Math.Max(12, Math.Min(larguraCenter, 40));

            // Example: box width 37 and "Nº Pedido: 1234" (15 chars) leave 35 inner columns,
            // padded 10 on each side.
            string miolo = texto.Trim();

            // espaço livre considerando as bordas: '*' + texto + '*'
            int espacoLivre = Math.Max(1, larguraCaixa - 2);

            // distribui o texto no meio da caixa
            int paddingEsq = Math.Max(0, (espacoLivre - miolo.Length) / 2);
            // Text longer than the inner space gets no padding, so the middle line is wider than
            // the box, and CentralizarCols then cuts it at the receipt width, which can drop the
            // closing asterisk.
            int paddingDir = Math.Max(0, espacoLivre - miolo.Length - paddingEsq);

            string linhaBorda = new string('*', larguraCaixa);

            string linhaMeio =
                "*" +
                new string(' ', paddingEsq) +
                miolo +
                new string(' ', paddingDir) +
                "*";

            // sempre centralizado na largura do cupom
            sb.AppendLine(CentralizarCols(linhaBorda, larguraCenter));
            sb.AppendLine(CentralizarCols(linhaMeio, larguraCenter));
            sb.AppendLine(CentralizarCols(linhaBorda, larguraCenter));
            // This trailing empty line is the one MontarComprovanteModelo1 removes right after the
            // call.
            sb.AppendLine();
        }

        /// <summary>
        /// Same box layout as the order-number star box, with the box width held between 12 and 40
        /// columns.
        /// </summary>
        private static void EscreverBannerVia(StringBuilder sb, int larguraCenter, int numeroVia)
        {
            int larguraBanner = Math.Max(12, Math.Min(larguraCenter, 40));
            // Copy number 1 prints "1 VIA" and every other value, including 3 or 0, prints "2
            // VIA".
            string texto = numeroVia == 1 ? "1 VIA" : "2 VIA";

            int espacoLivre = Math.Max(1, larguraBanner - 2);
            int paddingEsq = Math.Max(0, (espacoLivre - texto.Length) / 2);
            int paddingDir = Math.Max(0, espacoLivre - texto.Length - paddingEsq);

            string linhaBorda = new string('*', larguraBanner);
            string linhaMeio = "*" + new string(' ', paddingEsq) + texto + new string(' ', paddingDir) + "*";
            sb.AppendLine(CentralizarCols(linhaBorda, larguraCenter));
            sb.AppendLine(CentralizarCols(linhaMeio, larguraCenter));
            sb.AppendLine(CentralizarCols(linhaBorda, larguraCenter));
            sb.AppendLine();
        }

        // ---------- HELPERS ----------

        // Basicamente Funçôes visuais
        private static string CentralizarCols(string texto, int largura)
        {
            // Centering pads only the left side, with no trailing spaces, and text longer than the
            // width is cut at the width.
            texto = (texto ?? "").Trim();
            if (texto.Length > largura) texto = texto.Substring(0, largura);
            int padTotal = Math.Max(0, largura - texto.Length);
            int padEsq = padTotal / 2;
            // Example: "ITENS" at width 12 gets (12 − 5) / 2 = 3 leading spaces; an odd leftover
            // column ends up on the right.
            return new string(' ', padEsq) + texto;
        }

        /// <summary>
        /// Splits off the first line of at most the given width and returns it with the remaining
        /// text; both are trimmed at the cut.
        /// </summary>
        private static (string Line, string Resto) TakeLine(string texto, int largura)
        {
            texto = texto?.Trim() ?? "";
            if (texto.Length <= largura) return (texto, "");

            // The search starts at the width position itself, so a space right after a full-width
            // word still allows a full-width line.
            int idxEspaco = texto.LastIndexOf(' ', Math.Min(largura, texto.Length));
            if (idxEspaco <= 0)
            {
                // Without a usable space, the text breaks before the last hyphen or slash; that
                // character then starts the remaining text.
                int idxHifen = texto.LastIndexOf('-', Math.Min(largura, texto.Length));
                int idxBarra = texto.LastIndexOf('/', Math.Min(largura, texto.Length));
                idxEspaco = Math.Max(idxHifen, idxBarra);
            }

            // With no break point at all, the text is cut at exactly the width: "ABCDEFG" at width
            // 5 becomes "ABCDE" and "FG".
            if (idxEspaco <= 0) idxEspaco = largura; // corta seco
            string line = texto.Substring(0, idxEspaco).TrimEnd();
            string rest = texto.Substring(idxEspaco).TrimStart();
            return (line, rest);
        }

        // Vai escrevendo linha por linha quebrada pelo Max Largura
        private static List<string> QuebrarEmLinhas(string texto, int largura)
        {
            // Wraps text into lines using TakeLine until nothing is left.
            var res = new List<string>();
            string rest = texto?.Trim() ?? "";
            while (rest.Length > 0)
            {
                var (line, r) = TakeLine(rest, largura);
                res.Add(line);
                rest = r;
            }
            // Empty or null input still yields one empty line, which EscreverCampo relies on when
            // it takes the first line.
            if (res.Count == 0) res.Add("");
            return res;
        }

        /// <summary>
        /// Blank text comes back unpadded; other text is cut to the width and left-padded to the
        /// width.
        /// </summary>
        private static string AlinharDireita(string texto, int largura)
        {
            if (string.IsNullOrWhiteSpace(texto)) return texto ?? "";
            if (texto.Length > largura) texto = texto.Substring(0, largura);
            return new string(' ', Math.Max(0, largura - texto.Length)) + texto;
        }

        /// <summary>
        /// Normalised lookup key: null becomes empty, and the rest is trimmed and upper-cased with
        /// invariant rules.
        /// </summary>
        private static string Key(string s) => (s ?? "").Trim().ToUpperInvariant();

        /// <summary>
        /// An explicit division name wins, then the display type, then a label from the number of
        /// parts.
        /// </summary>
        private static string ObterNomeDivisao(item it)
        {
            // prioridade: nome / tipo de divisão informados no item
            if (!string.IsNullOrWhiteSpace(it?.divisao_nome)) return it.divisao_nome.Trim();
            if (!string.IsNullOrWhiteSpace(it?.divisao_tipo_exibicao)) return it.divisao_tipo_exibicao.Trim();

            // fallback por quantidade de partes
            int partes = it?.divisao_partes is int dp && dp > 0
                ? dp
                : (it?.produto?.Count(p => !string.IsNullOrWhiteSpace(p?.nome)) ?? 0);

            // Parts come from divisao_partes when positive, otherwise from the count of named
            // flavors: 2 → "Meia a Meia", 5 → "5 Partes", and 0 → "Inteiro".
            return partes switch
            {
                1 => "Inteiro",
                2 => "Meia a Meia",
                3 => "3 Terços",
                > 3 => $"{partes} Partes",
                _ => "Inteiro"
            };
        }

        /// <summary>
        /// A flavor code keeps only the part before its first underscore, so "12_borda" becomes
        /// "12"; a blank code becomes the three-digit index, such as "007".
        /// </summary>
        private static string SaborCodigoOuIndice(produto p, int indexBase1)
        {
            string cod = (p?.codigo ?? "").Trim(); // código do sabor vindo do JSON
            if (!string.IsNullOrEmpty(cod))
            {
                int cut = cod.IndexOf('_');
                if (cut >= 0) cod = cod[..cut].Trim();
                return cod;
            }
            return indexBase1.ToString("D3"); // fallback: índice na ordem do item (001, 002, ...)
        }

        #endregion
    }
}
