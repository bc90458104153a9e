/*
 * Defines data for a step-by-step combo wizard. A view model holds the current step with its size,
 * division, product and extra-group options. A DTO family describes a step as sizes, divisions and
 * product sections. PassoAtual and TotalPassos place the step within the combo, and DTO selections
 * start at 0 or false.
 */
namespace ZaldeLia.Core.ViewModels
{
    public class ComboWizardViewModel
    {
        public int IdCombo { get; set; }
        public string NomeCombo { get; set; } = "";
        public string? DescricaoCombo { get; set; }

        public int PassoAtual { get; set; }
        public int TotalPassos { get; set; }

        // seleção atual do passo (extra grátis pode ter IdItemCombo = 0)
        public int IdItemCombo { get; set; }
        public int QuantidadeItem { get; set; }
        public bool Gratis { get; set; }

        /// <summary>
        /// The view model marks no choice with null, whereas ComboWizardPassoDTO uses plain int
        /// fields that start at 0.
        /// </summary>
        public int? IdTamanhoSelecionado { get; set; }
        public int? IdDivisaoSelecionada { get; set; }

        // Opções de tamanho
        public List<TamanhoCardapioViewModel> Tamanhos { get; set; } = new();

        // Opções de produto
        public List<ProdutoCardapioViewModel> Produtos { get; set; } = new();
        public List<DivisaoCardapioViewModel> Divisoes { get; set; } = new();
        public List<GrupoProdutosCardapioViewModel> ProdutosPorGrupo { get; set; } = new();
        public List<ComboWizardExtraBotaoViewModel> ExtrasBotoes { get; set; } = new();
    }

    /// <summary>
    /// Describes one extra group: its name, optional description, an optional maximum that is null
    /// when none is set, and the PermiteUsoSabor flag.
    /// </summary>
    public class ComboWizardExtraBotaoViewModel
    {
        public int IdGrupoExtra { get; set; }
        public string NomeGrupoExtra { get; set; } = "";
        public string? Descricao { get; set; }
        public int? QuantidadeMaxima { get; set; }
        public bool PermiteUsoSabor { get; set; }
    }

    /// <summary>
    /// Holds one product option, with its text fields defaulting to empty strings so a view can
    /// print them without null checks.
    /// </summary>
    public class ComboWizardOpcaoViewModel
    {
        public int IdProduto { get; set; }
        public string Nome { get; set; } = "";
        public string Descricao { get; set; } = "";

        // já vem pronto pra UI
        public string PrecoLabel { get; set; } = "";
        public decimal PrecoValor { get; set; }
    }
    public class ComboWizardPassoDTO
    {
        public int IdCombo { get; set; }
        public string NomeCombo { get; set; } = "";
        public int PassoAtual { get; set; }
        public int TotalPassos { get; set; }

        public int IdItem { get; set; }                 // ComboPasso.Id (ex.: 388 Drink)
        public int QuantidadeItem { get; set; }         // ComboPasso.Quantidade (ex.: 2 sabores)

        // Seleções iniciais (default)
        public int IdTamanhoSelecionado { get; set; }   // geralmente vem 0 e o render escolhe o primeiro
        public int IdDivisaoSelecionada { get; set; }   // geralmente vem 0 e o render escolhe o primeiro

        public List<ComboWizardTamanhoDTO> Tamanhos { get; set; } = new();
        public List<ComboWizardDivisaoDTO> Divisoes { get; set; } = new();

        /// <summary>
        /// Each section gathers the step's products under one product group, and the list starts
        /// empty.
        /// </summary>
        public List<ComboWizardSecaoDTO> Secoes { get; set; } = new();
    }

    public class ComboWizardTamanhoDTO
    {
        public int Id { get; set; }
        public string Nome { get; set; } = "";

        // DTO neutro: a UI decide a primeira seleção
        public bool Selecionado { get; set; } = false;
    }

    public class ComboWizardDivisaoDTO
    {
        public int Id { get; set; }
        public string Nome { get; set; } = "";

        public int MaxSabores { get; set; }             // Qt_Maxima_Sabor
        public int TipoUso { get; set; }                // Tipo_Uso_Fracao
        public bool Selecionado { get; set; } = false;  // decide UI
    }

    public class ComboWizardSecaoDTO
    {
        public int IdGrupoProduto { get; set; }
        public string NomeGrupo { get; set; } = "";
        public List<ComboWizardProdutoDTO> Produtos { get; set; } = new();
        /// <summary>
        /// DivisoesPermitidas starts as an empty list of plain int values.
        /// </summary>
        public List<int> DivisoesPermitidas { get; set; } = new();
    }
}
