/*
 * Turns a list of receipt lines into a one-page PDF for a narrow roll, using QuestPDF with a
 * monospaced font. RenderPdfInternal first estimates the page height with the same column math
 * used to size separators. It then lays out each line as a separator, a blank, a two-cell split
 * row or a single aligned text. The two public entry points differ only in the PdfProfile they
 * pass. The profile sets extra margins, the right-hand guard padding for split values and, for the
 * preview profile only, a 15% larger base font. The returned bytes are the whole generated PDF.
 */
using PdfSharpCore.Drawing;
using QuestPDF.Fluent;
using QuestPDF.Infrastructure;
using System;
using System.Collections.Generic;
using System.IO;

namespace ZaldeLia.Core.Helpers.Comprovante
{
    public static class ReceiptPdfRenderer
    {
        // Ajuste fino da largura monoespaçada no PDF.
        // Fonte DejaVu Sans Mono: ~0.60em (aprox), mas alguns rasterizers/drivers viram em ~0.55em.
        // Se aparecer espaço sobrando antes da borda, reduzir mais.
        private const float MONO_CHAR_EM = 0.55f;

        // 1pt para "respirar" no alinhamento da direita
        private const float RIGHT_VALUE_LEFT_PAD_PT = 1f;

        // Quanto mover os blocos CENTER para a esquerda (compensação por empréstimo de 1 col + rasterização)
        private const float CENTER_SHIFT_LEFT_PT = 10f;

        /// <summary>
        /// Line-height multiplier shared by the PDF default text style and LineHeightMm, so the
        /// height estimate and the actual layout use the same line pitch.
        /// </summary>
        private const float DEFAULT_LINE_HEIGHT = 1.08f;

        /// <summary>
        /// Per-target layout settings. Its margins are added on top of the caller's clamped
        /// margins, and RightValueGuardPt keeps right-hand values away from the page edge.
        /// </summary>
        private sealed record PdfProfile(
            float MarginLeftMm,
            float MarginRightMm,
            float MarginTopMm,
            float MarginBottomMm,
            float RightValueGuardPt,
            float ContentShiftRightMm,
            bool UsePdfMaxColsForSeparators);

        private static readonly PdfProfile PreviewProfile = new PdfProfile(
            MarginLeftMm: 0f,
            MarginRightMm: 0.6f,
            MarginTopMm: 0f,
            MarginBottomMm: 0f,
            RightValueGuardPt: 6f,
            ContentShiftRightMm: 0f,
            UsePdfMaxColsForSeparators: true);

        /// <summary>
        /// Has a wider right margin and guard than the preview profile, so this target gets fewer
        /// estimated columns and a narrower split-row value area.
        /// </summary>
        private static readonly PdfProfile SumatraProfile = new PdfProfile(
            MarginLeftMm: 0f,
            MarginRightMm: 3.2f,
            MarginTopMm: 0f,
            MarginBottomMm: 0f,
            RightValueGuardPt: 16f,
            ContentShiftRightMm: 0f,
            UsePdfMaxColsForSeparators: true);

        public static byte[] RenderPdfPreview(List<ReceiptLine> lines, ReceiptRenderOptions opt)
            => RenderPdfInternal(lines, opt, PreviewProfile);

        public static byte[] RenderPdfForSumatra(List<ReceiptLine> lines, ReceiptRenderOptions opt)
            => RenderPdfInternal(lines, opt, SumatraProfile);

