using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ZaldeLia.Entidades.Cliente;
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Pedido;

#pragma warning disable CS1591
namespace ZaldeLia.Entidades.Atendimento
{
    /// <summary>
    /// Atendimento presencial aberto no frente de caixa.
    /// </summary>
    public class AtendimentoPresencial
    {
        /// <summary>
        /// An in-person service at the counter, a table or a tab, grouping orders and payments
        /// until it is finished.
        /// </summary>
        [Key]
        public long Id { get; set; }

        [Required]
        public int IdEmpresa { get; set; }

        /// <summary>
        /// Tipo sets which link is filled: IdMesa for Mesa, NumeroComanda for Comanda, neither for
        /// Balcao.
        /// </summary>
        [Required]
        public TipoAtendimentoPresencial Tipo { get; set; }

        public int? IdMesa { get; set; }

        /// <summary>
        /// Text, not a link to Comanda, so it keeps whatever number the staff typed, at most 30
        /// characters.
        /// </summary>
        [StringLength(30)]
        public string? NumeroComanda { get; set; }

        public int? IdClienteLoja { get; set; }

        /// <summary>
        /// Operador de caixa responsável pelo atendimento, quando houver caixa aberto.
        /// </summary>
        public long? IdCaixaOperador { get; set; }

        /// <summary>
        /// Moves from Aberto, optionally through FechamentoSolicitado, to Finalizado or Cancelado.
        /// </summary>
        [Required]
        public StatusAtendimentoPresencial Status { get; set; }
            = StatusAtendimentoPresencial.Aberto;

        [Required]
        public DateTime DataAbertura { get; set; }

        public DateTime? DataFechamento { get; set; }

        [Required]
        public int IdUsuarioAbertura { get; set; }

        public int? IdUsuarioFechamento { get; set; }

        /// <summary>
        /// Stored, not computed from Pedidos, so it must be updated whenever an order is linked or
        /// removed.
        /// </summary>
        public decimal ValorTotal { get; set; }

        /// <summary>
        /// Starts at 1 and goes up on each change, so concurrent edits from waiters and cashier can
        /// be detected by comparing it.
        /// </summary>
        public int Versao { get; set; } = 1;

        public virtual Mesa Mesa { get; set; }
        public virtual ClienteLoja ClienteLoja { get; set; }
        public virtual CaixaOperador CaixaOperador { get; set; }
        public virtual ICollection<AtendimentoPresencialPedido> Pedidos { get; set; }
            = new List<AtendimentoPresencialPedido>();
        public virtual ICollection<AtendimentoPresencialPagamento> Pagamentos { get; set; }
            = new List<AtendimentoPresencialPagamento>();
    }

    /// <summary>
    /// Vínculo entre atendimento presencial e pedido.
    /// </summary>
    public class AtendimentoPresencialPedido
    {
        /// <summary>
        /// Link row, so one service can gather orders launched by different users at different
        /// times.
        /// </summary>
        [Key]
        public long Id { get; set; }

        [Required]
        public long IdAtendimentoPresencial { get; set; }

        [Required]
        public int IdPedido { get; set; }

        [Required]
        public int IdUsuarioLancamento { get; set; }

        [Required]
        public DateTime DataLancamento { get; set; }

        public virtual AtendimentoPresencial AtendimentoPresencial { get; set; }
        public virtual Pedido.Pedido Pedido { get; set; }
    }

    /// <summary>
    /// Pagamento de atendimento presencial.
    /// </summary>
    public class AtendimentoPresencialPagamento
    {
        [Key]
        public long Id { get; set; }

        [Required]
        public long IdAtendimentoPresencial { get; set; }

        /// <summary>
        /// Payment method kept as text, with no link to FormaPagamento, so renaming a method does
        /// not alter past payments.
        /// </summary>
        [Required]
        [StringLength(60)]
        public string FormaPagamento { get; set; } = string.Empty;

        [Column(TypeName = "numeric(12,2)")]
        public decimal Valor { get; set; }

        /// <summary>
        /// Cash only: received 100, Valor 73, Troco 27.
        /// </summary>
        [Column(TypeName = "numeric(12,2)")]
        public decimal? ValorRecebido { get; set; }

        [Column(TypeName = "numeric(12,2)")]
        public decimal? Troco { get; set; }

        [Required]
        public DateTime DataPagamento { get; set; }

        [Required]
        public int IdUsuario { get; set; }

        /// <summary>
        /// Sessão de caixa que recebeu o pagamento, quando houver.
        /// </summary>
        public long? IdCaixaOperador { get; set; }

        public virtual AtendimentoPresencial AtendimentoPresencial { get; set; }
        public virtual CaixaOperador CaixaOperador { get; set; }
    }

    /// <summary>
    /// Sessão do caixa do dia: o operador abre o dia informando o troco inicial
    /// (dinheiro em mãos) e fecha informando o total recebido em espécie.
    /// </summary>
    public class CaixaOperador
    {
        /// <summary>
        /// One register session per operator; Status Aberto means the session can still receive
        /// payments.
        /// </summary>
        [Key]
        public long Id { get; set; }

        public int IdEmpresa { get; set; }

        public int IdUsuarioAbertura { get; set; }

        public int? IdUsuarioFechamento { get; set; }

        public StatusCaixaOperador Status { get; set; }

        public DateTime DataAbertura { get; set; }

        public DateTime? DataFechamento { get; set; }

        /// <summary>
        /// Troco inicial: dinheiro que o operador colocou na gaveta
        /// ao abrir o caixa.
        /// </summary>
        public decimal ValorInicial { get; set; }

        /// <summary>
        /// Total em dinheiro que o operador declarou na gaveta ao
        /// fechar o caixa.
        /// </summary>
        public decimal ValorFinalInformado { get; set; }

        /// <summary>
        /// Total calculado pelo sistema para o fechamento.
        /// </summary>
        public decimal ValorFinalCalculado { get; set; }

        public string? ObservacaoAbertura { get; set; }

        public string? ObservacaoFechamento { get; set; }

        /// <summary>
        /// Version counter for concurrent updates, as in AtendimentoPresencial.
        /// </summary>
        public int Versao { get; set; } = 1;

        public virtual EmpresaContratante Empresa { get; set; }
        public virtual ZaldeLia.Entidades.Empresa.Usuario UsuarioAbertura { get; set; }
        public virtual ZaldeLia.Entidades.Empresa.Usuario UsuarioFechamento { get; set; }
        public virtual ICollection<AtendimentoPresencial> Atendimentos { get; set; }
            = new List<AtendimentoPresencial>();
        public virtual ICollection<AtendimentoPresencialPagamento> Pagamentos { get; set; }
            = new List<AtendimentoPresencialPagamento>();
    }

    public enum StatusCaixaOperador
    {
        Aberto = 1,
        Fechado = 2,
        Cancelado = 3
    }

    public enum TipoAtendimentoPresencial
    {
        Balcao = 1,
        Mesa = 2,
        Comanda = 3
    }

    public enum StatusAtendimentoPresencial
    {
        Aberto = 1,
        FechamentoSolicitado = 2,
        Finalizado = 3,
        Cancelado = 4
    }
}
#pragma warning restore CS1591
