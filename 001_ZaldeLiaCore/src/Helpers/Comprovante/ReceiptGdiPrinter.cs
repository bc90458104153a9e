using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;

namespace ZaldeLia.Core.Helpers.Comprovante;

/// <summary>
/// Draws receipt lines straight onto a printer with GDI+, sizing columns from the measured font so
/// text fills the printable width.
/// </summary>
public static class ReceiptGdiPrinter
{
    public static void PrintLines(
        IReadOnlyList<ReceiptLine> lines,
        ReceiptRenderOptions opt,
        string printerName,
        string documentName = "ZaldeLia - Comprovante",
        int copies = 1)
    {
        if (lines == null || lines.Count == 0)
            throw new ArgumentException("Linhas vazias para impressão.");
        if (string.IsNullOrWhiteSpace(printerName))
            throw new ArgumentException("Impressora inválida.");

        // A null option set falls back to 58 mm settings.
        opt ??= ReceiptRenderOptions.For58();

        // ===== Largura em mm =====
        var widthMm = opt.LarguraRealMm ?? opt.LarguraMm;
        // Width is clamped to 40–110 mm; for example a 58 mm roll becomes 228 hundredths of an
        // inch.
        widthMm = Math.Clamp(widthMm, 40, 110);

        var doc = new PrintDocument
        {
            PrinterSettings =
            {
                PrinterName = printerName,
                Copies = (short)Math.Max(1, copies)
            },
            DocumentName = documentName,
            PrintController = new StandardPrintController(),
            DefaultPageSettings =
            {
                // margens mínimas (não queremos “fake white space”)
                Margins = new Margins(0, 0, 0, 0)
            }
        };

        var paperW100 = MmToHundredthInch(widthMm);
        // Provisional 500 mm height; the handler replaces it with a measured height.
        var tempH100 = MmToHundredthInch(500);

        doc.DefaultPageSettings.PaperSize =
            new PaperSize("ZaldeLia_Receipt", paperW100, tempH100);

        doc.PrintPage += (_, e) =>
        {
            var g = e.Graphics;
            // Pixel units, so every mm and hundredth-inch value below is converted with the device
            // DPI.
            g.PageUnit = GraphicsUnit.Pixel;

            var pageBounds = e.PageBounds; // área total física do papel

            // PrintableArea não considera HardMargin, então precisamos descontar.
            RectangleF printable = e.PageSettings.PrintableArea;

            float hardX = e.PageSettings.HardMarginX; // hundredths of inch
            float hardY = e.PageSettings.HardMarginY; // hundredths of inch

            float hardXpx = HundredthInchToPx(hardX, g.DpiX);
            float hardYpx = HundredthInchToPx(hardY, g.DpiY);

            // Origem de desenho (0,0) do driver é deslocada por HardMargin negativo.
            float originX = -hardXpx;
            // Shifting by the negative hard margin puts drawing at the physical paper edge instead
            // of the driver's printable origin.
            float originY = -hardYpx;

            // Printable área convertida para px (já em (0,0)-origem, então precisa somar origin)
            float printableX = HundredthInchToPx(printable.X, g.DpiX);   // normalmente ~0
            float printableY = HundredthInchToPx(printable.Y, g.DpiY);   // ~0
            float printableW = HundredthInchToPx(printable.Width, g.DpiX);

            // Fixed 3 mm side padding; at 203 DPI this is about 24 px.
            float padLeft = MmToPx(3, g.DpiX);
            float padTop = MmToPx(8, g.DpiY);

            float x = originX + printableX + padLeft;
            float y = originY + printableY;

            float contentW = Math.Max(10, HundredthInchToPx(pageBounds.Width, g.DpiX) - padLeft * 2);
            float contentW_PrintArea = Math.Max(10, printableW - padLeft * 2);
            // Uses the narrower of page and printable widths so column counts never exceed what
            // the head can print.
            contentW_PrintArea = Math.Min(contentW, contentW_PrintArea);

            // Calcular altura necessária ANTES de desenhar
            float estimatedH = 0f;
            foreach (var l in lines)
                estimatedH += MeasureLineHeightPx(g, opt, l);
            // The 8 mm value is only added to the height estimate as a bottom margin; it does not
            // move y.
            estimatedH += padTop; // margem final

            // Height never drops below 200 mm, so short receipts still get a full-length page.
            var estimatedH100 = PxToHundredthInch(estimatedH, g.DpiY);
            // Mantém um mínimo seguro para não “cortar” rodapé em casos extremos
            if (estimatedH100 < MmToHundredthInch(200))
                estimatedH100 = MmToHundredthInch(200);

            // The new paper size is set inside PrintPage, so any effect depends on the driver
            // accepting a change this late.
            e.PageSettings.PaperSize =
                new PaperSize("ZaldeLia_Receipt", paperW100, estimatedH100);

            e.PageSettings.Margins = new Margins(0, 0, 0, 0);

            // Render linhas
            foreach (var line in lines)
            {
                // Null entries are skipped in drawing but still dereferenced when measuring
                // heights above.
                if (line is null) continue;

                // Linha em branco - apenas avançar Y, sem desenhar
                if (line.IsBlank ||
                    (string.IsNullOrWhiteSpace(line.LeftText) && !line.IsSeparator && !line.IsSplit))
                {
                    y += MeasureLineHeightPx(g, opt, line); // altura da linha vazia (mesma base do texto)
                    continue;
                }

                if (line.IsSeparator)
                {
                    var st = line.LeftStyle ?? DefaultStyle(opt);
                    using var f = BuildFont(opt, st);

                    // IMPORTANTÍSSIMO: cálculo de colunas por CARACTERE usando a FONTE + área imprimível
                    int cols = CalcColsFromWidth(g, f, contentW_PrintArea, opt);

                    char ch = line.SeparatorChar;
                    var raw = (line.LeftText ?? "").Trim();
                    // A non-empty LeftText overrides SeparatorChar with its first non-space
                    // character.
                    if (raw.Length > 0) ch = raw[0];

                    var sep = new string(ch, cols);

                    // Separador: renderiza SEM aplicar alinhamento por colunas,
                    // porque centralizar "preenchido" só desperdiça área e dá aquele branco gigante.
                    DrawTextLeft(g, sep, f, Brushes.Black, x, y);

                    y += f.GetHeight(g) + 2f;
                    continue;
                }

                if (line.IsSplit)
                {
                    var leftSt = line.LeftStyle ?? DefaultStyle(opt);
                    var rightSt = line.RightStyle ?? leftSt;

                    using var lf = BuildFont(opt, leftSt);
                    using var rf = BuildFont(opt, rightSt);

                    var h = Math.Max(lf.GetHeight(g), rf.GetHeight(g)) + 2f;

                    var leftTxt = (line.LeftText ?? "").TrimEnd();
                    var rightTxt = (line.RightText ?? "").Trim();

                    int cols = CalcColsFromWidth(g, lf, contentW_PrintArea, opt);

                    if (!string.IsNullOrWhiteSpace(rightTxt))
                    {
                        int rightLen = rightTxt.Length;
                        // Left text is cut so "left + one space + right" fills exactly cols; with
                        // 32 cols and "R$ 10,00" (8 chars) the left part gets 23.
                        int leftMax = Math.Max(0, cols - rightLen - 1);
                        if (leftTxt.Length > leftMax) leftTxt = leftTxt.Substring(0, leftMax);

                        var line2 = leftTxt.PadRight(leftMax) + " " + rightTxt;
                        DrawTextLeft(g, line2, lf, Brushes.Black, x, y);
                    }
                    else
                    {
                        // 🔥 AQUI é o ponto: alinhamento end-to-end usando a área imprimível,
                        // não PageBounds (que pode ficar “menor” por causa de HardMargin e hífen)
                        DrawTextAlignedByCols(g, leftTxt, lf, Brushes.Black, x, y, contentW_PrintArea, line.Align, opt);

                    }

                    // The advance uses the taller of the two fonts, but columns are counted only
                    // with the left font.
                    y += h;
                    continue;
                }






                // Texto normal (mantém estilo no 58 sem separadores)
                var st2 = line.LeftStyle ?? DefaultStyle(opt);

                using var f2 = BuildFont(opt, st2);

                // An explicit line alignment wins; Left on the line defers to the style's
                // alignment.
                var align = (line.Align != ReceiptAlign.Left)
                    ? line.Align
                    : st2.Align;

                DrawTextAlignedByCols(
                    g,
                    line.LeftText ?? "",
                    f2,
                    Brushes.Black,
                    x,
                    y,
                    contentW_PrintArea,
                    align,
                    opt
                );

                y += f2.GetHeight(g) + 2f;
            }

            // Everything goes on one page; lines past the paper height are not continued.
            e.HasMorePages = false;
        };

        doc.Print();
    }

