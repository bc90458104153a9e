/*
 * Form model for a size. Nome is required, and Ativo starts true, so a new form defaults to
 * active.
 */
using System.ComponentModel.DataAnnotations;

namespace ZaldeLia.Core.ViewModels
{
    public class TamanhoFormViewModel
    {
        public int Id { get; set; }

        [Required(ErrorMessage = "Informe o nome do tamanho.")]
        public string Nome { get; set; } = "";

        public int Ordem { get; set; }

        public string? Descricao { get; set; }

        public bool Ativo { get; set; } = true;
    }
}
