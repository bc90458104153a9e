namespace ZaldeLia.Core.ViewModels
{
    public class ItemPedidoResumoViewModel
    {
        public string Nome { get; set; } = ""; // valor padrão
        public int Id { get; set; }

        // Alias usado em partials/visões: item.ExtraId
        public int ExtraId
        {
            // Alias over Id; setting either changes both.
            get => Id;
            set => Id = value;
        }

        public int? IdSabor { get; set; }
        public string? NomeSabor { get; set; }
        public int? IdGrupoExtra { get; set; }
        public string? NomeGrupoExtra { get; set; }
        public int? Etapa { get; set; }
        public decimal Preco { get; set; }

        // Preço original (antes da promoção)
        public decimal PrecoOriginal { get; set; }

        // Preço com desconto
        public decimal PrecoComDesconto { get; set; }

        // Flag para facilitar verificação na view
        public bool HasPromocao { get; set; }

        // Percentual de desconto
        public decimal PercentualDesconto { get; set; }
    }
}
