/*
 * Stores one cached autocomplete answer: the raw query, the normalized query, its hash, a location
 * bucket and the predictions as JSON text. Each row also keeps access statistics and an active
 * flag.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ZaldeLia.Entidades.Rastreio
{
    public class PlaceAutocompleteCatalog
    {
        [Key] public long Id { get; set; }

        [Required, MaxLength(512)]
        public string QueryInput { get; set; }

        [Required, MaxLength(512)]
        public string QueryNorm { get; set; }

        [Required, MaxLength(128)]
        public string QueryHash { get; set; }

        [Required, MaxLength(64)]
        public string LocationBucket { get; set; } = "noLoc";

        /// <summary>
        /// Defaults to "[]", an empty JSON array, so a new row parses as having no predictions.
        /// </summary>
        [Required]
        public string PredictionsJson { get; set; } = "[]";

        [Required]
        public DateTime CreatedAtUtc { get; set; } = DateTime.UtcNow;

        public DateTime? LastAccessUtc { get; set; }

        /// <summary>
        /// Starts at 0 on a new row.
        /// </summary>
        [Required]
        public int HitCount { get; set; }

        [Required]
        public bool IsActive { get; set; } = true;

        [MaxLength(256)]
        public string? Notes { get; set; }
    }
}
