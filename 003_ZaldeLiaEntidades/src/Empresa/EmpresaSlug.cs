/*
 * Maps a Slug string to one company through IdEmpresa and the Empresa navigation.
 */
using System.ComponentModel.DataAnnotations;

namespace ZaldeLia.Entidades.Empresa
{
    public class EmpresaSlug
    {
        [Key]
        public int Id { get; set; }
        public string Slug { get; set; }
        public int IdEmpresa { get; set; }
        public virtual EmpresaContratante Empresa { get; set; }
    }
}
