/*
 * Tests the square-image service. Input is converted to a JPEG of the requested size, with
 * transparency filled with white. Streams that can't seek are accepted. Non-images and formats
 * outside the accepted set are refused with distinct exceptions.
 */
using ImageMagick;
using ZaldeLia.Negocio.Servicos;

namespace ZaldeLia.Tests.Negocio;

public class ImagemProcessamentoServiceTests
{
    private readonly ImagemProcessamentoService _servico = new();

    [Fact]
    public async Task Png_retangular_vira_jpeg_quadrado_de_fundo_branco()
    {
        // An 800×600 fully transparent PNG is neither square nor coloured, so the centre pixel
        // shows only the fill.
        using var png = new MagickImage(MagickColors.Transparent, 800, 600) { Format = MagickFormat.Png };
        using var entrada = new MemoryStream(png.ToByteArray());

        var r = await _servico.ProcessarImagemQuadradaAsync(entrada, 300, 300, 85);

        using var saida = new MagickImage(r.Conteudo);
        Assert.Equal((MagickFormat.Jpeg, 300u, 300u), (saida.Format, saida.Width, saida.Height));
        Assert.Equal(("image/jpeg", ".jpg"), (r.ContentType, r.Extensao));
        // The centre pixel is white, so transparent areas are flattened onto white.
        Assert.Equal(MagickColors.White, saida.GetPixels().GetPixel(150, 150).ToColor());
    }

    [Fact]
    public async Task Aceita_png_vindo_de_stream_sem_seek()
    {
        using var png = new MagickImage(MagickColors.Transparent, 800, 600) { Format = MagickFormat.Png };
        using var entrada = new SemSeek(png.ToByteArray());

        var r = await _servico.ProcessarImagemQuadradaAsync(entrada, 300, 300, 85);

        using var saida = new MagickImage(r.Conteudo);
        Assert.Equal((MagickFormat.Jpeg, 300u, 300u), (saida.Format, saida.Width, saida.Height));
    }

    /// <summary>
    /// A MemoryStream that reports CanSeek as false, so the service must read the input without
    /// rewinding it.
    /// </summary>
    private sealed class SemSeek(byte[] dados) : MemoryStream(dados)
    {
        public override bool CanSeek => false;
    }

    [Fact]
    public async Task Recusa_arquivo_que_nao_e_imagem_e_formato_fora_da_lista()
    {
        using var texto = new MemoryStream("isto não é uma imagem"u8.ToArray());
        await Assert.ThrowsAsync<InvalidImageContentException>(() => _servico.ProcessarImagemQuadradaAsync(texto, 600, 600, 85));

        using var gif = new MagickImage(MagickColors.Red, 10, 10) { Format = MagickFormat.Gif };
        using var entrada = new MemoryStream(gif.ToByteArray());
        // A valid GIF is still refused, as an unsupported format rather than invalid content.
        await Assert.ThrowsAsync<UnsupportedImageFormatException>(() => _servico.ProcessarImagemQuadradaAsync(entrada, 600, 600, 85));
    }
}
