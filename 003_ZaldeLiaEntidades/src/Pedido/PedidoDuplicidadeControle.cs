/*
 * Stores one address fingerprint and one item fingerprint per company, with creation and expiry
 * times, using the same 64-character limit as the fingerprints on Pedido.
 */
using ZaldeLia.Entidades.Empresa;
using System;
using System.ComponentModel.DataAnnotations;

namespace ZaldeLia.Entidades.Pedido
{
    /// <summary>
    /// Reserva leve de fingerprint.
    /// </summary>
    public sealed class PedidoDuplicidadeControle
    {
        public long Id { get; set; }
        public int IdEmpresa { get; set; }
        [StringLength(64)]
        public string FingerprintEndereco { get; set; } = "";
        [StringLength(64)]
        public string FingerprintItens { get; set; } = "";
        /// <summary>
        /// Neither time has a default, so both stay DateTime.MinValue unless set.
        /// </summary>
        public DateTime CriadoEmUtc { get; set; }
        public DateTime ExpiraEmUtc { get; set; }

        public EmpresaContratante? Empresa { get; set; }
    }
}
