/*
 * Validates an uploaded image and converts it to a square JPEG of a requested size.
 * ProcessarImagemQuadradaAsync first reads only the header through MagickImageInfo to check the
 * format and dimensions, and only then decodes the pixels. It then center-crops the image to a
 * square, resizes it, flattens transparency onto white, strips metadata and encodes it as JPEG.
 * ExtensaoPermitida is a separate static check on the file name, and the processing method does
 * not call it. Failures surface as InvalidImageContentException or its subclass
 * UnsupportedImageFormatException, carrying Portuguese messages meant for users.
 */
using ZaldeLia.Negocio.Interface;
using ImageMagick;

namespace ZaldeLia.Negocio.Servicos;

public sealed class ImagemProcessamentoService : IImagemProcessamentoService
{
    /// <summary>
    /// 10 × 1024 × 1024 = 10,485,760 bytes, matching the "10 MB" in MensagemTamanhoMaximo.
    /// </summary>
    public const long TamanhoMaximoOriginalBytes = 10L * 1024L * 1024L;
    public const int LarguraPadrao = 600;
    public const int AlturaPadrao = 600;
    public const int QualidadeJpegPadrao = 85;

    public const string MensagemTamanhoMaximo =
        "A imagem é muito grande. Selecione uma imagem de até 10 MB.";

    public const string MensagemFormatoNaoSuportado =
        "Formato de imagem não suportado. Use JPG, PNG ou AVIF.";

    public const string MensagemConteudoInvalido =
        "Arquivo de imagem inválido ou corrompido.";

    /// <summary>
    /// Both limits are checked against the header before the full decode. The pixel cap can bind
    /// first: 10000×7000 is 70M pixels and is rejected, even though each side is under 12000.
    /// </summary>
    private const int MaxDimensaoEntrada = 12000;
    private const long MaxPixelsEntrada = 60_000_000L;

    public static bool ExtensaoPermitida(string fileName)
    {
        // The extension includes the dot, and a name without one matches nothing.
        var ext = Path.GetExtension(fileName);
        return ext != null
            && (ext.Equals(".jpg", StringComparison.OrdinalIgnoreCase)
                || ext.Equals(".jpeg", StringComparison.OrdinalIgnoreCase)
                || ext.Equals(".png", StringComparison.OrdinalIgnoreCase)
                || ext.Equals(".avif", StringComparison.OrdinalIgnoreCase));
    }

    public async Task<ImagemProcessadaResultado> ProcessarImagemQuadradaAsync(
        Stream imagem,
        int largura,
        int altura,
        int qualidadeJpeg,
        CancellationToken cancellationToken = default)
    {
        if (imagem == null || !imagem.CanRead) throw new InvalidImageContentException();
        // A seekable stream is rewound in case the caller already read from it. A stream that
        // cannot seek is copied to memory because it has to be read twice.
        if (imagem.CanSeek) imagem.Position = 0;
        else
        {
            var copia = new MemoryStream();
            await imagem.CopyToAsync(copia, cancellationToken);
            copia.Position = 0;
            imagem = copia;
        }

        MagickImageInfo info;
        try
        {
            info = new MagickImageInfo(imagem);
        }
        catch (MagickMissingDelegateErrorException ex)
        {
            throw new InvalidImageContentException(MensagemConteudoInvalido, ex);
        }
        catch (InvalidImageContentException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new InvalidImageContentException(MensagemConteudoInvalido, ex);
        }

        // The format is detected from the content, not the extension, so a renamed file of another
        // type is rejected here.
        if (!FormatoSuportado(info.Format))
            throw new UnsupportedImageFormatException(
                MensagemFormatoNaoSuportado,
                new NotSupportedException(info.Format.ToString()));

        // In the default unchecked context, a uint above int.MaxValue casts to a negative int and
        // fails the <= 0 check.
        ValidarDimensoesEntrada((int)info.Width, (int)info.Height);

        // Reading the header moved the stream forward, so it must be rewound before the full
        // decode. A stream that cannot seek was copied into memory above, so it can be rewound.
        if (imagem.CanSeek) imagem.Position = 0;

        try
        {
            cancellationToken.ThrowIfCancellationRequested();
            using var image = new MagickImage(imagem);
            // Orientation is applied before cropping so the crop uses the displayed width and
            // height.
            image.AutoOrient();

            // Example: an 800×600 image gives side 600, x 100 and y 0, which keeps the central
            // 600×600.
            var side = (int)Math.Min(image.Width, image.Height);
            var x = (int)((image.Width - side) / 2);
            var y = (int)((image.Height - side) / 2);
            if (image.Width != image.Height)
                image.Crop(new MagickGeometry(x, y, (uint)side, (uint)side)
                {
                    IgnoreAspectRatio = false
                });

            image.Resize((uint)largura, (uint)altura);
            // JPEG has no alpha, so transparent PNG or AVIF pixels are flattened onto white
            // instead of an undefined color.
            image.BackgroundColor = MagickColors.White;
            image.Alpha(AlphaOption.Remove);
            // Metadata is removed only after AutoOrient, so dropping the orientation tag does not
            // undo the rotation.
            image.Strip();
            image.Format = MagickFormat.Jpeg;
            // Out-of-range quality is clamped: 0 becomes 1 and 150 becomes 100.
            image.Quality = (uint)Math.Clamp(qualidadeJpeg, 1, 100);

            return new ImagemProcessadaResultado
            {
                Conteudo = image.ToByteArray(MagickFormat.Jpeg),
                Extensao = ".jpg",
                ContentType = "image/jpeg",
                Largura = largura,
                Altura = altura
            };
        }
        catch (MagickMissingDelegateErrorException ex)
        {
            throw new InvalidImageContentException(MensagemConteudoInvalido, ex);
        }
        catch (InvalidImageContentException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new InvalidImageContentException(MensagemConteudoInvalido, ex);
        }
    }

    /// <summary>
    /// Lists the JPEG and PNG variants Magick.NET may report, so every PNG bit depth is accepted.
    /// </summary>
    private static bool FormatoSuportado(MagickFormat format) =>
        format is MagickFormat.Avif
            or MagickFormat.Jpe or MagickFormat.Jpeg or MagickFormat.Jpg
            or MagickFormat.Pjpeg
            or MagickFormat.Png or MagickFormat.Png24 or MagickFormat.Png32
            or MagickFormat.Png48 or MagickFormat.Png64 or MagickFormat.Png8;

    private static void ValidarDimensoesEntrada(int largura, int altura)
    {
        // Zero or negative sizes use the default "invalid or corrupted" message.
        if (largura <= 0 || altura <= 0)
            throw new InvalidImageContentException();

        if (largura > MaxDimensaoEntrada || altura > MaxDimensaoEntrada
            || (long)largura * altura > MaxPixelsEntrada)
            throw new InvalidImageContentException(
                "A imagem possui dimensões muito grandes.");
    }
}

/// <summary>
/// Catching this type also catches UnsupportedImageFormatException, which derives from it.
/// </summary>
public class InvalidImageContentException : Exception
{
    public InvalidImageContentException()
        : base("Arquivo de imagem inválido ou corrompido.") { }

    public InvalidImageContentException(string message) : base(message) { }

    public InvalidImageContentException(string message, Exception innerException)
        : base(message, innerException) { }
}

public sealed class UnsupportedImageFormatException : InvalidImageContentException
{
    public UnsupportedImageFormatException(string message, Exception innerException)
        : base(message, innerException) { }
}
