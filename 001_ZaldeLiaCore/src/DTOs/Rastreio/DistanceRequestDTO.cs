/*
 * Shapes a distance query: two addresses and a mode in; kilometres, minutes, endpoint keys and
 * provider out.
 */
using ZaldeLia.Core.ViewModels;

namespace ZaldeLia.Core.DTOs.Rastreio
{

    public class DistanceRequestDTO
    {

        /// <summary>
        /// Both endpoints start as empty address objects, not null.
        /// </summary>
        public AddressRequestDTO Origin { get; set; } = new AddressRequestDTO();

        public AddressRequestDTO Destination { get; set; } = new AddressRequestDTO();
        /// <summary>
        /// Defaults to driving.
        /// </summary>
        public string Mode { get; set; } = "driving";
    }
}
namespace ZaldeLia.Core.DTOs.Rastreio
{
    public class DistanceResultDTO
    {

        public double DistanceKm { get; set; }

        public double DurationMin { get; set; }

        public string OriginKey { get; set; } = "";
        public string DestinationKey { get; set; } = "";

        public string Provider { get; set; } = "";
    }
}
