/*
 * Defines the contracting company as the central configuration record: legal and address data,
 * contact and Meta Pixel settings, service hours and time zone, digital-menu permissions and
 * limits, audit fields, and navigation to the rows that hang off a company. Opening rules reach it
 * from three places: AtendimentoSemanal for weekday flags, DiasAtendimento for per-weekday hours
 * and CalendarioDiasSemana for specific dates. EmpresaEnderecoBloqueado, declared alongside, holds
 * addresses listed as blocked for a company and is read together with the BloqueiaEnderecosPedido
 * flag.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ZaldeLia.Entidades.Atendimento; // Namespace onde Mesa está localizada

namespace ZaldeLia.Entidades.Empresa
{
    public class EmpresaContratante
    {
        [Key]
        public int Id { get; set; }

        [Required]
        public string NomeFantasia { get; set; }

        [Required]
        public string RazaoSocial { get; set; }

        [Required]
        public string Cnpj { get; set; }

        [Required]
        public string Endereco { get; set; }

        [Required]
        public string Numero { get; set; }
        
        /// <summary>
        /// Complemento, Telefone and the social fields carry no Required attribute, unlike the
        /// address fields above them.
        /// </summary>
        public string Complemento { get; set; }

        [Required]
        public string Bairro { get; set; }

        [Required]
        public string Cidade { get; set; }

        [Required]
        public string Uf { get; set; }

        [Required]
        public string Cep { get; set; }

        /// <summary>
        /// Optional link to an EnderecoCache row, paired with the EnderecoCache navigation further
        /// down.
        /// </summary>
        public long? EnderecoCacheId { get; set; }

        public string Telefone { get; set; }
        public string InstagramEmpresa { get; set; }
        public string WhatsappEmpresa { get; set; }

        [StringLength(150)]
        public string MetaPixelNome { get; set; }

        [StringLength(30)]
        public string MetaPixelId { get; set; }

        /// <summary>
        /// Two independent flags, so the pixel can be switched on with or without the production
        /// flag.
        /// </summary>
        public bool MetaPixelAtivo { get; set; }
        public bool MetaPixelProducao { get; set; }

        // Hora de início do primeiro atendimento do dia
        public TimeSpan? HoraInicioAtendimento { get; set; }
        
        // Hora de fim do último atendimento do dia
        public TimeSpan? HoraFimAtendimento { get; set; }         

        /// <summary>
        /// TimeZoneId has no initializer, so a new instance leaves it null.
        /// </summary>
        public string TimeZoneId { get; set; }

        /// <summary>
        /// A new company numbers its comandas daily unless set otherwise.
        /// </summary>
        public TipoNumeracaoComanda TipoNumeracaoComanda { get; set; } = TipoNumeracaoComanda.Diaria;

        // Autorizações e parâmetros de cardápio digital
        public bool PermiteConsumoLocal { get; set; } = false;
        /// <summary>
        /// Initializers allow delivery and pickup by default, while on-site consumption and manual
        /// address entry start disallowed.
        /// </summary>
        public bool PermiteEntrega { get; set; } = true;
        public bool PermiteRetirada { get; set; } = true;
        public bool PermiteEnderecoManual { get; set; } = false;
        /// <summary>
        /// Average delivery and pickup times are in minutes and stay null when not configured.
        /// </summary>
        public int? TempoMedioEntregaMinutos { get; set; }
        public int? TempoMedioRetiradaMinutos { get; set; }
        /// <summary>
        /// ValorMinimoPedido has no column type annotation, unlike the decimal(10,2) amounts in
        /// CepEmpresa.
        /// </summary>
        public decimal? ValorMinimoPedido { get; set; }
        public bool PermiteEnderecoPadrao { get; set; } = true;
        public bool PermiteLoginGoogle { get; set; }
        public bool ExigeLoginParaPedido { get; set; }
        public bool PermiteQuantidadePedido { get; set; } = true;
        public bool PermiteImagemProduto { get; set; }
        public bool PermiteImagemCombo { get; set; }
        public bool PermiteFiadoPdv { get; set; } = false;
        public bool PedidoJsonSemContadorQuantidade { get; set; } = false;
        public bool BloqueiaPedidosRepetidos { get; set; } = false;
        /// <summary>
        /// Defaults to 360 minutes, six hours, and keeps that value even while
        /// BloqueiaPedidosRepetidos is false.
        /// </summary>
        public int TempoBloqueioPedidoRepetidoMinutos { get; set; } = 360;
        /// <summary>
        /// Pairs with the EnderecosBloqueados collection, which holds the listed addresses.
        /// </summary>
        public bool BloqueiaEnderecosPedido { get; set; } = false;

        /// <summary>
        /// Status has no initializer, so a new company starts with false.
        /// </summary>
        [Required]
        public bool Status { get; set; }
        
        [Required]
        public DateTime DataCriacao { get; set; } = DateTime.Now;
        
        public DateTime? DataAlteracao { get; set; }

        [Required]
        public int IdUsuarioCriacao { get; set; }
        
        public int? IdUsuarioAlteracao { get; set; }
        
        // Propriedade para controlar divisão por média no cardápio
        public bool DivisaoMedia { get; set; } = false;
        
        // Navigation properties
        public virtual Usuario UsuarioCriacao { get; set; }
        public virtual Usuario UsuarioAlteracao { get; set; }
        /// <summary>
        /// A single reference, so each company reaches one AtendimentoSemanal row.
        /// </summary>
        public virtual AtendimentoSemanal AtendimentoSemanal { get; set; }
        /// <summary>
        /// CepsPermitidos has no initializer, so on a freshly constructed company it is null until
        /// assigned or loaded, unlike the collections below that start as empty lists.
        /// </summary>
        public virtual ICollection<CepEmpresa> CepsPermitidos { get; set; }
        public virtual EnderecoCache EnderecoCache { get; set; }
        
        // Navigation property for Mesas with full Comanda references
        public virtual ICollection<Mesa> Mesas { get; set; } = new List<Mesa>();
        public virtual ICollection<TaxaEntregaRegra> TaxasEntregaRegras { get; set; } = new List<TaxaEntregaRegra>();
        public virtual ICollection<EmpresaIntegracaoApi> IntegracoesApi { get; set; } = new List<EmpresaIntegracaoApi>();
        
        // Coleções para regras dinâmicas de atendimento
        public virtual ICollection<DiaAtendimento> DiasAtendimento { get; set; } = new List<DiaAtendimento>();
        public virtual ICollection<CalendarioDiaSemana> CalendarioDiasSemana { get; set; } = new List<CalendarioDiaSemana>();
        
        // Navigation properties para Cliente Loja
        public virtual ICollection<ZaldeLia.Entidades.Cliente.ClienteLoja> ClientesLoja { get; set; } = new List<ZaldeLia.Entidades.Cliente.ClienteLoja>();
        public virtual ICollection<ZaldeLia.Entidades.Cliente.Cliente> Clientes { get; set; } = new List<ZaldeLia.Entidades.Cliente.Cliente>();
        public virtual ICollection<ZaldeLia.Entidades.Atendimento.Comanda> Comandas { get; set; } = new List<ZaldeLia.Entidades.Atendimento.Comanda>();
        public virtual ICollection<EmpresaEnderecoBloqueado> EnderecosBloqueados { get; set; } = new List<EmpresaEnderecoBloqueado>();
    }

    /// <summary>
    /// Sealed, with a long key, UTC timestamps and non-virtual navigations, unlike the company
    /// class above, which uses DateTime.Now and virtual navigations.
    /// </summary>
    public sealed class EmpresaEnderecoBloqueado
    {
        [Key]
        public long Id { get; set; }
        public int IdEmpresa { get; set; }
        public long? EnderecoCacheId { get; set; }
        [StringLength(250)]
        public string Endereco { get; set; } = "";
        [StringLength(30)]
        public string Numero { get; set; } = "";
        [StringLength(150)]
        public string Complemento { get; set; }
        [StringLength(150)]
        public string Bairro { get; set; }
        [StringLength(150)]
        public string Cidade { get; set; }
        [StringLength(2)]
        public string Uf { get; set; }
        [StringLength(10)]
        public string Cep { get; set; }
        [StringLength(500)]
        public string Motivo { get; set; }
        [StringLength(64)]
        public string FingerprintEndereco { get; set; }
        /// <summary>
        /// A new entry starts active, and DataCriacaoUtc is stamped with DateTime.UtcNow.
        /// </summary>
        public bool Ativo { get; set; } = true;
        public DateTime DataCriacaoUtc { get; set; } = DateTime.UtcNow;
        public int IdUsuarioCriacao { get; set; }
        public DateTime? DataAlteracaoUtc { get; set; }
        public int? IdUsuarioAlteracao { get; set; }
        public EmpresaContratante Empresa { get; set; }
        public EnderecoCache EnderecoCache { get; set; }
    }
}
