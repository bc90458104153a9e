/*
 * Stores details for one place, identified by an optional PlaceId or AddressKey. It holds a
 * formatted address, the address split into parts, the postal code digits, coordinates, a
 * confidence value and the raw JSON. Each row also records its source, whether it is verified, and
 * its access counts.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ZaldeLia.Entidades.Rastreio
{
    public class PlaceDetailsCatalog
    {
        [Key] public long Id { get; set; }

        [MaxLength(256)] public string? PlaceId { get; set; }
        [MaxLength(300)] public string? AddressKey { get; set; }

        [MaxLength(512)] public string? FormattedAddress { get; set; }

        // Normalizado
        [MaxLength(64)] public string? State { get; set; }
        [MaxLength(256)] public string? City { get; set; }
        [MaxLength(256)] public string? Neighborhood { get; set; }
        [MaxLength(256)] public string? Sublocality { get; set; }
        [MaxLength(256)] public string? Route { get; set; }
        [MaxLength(32)] public string? StreetNumber { get; set; }
        [MaxLength(32)] public string? PostalCode { get; set; }
        [MaxLength(128)] public string? Country { get; set; }

        [MaxLength(16)] public string? CepDigits { get; set; }

        // Coordenadas
        public double? Lat { get; set; }
        public double? Lng { get; set; }

        // Confiança/Metadados
        public double? Confidence { get; set; }
        /// <summary>
        /// A new row defaults to source "GOOGLE" and to IsVerified true unless these are set.
        /// </summary>
        [Required, MaxLength(32)] public string Source { get; set; } = "GOOGLE";
        [Required] public bool IsVerified { get; set; } = true;

        public string? RawJson { get; set; }

        [Required] public DateTime CreatedAtUtc { get; set; } = DateTime.UtcNow;
        public DateTime? LastAccessUtc { get; set; }
        [Required] public int HitCount { get; set; }

        [Required] public bool IsActive { get; set; } = true;
        [MaxLength(256)] public string? Notes { get; set; }
    }
}
