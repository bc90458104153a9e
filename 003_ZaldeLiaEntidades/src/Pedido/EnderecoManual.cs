/*
 * Records an address entered by hand for a company, with optional coordinates, the provider that
 * checked it, a verified flag, a validation key and a UTC creation time.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ZaldeLia.Entidades.Cliente;
using ZaldeLia.Entidades.Empresa;

namespace ZaldeLia.Entidades.Pedido
{
    public class EnderecoManual
    {
        [Key]
        public int Id { get; set; }

        [Required]
        public int IdEmpresa { get; set; }

        [MaxLength(256)]
        public string? Endereco { get; set; }

        [MaxLength(32)]
        public string? Numero { get; set; }

        [MaxLength(128)]
        public string? Complemento { get; set; }

        [MaxLength(128)]
        public string? Bairro { get; set; }

        [MaxLength(128)]
        public string? Cidade { get; set; }

        /// <summary>
        /// Estado holds a state code of at most two letters.
        /// </summary>
        [MaxLength(2)]
        public string? Estado { get; set; }

        [MaxLength(16)]
        public string? Cep { get; set; }

        /// <summary>
        /// numeric(10,6) keeps six decimal places and four integer digits, enough for any latitude
        /// or longitude, e.g. -23.550520.
        /// </summary>
        [Column(TypeName = "numeric(10,6)")]
        public decimal? Latitude { get; set; }

        [Column(TypeName = "numeric(10,6)")]
        public decimal? Longitude { get; set; }

        [MaxLength(32)]
        public string? Provider { get; set; }

        /// <summary>
        /// A new address starts unverified.
        /// </summary>
        public bool IsVerified { get; set; } = false;

        [MaxLength(256)]
        public string? ValidatedKey { get; set; }

        [Required]
        public DateTime CreatedAtUtc { get; set; } = DateTime.UtcNow;

    }
}