    // ==========================
    // Helpers comparáveis ao PDF
    // ==========================

    // Feito para espelhar:
    // WriteTextByCols() / RenderTextByCols() do seu renderer/template,
    // mas usando GDI (Graphics.DrawString).
    private static void DrawTextAlignedByCols(
        Graphics g,
        string text,
        Font font,
        Brush brush,
        float leftX,
        float y,
        float contentW,
        ReceiptAlign align,
        ReceiptRenderOptions opt)
    {
        // Tabs become single spaces and text longer than cols is cut, never wrapped.
        text ??= "";
        text = text.Replace("\t", " ").TrimEnd();

        // cols calculados pela fonte, como no PDF
        int cols = CalcColsFromWidth(g, font, contentW, opt);

        if (text.Length > cols) text = text.Substring(0, cols);

        // aplica alinhamento por colunas (igual a lógica do seu template):
        // padLeft = pad para a DIREITA (usa LEFT)
        // padRight = pad para a ESQUERDA (usa RIGHT)
        // center = espaços no meio
        string composed = text;

        if (align == ReceiptAlign.Center)
        {
            // Odd remainders round down, so centred text leans left by half a column.
            int freeStart = Math.Max(0, (cols - text.Length) / 2);
            composed = new string(' ', freeStart) + text;
        }
        else if (align == ReceiptAlign.Right)
        {
            int padL = Math.Max(0, cols - text.Length);
            composed = new string(' ', padL) + text;
        }

        DrawTextLeft(g, composed, font, brush, leftX, y);
    }

