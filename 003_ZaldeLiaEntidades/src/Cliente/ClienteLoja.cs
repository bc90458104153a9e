/*
 * Customer account tied to an external login provider and that provider's user id. It is linked to
 * the company where it signed up and navigates to its orders.
 */
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Pedido;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldeLia.Entidades.Cliente
{
    public class ClienteLoja
    {
        [Key]
        public int Id { get; set; }

        [Required]
        public int IdEmpresa { get; set; }

        [Required]
        public string Nome { get; set; } = string.Empty;

        [Required]
        public string Email { get; set; } = string.Empty;

        /// <summary>
        /// New accounts default to the "Google" provider unless it is set.
        /// </summary>
        [Required]
        public string ProvedorLogin { get; set; } = "Google";

        /// <summary>
        /// The empty default only avoids null; RequiredAttribute rejects empty strings by default,
        /// so this must be filled before validation.
        /// </summary>
        [Required]
        public string ProvedorUsuarioId { get; set; } = string.Empty;

        public string? Telefone { get; set; }

        public string? FotoUrl { get; set; }

        /// <summary>
        /// Uses local time, unlike the UtcNow defaults in Cliente.
        /// </summary>
        public DateTime DataCriacao { get; set; } = DateTime.Now;

        public DateTime? DataUltimoLogin { get; set; }

        public bool Status { get; set; } = true;

        /// <summary>Navegação reversa: todos os pedidos deste cliente.</summary>
        public virtual ICollection<Pedido.Pedido> Pedidos { get; set; } = new List<Pedido.Pedido>();

        /// <summary>Navegação para o estabelecimento onde o cliente se cadastrou.</summary>
        [ForeignKey(nameof(IdEmpresa))]
        public virtual EmpresaContratante Empresa { get; set; }
    }
}
