namespace ZaldeLia.Core.Helpers.Comprovante;

/// <summary>
/// Estilo por segmento (para split esquerda/direita com estilos diferentes).
/// </summary>
public sealed class ReceiptStyle
{
    /// <summary>
    /// Used for normal lines only when ReceiptLine.Align is Left.
    /// </summary>
    public ReceiptAlign Align { get; set; } = ReceiptAlign.Left;

    /// <summary>Tamanho em pontos (pt) usado pelo GDI (WinForms/PrintDocument)</summary>
    public float SizePt { get; set; } = 0;

    /// <summary>
    /// (Legado) Tamanho em px vindo do CSS/preview.
    /// </summary>
    public float SizePx { get; set; } = 0;

    /// <summary>
    /// May be null; BuildFont treats blank as Consolas.
    /// </summary>
    public string FontFamily { get; set; }
    public bool Bold { get; set; }
    public bool Italic { get; set; }
    public bool Underline { get; set; }

    /// <summary>
    /// Returns a new instance each time, so callers can change it without affecting others.
    /// </summary>
    public static ReceiptStyle Default => new();
}

/// <summary>
/// Uma linha do comprovante:
/// - normal (central/esquerda/direita)
/// - split: 2 colunas (ESQ ... DIR)
/// - separador (linha pontilhada preenchendo)
/// </summary>
public sealed class ReceiptLine
{
    /// <summary>
    /// Blank is checked first, then separator, then split, so when several flags are set the
    /// earlier one wins.
    /// </summary>
    public bool IsSeparator { get; set; } = false;
    public char SeparatorChar { get; set; } = '-';

    // Linha em branco - apenas avanço de altura, sem desenhar nada
    public bool IsBlank { get; set; } = false;

    // alinhamento “default” da linha (quando for normal)
    public ReceiptAlign Align { get; set; } = ReceiptAlign.Left;

    // SPLIT
    public bool IsSplit { get; set; } = false;

    // texto e estilo da coluna ESQUERDA (quando IsSplit)
    public string LeftText { get; set; } = "";
    /// <summary>
    /// Null means the printer's default style applies.
    /// </summary>
    public ReceiptStyle? LeftStyle { get; set; }

    // texto e estilo da coluna DIREITA (quando IsSplit)
    public string RightText { get; set; } = "";
    /// <summary>
    /// Null falls back to the left style when drawing.
    /// </summary>
    public ReceiptStyle? RightStyle { get; set; }

    /// <summary>
    /// Both getters store a fresh default, changing the line on first call.
    /// </summary>
    public ReceiptStyle GetLeftStyle() => LeftStyle ?? (LeftStyle = ReceiptStyle.Default);
    public ReceiptStyle GetRightStyle() => RightStyle ?? (RightStyle = IsSplit ? ReceiptStyle.Default : ReceiptStyle.Default);
}





/// <summary>
/// Layout settings shared by the GDI printer: width, columns, base font size and global scale.
/// </summary>
public sealed class ReceiptRenderOptions
{
    // 1) Converte para PT primeiro (única unidade do spooler)
    private const float CSS_DPI = 96f;      // CSS reference pixel
    /// <summary>
    /// 96 px to 72 pt per inch gives the 0.75 factor used below.
    /// </summary>
    private const float PT_PER_INCH = 72f;  // 1pt = 1/72 inch

    // px(CSS, 96dpi) -> pt(72dpi)
    public static float PxToPt(float px)
    {
        // Non-positive input yields 0, which callers read as "no size set".
        if (px <= 0) return 0;

        return px * 0.75f;
    }
    // opcional (se você vier com px)
    public static float PtToPx(float pt)
    {
        if (pt <= 0) return 0;

        return pt * 1.33333337f;
    }


     /// <summary>
     /// When set, overrides LarguraMm as the physical width used for the page.
     /// </summary>
     public int? LarguraRealMm { get; set; } = null;

    public int MargemEsquerdaMm { get; set; } = 0;
    public int MargemDireitaMm { get; set; } = 0;
    public int MargemTopoMm { get; set; } = 0;
    public int MargemBaixoMm { get; set; } = 0;

    /// <summary>
    /// Multiplies every font size; 0 or less turns scaling off.
    /// </summary>
    public float ScaleManual { get; set; } = 0.90f;
    /// <summary>Largura de rolo (58/80mm)</summary>
    public int LarguraMm { get; set; } = 58;

    /// <summary>
    /// Colunas lógicas para:
    /// - cálculo do separador/preenchimento
    /// - aproximação de física (lineHeight, etc.)
    /// Mantém o seu padrão do PDF: 58mm=30, 80mm=48 (ou 42-50)
    /// </summary>
    public int Colunas { get; set; } = 30;


    /// <summary>
    /// 12 px becomes 9 pt; keep in sync with BaseSizePx.
    /// </summary>
    public float BaseSizePt { get; set; } = PxToPt(12);
    public int BaseSizePx { get; set; } = 12;



    // 2) Valores por TAMANHO: entrada em PX (mancha fina), vira PT pra impressão
    public static ReceiptRenderOptions For58(int? larguraRealMm = null)
        => new()
        {
            LarguraMm = 58,
            LarguraRealMm = larguraRealMm,
            Colunas = 30,
            BaseSizePx = 12,
            BaseSizePt = PxToPt(12)
        };

    /// <summary>
    /// Column count defaults to 42 for 80 mm rolls and may be overridden.
    /// </summary>
    public static ReceiptRenderOptions For80(int? larguraRealMm = null, int colunas = 42)
        => new()
        {
            LarguraMm = 80,
            LarguraRealMm = larguraRealMm,
            Colunas = colunas,
            BaseSizePx = 12,
            BaseSizePt = PxToPt(12)
        };


}
