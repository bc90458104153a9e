/*
 * Processes an image Stream to a target width, height and JPEG quality, and returns an
 * ImagemProcessadaResultado.
 */
namespace ZaldeLia.Negocio.Interface
{
    public interface IImagemProcessamentoService
    {
        Task<ImagemProcessadaResultado> ProcessarImagemQuadradaAsync(
            Stream imagem,
            int largura,
            int altura,
            int qualidadeJpeg,
            CancellationToken cancellationToken = default);
    }
}
