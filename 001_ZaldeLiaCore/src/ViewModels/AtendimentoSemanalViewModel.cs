/*
 * Holds a seven-flag weekly pattern, one boolean per day of the week, for the company identified
 * by IdEmpresa, with every flag false by default.
 */
namespace ZaldeLia.Core.ViewModels
{
    public class AtendimentoSemanalViewModel
    {
        public int IdEmpresa { get; set; }

        public bool Segunda { get; set; }
        public bool Terca { get; set; }
        public bool Quarta { get; set; }
        public bool Quinta { get; set; }
        public bool Sexta { get; set; }
        public bool Sabado { get; set; }
        public bool Domingo { get; set; }
    }
}
