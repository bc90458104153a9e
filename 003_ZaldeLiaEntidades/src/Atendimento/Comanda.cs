/*
 * Models a per-company tab (comanda). Comanda holds its number and numbering mode, an optional
 * table or customer link, open, close and cancel audit fields, money totals, and its orders and
 * payments. Each ComandaPagamento belongs to one tab through IdComanda; it can be cancelled and
 * can be kept out of the closing sum. ContadorComandaEmpresa keys on IdEmpresa, so there is one
 * counter row per company, with a running sequence and a daily sequence tied to a date.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZaldeLia.Entidades.Cliente;
using ZaldeLia.Entidades.Pedido;

namespace ZaldeLia.Entidades.Atendimento
{
    public sealed class Comanda
    {
        [Key]
        public long Id { get; set; }

        [Required]
        public int IdEmpresa { get; set; }

        [Required]
        public long Numero { get; set; }

        [Required]
        public ComandaSituacao Situacao { get; set; } = ComandaSituacao.Aberta;

        public TipoNumeracaoComanda TipoNumeracao { get; set; } = TipoNumeracaoComanda.Diaria;

        /// <summary>
        /// Nullable, unlike DataAbertura. It uses the same DateOnly type as
        /// ContadorComandaEmpresa.DataUltimoDiario.
        /// </summary>
        public DateOnly? DataOperacional { get; set; }

        public int? IdMesa { get; set; }

        public int? IdClienteLoja { get; set; }

        public string NomeCliente { get; set; }

        public string TelefoneCliente { get; set; }

        [Required]
        public DateTime DataAbertura { get; set; }

        public DateTime? DataFechamento { get; set; }

        [Required]
        public int IdUsuarioAbertura { get; set; }

        public int? IdUsuarioFechamento { get; set; }

        /// <summary>
        /// Cancelling has its own date, user and reason fields, separate from the closing fields,
        /// so a cancelled tab can leave DataFechamento null.
        /// </summary>
        public DateTime? DataCancelamento { get; set; }

        public int? IdUsuarioCancelamento { get; set; }

        public string MotivoCancelamento { get; set; }

        public decimal ValorSubtotal { get; set; } = 0m;

        public decimal ValorDesconto { get; set; } = 0m;

        public decimal ValorTaxaEntrega { get; set; } = 0m;

        /// <summary>
        /// All four amounts start at 0m, and nothing here ties ValorTotal to the others. Code that
        /// changes the subtotal, discount or delivery fee must recompute the total itself.
        /// </summary>
        public decimal ValorTotal { get; set; } = 0m;

        public ICollection<ZaldeLia.Entidades.Pedido.Pedido> Pedidos { get; set; } =
            new List<ZaldeLia.Entidades.Pedido.Pedido>();

        public ICollection<ComandaPagamento> Pagamentos { get; set; } =
            new List<ComandaPagamento>();

        public Empresa.EmpresaContratante Empresa { get; set; }
        public Empresa.Mesa Mesa { get; set; }
        public ClienteLoja ClienteLoja { get; set; }
        public Empresa.Usuario UsuarioAbertura { get; set; }
        public Empresa.Usuario UsuarioFechamento { get; set; }
    }

    public sealed class ComandaPagamento
    {
        [Key]
        public long Id { get; set; }

        [Required]
        public long IdComanda { get; set; }

        /// <summary>
        /// The optional id sits beside the required FormaPagamento text, so the method name is kept
        /// even when no FormaPagamento row is linked.
        /// </summary>
        public int? IdFormaPagamento { get; set; }

        [Required]
        public string FormaPagamento { get; set; } = string.Empty;

        public decimal Valor { get; set; }

        public decimal? ValorRecebido { get; set; }

        public decimal? Troco { get; set; }

        /// <summary>
        /// Defaults to true, so a new payment counts at closing unless it is turned off.
        /// </summary>
        public bool ConsiderarNoFechamento { get; set; } = true;

        /// <summary>
        /// Payments are flagged as cancelled rather than removed; the next three fields record
        /// when, by whom and why.
        /// </summary>
        public bool Cancelado { get; set; }

        public DateTime? DataCancelamento { get; set; }

        public int? IdUsuarioCancelamento { get; set; }

        public string MotivoCancelamento { get; set; }

        [Required]
        public DateTime DataPagamento { get; set; }

        [Required]
        public int IdUsuario { get; set; }

        public Comanda Comanda { get; set; }
    }

    public sealed class ContadorComandaEmpresa
    {
        [Key]
        public int IdEmpresa { get; set; }

        public long UltimoSequencial { get; set; }

        public DateOnly? DataUltimoDiario { get; set; }

        /// <summary>
        /// Paired with DataUltimoDiario, which is nullable, so a company may have no daily value
        /// recorded yet.
        /// </summary>
        public long UltimoDiario { get; set; }

        public Empresa.EmpresaContratante Empresa { get; set; }
    }

    public enum ComandaSituacao
    {
        Aberta = 1,
        Fechada = 2,
        Cancelada = 3
    }

    public enum OrigemPedido
    {
        /// <summary>
        /// Legado is 0, the default of an int-backed enum, so an unset OrigemPedido reads as
        /// Legado.
        /// </summary>
        Legado = 0,
        ZaldeLiaCliente = 1,
        Administrativo = 2,
        OperadorCaixa = 3,
        Garcom = 4
    }

    public enum TipoNumeracaoComanda
    {
        Diaria = 1,
        Sequencial = 2
    }
}