        /// <summary>
        /// Normalises null inputs and picks the effective width and font size. It then sizes the
        /// page, builds one column item per receipt line and serialises the document to bytes.
        /// </summary>
        private static byte[] RenderPdfInternal(List<ReceiptLine> lines, ReceiptRenderOptions opt, PdfProfile profile)
        {
            ReceiptFonts.EnsureRegistered();

            lines ??= new List<ReceiptLine>();
            opt ??= ReceiptRenderOptions.For58();

            // When LarguraRealMm is set, it overrides LarguraMm for the page width and for every
            // column estimate below.
            int widthMm = opt.LarguraRealMm ?? opt.LarguraMm;
            // A BaseSizePt of zero or less falls back to the 12-pixel conversion from
            // ReceiptRenderOptions.
            float basePt = opt.BaseSizePt > 0 ? opt.BaseSizePt : ReceiptRenderOptions.PxToPt(12);

            // Preview: aumenta a fonte base em 15%
            float basePtPreview = profile == PreviewProfile ? (basePt * 1.15f) : basePt;

            // The height estimate receives the same boosted size as the layout. PdfProfile records
            // compare by value, and the two profiles differ, so only the preview profile gets the
            // 15% boost.
            float heightMm = EstimateRequiredHeightMm(lines, widthMm, basePtPreview, opt, profile);

            var document = Document.Create(container =>
            {
                container.Page(page =>
                {
                    page.Size(widthMm, heightMm, Unit.Millimetre);

                    // Caller margins are clamped to 0–20 mm and added to the profile's own
                    // margins. EstimateSeparatorColsPdf repeats the left/right sum so its usable
                    // width matches this page.
                    float topMm = profile.MarginTopMm + ClampMm(opt.MargemTopoMm);
                    float botMm = profile.MarginBottomMm + ClampMm(opt.MargemBaixoMm);
                    float leftMm = profile.MarginLeftMm + ClampMm(opt.MargemEsquerdaMm);
                    float rightMm = profile.MarginRightMm + ClampMm(opt.MargemDireitaMm);

                    page.MarginTop(topMm, Unit.Millimetre);
                    page.MarginBottom(botMm, Unit.Millimetre);
                    page.MarginLeft(leftMm, Unit.Millimetre);
                    page.MarginRight(rightMm, Unit.Millimetre);

                    // MONO em todo o documento
                    page.DefaultTextStyle(x => x
                        .FontFamily("DejaVu Sans Mono")
                        .FontSize(basePtPreview)
                        .LineHeight(DEFAULT_LINE_HEIGHT));

                    // ContentShiftRightMm is zero in both profiles, so this padding adds nothing
                    // for either of them.
                    page.Content()
                        .PaddingLeft(profile.ContentShiftRightMm, Unit.Millimetre)
                        .Column(col =>
                        {
                            foreach (var ln in lines)
                            {
                                if (ln.IsSeparator)
                                {
                                    // Recomputed for each separator from the same inputs, so every
                                    // separator in one document gets the same width.
                                    int estimatedCols = EstimateSeparatorColsPdf(widthMm, basePtPreview, profile, opt);

                                    int baseCols = (opt.Colunas > 0) ? opt.Colunas : estimatedCols;
                                    // Both profiles set UsePdfMaxColsForSeparators, so separators
                                    // follow the estimated width and opt.Colunas is not used here.
                                    // Example: a 58 mm page, a 9 pt base boosted to 10.35 pt, and
                                    // no caller margins give 28 columns; minus the pad of 2, that
                                    // leaves 26.
                                    int targetCols = profile.UsePdfMaxColsForSeparators
                                        ? estimatedCols
                                        : Math.Min(baseCols, estimatedCols);

                                    // ✅ Igual ao Plain: garante que não estoure na borda no driver/rasterizer
                                    targetCols -= GetSeparatorSafePad(widthMm);
                                    // A floor of 10 columns keeps a visible rule even on very
                                    // narrow pages or with large fonts.
                                    if (targetCols < 10) targetCols = 10;

                                    // A NUL SeparatorChar falls back to a dash.
                                    string s = new string((ln.SeparatorChar == '\0') ? '-' : ln.SeparatorChar, targetCols);
                                    col.Item().AlignLeft().Text(s);
                                    continue;
                                }

                                if (ln.IsBlank)
                                {
                                    // A single space gives the item one line of text height,
                                    // matching the one line the height estimate counts for blanks.
                                    col.Item().Text(" ");
                                    continue;
                                }

                                if (ln.IsSplit)
                                {
                                    var align = ln.Align;

                                    // The left cell is relative and takes whatever width the
                                    // auto-sized right cell leaves, so long left text wraps while
                                    // the right value stays on one line at the edge. The right
                                    // cell uses the left style when RightStyle is null.
                                    col.Item().Row(r =>
                                    {
                                        // =========================
                                        // Coluna ESQUERDA (expand)
                                        // =========================
                                        var left = r.RelativeItem();

                                        // Right padding of 10 pt narrows the cell before centring,
                                        // so centred text lands 5 pt left of the true centre.
                                        if (align == ReceiptAlign.Center)
                                            left = left.PaddingRight(CENTER_SHIFT_LEFT_PT, Unit.Point).AlignCenter();
                                        else if (align == ReceiptAlign.Right)
                                            left = left.AlignRight();
                                        else
                                            left = left.AlignLeft();

                                        left.Text(ln.LeftText ?? "").Style(ToQuestStyle(ln.LeftStyle, opt, basePtPreview));

                                        // =========================
                                        // Coluna DIREITA (auto)
                                        // =========================
                                        r.AutoItem()
                                            .PaddingLeft(RIGHT_VALUE_LEFT_PAD_PT, Unit.Point)
                                            .PaddingRight(profile.RightValueGuardPt, Unit.Point)
                                            .AlignRight()
                                            .Text(ln.RightText ?? "")
                                            .Style(ToQuestStyle(ln.RightStyle ?? ln.LeftStyle, opt, basePtPreview));
                                    });

                                    continue;
                                }

                                {
                                    // A plain line becomes one item aligned by ln.Align, with its
                                    // text styled from LeftStyle.
                                    var item = col.Item();

                                    if (ln.Align == ReceiptAlign.Center)
                                        item = item.PaddingRight(CENTER_SHIFT_LEFT_PT, Unit.Point).AlignCenter();
                                    else if (ln.Align == ReceiptAlign.Right)
                                        item = item.AlignRight();
                                    else
                                        item = item.AlignLeft();

                                    item.Text(ln.LeftText ?? "").Style(ToQuestStyle(ln.LeftStyle, opt, basePtPreview));
                                }
                            }
                        });
                });
            });

            // The whole PDF is generated in memory and returned as a byte array; nothing is
            // written to disk here.
            using var ms = new MemoryStream();
            document.GeneratePdf(ms);
            return ms.ToArray();
        }

