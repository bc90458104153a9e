/*
 * Records one extra chosen on an order item, with the extra and group names stored on the row,
 * quantity, unit and total values, and links to the extra, its group and the order item. An extra
 * can also point to one flavor through IdPedidoItemProduto, and PedidoItemProduto lists such
 * extras in its Extras collection.
 */
using System.ComponentModel.DataAnnotations;

namespace ZaldeLia.Entidades.Pedido
{
    public class PedidoItemExtra
    {
        [Key]
        public int Id { get; set; }

        [Required]
        public int IdPedidoItem { get; set; }
        
        public int? IdPedidoItemProduto { get; set; }
        public string? NomeSaborVinculado { get; set; }
        
        [Required]
        public int IdExtra { get; set; }
        
        [Required]
        public int IdGrupoExtra { get; set; }
        
        [Required]
        public string NomeExtra { get; set; }
        
        [Required]
        public string NomeGrupoExtra { get; set; }
        
        public bool EhExtraGeral { get; set; } = true;
        
        [Required]
        public int Quantidade { get; set; } = 1;
        
        [Required]
        public decimal ValorUnitario { get; set; }
        
        /// <summary>
        /// ValorTotal is stored rather than computed here, so two units at 3.50 need 7.00 set
        /// explicitly.
        /// </summary>
        [Required]
        public decimal ValorTotal { get; set; }

        // Navigation properties
        public virtual PedidoItem PedidoItem { get; set; }
        public virtual PedidoItemProduto PedidoItemProduto { get; set; }

        // Navigation properties básicas
        public virtual ZaldeLia.Entidades.Produto.Extra Extra { get; set; }
        public virtual ZaldeLia.Entidades.Produto.GrupoExtra GrupoExtra { get; set; }
    }
}
