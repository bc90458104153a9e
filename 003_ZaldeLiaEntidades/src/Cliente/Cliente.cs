/*
 * Customer record owned by one company. It holds contact and address data, a credit-sale (fiado)
 * limit with running open and purchased totals, and creation and change audit fields. It links to
 * an optional address cache row, its purchase history and its orders.
 */
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Pedido;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldeLia.Entidades.Cliente
{
    public class Cliente
    {
        [Key]
        public int Id { get; set; }

        [Required]
        public int IdEmpresa { get; set; }

        [Required]
        [StringLength(150)]
        public string Nome { get; set; } = string.Empty;

        /// <summary>
        /// Fourteen characters fit a CPF written with punctuation (11 digits plus 3 separators).
        /// </summary>
        [StringLength(14)]
        public string Cpf { get; set; }

        [StringLength(20)]
        public string Telefone { get; set; }

        [StringLength(250)]
        public string Endereco { get; set; }

        /// <summary>
        /// Eight characters hold a CEP as bare digits with no hyphen.
        /// </summary>
        [StringLength(8)]
        public string Cep { get; set; }

        [StringLength(20)]
        public string Numero { get; set; }

        [StringLength(150)]
        public string Complemento { get; set; }

        [StringLength(100)]
        public string Bairro { get; set; }

        [StringLength(100)]
        public string Cidade { get; set; }

        [StringLength(2)]
        public string Uf { get; set; }

        public long? EnderecoCacheId { get; set; }

        /// <summary>
        /// numeric(12,2) allows up to 10 integer digits and 2 decimals. Nothing in this class keeps
        /// ValorFiadoEmAberto at or below this limit.
        /// </summary>
        [Column(TypeName = "numeric(12,2)")]
        public decimal ValorMaximoFiado { get; set; }

        [Column(TypeName = "numeric(12,2)")]
        public decimal ValorFiadoEmAberto { get; set; }

        [Column(TypeName = "numeric(12,2)")]
        public decimal ValorTotalComprado { get; set; }

        public bool Ativo { get; set; } = true;

        /// <summary>
        /// The initializer runs when the object is built and takes UTC time.
        /// </summary>
        public DateTime DataCriacao { get; set; } = DateTime.UtcNow;

        public DateTime? DataAlteracao { get; set; }

        public int IdUsuarioCriacao { get; set; }

        public int? IdUsuarioAlteracao { get; set; }

        [ForeignKey(nameof(IdEmpresa))]
        public virtual EmpresaContratante Empresa { get; set; }

        [ForeignKey(nameof(EnderecoCacheId))]
        public virtual EnderecoCache EnderecoCache { get; set; }

        public virtual ICollection<ClienteHistoricoCompra> HistoricoCompras { get; set; } = new List<ClienteHistoricoCompra>();

        public virtual ICollection<Pedido.Pedido> Pedidos { get; set; } = new List<Pedido.Pedido>();
    }
}
