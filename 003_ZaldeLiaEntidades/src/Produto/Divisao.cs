/*
 * Defines a Divisao owned by one EmpresaContratante and one TipoUso, with a third-party code, a
 * name and a QuantidadeDivisoes count. It is linked to sizes through TamanhoDivisao rows and to
 * groups through GrupoDivisao rows.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ZaldeLia.Entidades.Produto
{
    public class Divisao
    {
        [Key]
        public int Id { get; set; } // GERADO

        [Required]
        public string CodigoTerceiro { get; set; }

        [Required]
        public string NomeDivisao { get; set; }

        [Required]
        public int QuantidadeDivisoes { get; set; }

        [Required]
        public int IdTipoUso { get; set; }

        [Required]
        public int IdEmpresa { get; set; }

        // ⚙️ Propriedades de navegação
        public virtual TipoUso TipoUso { get; set; }
        public virtual ZaldeLia.Entidades.Empresa.EmpresaContratante Empresa { get; set; }
        /// <summary>
        /// Unlike GrupoDivisoes, this collection has no initializer, so it is null on a new
        /// instance until it is assigned or loaded.
        /// </summary>
        public virtual ICollection<TamanhoDivisao> TamanhoDivisoes { get; set; } // Relacionamento com TamanhoDivisao
        public virtual ICollection<GrupoDivisao> GrupoDivisoes { get; set; } = new List<GrupoDivisao>();
    }
}
