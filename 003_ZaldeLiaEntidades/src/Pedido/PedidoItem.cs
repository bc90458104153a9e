using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldeLia.Entidades.Pedido
{
    /// <summary>
    /// One ordered line: a group with optional size, quantity and unit/total values, plus its
    /// flavours and extras. Cancellation marks the line instead of deleting it.
    /// </summary>
    public class PedidoItem
    {
        [Key]
        public int Id { get; set; }

        [Required]
        public int IdPedido { get; set; }
        
        [Required]
        public int IdGrupo { get; set; }

        /// <summary>Ids dos grupos selecionados no combo (ex: "3,5,9"). Null para pedidos legados com grupo único.</summary>
        public string IdGruposConcat { get; set; }

        /// <summary>Código de agrupamento para fatiamento pizza (ex: "8802,3201"). Usado pelo ZaldeLiaAPI para agrupar grupos divididos.</summary>
        public string CodigoAgrupamento { get; set; }

        /// <summary>Concatenação do CodigoTerceiro de cada grupo (ex: "8802,3201"). Usado pelo ZaldeLiaAPI para agrupar grupos divididos.</summary>
        public string CodigoTerceiroGrupos { get; set; }
        
        public int? IdDivisao { get; set; }
        
        [Required]
        public string NomeGrupo { get; set; }
        
        public int? IdTamanho { get; set; }
        public string NomeTamanho { get; set; }
        
        /// <summary>
        /// Defaults to 1. Nothing here checks ValorTotal against Quantidade times ValorUnitario, so
        /// whoever sets one must keep the other in step.
        /// </summary>
        [Required]
        public int Quantidade { get; set; } = 1;
        
        [Required]
        public decimal ValorUnitario { get; set; }
        
        [Required]
        public decimal ValorTotal { get; set; }
        
        /// <summary>
        /// When true, MotivoCancelamento, DataCancelamento and IdUsuarioCancelamento record who
        /// cancelled, when and why. Those fields stay null while this is false.
        /// </summary>
        public bool Cancelado { get; set; } = false;
        public string? MotivoCancelamento { get; set; }
        public DateTime? DataCancelamento { get; set; }
        public int? IdUsuarioCancelamento { get; set; }
        
        public string? Observacoes { get; set; }

        // --- Campos de Item de Combo ---
        public bool EhCombo { get; set; } = false;
        public int? IdCombo { get; set; }
        public int? ComboOrdem { get; set; }
        public int? IdComboItem { get; set; }
        public int? ComboItemOrdem { get; set; }
        public string? ComboNome { get; set; }

        // Relacionamentos
        public virtual Pedido Pedido { get; set; }
        /// <summary>
        /// Starts as an empty list, so code can add flavours without a null check on new instances.
        /// </summary>
        public virtual ICollection<PedidoItemProduto> Sabores { get; set; } = new List<PedidoItemProduto>();
        public virtual ICollection<PedidoItemExtra> Extras { get; set; } = new List<PedidoItemExtra>();
        public virtual ZaldeLia.Entidades.Empresa.Usuario UsuarioCancelamento { get; set; }
    }
}
