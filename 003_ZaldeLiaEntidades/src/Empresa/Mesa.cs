using ZaldeLia.Entidades.Atendimento;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldeLia.Entidades.Empresa
{
    /// <summary>
    /// Mesa física de um estabelecimento.
    /// </summary>
    public class Mesa
    {
        /// <summary>
        /// Identificador único da mesa.
        /// </summary>
        [Key]
        public int Id { get; set; }

        /// <summary>
        /// Número da mesa dentro do estabelecimento.
        /// </summary>
        [Required]
        public int Numero { get; set; }

        /// <summary>
        /// Nome opcional da mesa.
        /// </summary>
        [MaxLength(100)]
        public string Nome { get; set; }

        /// <summary>
        /// Estabelecimento dono da mesa.
        /// </summary>
        [Required]
        public int IdEmpresa { get; set; }

        /// <summary>
        /// Navegação para o estabelecimento dono da mesa.
        /// </summary>
        [ForeignKey(nameof(IdEmpresa))]
        public EmpresaContratante Empresa { get; set; }

        /// <summary>
        /// Indica se a mesa está ativa.
        /// </summary>
        public bool Ativo { get; set; } = true;

        /// <summary>
        /// Comandas associadas à mesa.
        /// </summary>
        public virtual ICollection<Comanda> Comandas { get; set; } = new List<Comanda>();
    }
}
