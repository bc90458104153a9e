using ZaldeLia.Core.Helpers.Comprovante;

namespace ZaldeLia.Core.Helpers
{
    /// <summary>
    /// Thin entry to TemplateComprovanteEngine for the screens: options from the print settings,
    /// then lines or PDF bytes of a template filled with one receipt.
    /// </summary>
    public static class ComprovanteHelper
    {
        /// <summary>
        /// 80 mm rolls take the 80 mm preset, any other width the 58 mm one; colunas, when given,
        /// replaces the preset's column count.
        /// </summary>
        public static ReceiptRenderOptions CriarOptionsPadrao(
            int larguraBobinaMm,
            int? larguraRealMm,
            int? colunas,
            int margemEsqMm, int margemDirMm, int margemTopMm, int margemBaiMm)
        {
            var opt = larguraBobinaMm == 80
                ? ReceiptRenderOptions.For80(larguraRealMm)
                : ReceiptRenderOptions.For58(larguraRealMm);

            if (colunas.HasValue) opt.Colunas = colunas.Value;
            opt.MargemEsquerdaMm = margemEsqMm;
            opt.MargemDireitaMm = margemDirMm;
            opt.MargemTopoMm = margemTopMm;
            opt.MargemBaixoMm = margemBaiMm;
            return opt;
        }

        public static List<ReceiptLine> GerarLinhas(string templateDeltaJson, ReceiptData data, ReceiptRenderOptions opt)
            => TemplateComprovanteEngine.RenderLinesFromDeltaJson(templateDeltaJson, data, opt);

        public static byte[] GerarPdfBytes(string templateDeltaJson, ReceiptData data, ReceiptRenderOptions opt)
            => TemplateComprovanteEngine.RenderPdfFromDeltaJson(templateDeltaJson, data, opt);
    }
}
