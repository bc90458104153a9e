/*
 * Links one product, or none when IdProduto is null, to an order item. PedidoItem lists these rows
 * as Sabores, and each row may carry its own PedidoItemExtra rows through Extras.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ZaldeLia.Entidades.Produto;

namespace ZaldeLia.Entidades.Pedido
{
    public class PedidoItemProduto
    {
        [Key]
        public int Id { get; set; }

        [Required]
        public int IdPedidoItem { get; set; }
        
        public int? IdProduto { get; set; }

        // Navigation properties
        [ForeignKey("IdPedidoItem")]
        public virtual PedidoItem PedidoItem { get; set; }
        
        [ForeignKey("IdProduto")]
        public virtual ZaldeLia.Entidades.Produto.Produto Produto { get; set; }
        /// <summary>
        /// Extras is not virtual, unlike the navigations above it.
        /// </summary>
        public ICollection<PedidoItemExtra> Extras { get; set; } = new List<PedidoItemExtra>();
    }
}
