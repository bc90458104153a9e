/*
 * Defines two persisted entities. CupomDesconto is a company discount coupon with a type, an
 * amount, a validity window and usage counters. Pedido is an order with customer data, delivery
 * address and route, table or tab links, payment and totals, items and cancellation data. A Pedido
 * may point to a CupomDesconto through IdCupomDesconto. Money fields map to numeric(12,2) columns,
 * and virtual navigation properties sit beside their foreign key ids.
 */
using ZaldeLia.Entidades.Atendimento;
using ZaldeLia.Entidades.Cliente;
using ZaldeLia.Entidades.Empresa;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldeLia.Entidades.Pedido
{
    public class CupomDesconto
    {
        [Key]
        public int Id { get; set; }

        [Required]
        public int IdEmpresa { get; set; }

        /// <summary>
        /// Required with an 80-character cap; the null! initialiser only silences nullable
        /// warnings, so a new coupon has no code until one is assigned.
        /// </summary>
        [Required]
        [MaxLength(80)]
        public string Codigo { get; set; } = null!;

        [MaxLength(120)]
        public string? Nome { get; set; }

        [Required]
        public TipoDescontoCupom TipoDesconto { get; set; } = TipoDescontoCupom.Valor;

        /// <summary>
        /// numeric(12,2) holds up to ten integer digits and two decimals; for example, 15.5 is
        /// stored as 15.50.
        /// </summary>
        [Required]
        [Column(TypeName = "numeric(12,2)")]
        public decimal ValorDesconto { get; set; }

        [Column(TypeName = "numeric(12,2)")]
        public decimal? ValorMinimoPedido { get; set; }

        public DateTime? DataInicio { get; set; }

        public DateTime? DataFim { get; set; }

        public bool Status { get; set; } = true;

        public bool DisponivelOnline { get; set; } = true;

        public bool Excluido { get; set; }

        /// <summary>
        /// Nullable, unlike UsosRealizados, which is a plain count that starts at zero.
        /// </summary>
        public int? LimiteUsoTotal { get; set; }

        public int UsosRealizados { get; set; }

        public int Ordem { get; set; }

        [MaxLength(250)]
        public string? Descricao { get; set; }

        /// <summary>
        /// Defaults to the local clock time at construction.
        /// </summary>
        [Required]
        public DateTime DataCriacao { get; set; } = DateTime.Now;

        public DateTime? DataAlteracao { get; set; }

        [Required]
        public int IdUsuarioCriacao { get; set; }

        public int? IdUsuarioAlteracao { get; set; }
    }

    public class Pedido
    {
        [Key]
        public int Id { get; set; }

        [Required]
        public int IdEmpresa { get; set; }

        public string? NomeCliente { get; set; }

        public string? TelefoneCliente { get; set; }

        [Required]
        public bool CpfNaNota { get; set; } = false;

        public string? CpfCliente { get; set; }

        public int? IdCliente { get; set; }

        /// <summary>
        /// ForeignKey names IdCliente as the key of this navigation, and the nullable id lets an
        /// order exist without a linked Cliente.
        /// </summary>
        [ForeignKey("IdCliente")]
        public virtual Cliente.Cliente Cliente { get; set; }

        public string? EnderecoEntrega { get; set; }

        public string? NumeroEntrega { get; set; }

        public string? ComplementoEntrega { get; set; }

        public string? BairroEntrega { get; set; }

        public string? CidadeEntrega { get; set; }

        public string? UfEntrega { get; set; }

        public string? CepEntrega { get; set; }

        public int? IdEnderecoManual { get; set; }

        public virtual EnderecoManual EnderecoManual { get; set; }

        public long? EnderecoCacheId { get; set; }

        public virtual EnderecoCache EnderecoCache { get; set; }

        /// <summary>
        /// Mapped to a jsonb column, so the route JSON is stored as PostgreSQL binary JSON.
        /// </summary>
        [Column(TypeName = "jsonb")]
        public string? RotaEntregaJson { get; set; }

        public string? RotaEntregaProvider { get; set; }

        public double? RotaEntregaKm { get; set; }

        public double? RotaEntregaMin { get; set; }

        public int? IdMesa { get; set; }

        [ForeignKey("IdMesa")]
        public virtual ZaldeLia.Entidades.Empresa.Mesa Mesa { get; set; }

        public long? IdComanda { get; set; }

        public virtual Comanda Comanda { get; set; }

        /// <summary>
        /// Required on value types such as DateTime, bool and int never rejects anything because
        /// they cannot be null; here the UTC default supplies the value.
        /// </summary>
        [Required]
        public DateTime DataPedido { get; set; } = DateTime.UtcNow;

        [Required]
        public TipoPedido TipoPedido { get; set; } = TipoPedido.CriadoPorCliente;

        [Required]
        public string Status { get; set; } = "ABERTO";

        /// <summary>
        /// FormaPagamento and TipoEntrega have no initialiser, so they start null and Required
        /// fails validation until they are set.
        /// </summary>
        [Required]
        public string FormaPagamento { get; set; }

        public string? CodigoTerceiroFormaPagamento { get; set; }

        /// <summary>
        /// Fees, change and totals all use the same two-decimal numeric(12,2) column type.
        /// </summary>
        [Column(TypeName = "numeric(12,2)")]
        public decimal? ValorTaxaFormaPagamento { get; set; }

        [Required]
        public bool QuerTroco { get; set; }

        [Column(TypeName = "numeric(12,2)")]
        public decimal? ValorTaxaEntrega { get; set; }

        [Column(TypeName = "numeric(12,2)")]
        public decimal? ValorTroco { get; set; }

        [Required]
        public string TipoEntrega { get; set; }

        [Required]
        public OrigemPedido Origem { get; set; } = OrigemPedido.ZaldeLiaCliente;

        public string? Observacoes { get; set; }

        public int? IdCupomDesconto { get; set; }

        public virtual CupomDesconto CupomDesconto { get; set; }

        [Required]
        [Column(TypeName = "numeric(12,2)")]
        public decimal ValorTotal { get; set; }

        /// <summary>
        /// Has no Required, but as a non-nullable decimal it starts at 0 until set.
        /// </summary>
        [Column(TypeName = "numeric(12,2)")]
        public decimal ValorDescontoAplicado { get; set; }

        public bool CanceladoPorCancelamentoComanda { get; set; } = false;

        [Required]
        public DateTime DataCriacao { get; set; } = DateTime.UtcNow;

        public DateTime? DataAlteracao { get; set; }

        /// <summary>
        /// Both fingerprints are capped at 64 characters, the same cap PedidoDuplicidadeControle
        /// puts on its fingerprint fields.
        /// </summary>
        [StringLength(64)]
        public string? FingerprintEndereco { get; set; }

        [StringLength(64)]
        public string? FingerprintItens { get; set; }

        [Required]
        public int IdUsuarioCriacao { get; set; }

        public int? IdUsuarioAlteracao { get; set; }

        /// <summary>
        /// Starts as an empty list, so items can be added to a new order directly.
        /// </summary>
        public virtual ICollection<PedidoItem> Itens { get; set; } = new List<PedidoItem>();

        /// <summary>
        /// Required cannot fail on an int, so a new order simply starts at 0 here.
        /// </summary>
        [Required]
        public int StatusZaldeliaAutomation { get; set; }

        public DateTime? DataCancelamentoUtc { get; set; }

        public int? UsuarioCancelamentoId { get; set; }

        public string? MotivoCancelamento { get; set; }

        public bool TemCombo { get; set; }

        public int? IdClienteLoja { get; set; }

        public virtual ClienteLoja? ClienteLoja { get; set; }

        public virtual ZaldeLia.Entidades.Empresa.Usuario UsuarioCriacao { get; set; }

        public virtual ZaldeLia.Entidades.Empresa.Usuario UsuarioAlteracao { get; set; }

        public virtual ZaldeLia.Entidades.Empresa.EmpresaContratante EmpresaContratante { get; set; }
    }
}