        /// <summary>
        /// Keeps caller margins within 0–20 mm; for example, -3 becomes 0 and 25 becomes 20.
        /// </summary>
        private static float ClampMm(int mm)
        {
            if (mm < 0) return 0f;
            if (mm > 20) return 20f;
            return mm;
        }

        /// <summary>
        /// Predicts the page height in millimetres by counting wrapped lines against the estimated
        /// column count and then padding the total.
        /// </summary>
        private static float EstimateRequiredHeightMm(
            List<ReceiptLine> lines,
            float pageWidthMm,
            float baseFontPt,
            ReceiptRenderOptions opt,
            PdfProfile profile)
        {
            lines ??= new List<ReceiptLine>();
            opt ??= ReceiptRenderOptions.For58();

            // Uses the same column estimate and safe pad as the separator path, so wrapping is
            // predicted against the separator width.
            int estimated = EstimateSeparatorColsPdf(pageWidthMm, baseFontPt, profile, opt);
            estimated -= GetSeparatorSafePad(pageWidthMm);
            if (estimated < 10) estimated = 10;

            // Unlike separators, wrapping honours opt.Colunas when it is smaller than the
            // estimate: 40 configured against 26 estimated gives 26, and 20 configured gives 20.
            int wrapCols = Math.Min((opt.Colunas > 0) ? opt.Colunas : estimated, estimated);
            if (wrapCols < 10) wrapCols = 10;

            // Accumulates millimetres, since every term added comes from LineHeightMm.
            float heightBlocksPt = 0f;

            foreach (var ln in lines)
            {
                // Blank and separator lines always count as one line at the base font size.
                if (ln.IsBlank || ln.IsSeparator)
                {
                    heightBlocksPt += LineHeightMm(baseFontPt);
                    continue;
                }

                if (ln.IsSplit)
                {
                    string left = (ln.LeftText ?? "").TrimEnd();
                    string right = (ln.RightText ?? "").Trim();

                    // The taller of the two styles sets the line height for the whole split row.
                    float fontForLine = GetLineFontPt(baseFontPt, ln.LeftStyle, ln.RightStyle);

                    if (string.IsNullOrEmpty(right))
                    {
                        int wrappedLeft = CountWrapLines(left, wrapCols);
                        heightBlocksPt += wrappedLeft * LineHeightMm(fontForLine);
                    }
                    else
                    {
                        // Reserves room for the right value plus one space. With 26 columns and an
                        // 8-character value, the left text wraps at 17. A 20-character value would
                        // leave only 5, so the reserve becomes max(10, 16) = 16.
                        int rightReserve = wrapCols - right.Length - 1;
                        if (rightReserve < 10) rightReserve = Math.Max(10, wrapCols - 10);

                        int wrappedLeft = CountWrapLines(left, rightReserve);
                        heightBlocksPt += Math.Max(1, wrappedLeft) * LineHeightMm(fontForLine);
                    }

                    continue;
                }

                // Plain lines use only the left style's size.
                float fontLine = GetLineFontPt(baseFontPt, ln.LeftStyle, null);
                int lines1 = CountWrapLines(ln.LeftText ?? "", wrapCols);
                heightBlocksPt += lines1 * LineHeightMm(fontLine);
            }
            float extraMm = 16f;
            float safetyFactor = 1.35f;
            // Adds a fixed 16 mm plus a 35% margin on the summed lines, with an 80 mm minimum. For
            // example, 20 lines at 3.81 mm give 76.2 × 1.35 + 16 ≈ 118.9 mm.
            float pageHmm = extraMm + heightBlocksPt * safetyFactor;
            if (pageHmm < 80f) pageHmm = 80f;
            return pageHmm;
        }

        /// <summary>
        /// Converts a point size to a line pitch in millimetres: 10 pt gives 10 / 72 × 25.4 × 1.08
        /// ≈ 3.81 mm.
        /// </summary>
        private static float LineHeightMm(float fontPt)
        {
            // mm = (pt / 72) * 25.4
            return (fontPt / 72f) * 25.4f * DEFAULT_LINE_HEIGHT;
        }

