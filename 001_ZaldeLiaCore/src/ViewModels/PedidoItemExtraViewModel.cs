/*
 * One extra chosen on an order item, with its unit and total values, whether it is a general extra
 * and the flavor it is tied to; Quantidade starts at 1.
 */
namespace ZaldeLia.Core.ViewModels;

public class PedidoItemExtraViewModel
{
    public int Id { get; set; }
    public int IdExtra { get; set; }
    public int IdGrupoExtra { get; set; }
    public string NomeExtra { get; set; } = "";
    public string NomeGrupoExtra { get; set; } = "";
    public decimal Quantidade { get; set; } = 1m;
    public decimal ValorUnitario { get; set; }
    public decimal ValorTotal { get; set; }
    public bool EhExtraGeral { get; set; }
    public string? NomeSaborVinculado { get; set; }
}
