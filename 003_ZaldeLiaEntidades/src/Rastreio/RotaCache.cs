/*
 * Caches one route result between an origin key and a destination key. It holds the distance, the
 * duration, the raw response and the request as JSON, and the creation and expiry times in UTC.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldeLia.Entidades.Rastreio
{
    [Table("rota_cache")]
    public class RotaCache
    {
        /// <summary>
        /// The hash string is itself the primary key, so there is one row per hash; null! leaves it
        /// null on a new instance until it is set.
        /// </summary>
        [Key]
        [Column("key_hash")]
        public string KeyHash { get; set; } = null!;

        [Column("origin_key")]
        public string OriginKey { get; set; } = null!;

        [Column("destination_key")]
        public string DestinationKey { get; set; } = null!;

        [Column("provider")]
        public string Provider { get; set; } = "GOOGLE_ROUTES";

        [Column("mode")]
        public string Mode { get; set; }

        [Column("distance_km")]
        public double DistanceKm { get; set; }

        [Column("duration_min")]
        public double DurationMin { get; set; }

        /// <summary>
        /// jsonb is a PostgreSQL column type for JSON.
        /// </summary>
        [Column("raw_json", TypeName = "jsonb")]
        public string? RawJson { get; set; }

        [Column("request_json", TypeName = "jsonb")]
        public string? RequestJson { get; set; }

        [Column("created_at_utc")]
        public DateTime CreatedAtUtc { get; set; }

        [Column("expires_at_utc")]
        public DateTime ExpiresAtUtc { get; set; }
    }
}