        /// <summary>
        /// A size of zero or less means unset. A missing left size takes the base, a missing right
        /// size takes the left size, and the larger of the two wins.
        /// </summary>
        private static float GetLineFontPt(float basePt, ReceiptStyle left, ReceiptStyle right)
        {
            float l = (left != null && left.SizePt > 0) ? left.SizePt : basePt;
            float r = (right != null && right.SizePt > 0) ? right.SizePt : l;
            return Math.Max(l, r);
        }

        /// <summary>
        /// Counts the lines a greedy word wrap would produce without building them, following the
        /// same steps as WrapTextByCols in the plain-text renderer.
        /// </summary>
        private static int CountWrapLines(string text, int cols)
        {
            if (text == null) text = "";
            if (cols < 10) cols = 10;

            // Tabs become spaces and runs of spaces collapse, so the length check and the word
            // lengths see single-spaced text.
            text = text.Replace("\t", " ");
            while (text.Contains("  "))
                text = text.Replace("  ", " ");

            // Empty or short text counts as one line, so even an empty label reserves height.
            if (text.Length == 0) return 1;
            if (text.Length <= cols) return 1;

            int lines = 0;
            int cur = 0;
            string[] words = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);

            foreach (var w0 in words)
            {
                // A word longer than the row closes any open line and takes ceil(length / cols)
                // lines of its own. For example, 22 characters at 10 columns give 2 full lines
                // plus 1 partial line, so 3.
                if (w0.Length > cols)
                {
                    if (cur > 0) { lines++; cur = 0; }
                    int full = w0.Length / cols;
                    int remp = w0.Length % cols;
                    lines += full;
                    if (remp > 0) lines++;
                    continue;
                }

                // A word joins the current line when it fits with its separating space; otherwise
                // the line is counted and the word starts a new one. With 10 columns, "abc
                // defghijkl mn" yields 3 lines.
                if (cur == 0) cur = w0.Length;
                else if (cur + 1 + w0.Length <= cols) cur += 1 + w0.Length;
                else { lines++; cur = w0.Length; }
            }

            if (cur > 0) lines++;
            return Math.Max(1, lines);
        }

        /// <summary>
        /// Columns subtracted from the estimated width: 4 from 78 mm up, 3 from 70 mm up, otherwise
        /// 2.
        /// </summary>
        private static int GetSeparatorSafePad(float widthMm)
        {
            // Igual a ideia do Plain: reduzir 1–2 colunas aumenta muito a segurança na impressora
            if (widthMm >= 78f) return 4;
            if (widthMm >= 70f) return 3;
            return 2;
        }



        /// <summary>
        /// Divides the usable width between the margins by the calibrated character advance and
        /// rounds down.
        /// </summary>
        private static int EstimateSeparatorColsPdf(float pageWidthMm, float fontSizePt, PdfProfile profile, ReceiptRenderOptions opt)
        {
            opt ??= ReceiptRenderOptions.For58();

            // largura útil em mm (igual antes)
            float leftMm = profile.MarginLeftMm + ClampMm(opt.MargemEsquerdaMm);
            float rightMm = profile.MarginRightMm + ClampMm(opt.MargemDireitaMm);
            float usableMm = pageWidthMm - (leftMm + rightMm);

            // The usable width is floored at 10 mm (the value of CENTER_SHIFT_LEFT_PT) before it
            // is converted to points.
            float usablePt = MmToPt(Math.Max(CENTER_SHIFT_LEFT_PT, usableMm));

            // ✅ AQUI: em vez de CharWidthPt(fontSizePt) = fontSizePt * 0.60f,
            // use o EM calibrado (0.55f por padrão).
            float charPt = Math.Max(1f, fontSizePt * MONO_CHAR_EM);

            // The character advance is at least 1 pt, and Math.Floor drops any partial trailing
            // character, so the result never overruns the usable width.
            return (int)Math.Floor(usablePt / charPt);
        }
        private static float MmToPt(float mm) => (mm / 25.4f) * 72f;

        /// <summary>
        /// Applies only the properties that are set. The family is used only when named, the size
        /// falls back to effectiveBasePt, and Bold maps to SemiBold rather than full bold.
        /// </summary>
        private static TextStyle ToQuestStyle(ReceiptStyle s, ReceiptRenderOptions opt, float effectiveBasePt)
        {
            s ??= new ReceiptStyle();
            opt ??= ReceiptRenderOptions.For58();

            var t = TextStyle.Default;
            if (!string.IsNullOrWhiteSpace(s.FontFamily))
                t = t.FontFamily(s.FontFamily);

            t = t.FontSize(s.SizePt > 0 ? s.SizePt : effectiveBasePt);
            if (s.Bold) t = t.SemiBold();
            if (s.Italic) t = t.Italic();
            if (s.Underline) t = t.Underline();
            return t;
        }
    }
}
