/*
 * One purchase row per order, linking company, customer and order by required ids. It keeps the
 * order value in its own column.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ZaldeLia.Entidades.Pedido;

namespace ZaldeLia.Entidades.Cliente
{
    public class ClienteHistoricoCompra
    {
        [Key]
        public long Id { get; set; }

        [Required]
        public int IdEmpresa { get; set; }

        [Required]
        public int IdCliente { get; set; }

        [Required]
        public int IdPedido { get; set; }

        [Column(TypeName = "numeric(12,2)")]
        public decimal ValorPedido { get; set; }

        /// <summary>
        /// Defaults to UTC time at construction.
        /// </summary>
        public DateTime DataCompra { get; set; } = DateTime.UtcNow;

        [ForeignKey(nameof(IdEmpresa))]
        public virtual Empresa.EmpresaContratante Empresa { get; set; }

        [ForeignKey(nameof(IdCliente))]
        public virtual Cliente Cliente { get; set; }

        [ForeignKey(nameof(IdPedido))]
        public virtual Pedido.Pedido Pedido { get; set; }
    }
}
