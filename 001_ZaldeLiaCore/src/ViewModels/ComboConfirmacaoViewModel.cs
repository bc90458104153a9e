/*
 * Models a combo confirmation: the combo's identity and total paid, then its steps. Each step
 * holds its chosen items with their own extras, plus step-wide extras. Every string starts as ""
 * or null and every list starts empty.
 */
namespace ZaldeLia.Core.ViewModels;

public class ComboConfirmacaoViewModel
{
    public string Slug { get; set; } = "";
    public int IdCombo { get; set; }
    public string NomeCombo { get; set; } = "";
    public string? DescricaoCombo { get; set; }
    public decimal TotalPago { get; set; }
    public List<ComboConfirmacaoPassoViewModel> Passos { get; set; } = new();
}

public class ComboConfirmacaoPassoViewModel
{
    public int Passo { get; set; }
    /// <summary>
    /// A step may be marked Gratis and still carries its own SubtotalPago and item list.
    /// </summary>
    public bool Gratis { get; set; }
    public decimal SubtotalPago { get; set; }
    public List<ComboConfirmacaoItemViewModel> Itens { get; set; } = new();
    public List<ComboConfirmacaoExtraViewModel> ExtrasGerais { get; set; } = new();
    public string? NomeGrupo { get; set; }
}

public class ComboConfirmacaoItemViewModel
{
    public int Id { get; set; }
    public string Nome { get; set; } = "";
    public decimal Preco { get; set; }
    public List<ComboConfirmacaoExtraViewModel> Extras { get; set; } = new();
}

public class ComboConfirmacaoExtraViewModel
{
    public int Id { get; set; }
    public string Nome { get; set; } = "";
    public int IdGrupoExtra { get; set; }
    public string? NomeGrupoExtra { get; set; }
    public decimal Preco { get; set; }
    /// <summary>
    /// IdItemRef and NomeItemRef are nullable, so an extra may be tied to one item or to none.
    /// </summary>
    public int? IdItemRef { get; set; }
    public string? NomeItemRef { get; set; }
    public bool PorSabor { get; set; }
    /// <summary>
    /// PorSabor and ModalKey are carried as given, with ModalKey null unless set.
    /// </summary>
    public string? ModalKey { get; set; }
}
