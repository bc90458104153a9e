/*
 * Carries a route's distance in km, duration in minutes and its shape for map drawing.
 */
namespace ZaldeLia.Core.DTOs.RastreioAPI.Response
{
    public class DistanceResponse
    {
        /// <summary>
        /// Defaults UNKNOWN, LOCAL and driving apply until a response sets them.
        /// </summary>
        public string Status { get; set; } = "UNKNOWN";
        public string Source { get; set; } = "LOCAL";
        public string Provider { get; set; } = "";
        public string Mode { get; set; } = "driving";

        public double DistanceKm { get; set; }
        public double DurationMin { get; set; }

        // Para desenhar a rota no mapa
        public string RouteJson { get; set; }          // GeoJSON
        public string OverviewPolyline { get; set; }   // Polyline do Google
    }
}