    /// <summary>
    /// Assumes a monospaced font: the width of "0" times cols equals the line width.
    /// </summary>
    private static int CalcColsFromWidth(Graphics g, Font font, float contentW, ReceiptRenderOptions opt)
    {
        // Cols calculado pela fonte (mais fiel ao GDI): mede um caractere representativo.
        // Isso reduz o “efeito 40 colunas fixo” e faz o fill real preencher a faixa útil.
        float cw = MeasureText(g, "0", font).Width;
        // Guard against a zero or tiny measurement that would make cols huge.
        if (cw <= 0.1f) cw = 6f;

        int cols = (int)Math.Floor(contentW / cw);
        // Fewer than 10 measured columns falls back to opt.Colunas, or 30.
        if (cols < 10) cols = (opt?.Colunas > 0 ? opt.Colunas : 30);
        return cols;
    }

    /// <summary>
    /// Must match the advances used in drawing, or the computed paper height is wrong.
    /// </summary>
    private static float MeasureLineHeightPx(Graphics g, ReceiptRenderOptions opt, ReceiptLine line)
    {
        if (line.IsBlank)
        {
            using var f = BuildFont(opt, DefaultStyle(opt));
            return f.GetHeight(g) + 2f;
        }

        if (line.IsSeparator)
        {
            var st = line.LeftStyle ?? DefaultStyle(opt);
            using var f = BuildFont(opt, st);
            return f.GetHeight(g) + 2f;
        }

        if (line.IsSplit)
        {
            var left = line.LeftStyle ?? DefaultStyle(opt);
            var right = line.RightStyle ?? left;
            using var lf = BuildFont(opt, left);
            using var rf = BuildFont(opt, right);
            return Math.Max(lf.GetHeight(g), rf.GetHeight(g)) + 2f;
        }

        var st2 = line.LeftStyle ?? DefaultStyle(opt);
        using var f2 = BuildFont(opt, st2);
        return f2.GetHeight(g) + 2f;
    }

