/*
 * Holds one cached geocoded address: a string key, an optional place id, the provider, the address
 * parts with coordinates, and creation and expiry times in UTC. AddressKey is an unmapped alias
 * over Key.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

public class EnderecoCache
{
    public long? Id { get; set; }
    public int? IdEmpresa { get; set; }

    [Required]
    [Column("key")]
    public string Key { get; set; } = "";

    public string? PlaceId { get; set; }

    [NotMapped]
    public string AddressKey
    {
        get => Key;
        // Null becomes "", so Key stays non-null, which matches its [Required] rule and its ""
        // default.
        set => Key = value ?? "";
    }

    public string Provider { get; set; }
    public string? Country { get; set; }
    public string? State { get; set; }
    public string? City { get; set; }
    public string? District { get; set; }
    public string? Street { get; set; }
    public string? Number { get; set; }
    public string? ZipCode { get; set; }
    public double Latitude { get; set; }
    public double Longitude { get; set; }
    public DateTime CreatedAtUtc { get; set; }
    public DateTime ExpiresAtUtc { get; set; }
}
