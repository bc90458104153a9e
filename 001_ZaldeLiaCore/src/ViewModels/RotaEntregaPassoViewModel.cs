/*
 * One step of a delivery route, with its order, instruction, distance and duration text, and start
 * and end coordinates.
 */
namespace ZaldeLia.Core.ViewModels
{
    public class RotaEntregaPassoViewModel
    {
        public int Ordem { get; set; }
        public string Instrucao { get; set; } = "";
        public string DistanciaTexto { get; set; } = "";
        public string DuracaoTexto { get; set; } = "";

        public double StartLat { get; set; }
        public double StartLng { get; set; }
        public double EndLat { get; set; }
        public double EndLng { get; set; }
    }
}
