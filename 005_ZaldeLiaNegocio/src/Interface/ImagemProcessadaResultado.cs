/*
 * Carries an image's bytes, file extension, content type and two integer dimensions, all required
 * and settable only at initialization.
 */
namespace ZaldeLia.Negocio.Interface
{
    public sealed class ImagemProcessadaResultado
    {
        public required byte[] Conteudo { get; init; }
        public required string Extensao { get; init; }
        public required string ContentType { get; init; }
        public required int Largura { get; init; }
        public required int Altura { get; init; }
    }
}
