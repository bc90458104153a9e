/*
 * Edit form for a version record, validated by data annotations. Name is limited to 80 chars, the
 * channel is limited by regex to prod, hml or dev, and the version to 40 chars. A valid URL is
 * required, and notes are limited to 1000 chars.
 */
using System.ComponentModel.DataAnnotations;

namespace ZaldeLia.Core.ViewModels.VersaoProdVM
{
    public class VersaoProdEditVM
    {
        public int Id { get; set; }

        [Required, StringLength(80)]
        public string Nome { get; set; } = "";

        [Required]
        [RegularExpression("^(prod|hml|dev)$")]
        public string Canal { get; set; } = "prod";

        [Required, StringLength(40)]
        public string Versao { get; set; } = "";

        [Required, Url]
        [Display(Name = "URL da pasta do repositório")]
        public string UrlRepositorio { get; set; } = "";

        [StringLength(1000)]
        public string? Observacao { get; set; }

        public bool Ativo { get; set; }
    }
}
