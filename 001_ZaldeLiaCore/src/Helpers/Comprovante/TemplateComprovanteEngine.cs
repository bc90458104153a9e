/*
 * Turns a Quill Delta JSON document and a data object into a list of ReceiptLine rows, which the
 * public methods pass to the PDF renderer or the plain-text renderer. The stages pass marker-laden
 * text to each other. DeltaToStyledText writes one line per paragraph, each opened by a [[S|...]]
 * style prefix, and wraps mixed-style runs in [[I|...]]...[[/I]]. RenderTemplateText expands the
 * item loop and the totals into [[T=...]]-tagged [[SPLIT|left||right]] lines, drops conditional
 * lines and fills {tokens} with values read through SafeGet. StyledTextToReceiptLines parses the
 * markers back, detects separators and wraps text to a column count estimated from paper width and
 * font size. Loop and totals expansion must run before the generic token pass, which would
 * otherwise consume the same tokens as plain text.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace ZaldeLia.Core.Helpers.Comprovante
{
    public static class TemplateComprovanteEngine
    {
        /// <summary>
        /// Deserialization target for the Delta JSON; only its ops list is read, and the caller's
        /// options make property matching case-insensitive.
        /// </summary>
        private sealed class QuillDelta
        {
            public List<QuillOp> ops { get; set; } = new();
        }

        private sealed class QuillOp
        {
            /// <summary>
            /// Kept as a raw JsonElement because an insert need not be a string; DeltaToStyledText
            /// skips every op whose insert is not a JSON string.
            /// </summary>
            public JsonElement insert { get; set; }
            /// <summary>
            /// Null when the op carries no formatting; the attributes of the op holding a newline
            /// also carry that paragraph's alignment.
            /// </summary>
            public Dictionary<string, JsonElement>? attributes { get; set; }
        }

        /// <summary>
        /// All values are strings: bold, italic and underline hold "1" or "0", size holds a value
        /// such as "12px", and font holds a normalized key rather than a family name until MapFont
        /// runs.
        /// </summary>
        private sealed class Style
        {
            public string? align { get; set; }
            public string? bold { get; set; }
            public string? italic { get; set; }
            public string? underline { get; set; }
            public string? size { get; set; }
            public string? font { get; set; }
        }

        /// <summary>
        /// Result of BuildSplitLineFromTokenValue; LeftRaw and RightRaw each begin with their own
        /// style prefix, so the two halves of a split row can be styled separately.
        /// </summary>
        private sealed class SplitBuilt
        {
            public string? RowStylePrefix { get; set; }
            public string LeftRaw { get; set; } = "";
            public string RightRaw { get; set; } = "";
        }

        /// <summary>
        /// Result of ParseTypePrefix: the trimmed tag between "[[T=" and "]]" plus the rest of the
        /// line, or an empty Type with the whole line when no tag is present.
        /// </summary>
        private sealed class TypeParsed
        {
            public string Type { get; set; } = "";
            public string Text { get; set; } = "";
        }

        // ============================================================
        // Markers (preview -> render final)
        // ============================================================

        // Style prefix: [[S|font=X;size=12px;bold=1;align=center]]
        private const string STYLE_PREFIX = "[[S|";
        /// <summary>
        /// The same "]]" closes the style, type and inline-open markers, and the parsers stop at
        /// its first occurrence, so a style value that contains "]]" cuts the prefix short.
        /// </summary>
        private const string STYLE_SUFFIX = "]]";

        // Type prefix: [[T=item]]
        private const string TYPE_PREFIX = "[[T=";
        private const string TYPE_SUFFIX = "]]";

        // Inline style markers: [[I|font=..;size=..;bold=1;italic=0;underline=0]] Texto [[/I]]
        private const string INLINE_OPEN = "[[I|";
        private const string INLINE_MID = "]]";
        private const string INLINE_CLOSE = "[[/I]]";

        /// <summary>
        /// Subtracted on both sides of the paper width when estimating how many characters fit on a
        /// row.
        /// </summary>
        private const float PDF_SIDE_PADDING_MM = 3f;

        // fonte mono: char width ~ 0.6 do fontSize
        private const float MONO_CHAR_EM = 0.60f;

        /// <summary>
        /// Converte o Delta do Quill (com estilos) em um texto "estilado" marcado,
        /// mantendo inline/style inside.
        /// </summary>
        private static string DeltaToStyledText(string deltaJson, int basePx)
        {
            // Blank input yields an empty template, which later renders to no rows at all.
            if (string.IsNullOrWhiteSpace(deltaJson))
                return "";

            QuillDelta delta = null;
            try
            {
                // Invalid JSON is not an error: the raw input, minus carriage returns, is returned
                // and treated as already-styled template text.
                delta = JsonSerializer.Deserialize<QuillDelta>(deltaJson, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            }
            catch
            {
                return deltaJson.Replace("\r", "");
            }

            var ops = delta?.ops ?? new List<QuillOp>();
            var lines = new List<string>();

            // Alignment is only known when the newline that ends a paragraph arrives, because it
            // is read from that op's attributes; until then the pending line is assumed to be
            // left-aligned.
            string curAlign = "left";

            // buffer da linha atual: segmentos
            var segs = new List<(Style style, string text)>();
            // Style key of the last segment; consecutive characters with an equal key are appended
            // to the same segment instead of opening a new one.
            string lastKey = null;

            // Emits the buffered segments as one styled line and resets the buffer. It must run on
            // every newline and once at the end, or text would carry over into the next paragraph.
            void FlushLine()
            {
                var usable = segs.Where(s => !string.IsNullOrEmpty(s.text)).ToList();

                if (usable.Count == 0)
                {
                    // A paragraph with no text still produces a line holding only a prefix such as
                    // "[[S|size=12px;align=left]]", so intentional blank lines survive into later
                    // stages.
                    lines.Add(MakeStylePrefix(new Style { align = curAlign, size = $"{basePx}px" }) ?? "");
                }
                else if (usable.Count == 1)
                {
                    // With a single run, that run's style becomes the row style and no inline
                    // markers are needed. The style object is changed in place, which does no harm
                    // because the buffer is cleared right after.
                    var s = usable[0].style;
                    s.align = curAlign;
                    if (string.IsNullOrWhiteSpace(s.size))
                        s.size = $"{basePx}px";

                    lines.Add(MakeStylePrefix(s) + usable[0].text);
                }
                else
                {
                    // With several runs the row style is a summary: a flag is "1" if any run has
                    // it, the size is the largest parsed size and the font is the first non-empty
                    // one. Runs at 12px and 18px give the row "18px".
                    var rowStyle = new Style
                    {
                        align = curAlign,
                        bold = usable.Any(s => (s.style.bold ?? "0") == "1") ? "1" : "0",
                        italic = usable.Any(s => (s.style.italic ?? "0") == "1") ? "1" : "0",
                        underline = usable.Any(s => (s.style.underline ?? "0") == "1") ? "1" : "0",
                        size = usable.Select(s => s.style.size).OrderByDescending(ParseSizePxInvariant).FirstOrDefault() ?? $"{basePx}px",
                        font = usable.Select(s => s.style.font).FirstOrDefault(f => !string.IsNullOrWhiteSpace(f)) ?? ""
                    };

                    // Each run keeps its own look inside inline markers, e.g.
                    // "[[I|size=12px;bold=1;italic=0;underline=0]]Total[[/I]]"; only
                    // StripAllMarkers removes these later.
                    var sb = new StringBuilder();
                    foreach (var seg in usable)
                    {
                        sb.Append(MakeInlineOpen(seg.style));
                        sb.Append(seg.text);
                        sb.Append(INLINE_CLOSE);
                    }

                    lines.Add(MakeStylePrefix(rowStyle) + sb.ToString());
                }

                segs.Clear();
                lastKey = null;
                // Resetting to left means a paragraph whose newline carries no align attribute is
                // left-aligned, whatever the previous paragraph used.
                curAlign = "left";
            }

            foreach (var op in ops)
            {
                // Non-string inserts are ignored, so they add neither text nor line breaks.
                if (op.insert.ValueKind != JsonValueKind.String)
                    continue;

                var raw = op.insert.GetString() ?? "";
                var attrs = op.attributes;

                // Walks the text one character at a time, so a newline inside a longer insert
                // splits it into separate lines while the surrounding text keeps the op's
                // attributes.
                foreach (var ch in raw)
                {
                    if (ch == '\n')
                    {
                        // Alignment has to be applied before flushing so that it lands on the line
                        // this newline ends, not on the next one.
                        ApplyAlignFromAttrs(ref curAlign, attrs);
                        FlushLine();
                        continue;
                    }

                    // Recomputed for every character; the key alone decides whether the character
                    // joins the previous segment.
                    var (style, key) = AttrsToInlineStyle(attrs, basePx);

                    if (segs.Count == 0)
                    {
                        segs.Add((style, ch.ToString()));
                        lastKey = key;
                        continue;
                    }

                    if (key == lastKey)
                    {
                        // List elements are value tuples, so the indexer returns a copy; the
                        // updated copy must be written back or the appended character is lost.
                        var last = segs[^1];
                        last.text += ch;
                        segs[^1] = last;
                    }
                    else
                    {
                        segs.Add((style, ch.ToString()));
                        lastKey = key;
                    }
                }
            }

            // Flushes text that no final newline closed. When nothing was produced at all, one
            // empty styled line is added, and the trailing trim below removes it again.
            if (segs.Count > 0 || lines.Count == 0)
                FlushLine();

            // Removes trailing lines that are empty once all markers are stripped, so the newline
            // a Delta ends with leaves no blank rows; leading blank lines are kept.
            while (lines.Count > 0)
            {
                var last = lines[^1];
                var clean = StripAllForDetect(last);
                clean = clean.Trim();

                if (clean.Length == 0)
                    lines.RemoveAt(lines.Count - 1);
                else
                    break;
            }

            // Lines are joined with "\n" only; later stages split on "\n" and strip any "\r".
            return string.Join("\n", lines);
        }

        // ============================================================
        // PUBLIC API
        // ============================================================

        /// <summary>
        /// Pipeline: Delta (Quill) -> StyledText (styleMarkers + inline + type markers)
        ///          -> Apply tokens ({token})
        ///          -> StyledText (ready) -> StyledTextToReceiptLines (marker-aware)
        ///          -> PDF/Text
        /// </summary>
        public static List<ReceiptLine> RenderLinesFromDeltaJson(
            string conteudoDeltaJson,
            object data,
            ReceiptRenderOptions opt)
        {
            // Base size in pixels, used wherever a run or row has no explicit size.
            const int DEFAULT_BASE_PX = 12;
            // A null options object falls back to the For58 preset, so callers may omit it.
            opt ??= ReceiptRenderOptions.For58();

            var styledTemplateText = DeltaToStyledText(conteudoDeltaJson, DEFAULT_BASE_PX);
            // Token substitution runs on the styled text, so the markers from the previous step
            // surround the inserted values and survive into line parsing.
            var rendered = RenderTemplateText(styledTemplateText, data, DEFAULT_BASE_PX);

            return StyledTextToReceiptLines(rendered, opt);
        }

        public static byte[] RenderPdfFromDeltaJson(
            string conteudoDeltaJson,
            object data,
            ReceiptRenderOptions opt)
        {
            // The row list is built once and only then drawn, so the PDF output uses the same
            // wrapping and blank-line handling as the plain-text output.
            var lines = RenderLinesFromDeltaJson(conteudoDeltaJson, data, opt);
            return ReceiptPdfRenderer.RenderPdfPreview(lines, opt);
        }

        public static string RenderPlainTextFromDeltaJson(
            string conteudoDeltaJson,
            object data,
            ReceiptRenderOptions opt)
        {
            var lines = RenderLinesFromDeltaJson(conteudoDeltaJson, data, opt);
            // Uses the same rows as the PDF path, so the text output wraps at the same estimated
            // column counts.
            return ReceiptPlainTextRenderer.Render(lines, opt);
        }

        // ============================================================
        // STYLED TEMPLATE TEXT -> RENDER FINAL
        // ============================================================

        private static string RenderTemplateText(string styledText, object data, int basePx)
        {
            // A null template is treated as empty. The steps below rewrite the whole text in a
            // fixed order: item loop, totals, conditional line removal, the multi-line delivery
            // block, then the generic tokens.
            var s = styledText ?? "";

            // 1) ITENS loop
            s = RenderItens(s, data, basePx);

            // 2) TOTAIS (com division line)
            s = RenderTotaisSplit(s, data, basePx);

            // 2.1) linha inteira do desconto some (prefixo/estilo inclusos)
            if (string.IsNullOrWhiteSpace((SafeGet(data, "total.desconto") ?? "").ToString().Trim()))
                s = Regex.Replace(s, @"^.*\{total\.desconto\}.*\n?", "", RegexOptions.Multiline);

            // 2.2) entrega multiline
            s = RenderMultiLineTokenKeepStyle(s, "{pedido.entregaBloco}", SafeGet(data, "pedido.entregaBloco"));

            // 2.3) linha inteira do troco some se não quer troco / valor vazio / 0
            var querTrocoRaw = SafeGet(data, "pagamento.querTroco");
            // Any parse failure or missing value leaves this false, which removes the change line
            // below.
            var querTroco = false;

            try
            {
                // Accepts a real bool, any string bool.TryParse understands, or "1" and "sim" in
                // any case; e.g. "Sim" gives true, while "0" gives false.
                if (querTrocoRaw is bool bBool)
                {
                    querTroco = bBool;
                }
                else if (querTrocoRaw != null)
                {
                    var strBool = querTrocoRaw.ToString()?.Trim() ?? "";
                    if (bool.TryParse(strBool, out var parsedBool))
                        querTroco = parsedBool;
                    else if (strBool == "1" || strBool.Equals("sim", StringComparison.OrdinalIgnoreCase))
                        querTroco = true;
                }
            }
            catch { }

            // A missing path yields "" from SafeGet, so an absent value is treated like an empty
            // one.
            var trocoParaRaw = (SafeGet(data, "pagamento.trocoPara") ?? "").ToString().Trim();

            // Deletes the whole template line holding {pagamento.trocoPara}, with its type and
            // style prefixes and its newline, when change is not requested or no amount is given.
            if (!querTroco || string.IsNullOrWhiteSpace(trocoParaRaw))
            {
                // Multiline makes ^ match at each line start, and ".*" stops at the newline, so
                // each line holding the token is removed on its own.
                s = Regex.Replace(
                    s,
                    @"^.*\{pagamento\.trocoPara\}.*\n?",
                    "",
                    RegexOptions.Multiline | RegexOptions.CultureInvariant);
            }

            // 3) header tokens simples
            s = ReplaceAllTokens(s, data);

            // 4) remove tokens órfãos (loop markers removidos acima)
            s = s
                .Replace("{pedido.tipoAtendimento}", "")
                .Replace("{pedido.entregaBloco}", "")
                .Replace("{pedido.via}", "")
                .Replace("{itens.begin}", "")
                .Replace("{itens.end}", "")
                .Replace("{sabores.linha}", "")
                .Replace("{sabores.obs}", "")
                .Replace("{sabores.obs_valor}", "")
                .Replace("{extras.item_valor}", "")
                .Replace("{item.grupo_valor}", "")
                .Replace("{total.subtotal}", "")
                .Replace("{total.taxaEntrega}", "")
                .Replace("{total.desconto}", "")
                .Replace("{total.geral}", "")
                .Replace("{pagamento.trocoPara}", "")
                .Replace("{pagamento.querTroco}", "");

            // Final tidy-up: spaces before newlines are removed, runs of three or more newlines
            // shrink to one blank line and trailing whitespace is trimmed.
            s = NormalizeBlankLines(s);
            return s;
        }

        /// <summary>
        /// Expands a single begin/end block: the text between the first begin tag and the first end
        /// tag goes to renderFn, and the result replaces the block together with both tags. For
        /// "A{itens.begin}X{itens.end}B" the result is "A" + renderFn("X") + "B"; a second block is
        /// left untouched.
        /// </summary>
        private static string RenderLoop(
    string input,
    string beginTag,
    string endTag,
    Func<string, string> renderFn)
        {
            int bi = input.IndexOf(beginTag, StringComparison.Ordinal);
            int ei = input.IndexOf(endTag, StringComparison.Ordinal);

            // Missing tags, or an end tag found before the begin tag, leave the input unchanged,
            // so the raw tags reach the later cleanup that deletes them.
            if (bi < 0 || ei < 0 || ei < bi)
                return input;

            var pre = input[..bi];
            var block = input.Substring(bi + beginTag.Length, ei - (bi + beginTag.Length));
            var post = input[(ei + endTag.Length)..];

            var rendered = renderFn(block);
            return pre + rendered + post;
        }

        /// <summary>
        /// Renders the item block once for each element of data's "itens" collection. Template
        /// lines are found by the tokens they contain, and each is replaced by generated lines
        /// tagged with a type prefix and, where a value is shown, a split marker. Items are
        /// separated by one blank line.
        /// </summary>
        private static string RenderItens(string input, object data, int basePx)
        {
            return RenderLoop(input, "{itens.begin}", "{itens.end}", (itemBlock) =>
            {
                // SafeGetObj returns "" for a missing or null path, and a string cast to
                // IEnumerable yields no elements here, so a missing list renders an empty block.
                var itensObj = SafeGetObj(data, "itens") as IEnumerable;
                if (itensObj == null) return "";

                var tpl = (itemBlock ?? "").Replace("\r", "");

                // templates (com possível prefixo de estilo)
                var lineGrupoTpl = tpl.Split('\n').FirstOrDefault(l => l.Contains("{item.grupo_valor}")) ?? "";
                // The size/division line must contain both tokens; a line holding only one of them
                // falls to the plain replacement branch.
                var lineTamDivTpl = tpl.Split('\n').FirstOrDefault(l => l.Contains("{item.tamanho}") && l.Contains("{item.divisao}")) ?? "";
                var lineObsTpl = tpl.Split('\n').FirstOrDefault(l => l.Contains("{item.observacoes}")) ?? "";

                var lineSaborTpl = tpl.Split('\n').FirstOrDefault(l => l.Contains("{sabores.linha}")) ?? "";
                var lineSaborObsValorTpl = tpl.Split('\n').FirstOrDefault(l => l.Contains("{sabores.obs_valor}")) ?? "";

                var lineExtraTpl = tpl.Split('\n').FirstOrDefault(l => l.Contains("{extras.item_valor}")) ?? "";

                var sb = new StringBuilder();

                foreach (var item in itensObj)
                {
                    // Every item starts from the untouched block, so replacements made for one
                    // item never affect the next.
                    var line = itemBlock;

                    // Values are read by case-insensitive member name and trimmed; missing ones
                    // become "".
                    var qtd = (SafeGet(item, "qtd") ?? "").ToString().Trim();
                    var grupo = (SafeGet(item, "grupo") ?? "").ToString().Trim();
                    var valorItemTxt = (SafeGet(item, "valor") ?? "").ToString().Trim();

                    var tamanho = (SafeGet(item, "tamanho") ?? "").ToString().Trim();
                    var divisao = (SafeGet(item, "divisao") ?? "").ToString().Trim();

                    // grupo+valor (TIPO: item)
                    if (!string.IsNullOrEmpty(lineGrupoTpl))
                    {
                        // E.g. qtd "2" and grupo "Pizza" give "2x Pizza", with the item value on
                        // the right of the same row.
                        var leftText = (qtd + "x " + grupo).Trim();
                        var rightVal = valorItemTxt;

                        // The template token is replaced by the left text, and the item value goes
                        // into the right half with the template line's style.
                        var built = BuildSplitLineFromTokenValue(lineGrupoTpl, "{item.grupo_valor}", rightVal,
                            leftTpl => ReplaceTokenOrAppend(leftTpl, "{item.grupo_valor}", leftText),
                            basePx);

                        // The row prefix is written both before the split marker and inside
                        // LeftRaw; StyledTextToReceiptLines strips the outer copy and needs the
                        // split marker to fill the rest of the line.
                        var repl = MakeTypePrefix("item") + built.RowStylePrefix + MakeSplitMarker(built.LeftRaw, built.RightRaw);
                        // Every occurrence of the exact template line text inside this item's copy
                        // is replaced.
                        line = line.Replace(lineGrupoTpl, repl);
                    }
                    else
                    {
                        // fallback
                        line = line.Replace("{item.grupo_valor}", $"{qtd}x {grupo} {valorItemTxt}".Trim());
                    }

                    // tamanho+divisão (TIPO: divisao)
                    if (!string.IsNullOrEmpty(lineTamDivTpl))
                    {
                        // Non-blank parts are joined by " - ", e.g. "Large" and "Half" give "Large
                        // - Half"; a single non-blank part is used alone.
                        var td = string.Join(" - ", new[] { tamanho, divisao }.Where(x => !string.IsNullOrWhiteSpace(x)));
                        if (string.IsNullOrWhiteSpace(td))
                        {
                            // When both parts are blank, the line's text is removed but its
                            // newline stays, leaving a blank line for NormalizeBlankLines to
                            // collapse.
                            line = line.Replace(lineTamDivTpl, "");
                        }
                        else
                        {
                            // Only the template line's style prefix is kept; any other literal
                            // text on that line is replaced by the joined value.
                            var rowStylePrefix = GetLineStylePrefix(lineTamDivTpl);
                            var excl = MakeTypePrefix("divisao") + rowStylePrefix + td;
                            line = line.Replace(lineTamDivTpl, excl);
                        }
                    }
                    else
                    {
                        // Reached only when no line holds both tokens, so each token is filled in
                        // wherever it appears.
                        line = line
                            .Replace("{item.tamanho}", tamanho)
                            .Replace("{item.divisao}", divisao);
                    }

                    // observacoes do item (TIPO: obsItem)
                    if (!string.IsNullOrEmpty(lineObsTpl))
                    {
                        // The plural property is preferred; the singular one is read only when the
                        // plural is blank or missing.
                        var obs = (SafeGet(item, "observacoes") ?? "").ToString().Trim();
                        if (string.IsNullOrWhiteSpace(obs))
                        {
                            obs = (SafeGet(item, "observacao") ?? "").ToString().Trim();
                        }

                        if (string.IsNullOrWhiteSpace(obs))
                        {
                            // With no note, the whole template line is removed, newline included,
                            // rather than left blank.
                            line = StripLineContainingToken(line, "{item.observacoes}");
                        }
                        else
                        {
                            // E.g. "no onion" becomes "Obs: no onion", while "obs: no onion" is
                            // kept as is.
                            if (!obs.StartsWith("obs:", StringComparison.OrdinalIgnoreCase))
                                obs = "Obs: " + obs;

                            // As with the size line, only the style prefix of the template line
                            // survives.
                            var rowStylePrefix = GetLineStylePrefix(lineObsTpl);
                            var repl = MakeTypePrefix("obsItem") + rowStylePrefix + obs;
                            line = line.Replace(lineObsTpl, repl);
                        }
                    }
                    else
                    {
                        line = line.Replace("{item.observacoes}", "");
                    }

                    // SABORES
                    var sabores = SafeGetObj(item, "sabores") as IEnumerable;

                    // A missing flavour list comes back as "", an empty enumerable, so the flavour
                    // template line is then replaced by nothing.
                    if (sabores != null && !string.IsNullOrEmpty(lineSaborTpl))
                    {
                        // Notes under each flavour take the style of the {sabores.obs_valor} line
                        // when it has one, otherwise the flavour line's style. That template line
                        // is itself removed from every item once the flavours are expanded.
                        var hasValorObsToken = !string.IsNullOrEmpty(lineSaborObsValorTpl);
                        var prefixToRemove = GetLineStylePrefix(lineSaborTpl);

                        var obsTplStylePrefix = hasValorObsToken ? GetLineStylePrefix(lineSaborObsValorTpl) : "";
                        if (string.IsNullOrWhiteSpace(obsTplStylePrefix)) obsTplStylePrefix = prefixToRemove;

                        var sbS = new StringBuilder();

                        foreach (var sabor in sabores)
                        {
                            var codigo = (SafeGet(sabor, "codigo") ?? "").ToString().Trim();
                            var nome = (SafeGet(sabor, "nome") ?? "").ToString().Trim();
                            // Code and name are joined by "-" only when both are present: "12" and
                            // "Cheese" give "    • 12-Cheese", and a name alone gives "    •
                            // Cheese".
                            var sabLine = ("    • " + (codigo ?? "") + ((string.IsNullOrEmpty(codigo) || string.IsNullOrEmpty(nome)) ? "" : "-") + nome).TrimEnd();

                            // Each flavour becomes its own "sabor"-tagged line with the flavour
                            // template line's style prefix; literal text on that template line is
                            // not reused.
                            sbS.Append(MakeTypePrefix("sabor"));
                            sbS.Append(prefixToRemove ?? "");
                            sbS.Append(sabLine);
                            sbS.Append('\n');

                            // Each flavour may carry text/value pairs, which are rendered as split
                            // rows right beneath it.
                            var obsValores = SafeGetObj(sabor, "obsValores") as IEnumerable;
                            if (obsValores != null)
                            {
                                foreach (var ov in obsValores)
                                {
                                    var texto = (SafeGet(ov, "texto") ?? "").ToString().Trim();
                                    var valor = (SafeGet(ov, "valor") ?? "").ToString().Trim();

                                    // Entries without text are skipped even if they carry a value.
                                    if (string.IsNullOrWhiteSpace(texto))
                                        continue;

                                    // A leading "obs:" is removed, e.g. "Obs: extra cheese"
                                    // becomes "extra cheese", since the row is shown after a "+"
                                    // instead.
                                    if (texto.StartsWith("obs:", StringComparison.OrdinalIgnoreCase))
                                        texto = texto.Substring(4).Trim();

                                    // A one-token template built from the chosen style prefix; the
                                    // real {sabores.obs_valor} line contributes nothing but that
                                    // prefix.
                                    var leftTpl = obsTplStylePrefix + "{sabores.obs_valor}";

                                    // The left function ignores its input and yields the indented
                                    // "      + text"; e.g. text "Border" and valor "5,00" give
                                    // left "      + Border" and right "5,00".
                                    var built = BuildSplitLineFromTokenValue(
                                        tplLine: leftTpl,
                                        rightToken: "{sabores.obs_valor}",
                                        rightValueText: valor,
                                        leftReplaceFn: _ => $"      + {texto}",
                                        basePx: basePx
                                    );

                                    sbS.Append(MakeTypePrefix("obs"));
                                    sbS.Append(built.RowStylePrefix ?? obsTplStylePrefix ?? "");
                                    sbS.Append(MakeSplitMarker(built.LeftRaw, built.RightRaw));
                                    sbS.Append('\n');
                                }
                            }
                        }

                        // The generated lines replace the flavour template line; TrimEnd drops the
                        // final newline so the line break after the template line is not doubled.
                        line = line.Replace(lineSaborTpl, sbS.ToString().TrimEnd());
                    }

                    // observacões do sabor
                    if (!string.IsNullOrEmpty(lineSaborObsValorTpl))
                        line = StripLineContainingToken(line, "{sabores.obs_valor}");
                    else
                        line = line.Replace("{sabores.obs_valor}", "");

                    // COMPLEMENTOS (extras)
                    var extras = SafeGetObj(item, "extras") as IEnumerable;
                    // As with flavours, a missing extras list is "" and empties the extras
                    // template line.
                    if (extras != null && !string.IsNullOrEmpty(lineExtraTpl))
                    {
                        var sbE = new StringBuilder();
                        foreach (var ex in extras)
                        {
                            var nomeEx = (SafeGet(ex, "nome") ?? "").ToString().Trim();
                            var valor = (SafeGet(ex, "valor") ?? "").ToString().Trim();

                            // The extra's name replaces the token, or is appended if the token is
                            // absent, and its value goes to the right half.
                            var built = BuildSplitLineFromTokenValue(lineExtraTpl, "{extras.item_valor}", valor,
                                leftTpl => ReplaceTokenOrAppend(leftTpl, "{extras.item_valor}", nomeEx),
                                basePx);

                            sbE.Append(MakeTypePrefix("compItem"));
                            sbE.Append(built.RowStylePrefix ?? "");
                            sbE.Append(MakeSplitMarker(built.LeftRaw, built.RightRaw));
                            sbE.Append('\n');
                        }
                        line = line.Replace(lineExtraTpl, sbE.ToString().TrimEnd());
                    }

                    // cleanup tokens do bloco itens
                    line = line
                        .Replace("{sabores.linha}", "")
                        .Replace("{sabores.obs}", "")
                        .Replace("{sabores.obs_valor}", "")
                        .Replace("{extras.item_valor}", "")
                        .Replace("{item.grupo_valor}", "")
                        .Replace("{item.observacoes}", "")
                        .Replace("{itens.begin}", "")
                        .Replace("{itens.end}", "");

                    line = NormalizeBlankLines(line);
                    line = Regex.Replace(line, @"\n{3,}", "\n\n");

                    // AppendLine adds the platform newline, which may include "\r"; later stages
                    // remove every "\r" before splitting. A blank line follows each item except
                    // the last one.
                    sb.AppendLine(line.TrimEnd());

                    // quebra entre itens (1 linha em branco), mas NÃO no último
                    if (!IsLastItem(itensObj, item))
                        sb.AppendLine();
                }

                // Trailing newlines are trimmed so the text after {itens.end} follows the last
                // item directly.
                return sb.ToString().TrimEnd();
            });
        }

        /// <summary>
        /// True when current is the same reference as the final element. Lists are checked by
        /// index; other sequences are enumerated to the end on each call. If the same object
        /// appears more than once, every occurrence of it counts as last.
        /// </summary>
        private static bool IsLastItem(IEnumerable itens, object current)
        {
            if (itens is IList list)
                return ReferenceEquals(list[list.Count - 1], current);

            object last = null;
            foreach (var x in itens) last = x;
            return ReferenceEquals(last, current);
        }

        /// <summary>
        /// Turns each total line into a split row with the label on the left and the amount on the
        /// right, or deletes the line when its amount is blank. E.g. "Subtotal: {total.subtotal}"
        /// with "45,00" gives left "Subtotal:" and right "45,00".
        /// </summary>
        private static string RenderTotaisSplit(string templateText, object data, int basePx)
        {
            var totalLines = new[]
            {
                ("{total.subtotal}", (SafeGet(data, "total.subtotal") ?? "").ToString().Trim()),
                ("{total.taxaEntrega}", (SafeGet(data, "total.taxaEntrega") ?? "").ToString().Trim()),
                ("{total.desconto}", (SafeGet(data, "total.desconto") ?? "").ToString().Trim()),
                ("{total.geral}", (SafeGet(data, "total.geral") ?? "").ToString().Trim())
            };

            var tpl = templateText ?? "";
            // Template lines are looked up in this snapshot of the original text, while
            // replacements are applied to tpl.
            var all = tpl.Replace("\r", "").Split('\n').ToList();

            foreach (var (token, value) in totalLines)
            {
                // Only the first line holding each token becomes a split row; any other such line
                // keeps the token for the generic pass.
                var tplLine = all.FirstOrDefault(l => l.Contains(token));
                if (tplLine == null) continue;

                // A blank amount deletes every line holding the token, prefixes and newline
                // included; Multiline makes ^ and ".*" work line by line.
                if (string.IsNullOrWhiteSpace(value))
                {
                    // remove a linha inteira (prefixo/estilo inclusos)
                    tpl = Regex.Replace(tpl, @"^.*" + Regex.Escape(token) + @".*\n?", "", RegexOptions.Multiline);
                    continue;
                }

                // The left function removes the token and any spaces or tabs left at the end, so
                // "Total: {total.geral}" leaves the label "Total:".
                var built = BuildSplitLineFromTokenValue(tplLine, token, value,
                    leftTpl => Regex.Replace((leftTpl ?? "").Replace(token, ""), @"[ \t]+$", ""),
                    basePx);

                var repl = MakeTypePrefix("total") + built.RowStylePrefix + MakeSplitMarker(built.LeftRaw, built.RightRaw);
                // The tagged split line replaces every occurrence of the template line text.
                tpl = tpl.Replace(tplLine, repl);
            }

            return tpl;
        }

        /// <summary>
        /// Expands a token whose value may span several lines. The first value line takes the
        /// template line's text around the token, and each further value line repeats only the type
        /// tag and style prefix. E.g. "Entrega: {pedido.entregaBloco}" with "Line one\nLine two"
        /// gives "Entrega: Line one" and a second line "Line two" in the same style.
        /// </summary>
        private static string RenderMultiLineTokenKeepStyle(string templateText, string token, object value)
        {
            var tpl = templateText ?? "";
            var lines = tpl.Replace("\r", "").Split('\n').ToList();
            var tplLine = lines.FirstOrDefault(l => l.Contains(token));
            // Without such a line the text is returned unchanged.
            if (tplLine == null) return tpl;

            var typed = ParseTypePrefix(tplLine);
            var typePrefix = string.IsNullOrWhiteSpace(typed.Type) ? "" : MakeTypePrefix(typed.Type);

            var parsed = ParseStylePrefix(typed.Text);
            // A line without a style prefix gets left alignment at 12px.
            var style = parsed.style ?? new Style { align = "left", size = "12px" };
            // The prefix is rebuilt, so its key order follows MakeStylePrefix rather than the
            // template.
            var rowStylePrefix = MakeStylePrefix(style);

            var value1 = (value ?? "").ToString();
            // A blank value empties the template line but keeps its newline.
            if (string.IsNullOrWhiteSpace(value1))
                return tpl.Replace(tplLine, "");

            var valLines = value1.Replace("\r", "").Split('\n');

            var content = typed.Text;
            var prefixToRemove = GetLineStylePrefix(content);
            // typed.Text still begins with the style prefix, which is cut off so it is not
            // repeated inside the merged text.
            var contentNoPrefix = string.IsNullOrEmpty(prefixToRemove) ? content : content.Substring(prefixToRemove.Length);

            // Only the text before the first occurrence of the token and the text between its
            // first and second occurrences are kept.
            var beforeToken = contentNoPrefix.Split(token)[0] ?? "";
            var afterToken = contentNoPrefix.Split(token).Length > 1 ? contentNoPrefix.Split(token)[1] : "";

            var replacement = string.Join("\n", valLines.Select((v, idx) =>
            {
                string merged;
                if (idx == 0) merged = beforeToken + v + afterToken;
                else merged = v;

                return typePrefix + rowStylePrefix + merged;
            }));

            return tpl.Replace(tplLine, replacement);
        }

        /// <summary>
        /// Replaces a fixed set of header, customer, total and payment tokens with values read
        /// through SafeGet; a missing path becomes "". Non-string values are formatted with their
        /// ToString, so numbers and dates follow the current culture.
        /// </summary>
        private static string ReplaceAllTokens(string text, object data)
        {
            if (text == null) text = "";

            // --- empresa
            text = text.Replace("{empresa.nome}", (SafeGet(data, "empresa.nome") ?? "").ToString());
            text = text.Replace("{empresa.endereco}", (SafeGet(data, "empresa.endereco") ?? "").ToString());

            // --- pedido
            text = text.Replace("{pedido.numero}", (SafeGet(data, "pedido.numero") ?? "").ToString());
            text = text.Replace("{pedido.comanda}", (SafeGet(data, "pedido.comanda") ?? "").ToString());
            text = text.Replace("{pedido.dataHora}", (SafeGet(data, "pedido.dataHora") ?? "").ToString());
            text = text.Replace("{pedido.tipoAtendimento}", (SafeGet(data, "pedido.tipoAtendimento") ?? "").ToString());
            text = text.Replace("{pedido.entregaBloco}", (SafeGet(data, "pedido.entregaBloco") ?? "").ToString());
            text = text.Replace("{pedido.via}", (SafeGet(data, "pedido.via") ?? "").ToString());

            // --- cliente
            text = text.Replace("{cliente.nome}", (SafeGet(data, "cliente.nome") ?? "").ToString());
            text = text.Replace("{cliente.telefone}", (SafeGet(data, "cliente.telefone") ?? "").ToString());

            // --- total (fallback para qualquer linha fora do split)
            text = text.Replace("{total.subtotal}", (SafeGet(data, "total.subtotal") ?? "").ToString());
            text = text.Replace("{total.taxaEntrega}", (SafeGet(data, "total.taxaEntrega") ?? "").ToString());
            text = text.Replace("{total.desconto}", (SafeGet(data, "total.desconto") ?? "").ToString());
            text = text.Replace("{total.geral}", (SafeGet(data, "total.geral") ?? "").ToString());

            // --- pagamento
            text = text.Replace("{pagamento.nome}", (SafeGet(data, "pagamento.nome") ?? "").ToString());
            text = text.Replace("{pagamento.trocoPara}", (SafeGet(data, "pagamento.trocoPara") ?? "").ToString());
            text = text.Replace("{pagamento.querTroco}", (SafeGet(data, "pagamento.querTroco") ?? "").ToString());

            return text;
        }
        // ============================================================
        // LINES
        // ============================================================

        private static List<ReceiptLine> StyledTextToReceiptLines(string styledText, ReceiptRenderOptions opt)
        {
            var lines = new List<ReceiptLine>();
            // Each input line yields zero or more output rows.
            var rawLines = (styledText ?? "").Replace("\r", "").Split('\n');

            foreach (var raw0 in rawLines)
            {
                // Type tags come before style prefixes in the generated text, so the tag is
                // removed first and the style prefix is parsed from what remains; the type itself
                // is not used here.
                var parsedType = ParseTypePrefix(raw0);
                var parsedStyle = ParseStylePrefix(parsedType.Text);
                var rowStyle = parsedStyle.style;
                var raw = parsedStyle.text ?? "";

                // Separator detection runs before split parsing, so a line of only dashes or
                // asterisks becomes a full-width rule instead of text.
                if (TryNormalizeSeparator(raw, out var sepChar))
                {
                    // Rule width comes from the row's style, so a larger font gives a shorter
                    // rule.
                    var safeCols = GetSafeSeparatorCols(opt, rowStyle);

                    lines.Add(new ReceiptLine
                    {
                        IsSeparator = true,
                        SeparatorChar = sepChar,
                        Align = ReceiptAlign.Left,
                        LeftText = new string(sepChar, safeCols)
                    });
                    continue;
                }

                // The split marker must span the rest of the line, and the first "||" separates
                // its two halves.
                var mm = Regex.Match(raw, @"^\[\[SPLIT\|([\s\S]*?)\|\|([\s\S]*?)\]\]$");
                if (mm.Success)
                {
                    var leftPart = mm.Groups[1].Value ?? "";
                    var rightPart = mm.Groups[2].Value ?? "";

                    var pl = ParseStylePrefix(leftPart);
                    var pr = ParseStylePrefix(rightPart);

                    // The right half falls back to the left half's style, and then to the row
                    // style, when it has no prefix of its own.
                    var st = ToReceiptStyle(pl.style ?? rowStyle, opt);
                    var sr = ToReceiptStyle(pr.style ?? pl.style ?? rowStyle, opt);

                    // Inline markers inside each half are removed, so each half keeps one style.
                    var left = StripAllMarkers(pl.text);
                    var right = StripAllMarkers(pr.text);

                    var align = ParseAlign(rowStyle?.align);
                    // The column count comes from the row style's size, not from the sizes of the
                    // halves.
                    var cols = GetSafeTextCols(opt, rowStyle);

                    // Only the first wrapped row carries the right text; continuation rows get
                    // null, so IsSplit is false for them.
                    foreach (var row in WrapSplitLine(left, right, cols))
                    {
                        lines.Add(new ReceiptLine
                        {
                            IsSplit = !string.IsNullOrEmpty(row.right),
                            Align = align,
                            LeftText = row.left,
                            RightText = row.right ?? "",
                            LeftStyle = st,
                            RightStyle = sr
                        });
                    }
                    continue;
                }

                // Inline markers are dropped here, so plain lines lose per-run styling and are
                // drawn entirely in the row style.
                var plain = StripAllMarkers(raw);

                // A line that is empty once markers are stripped becomes a blank row, which blank
                // compaction later handles.
                if (string.IsNullOrWhiteSpace(plain))
                {
                    lines.Add(new ReceiptLine { IsBlank = true, LeftText = "" });
                    continue;
                }

                var style = ToReceiptStyle(rowStyle, opt);
                var align0 = ParseAlign(rowStyle?.align);
                var cols0 = GetSafeTextCols(opt, rowStyle);

                // Wrapping uses the same safe column count as split rows.
                foreach (var chunk in WrapTextByCols(plain, cols0))
                {
                    var txt = chunk ?? "";
                    if (txt.Length == 0)
                    {
                        lines.Add(new ReceiptLine { IsBlank = true, LeftText = "" });
                        continue;
                    }

                    lines.Add(new ReceiptLine
                    {
                        Align = align0,
                        LeftText = txt,
                        LeftStyle = style
                    });
                }
            }

            // trim blank nas pontas
            while (lines.Count > 0 && (lines[0].IsBlank || (!lines[0].IsSplit && string.IsNullOrWhiteSpace(lines[0].LeftText))))
                lines.RemoveAt(0);
            // Blank rows, and non-split rows whose text is whitespace, are trimmed from both ends
            // before compaction.
            while (lines.Count > 0 && (lines[^1].IsBlank || (!lines[^1].IsSplit && string.IsNullOrWhiteSpace(lines[^1].LeftText))))
                lines.RemoveAt(lines.Count - 1);

            // segurança extra: remove duplicações de espaço em branco próximas de separador
            lines = CompactarEspacosDesnecessarios(lines);

            return lines;
        }

        /// <summary>
        /// Drops blank rows that touch a separator and collapses runs of blank rows into one. E.g.
        /// [text, blank, separator, blank, blank, text] becomes [text, separator, text].
        /// </summary>
        private static List<ReceiptLine> CompactarEspacosDesnecessarios(List<ReceiptLine> lines)
        {
            // A null list gives a new empty list.
            if (lines == null || lines.Count == 0)
                return lines ?? new List<ReceiptLine>();

            var outList = new List<ReceiptLine>(lines.Count);
            var lastWasBlank = false;

            for (var i = 0; i < lines.Count; i++)
            {
                var cur = lines[i];
                // next is read from the input, so a blank right before a separator is dropped
                // whatever precedes it.
                var next = (i + 1 < lines.Count) ? lines[i + 1] : null;

                // Same blank test as the trims in StyledTextToReceiptLines: split rows never count
                // as blank.
                var isBlank = cur.IsBlank || (!cur.IsSplit && string.IsNullOrWhiteSpace(cur.LeftText));

                // Se tem um blank sozinho, e o próximo é separator => apaga o blank
                // (isso evita linha em branco sobrando antes da moldura)
                if (isBlank && next != null && next.IsSeparator)
                    continue;

                // Se o anterior já é separator, apaga o blank
                if (isBlank && outList.Count > 0 && outList[^1].IsSeparator)
                    continue;

                // colapsa múltiplos blanks consecutivos em 1
                if (isBlank)
                {
                    // Skipped rows do not reset lastWasBlank, so a blank dropped beside a
                    // separator does not break a run of blanks.
                    if (lastWasBlank)
                        continue;
                    lastWasBlank = true;
                }
                else
                {
                    lastWasBlank = false;
                }

                outList.Add(cur);
            }

            // trim final de novo (agora com as linhas compactadas)
            while (outList.Count > 0 && (outList[0].IsBlank || (!outList[0].IsSplit && string.IsNullOrWhiteSpace(outList[0].LeftText))))
                outList.RemoveAt(0);
            while (outList.Count > 0 && (outList[^1].IsBlank || (!outList[^1].IsSplit && string.IsNullOrWhiteSpace(outList[^1].LeftText))))
                outList.RemoveAt(outList.Count - 1);

            return outList;
        }

        // ============================================================
        // SEPARATOR SAFE
        // ============================================================

        private static int GetSafeSeparatorCols(ReceiptRenderOptions opt, Style rowStyle)
        {
            // A null options object is replaced by the preset.
            opt ??= ReceiptRenderOptions.For58();

            // se tem Colunas explícito, respeita (mas ainda dá uma folguinha)
            var colsExplicit = opt.Colunas > 0 ? opt.Colunas : EstimateColsFromPaperMm(opt, rowStyle);

            // E.g. Colunas 32 gives 30 characters; any result below 10 becomes 10.
            var safe = colsExplicit - 2;
            if (safe < 10) safe = 10;
            return safe;
        }

        private static int GetSafeTextCols(ReceiptRenderOptions opt, Style rowStyle)
        {
            // Unlike separators, text rows always use the paper-width estimate; Colunas matters
            // only when that estimate falls below 10.
            var cols = EstimateColsFromPaperMm(opt, rowStyle);
            // folga lateral fixa (bem barato e seguro)
            cols -= 1;
            // One column is held back, with 10 as the floor.
            if (cols < 10) cols = 10;
            return cols;
        }

        private static int EstimateColsFromPaperMm(ReceiptRenderOptions opt, Style rowStyle)
        {
            opt ??= ReceiptRenderOptions.For58();

            // The real width is used when it is set and positive, otherwise the nominal width.
            var widthMm = (opt.LarguraRealMm.HasValue && opt.LarguraRealMm.Value > 0)
                ? opt.LarguraRealMm.Value
                : opt.LarguraMm;

            // área útil do papel em pt
            var paperPt = (MmToPt(widthMm) - (MmToPt(PDF_SIDE_PADDING_MM) * 2f));
            // The printable width never drops below 30 mm worth of points, about 85 pt, however
            // narrow the paper is.
            if (paperPt < MmToPt(30)) paperPt = MmToPt(30);

            // font base e style
            var baseFontPt = (opt.BaseSizePt > 0) ? opt.BaseSizePt : ReceiptRenderOptions.PxToPt(12);
            // A null rowStyle still yields a style, whose size then falls back to the options'
            // base size.
            var st = ToReceiptStyle(rowStyle, opt);
            var fontPt = (st != null && st.SizePt > 0) ? st.SizePt : baseFontPt;

            // mono: charPt ~= fontPt * 0.60
            var charPt = Math.Max(1f, fontPt * MONO_CHAR_EM);

            // E.g. 58 mm paper is about 164.4 pt; minus 2 x 8.5 pt of padding that leaves 147.4
            // pt. With a 9 pt font a character takes 5.4 pt, and floor(147.4 / 5.4) gives 27
            // columns.
            var colsFloat = paperPt / charPt;
            var cols = (int)Math.Floor(colsFloat);

            // An estimate under 10 falls back to Colunas, or to 30 when that is unset, with 10 as
            // the minimum.
            if (cols < 10) cols = Math.Max(10, (opt.Colunas > 0) ? opt.Colunas : 30);
            return cols;
        }

        // PDF points per mm:
        private static float MmToPt(float mm) => (mm / 25.4f) * 72f;

        /// <summary>
        /// Recognizes a rule line. After markers are stripped, invisible spaces normalized, em and
        /// en dashes turned into "-" and whitespace removed, it must have at least three
        /// characters, all "*" or all "-". E.g. "- - —" becomes "---" and counts; "**" and "-*-" do
        /// not.
        /// </summary>
        private static bool TryNormalizeSeparator(string raw, out char sepChar)
        {
            // sepChar is set even when false is returned.
            sepChar = '-';
            if (string.IsNullOrWhiteSpace(raw)) return false;

            var clean = StripAllForDetect(raw) ?? "";

            // normaliza alguns espaços invisíveis comuns que escapam do Trim
            clean = clean.Replace('\u00A0', ' ') // NBSP
                         .Replace('\u2007', ' ') // FIGURE SPACE
                         .Replace('\u202F', ' '); // NARROW NO-BREAK SPACE

            // normaliza vários "menos" para "-"
            clean = clean.Replace('—', '-').Replace('–', '-');

            // após normalização, remove espaços (inclui os invisíveis que viram ' ')
            clean = Regex.Replace(clean, @"\s+", "");
            if (clean.Length < 3) return false;

            if (clean.All(c => c == '*')) { sepChar = '*'; return true; }
            if (clean.All(c => c == '-')) { sepChar = '-'; return true; }

            return false;
        }

        // ============================================================
        // WRAP
        // ============================================================

        private static IEnumerable<string> WrapTextByCols(string text, int cols)
        {
            // Null text becomes "" and yields a single empty row.
            if (text == null) text = "";
            // Widths under 10 are raised to 10.
            cols = Math.Max(10, cols);

            text = text.Replace("\t", " ");
            // Runs of spaces shrink to one, so indentation such as the four spaces before a
            // flavour bullet ends up as a single space.
            text = Regex.Replace(text, @"[ ]{2,}", " ");

            // A line that fits is returned as is, including a leading space.
            if (text.Length <= cols)
                return new[] { text };

            var parts = new List<string>();
            var current = new StringBuilder();

            // A word longer than the row is cut into full-width pieces, each becoming its own row,
            // and the remainder starts the current row. Only called when the current row is empty.
            void AppendWordOrSplit(string w0)
            {
                if (w0.Length <= cols)
                {
                    current.Append(w0);
                    return;
                }

                var w = w0;
                while (w.Length > cols)
                {
                    parts.Add(w.Substring(0, cols));
                    w = w.Substring(cols);
                }
                if (w.Length > 0)
                    current.Append(w);
            }

            // Leading spaces are lost once a line needs wrapping, because empty entries are
            // dropped.
            var words = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);

            foreach (var w in words)
            {
                if (current.Length == 0)
                {
                    AppendWordOrSplit(w);
                    continue;
                }

                // The word joins the current row when it fits after one space; otherwise the row
                // is closed. E.g. with 10 columns, "abc defghijklmnop q" gives "abc",
                // "defghijklm", "nop q".
                if (current.Length + 1 + w.Length <= cols)
                {
                    current.Append(' ').Append(w);
                }
                else
                {
                    parts.Add(current.ToString());
                    current.Clear();
                    AppendWordOrSplit(w);
                }
            }

            if (current.Length > 0)
                parts.Add(current.ToString());

            return parts;
        }

        /// <summary>
        /// Wraps the left text so that the right text fits beside it on the first row; continuation
        /// rows carry only left text.
        /// </summary>
        private static IEnumerable<(string left, string right)> WrapSplitLine(string left, string right, int cols)
        {
            if (left == null) left = "";
            if (right == null) right = "";

            cols = Math.Max(10, cols);

            var rightLen = right.Length;
            // The left width is what remains after the right text and one space: 26 columns with
            // "45,00" leave 20.
            var usableLeft = cols - rightLen - 1;
            // Below 10 the left side gets cols - 10, at least 10, so a long right text can make
            // the first row wider than cols; e.g. a 20-character right text in 26 columns gives
            // 16.
            if (usableLeft < 10) usableLeft = Math.Max(10, cols - 10);

            var leftParts = WrapTextByCols(left, usableLeft).ToList();
            if (leftParts.Count == 0) leftParts.Add("");

            // The first row pairs the first left piece with the right text; later rows pass null,
            // which the caller maps to "".
            yield return (leftParts[0], right);

            for (int i = 1; i < leftParts.Count; i++)
                yield return (leftParts[i], null);
        }

        // ============================================================
        // STYLES + MARKERS
        // ============================================================

        private static ReceiptAlign ParseAlign(string? align)
        {
            // Both Portuguese and English names are accepted; anything else, null included, means
            // left.
            var a = (align ?? "").Trim().ToLowerInvariant();
            return a switch
            {
                "center" or "centro" => ReceiptAlign.Center,
                "right" or "direita" => ReceiptAlign.Right,
                _ => ReceiptAlign.Left
            };
        }

        /// <summary>
        /// Reads a pixel size with an optional "px" suffix, trying the invariant number format
        /// first and then pt-BR; "12px" gives 12. Blank or unparsable input gives 0, which callers
        /// read as no explicit size.
        /// </summary>
        private static float ParseSizePx(string? size)
        {
            if (string.IsNullOrWhiteSpace(size)) return 0;

            var s = size.Trim().ToLowerInvariant();
            if (s.EndsWith("px")) s = s[..^2];

            if (float.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out var px)) return px;
            if (float.TryParse(s, NumberStyles.Any, new CultureInfo("pt-BR"), out var px2)) return px2;

            return 0;
        }

        /// <summary>
        /// Normalizes the key like NormalizeFontKey and maps it to a font family by prefix, so
        /// numbered variants such as "consolas-1" map like "consolas". Blank and unknown keys get
        /// the default monospaced family.
        /// </summary>
        private static string? MapFont(string? fontKey)
        {
            var k = (fontKey ?? "").Trim().ToLowerInvariant();
            k = Regex.Replace(k, @"[^a-z0-9\-]", "");

            if (string.IsNullOrWhiteSpace(k)) return "DejaVu Sans Mono";

            // Quill (custom fonts) pode vir como:
            // "arial", "consolas-1", "dejavusansmono-2", "poppins-3"
            if (k.StartsWith("arial")) return "Arial";
            if (k.StartsWith("consolas")) return "Consolas";
            if (k.StartsWith("dejavusansmono")) return "DejaVu Sans Mono";
            if (k.StartsWith("poppins")) return "Poppins";

            if (k == "time") return "Times New Roman";

            // desconhecido: cai em mono pra não bugar o PDF
            return "DejaVu Sans Mono";
        }

        /// <summary>
        /// A null style is allowed and gives regular, left-aligned text in the default family.
        /// </summary>
        private static ReceiptStyle ToReceiptStyle(Style s, ReceiptRenderOptions opt)
        {
            var rs = new ReceiptStyle
            {
                FontFamily = MapFont(s?.font),
                Bold = (s?.bold ?? "0") == "1",
                Italic = (s?.italic ?? "0") == "1",
                Underline = (s?.underline ?? "0") == "1",
                Align = ParseAlign(s?.align),
            };

            var px = ParseSizePx(s?.size);
            // An explicit size sets both pixels and points; otherwise SizePx stays 0 and the
            // points come from the options' base size, or from 12 px.
            if (px > 0)
            {
                rs.SizePx = px;
                rs.SizePt = ReceiptRenderOptions.PxToPt(px);
            }
            else
            {
                rs.SizePx = 0;
                rs.SizePt = (opt != null && opt.BaseSizePt > 0) ? opt.BaseSizePt : ReceiptRenderOptions.PxToPt(12);
            }

            return rs;
        }

        // ------- marker builders/parsers

        private static string MakeSplitMarker(string left, string right) => $"[[SPLIT|{left ?? ""}||{right ?? ""}]]";

        /// <summary>
        /// A blank type yields no tag at all.
        /// </summary>
        private static string MakeTypePrefix(string type)
        {
            if (string.IsNullOrWhiteSpace(type)) return "";
            return $"{TYPE_PREFIX}{type}{TYPE_SUFFIX}";
        }

        /// <summary>
        /// Builds both halves of a split row from a template line. The line's style prefix is kept
        /// verbatim. Inline markers are removed from its content before leftReplaceFn runs, and the
        /// right half gets a prefix copied from the row style so the value matches its label.
        /// </summary>
        private static SplitBuilt BuildSplitLineFromTokenValue(
            string tplLine,
            string rightToken,
            string rightValueText,
            Func<string, string> leftReplaceFn,
            int basePx)
        {
            tplLine ??= "";

            var prefix = GetLineStylePrefix(tplLine);
            var leftAligned = ParseStylePrefix(tplLine);
            // A missing prefix means left alignment and, below, the base size with all flags off.
            var align = leftAligned.style?.align ?? "left";

            var content0 = string.IsNullOrEmpty(prefix) ? tplLine : tplLine.Substring(prefix.Length);
            // Inline markers are stripped so the left half becomes one run in the row style.
            var contentNoInline = StripInlineMarkers(content0);
            var leftTpl = leftReplaceFn(contentNoInline);

            var rightPrefix = MakeStylePrefix(new Style
            {
                align = align,
                bold = leftAligned.style?.bold ?? "0",
                italic = leftAligned.style?.italic ?? "0",
                underline = leftAligned.style?.underline ?? "0",
                size = leftAligned.style?.size ?? $"{basePx}px",
                font = leftAligned.style?.font ?? ""
            });

            // Callers also write this same prefix before the split marker; LeftRaw keeps its own
            // copy so the left half can be parsed on its own.
            return new SplitBuilt
            {
                RowStylePrefix = prefix,
                LeftRaw = prefix + (leftTpl.Replace(rightToken, "")),
                RightRaw = rightPrefix + rightValueText
            };
        }

        private static string ReplaceTokenOrAppend(string tpl, string token, string value)
        {
            tpl ??= "";
            // Ordinal match; without the token the value is appended, e.g. "Extra " plus "Bacon"
            // gives "Extra Bacon".
            return tpl.Contains(token, StringComparison.Ordinal)
                ? tpl.Replace(token, value)
                : tpl + value;
        }

        /// <summary>
        /// Parses a leading style prefix into a Style and the remaining text. E.g.
        /// "[[S|size=18px;bold=1]]Total" gives size "18px", bold "1" and text "Total". Keys are
        /// case-insensitive, unknown keys are ignored, a later duplicate key wins and a key without
        /// "=" gets "".
        /// </summary>
        private static (Style? style, string text) ParseStylePrefix(string line)
        {
            line ??= "";
            if (!line.StartsWith(STYLE_PREFIX, StringComparison.Ordinal))
                return (null, line);

            var end = line.IndexOf(STYLE_SUFFIX, StringComparison.Ordinal);
            // An unclosed prefix is treated as plain text with no style.
            if (end < 0)
                return (null, line);

            var styleStr = line.Substring(STYLE_PREFIX.Length, end - STYLE_PREFIX.Length);
            var text = line.Substring(end + STYLE_SUFFIX.Length);

            var map = new Style();

            var parts = styleStr.Split(';', StringSplitOptions.RemoveEmptyEntries);
            foreach (var p in parts)
            {
                var kv = p.Split('=', 2);
                var k = kv[0].Trim();
                var v = (kv.Length > 1 ? kv[1].Trim() : "");

                if (k.Equals("font", StringComparison.OrdinalIgnoreCase)) map.font = v;
                else if (k.Equals("size", StringComparison.OrdinalIgnoreCase)) map.size = v;
                else if (k.Equals("bold", StringComparison.OrdinalIgnoreCase)) map.bold = v;
                else if (k.Equals("italic", StringComparison.OrdinalIgnoreCase)) map.italic = v;
                else if (k.Equals("underline", StringComparison.OrdinalIgnoreCase)) map.underline = v;
                else if (k.Equals("align", StringComparison.OrdinalIgnoreCase)) map.align = v;
            }

            return (map, text);
        }

        /// <summary>
        /// Blank fields are omitted: an all-blank style still produces "[[S|]]", while null
        /// produces "". ParseStylePrefix reads the result back.
        /// </summary>
        private static string MakeStylePrefix(Style style)
        {
            if (style == null) return "";

            var parts = new List<string>();
            if (!string.IsNullOrWhiteSpace(style.font)) parts.Add("font=" + style.font);
            if (!string.IsNullOrWhiteSpace(style.size)) parts.Add("size=" + style.size);
            if (!string.IsNullOrWhiteSpace(style.bold)) parts.Add("bold=" + style.bold);
            if (!string.IsNullOrWhiteSpace(style.align)) parts.Add("align=" + style.align);
            if (!string.IsNullOrWhiteSpace(style.italic)) parts.Add("italic=" + style.italic);
            if (!string.IsNullOrWhiteSpace(style.underline)) parts.Add("underline=" + style.underline);

            return STYLE_PREFIX + string.Join(';', parts) + STYLE_SUFFIX;
        }

        /// <summary>
        /// No align key is written, because alignment belongs to the whole row.
        /// </summary>
        private static string MakeInlineOpen(Style style)
        {
            if (style == null) style = new Style();

            var parts = new List<string>();
            if (!string.IsNullOrWhiteSpace(style.font)) parts.Add("font=" + style.font);
            if (!string.IsNullOrWhiteSpace(style.size)) parts.Add("size=" + style.size);
            if (!string.IsNullOrWhiteSpace(style.bold)) parts.Add("bold=" + style.bold);
            if (!string.IsNullOrWhiteSpace(style.italic)) parts.Add("italic=" + style.italic);
            if (!string.IsNullOrWhiteSpace(style.underline)) parts.Add("underline=" + style.underline);

            return INLINE_OPEN + string.Join(';', parts) + INLINE_MID;
        }

        /// <summary>
        /// Like ParseStylePrefix, an unclosed tag leaves the line as plain text with an empty type.
        /// </summary>
        private static TypeParsed ParseTypePrefix(string line)
        {
            line ??= "";
            if (!line.StartsWith(TYPE_PREFIX, StringComparison.Ordinal))
                return new TypeParsed { Type = "", Text = line };

            var end = line.IndexOf(TYPE_SUFFIX, StringComparison.Ordinal);
            if (end < 0)
                return new TypeParsed { Type = "", Text = line };

            var type = line.Substring(TYPE_PREFIX.Length, end - TYPE_PREFIX.Length);
            var text = line.Substring(end + TYPE_SUFFIX.Length);

            return new TypeParsed
            {
                Type = (type ?? "").Trim(),
                Text = text
            };
        }

        /// <summary>
        /// Returns the exact prefix text, brackets included, so callers can cut it off by length or
        /// search for it verbatim; gives "" when there is no prefix or it is unclosed.
        /// </summary>
        private static string GetLineStylePrefix(string line)
        {
            line ??= "";
            if (!line.StartsWith(STYLE_PREFIX, StringComparison.Ordinal))
                return "";

            var end = line.IndexOf(STYLE_SUFFIX, StringComparison.Ordinal);
            if (end < 0) return "";

            return line.Substring(0, end + STYLE_SUFFIX.Length);
        }

        // ============================================================
        // STRIP / NORMALIZE (detect/plain)
        // ============================================================

        private static string StripInlineMarkers(string s)
        {
            if (s == null) s = "";

            // The lazy pattern ends each opening marker at the first "]]" after it.
            s = Regex.Replace(s, @"\[\[I\|.*?\]\]", "");
            s = s.Replace(INLINE_CLOSE, "");

            return s;
        }

        private static string StripTypeMarkers(string s)
        {
            if (s == null) s = "";

            // A leading tag is cut first, then any tag elsewhere in the text.
            if (s.StartsWith(TYPE_PREFIX, StringComparison.Ordinal))
            {
                var end = s.IndexOf(TYPE_SUFFIX, StringComparison.Ordinal);
                if (end >= 0)
                    s = s.Substring(end + TYPE_SUFFIX.Length);
            }

            s = Regex.Replace(s, @"\[\[T=.*?\]\]", "");
            return s;
        }

        private static string StripStyleMarkers(string s)
        {
            if (s == null) s = "";

            if (s.StartsWith(STYLE_PREFIX, StringComparison.Ordinal))
            {
                var end = s.IndexOf(STYLE_SUFFIX, StringComparison.Ordinal);
                if (end >= 0)
                    s = s.Substring(end + STYLE_SUFFIX.Length);
            }

            s = Regex.Replace(s, @"\[\[S\|.*?\]\]", "");
            return s;
        }

        /// <summary>
        /// Split markers are left alone, so text still wrapped in [[SPLIT|...]] keeps its brackets.
        /// </summary>
        private static string StripAllMarkers(string s)
        {
            s = StripStyleMarkers(s);
            s = StripTypeMarkers(s);
            s = StripInlineMarkers(s);
            return s;
        }

        private static string StripAllForDetect(string s) => StripAllMarkers(s);

        /// <summary>
        /// Removes lines holding the token in three passes. A line between two newlines is replaced
        /// by one newline, a first line loses its trailing newline too, and a last line loses its
        /// leading newline. E.g. "a\nObs {t}\nb" becomes "a\nb".
        /// </summary>
        private static string StripLineContainingToken(string text, string token)
        {
            // Whitespace-only text or token returns the text unchanged, with null turned into "".
            if (string.IsNullOrWhiteSpace(text) || string.IsNullOrWhiteSpace(token))
                return text ?? "";

            // remove:
            // 1) conteúdo anterior até '\n'
            // 2) token
            // 3) conteúdo depois até '\n'
            text = (text ?? "").Replace("\r", "");

            // caso meio de texto: "...\nALGO {token} ALGO\n"
            text = Regex.Replace(
                text,
                @"\n[^\n]*" + Regex.Escape(token) + @"[^\n]*\n",
                "\n",
                RegexOptions.CultureInvariant
            );

            // caso início: "{token} ALGO\n"
            text = Regex.Replace(
                text,
                @"^[^\n]*" + Regex.Escape(token) + @"[^\n]*\n",
                "",
                RegexOptions.CultureInvariant
            );

            // caso fim: "\nALGO {token} ALGO"
            text = Regex.Replace(
                text,
                @"\n[^\n]*" + Regex.Escape(token) + @"[^\n]*$",
                "",
                RegexOptions.CultureInvariant
            );

            return text;
        }

        /// <summary>
        /// Removes "\r", strips spaces and tabs before each newline, caps blank runs at one blank
        /// line and trims trailing whitespace; leading whitespace is kept.
        /// </summary>
        private static string NormalizeBlankLines(string text)
        {
            // apenas higieniza (não mexe em tokens)
            if (text == null) text = "";
            text = text.Replace("\r", "");
            text = Regex.Replace(text, @"[ \t]+\n", "\n");
            text = Regex.Replace(text, @"\n{3,}", "\n\n"); // colapsa blocos
            return text.TrimEnd();
        }

        // ============================================================
        // Path getters
        // ============================================================

        private static object? SafeGet(object obj, string path)
        {
            // Never returns null: a null object, blank path, missing member, null value or thrown
            // exception all give "", so callers cannot tell a missing value from an empty one.
            if (obj == null) return "";
            if (string.IsNullOrWhiteSpace(path)) return "";

            try
            {
                object? current = obj;

                // E.g. "pedido.numero" reads member "pedido" and then "numero"; empty segments
                // from doubled dots are skipped.
                foreach (var part in path.Split('.', StringSplitOptions.RemoveEmptyEntries))
                {
                    if (current == null) return "";

                    // Dictionaries are searched with their own key comparison, while object
                    // members below are matched case-insensitively.
                    if (current is IDictionary dict)
                    {
                        if (!dict.Contains(part)) return "";
                        current = dict[part];
                        continue;
                    }

                    var t = current.GetType();

                    // agora SEMPRE case-insensitive (pra nao depender de Nome vs nome)
                    var prop = t.GetProperty(
                        part,
                        BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);

                    // A property is tried before a public field of the same name.
                    if (prop != null)
                    {
                        current = prop.GetValue(current);
                        continue;
                    }

                    var field = t.GetField(
                        part,
                        BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);

                    if (field != null)
                    {
                        current = field.GetValue(current);
                        continue;
                    }

                    return "";
                }

                return current ?? "";
            }
            catch
            {
                // E.g. an ambiguous case-insensitive member match or a getter that throws ends up
                // here.
                return "";
            }
        }

        /// <summary>
        /// Same lookup as SafeGet; callers cast the result with "as IEnumerable", and the ""
        /// returned for a miss enumerates as empty.
        /// </summary>
        private static object SafeGetObj(object obj, string path)
        {
            return SafeGet(obj, path);
        }

        // ============================================================
        // Inline attrs (Quill) -> Marker
        // ============================================================

        private static float ParseSizePxInvariant(string? size)
        {
            // Invariant format only, used just to rank run sizes; "12px" gives 12, and blank or
            // unparsable input gives 0.
            if (string.IsNullOrWhiteSpace(size)) return 0;

            var s = size.Trim().ToLowerInvariant();
            if (s.EndsWith("px")) s = s[..^2];

            return float.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out var px) ? px : 0;
        }

        private static string NormalizeFontKey(string? font)
        {
            // E.g. "Arial-1" becomes "arial-1".
            var f = (font ?? "").Trim().ToLowerInvariant();
            // remove caracteres estranhos (o attrs.font vem com sufixo tipo "arial-1")
            f = Regex.Replace(f, @"[^a-z0-9\-]", "");
            return f;
        }

        /// <summary>
        /// Turns a Quill size attribute into "Npx". A number or numeric string gets "px" and a px
        /// string is kept. "small", "large" and "huge" map to fixed sizes; otherwise the first
        /// number found is used, so "1.5em" gives "1.5px". Anything else, JSON null included, gives
        /// the base size.
        /// </summary>
        private static string JsonElementToSizeString(JsonElement? size, int basePx)
        {
            if (size == null) return $"{basePx}px";

            var v = size.Value;

            string raw = v.ValueKind switch
            {
                JsonValueKind.String => v.GetString() ?? "",
                JsonValueKind.Number => v.ToString(),
                _ => ""
            };

            raw = raw.Trim().ToLowerInvariant();

            // PRIMEIRO: número puro => px
            if (Regex.IsMatch(raw, @"^\d+(\.\d+)?$"))
                return raw + "px";

            // Depois: "12px" etc
            if (Regex.IsMatch(raw, @"^\d+(\.\d+)?px$"))
                return raw;

            // Mapeamento de nomes (caso apareça "small/large")
            if (raw == "small") return "10px";
            if (raw == "large") return "18px";
            if (raw == "huge") return "24px";

            // Extrai dígitos do "12px"
            var m = Regex.Match(raw, @"(\d+(\.\d+)?)");
            if (m.Success) return m.Groups[1].Value + "px";

            return $"{basePx}px";
        }

        private static bool JsonElementToBool(JsonElement v)
        {
            // Numbers are true when non-zero and strings go through ParseBoolFromString; null and
            // other kinds are false.
            return v.ValueKind switch
            {
                JsonValueKind.True => true,
                JsonValueKind.False => false,
                JsonValueKind.Number => v.TryGetInt32(out var i) ? i != 0 : (v.TryGetDouble(out var d) && d != 0),
                JsonValueKind.String => ParseBoolFromString(v.GetString()),
                _ => false
            };
        }

        private static bool ParseBoolFromString(string? s)
        {
            var t = (s ?? "").Trim().ToLowerInvariant();
            // Case-insensitive after trimming; any other word is false.
            return t == "1" || t == "true" || t == "yes" || t == "on";
        }

        /// <summary>
        /// Builds a run style with explicit defaults ("0" flags, base size, no font) so characters
        /// without attributes compare equal; the key joins the fields, e.g. "1|0|0|12px|arial-1".
        /// </summary>
        private static (Style style, string key) AttrsToInlineStyle(Dictionary<string, JsonElement>? attrs, int basePx)
        {
            attrs ??= new Dictionary<string, JsonElement>();

            var st = new Style
            {
                bold = attrs.TryGetValue("bold", out var bEl) && JsonElementToBool(bEl) ? "1" : "0",
                italic = attrs.TryGetValue("italic", out var iEl) && JsonElementToBool(iEl) ? "1" : "0",
                underline = attrs.TryGetValue("underline", out var uEl) && JsonElementToBool(uEl) ? "1" : "0",
                size = attrs.TryGetValue("size", out var szEl)
                    ? JsonElementToSizeString(szEl, basePx)
                    : $"{basePx}px",
                font = attrs.TryGetValue("font", out var fEl)
                    ? NormalizeFontKey(fEl.ValueKind == JsonValueKind.String ? fEl.GetString() : fEl.ToString())
                    : ""
            };

            var k = $"{st.bold}|{st.italic}|{st.underline}|{st.size}|{st.font}";
            return (st, k);
        }

        private static void ApplyAlignFromAttrs(ref string curAlign, Dictionary<string, JsonElement>? attrs)
        {
            if (attrs == null) return;
            if (!attrs.TryGetValue("align", out var el)) return;

            var a = (el.ValueKind == JsonValueKind.String ? el.GetString() : el.ToString())?.Trim().ToLowerInvariant();

            // Only center and right change the alignment, and justify sets it to left; left,
            // unknown or missing values leave it unchanged, which is already left after each
            // flush.
            if (a is "center" or "right")
                curAlign = a;

            // justify = reseta
            if (a == "justify")
                curAlign = "left";
        }
    }
}
