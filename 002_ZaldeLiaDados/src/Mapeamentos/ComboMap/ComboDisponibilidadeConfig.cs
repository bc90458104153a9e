/*
 * Maps the weekly time windows in which a combo is available: a weekday, start and end times, and
 * an ordering value for each row. Each row is owned by a combo and is deleted with it.
 */
using ZaldeLia.Entidades.Combo;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.ComboMap;

public class ComboDisponibilidadeConfig : IEntityTypeConfiguration<ComboDisponibilidade>
{
    public void Configure(EntityTypeBuilder<ComboDisponibilidade> e)
    {
        e.ToTable("combo_disponibilidade");
        e.HasKey(x => x.Id);

        e.Property(x => x.IdCombo)
            .IsRequired()
            .HasColumnName("id_combo");

        e.Property(x => x.DiaSemana)
            .IsRequired()
            .HasColumnName("dia_semana");

        // time without time zone stores only the clock time, so a window applies on its weekday
        // whatever the date.
        e.Property(x => x.HoraInicio)
            .IsRequired()
            .HasColumnName("hora_inicio")
            .HasColumnType("time without time zone");

        e.Property(x => x.HoraFim)
            .IsRequired()
            .HasColumnName("hora_fim")
            .HasColumnType("time without time zone");

        e.Property(x => x.Ordem)
            .IsRequired()
            .HasColumnName("ordem");

        e.HasOne(x => x.Combo)
            .WithMany(x => x.Disponibilidades)
            .HasForeignKey(x => x.IdCombo)
            .OnDelete(DeleteBehavior.Cascade);

        // Serves lookups of one combo's windows for a given weekday. The index is not unique, so
        // one day can hold several windows.
        e.HasIndex(x => new { x.IdCombo, x.DiaSemana });

        e.ToTable(t =>
        {
            // The database rejects any weekday outside 0 to 6; for example, inserting 7 fails.
            t.HasCheckConstraint("ck_combo_disponibilidade_dia_semana", "dia_semana between 0 and 6");
        });
    }
}
