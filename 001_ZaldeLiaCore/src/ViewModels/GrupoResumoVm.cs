using ZaldeLia.Entidades.Produto;

namespace ZaldeLia.Core.ViewModels
{
    /// <summary>
    /// Group summary for the menu navigation.
    /// </summary>
    public class GrupoResumoVm
    {
        public int Id { get; set; }

        public string Nome { get; set; } = "";

        /// <summary>Subtítulo opcional do grupo.</summary>
        public string Descricao { get; set; }

        public int Ordem { get; set; }

        /// <summary>
        /// Caminho da imagem do grupo.
        /// </summary>
        public string ImagemUrl { get; set; }

        /// <summary>
        /// Hash da seção.
        /// </summary>
        public string Hash { get; set; } = "";
    }
}
