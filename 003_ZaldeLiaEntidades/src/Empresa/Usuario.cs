/*
 * Staff account belonging to a company, with login, type and status. Its creator and last editor
 * are themselves Usuario rows, and the InverseProperty attributes pair each collection with the
 * matching navigation so the two self-links stay separate.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldeLia.Entidades.Empresa
{
    public class Usuario
    {
        /// <summary>
        /// The key is database-generated as an identity column.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }

        [Required]
        public int IdEmpresa { get; set; }


        [Required]
        public string NomeUsuario { get; set; }

        [Required]
        public string Login { get; set; }

        [Required]
        public string Senha { get; set; }

        [Required]
        public TipoUsuario Tipo { get; set; } = TipoUsuario.Empresa; // Enum com os tipos

        /// <summary>
        /// Has no initializer, so a new user starts with false unless it is set.
        /// </summary>
        [Required]
        public bool Status { get; set; }

        [Required]
        public DateTime DataCriacao { get; set; } = DateTime.Now;
        public DateTime? DataAlteracao { get; set; }

        /// <summary>
        /// Nullable, so a user can exist with no creating user recorded.
        /// </summary>
        public int? IdUsuarioCriacao { get; set; }
        public int? IdUsuarioAlteracao { get; set; }

        public virtual EmpresaContratante EmpresaContratante { get; set; }

        /// <summary>
        /// Holds every user whose UsuarioCriacao is this user; AlteradosPorEsteUsuario does the
        /// same for UsuarioAlteracao.
        /// </summary>
        [InverseProperty(nameof(UsuarioCriacao))]
        public virtual ICollection<Usuario> CriadosPorEsteUsuario { get; set; }

        [InverseProperty(nameof(UsuarioAlteracao))]
        public virtual ICollection<Usuario> AlteradosPorEsteUsuario { get; set; }

        public virtual Usuario UsuarioCriacao { get; set; }
        public virtual Usuario UsuarioAlteracao { get; set; }
    }
}

/// <summary>
/// Declared outside the namespace, so it sits in the global namespace. Its values start at 1, so 0
/// matches no member.
/// </summary>
public enum TipoUsuario
{
    Garcom = 1,
    Empresa = 2,
    Administrador = 3,
    Entregador = 4,
    Operador = 5
}
