/*
 * Stores one external API connection for a company: provider and display names, client
 * credentials, token, base URL, an active flag and audit fields. A company can hold several of
 * these, reached through its IntegracoesApi collection.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldeLia.Entidades.Empresa
{
    public class EmpresaIntegracaoApi
    {
        [Key]
        public int Id { get; set; }

        [Required]
        public int IdEmpresa { get; set; }

        [Required]
        [MaxLength(60)]
        public string Provedor { get; set; }

        [MaxLength(120)]
        public string Nome { get; set; }

        [MaxLength(300)]
        public string ClientId { get; set; }

        /// <summary>
        /// ClientSecret and Token carry no MaxLength, unlike ClientId and BaseUrl, which are capped
        /// at 300.
        /// </summary>
        public string ClientSecret { get; set; }
        public string Token { get; set; }

        [MaxLength(300)]
        public string BaseUrl { get; set; }

        /// <summary>
        /// New integrations start active.
        /// </summary>
        [Required]
        public bool Ativo { get; set; } = true;

        [Required]
        public DateTime DataCriacao { get; set; } = DateTime.Now;

        public DateTime? DataAlteracao { get; set; }

        [Required]
        public int IdUsuarioCriacao { get; set; }

        public int? IdUsuarioAlteracao { get; set; }

        public virtual Usuario UsuarioCriacao { get; set; }
        public virtual Usuario UsuarioAlteracao { get; set; }
        public virtual EmpresaContratante Empresa { get; set; }
    }
}
