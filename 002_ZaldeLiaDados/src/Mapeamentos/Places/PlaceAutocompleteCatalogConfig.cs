/*
 * Maps PlaceAutocompleteCatalog to places_autocomplete_catalog, one row of prediction JSON per
 * query hash, with length limits, counter and flag defaults, and lookup indexes.
 */
using ZaldeLia.Entidades.Rastreio;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Places;

public class PlaceAutocompleteCatalogConfig : IEntityTypeConfiguration<PlaceAutocompleteCatalog>
{
    public void Configure(EntityTypeBuilder<PlaceAutocompleteCatalog> e)
    {
        e.ToTable("places_autocomplete_catalog");

        e.Property(p => p.QueryInput).HasMaxLength(512).IsRequired();
        e.Property(p => p.QueryNorm).HasMaxLength(512).IsRequired();
        e.Property(p => p.LocationBucket).HasMaxLength(64).IsRequired();
        e.Property(p => p.QueryHash).HasMaxLength(128).IsRequired();
        e.Property(p => p.PredictionsJson).IsRequired();
        e.Property(p => p.IsActive).HasDefaultValue(true);
        e.Property(p => p.HitCount).HasDefaultValue(0);

        // Because this index is unique, a second row with the same QueryHash fails on save. The
        // composite index below also serves lookups on QueryNorm alone, since it is the leading
        // column.
        e.HasIndex(p => p.QueryHash).IsUnique();
        e.HasIndex(p => new { p.QueryNorm, p.LocationBucket });
        e.HasIndex(p => p.IsActive);
    }
}
