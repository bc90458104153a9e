/*
 * Names a usage type and groups its Divisao records in a list that starts empty.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ZaldeLia.Entidades.Produto
{
    public class TipoUso
    {
        [Key]
        public int Id { get; set; }

        [Required]
        public string Nome { get; set; }

        public virtual ICollection<Divisao> Divisoes { get; set; } = new List<Divisao>();
    }
}
