/*
 * Maps PlaceDetailsCatalog to places_details_catalog. It stores address parts with column length
 * limits and sets database defaults for Source, the two flags and HitCount. Its indexes serve
 * searches by CepDigits, by city and state, or by route within city and state.
 */
using ZaldeLia.Entidades.Rastreio;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Places;

public class PlaceDetailsCatalogConfig : IEntityTypeConfiguration<PlaceDetailsCatalog>
{
    public void Configure(EntityTypeBuilder<PlaceDetailsCatalog> e)
    {
        e.ToTable("places_details_catalog");

        // The string PlaceId is the primary key, capped at 256 characters, so each place has
        // exactly one row.
        e.HasKey(p => p.PlaceId);

        e.Property(p => p.PlaceId).HasMaxLength(256).IsRequired();
        e.Property(p => p.FormattedAddress).HasMaxLength(512);
        e.Property(p => p.Route).HasMaxLength(256);
        e.Property(p => p.StreetNumber).HasMaxLength(32);
        e.Property(p => p.Neighborhood).HasMaxLength(256);
        e.Property(p => p.Sublocality).HasMaxLength(256);
        e.Property(p => p.City).HasMaxLength(256);
        e.Property(p => p.State).HasMaxLength(64);
        e.Property(p => p.Country).HasMaxLength(128);
        e.Property(p => p.PostalCode).HasMaxLength(32);
        e.Property(p => p.CepDigits).HasMaxLength(16);
        e.Property(p => p.Source).HasMaxLength(32).HasDefaultValue("GOOGLE");
        e.Property(p => p.IsActive).HasDefaultValue(true);
        e.Property(p => p.IsVerified).HasDefaultValue(true);
        e.Property(p => p.HitCount).HasDefaultValue(0);

        e.HasIndex(p => p.CepDigits);
        e.HasIndex(p => new { p.City, p.State });
        // Route leads this index, so it does not serve queries on City and State alone; the
        // two-column index above covers those.
        e.HasIndex(p => new { p.Route, p.City, p.State });
        e.HasIndex(p => p.IsActive);
    }
}
