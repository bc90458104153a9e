/*
 * Tracks, for each provider and UTC day, a used count against a limit, along with the time of the
 * last update in UTC.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ZaldeLia.Entidades.Rastreio
{
    public class ApiQuota
    {
        [Key]
        public int Id { get; set; }

        [Required, MaxLength(32)]
        public string Provider { get; set; } = "";

        [Required]
        public DateTime DayUtc { get; set; }

        [Required]
        public int Used { get; set; }

        [Required]
        public int Limit { get; set; }

        public DateTime UpdatedAtUtc { get; set; } = DateTime.UtcNow;
    }
}
