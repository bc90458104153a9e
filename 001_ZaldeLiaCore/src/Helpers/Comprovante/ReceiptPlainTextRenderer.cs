using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ZaldeLia.Core.Helpers.Comprovante
{
    public static class ReceiptPlainTextRenderer
    {
        /// <summary>
        /// Renderiza linhas (ReceiptLine) em um TXT alinhado com colunas fixas,
        /// respeitando BR quebrando por espaço, separadores, left/center/right,
        /// e LeftText/RightText (simulação de TD esq/dir).
        /// </summary>
        public static string Render(List<ReceiptLine> lines, ReceiptRenderOptions opt)
        {
            lines ??= new List<ReceiptLine>();
            opt ??= ReceiptRenderOptions.For58();

            // At least 10 columns are used, so a Colunas value of 0 or less still produces
            // readable output.
            int cols = Math.Max(10, opt.Colunas);

            var sb = new StringBuilder();

            foreach (var ln in lines)
            {
                if (ln.IsSeparator)
                {
                    // linha cheia de separador
                    var sep = ln.LeftText ?? new string(ln.SeparatorChar, cols);
                    // garante tamanho
                    if (sep.Length > cols) sep = sep.Substring(0, cols);
                    else if (sep.Length < cols) sep = sep.PadRight(cols, ln.SeparatorChar);
                    sb.AppendLine(sep);
                    continue;
                }

                if (ln.IsBlank)
                {
                    // AppendLine("") writes a line break only. Blank lines at the end of the
                    // receipt are removed by the final TrimEnd.
                    sb.AppendLine("");
                    continue;
                }

                // Modo 2 colunas (TD esquerda / TD direita)
                // ✅ Permite quebrar o LeftText em múltiplas linhas (ex.: nome do produto)
                if (ln.IsSplit)
                {
                    string left = (ln.LeftText ?? "").TrimEnd();
                    string right = (ln.RightText ?? "").Trim();

                    // caso sem right: quebra e (se quiser) respeita align do bloco
                    if (string.IsNullOrEmpty(right))
                    {
                        foreach (var part in WrapTextByCols(left, cols))
                            sb.AppendLine(ApplyAlign(part, cols, ln.Align));

                        continue;
                    }

                    // largura reservada pra coluna direita + 1 espaço
                    int rightReserve = cols - right.Length - 1;
                    // A right value that is too long would leave less than 10 columns for the left
                    // text. The left text then keeps cols-10 columns, and BuildSplitLine can
                    // overflow; ApplyAlign then truncates that line to cols.
                    if (rightReserve < 10) rightReserve = Math.Max(10, cols - 10);

                    // quebra o texto esquerdo (endereço, etc.)
                    var wrapped = WrapTextByCols(left, rightReserve).ToList();
                    // WrapTextByCols can return an empty list when the text is made only of
                    // spaces, so an empty first line is added to keep the right value printed.
                    if (wrapped.Count == 0) wrapped.Add("");

                    // 1ª linha recebe o RightText (como TD direita)
                    string first = BuildSplitLine(wrapped[0], right, cols);
                    sb.AppendLine(ApplyAlign(first, cols, ln.Align));

                    // linhas seguintes não têm RightText
                    for (int i = 1; i < wrapped.Count; i++)
                        sb.AppendLine(ApplyAlign(wrapped[i], cols, ln.Align));

                    continue;
                }

                // aplica wrap do texto (quebra BR)
                foreach (var part in WrapTextByCols(ln.LeftText ?? "", cols))
                    sb.AppendLine(ApplyAlign(part, cols, ln.Align));
            }

            // trim de fim de string (sem mexer no interior)
            return sb.ToString().TrimEnd();
        }

        private static string BuildSplitLine(string left, string right, int cols)
        {
            left ??= "";
            right ??= "";
            left = left.TrimEnd();
            right = right.Trim();

            // The gap pushes the right text flush to column cols. It is always at least 1, so long
            // texts never touch each other. Example: cols 32, left 10, right 6 gives a gap of 16.
            int gap = cols - left.Length - right.Length;
            if (gap < 1) gap = 1;

            return left + new string(' ', gap) + right;
        }

        /// <summary>
        /// Quebra por cols (respeitando hard limit quando uma palavra é muito grande)
        /// </summary>
        private static IEnumerable<string> WrapTextByCols(string text, int cols)
        {
            text ??= "";
            cols = Math.Max(10, cols);

            // Tabs and runs of spaces collapse to a single space, so the length checks count
            // visible words only.
            text = text.Replace("\t", " ");
            while (text.Contains("  ")) text = text.Replace("  ", " ");

            if (text.Length <= cols)
                return new[] { text };

            var parts = new List<string>();
            var current = new StringBuilder();

            var words = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            void AppendWordOrSplit(string w0)
            {
                // palavra maior que cols -> quebra hard
                if (w0.Length <= cols)
                {
                    current.Append(w0);
                    return;
                }

                var ww = w0;
                // An over-long word is cut into cols-sized lines, and its remainder starts the
                // next line. Example: 25 characters at cols 10 gives 10, 10, then 5.
                while (ww.Length > cols)
                {
                    parts.Add(ww.Substring(0, cols));
                    ww = ww.Substring(cols);
                }
                if (ww.Length > 0) current.Append(ww);
            }

            foreach (var w in words)
            {
                if (current.Length == 0)
                {
                    AppendWordOrSplit(w);
                    continue;
                }

                // +1 pelo espaço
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

        private static string ApplyAlign(string text, int cols, ReceiptAlign align)
        {
            text ??= "";
            // Text is cut to cols so that no output line is longer than the paper width.
            if (text.Length > cols) text = text.Substring(0, cols);

            // se não tem espaço, retorna direto
            if (text.Length == cols) return text;

            return align switch
            {
                ReceiptAlign.Center => PadCenter(text, cols),
                ReceiptAlign.Right => text.PadLeft(cols),
                _ => text // left
            };
        }

        private static string PadCenter(string text, int width)
        {
            if (text.Length >= width) return text;

            // With an odd amount of free space, the extra column goes to the right. Example: text
            // 5 in width 10 gets 2 leading spaces.
            int left = (width - text.Length) / 2;
            // nunca usa padding à direita no center (consistência visual)
            return new string(' ', left) + text;
        }
    }
}