    private static ReceiptStyle DefaultStyle(ReceiptRenderOptions opt)
        => new()
        {
            FontFamily = "Consolas",
            Bold = false,
            Italic = false,
            Underline = false,
            Align = ReceiptAlign.Left,

            // DIÊ fonte padrão: 12px => converte para pt
            SizePt = opt?.BaseSizePt > 0 ? opt.BaseSizePt : ReceiptRenderOptions.PxToPt(12),

            // evita qualquer fallback acidental por px
            SizePx = 0
        };

    /// <summary>
    /// Size priority: SizePx, then SizePt, then opt.BaseSizePt, then 12 px as 9 pt; ScaleManual
    /// then multiplies it, for example 9 pt times 0.90 gives 8.1 pt.
    /// </summary>
    private static Font BuildFont(ReceiptRenderOptions opt, ReceiptStyle st)
    {
        FontStyle fs = FontStyle.Regular;
        if (st.Bold) fs |= FontStyle.Bold;
        if (st.Italic) fs |= FontStyle.Italic;
        if (st.Underline) fs |= FontStyle.Underline;

        var family = string.IsNullOrWhiteSpace(st.FontFamily) ? "Consolas" : st.FontFamily;

        // Resolve tamanho final em PT (e NUNCA por pixel aqui)
        float ptSize =
            (st.SizePx > 0) ? ReceiptRenderOptions.PxToPt(st.SizePx) :
            (st.SizePt > 0) ? st.SizePt :
            (opt?.BaseSizePt > 0 ? opt.BaseSizePt : ReceiptRenderOptions.PxToPt(12));

        // Aplica redução global (termina o “texto incha” do GDI) - igual ao PDF
        if (opt != null && opt.ScaleManual > 0)
            ptSize *= opt.ScaleManual;

        try
        {
            // GraphicsUnit.Point = pontos tipográficos (como WinForms)
            return new Font(family, ptSize, fs, GraphicsUnit.Point);
        }
        catch
        {
            // Font creation failure falls back to the generic monospace family at the same size
            // and style.
            return new Font(FontFamily.GenericMonospace, ptSize, fs, GraphicsUnit.Point);
        }
    }





    private static void DrawTextLeft(Graphics g, string text, Font font, Brush brush, float x, float y)
    {
        // GenericTypographic drops GDI+'s extra padding so measured and drawn widths line up with
        // the column math.
        using var sf = new StringFormat(StringFormat.GenericTypographic)
        {
            // Fundamental: se não tiver espaço, corta "duro".
            FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip,
            Trimming = StringTrimming.None,
            Alignment = StringAlignment.Near,
            LineAlignment = StringAlignment.Near
        };

        g.DrawString(text ?? "", font, brush, x, y, sf);
    }

    private static SizeF MeasureText(Graphics g, string text, Font font)
    {
        using var sf = new StringFormat(StringFormat.GenericTypographic)
        {
            FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip,
            Trimming = StringTrimming.None
        };

        return g.MeasureString(text ?? "", font, int.MaxValue, sf);
    }



    /// <summary>
    /// mm to hundredths of an inch, rounded: 58 mm gives 228.
    /// </summary>
    private static int MmToHundredthInch(int mm) => (int)Math.Round((mm / 25.4) * 100.0);
    private static float MmToPx(float mm, float dpi) => (mm / 25.4f) * dpi;
    /// <summary>
    /// Rounds up so the page height never comes out shorter than the content.
    /// </summary>
    private static int PxToHundredthInch(float px, float dpi) => (int)Math.Ceiling((px / dpi) * 100f);
    private static float HundredthInchToPx(float hundredthInch, float dpi) => (hundredthInch / 100f) * dpi;
}
