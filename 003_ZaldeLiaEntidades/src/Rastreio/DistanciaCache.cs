/*
 * Caches a distance in kilometres and a duration in minutes between an origin key and a
 * destination key, for one provider and travel mode, with a KeyHash of up to 64 characters. The
 * entry is valid until ExpiresAtUtc.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ZaldeLia.Entidades.Rastreio
{
    public class DistanciaCache
    {
        [Key] public long Id { get; set; }

        [Required, MaxLength(64)]
        public string KeyHash { get; set; }

        [Required, MaxLength(512)]
        public string OriginKey { get; set; }

        [Required, MaxLength(512)]
        public string DestinationKey { get; set; }

        [Required, MaxLength(32)]
        public string Provider { get; set; } = "";

        [MaxLength(64)]
        public string Mode { get; set; } = "driving";

        public double DistanceKm { get; set; }
        public double DurationMin { get; set; }

        [Required]
        public DateTime CreatedAtUtc { get; set; } = DateTime.UtcNow;

        /// <summary>
        /// It has no default, so if it is left unset it stays DateTime.MinValue.
        /// </summary>
        [Required]
        public DateTime ExpiresAtUtc { get; set; }
    }
}
