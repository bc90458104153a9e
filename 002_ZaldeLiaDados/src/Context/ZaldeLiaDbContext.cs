/*
 * Builds the Entity Framework Core model for a PostgreSQL database reached through Npgsql, with
 * one DbSet per table. OnModelCreating runs in a fixed order. First it applies the assembly's
 * configuration classes, then a UTC converter on every DateTime property, then soft-delete query
 * filters and the monitoring indexes and relations. Next comes a pass that lowercases every
 * column, key, foreign key and index name, and last the explicit snake_case column names that
 * replace those lowercased names. When it is built without options, OnConfiguring chooses the
 * connection string itself.
 */
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Rastreio;
using Microsoft.EntityFrameworkCore;

namespace ZaldeLia.Dados.Context;

public class ZaldeLiaDbContext : DbContext
{
    /// <summary>
    /// Fallback connection string, used only when no options were supplied and the
    /// ZALDELIA_CONNECTION environment variable is unset.
    /// </summary>
    private const string _connectionString =
    "Host=203.0.113.10;Port=5432;Database=zaldelia;Username=<db-user>;Password=<db-password>";

    /// <summary>
    /// Options passed here leave the builder already configured, so OnConfiguring skips its own
    /// provider setup.
    /// </summary>
    public ZaldeLiaDbContext(DbContextOptions<ZaldeLiaDbContext> options) : base(options) { }

    /// <summary>
    /// With no options, the provider and connection come entirely from OnConfiguring.
    /// </summary>
    public ZaldeLiaDbContext() { }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // Skipped when the constructor that takes options already set a provider, so externally
        // supplied options are never overridden.
        if (!optionsBuilder.IsConfigured)
        {
            // The environment variable wins; the constant is used only when the variable is
            // missing (null), not when it is set to an empty value.
            optionsBuilder.UseNpgsql(Environment.GetEnvironmentVariable("ZALDELIA_CONNECTION") ?? _connectionString);
        }

        base.OnConfiguring(optionsBuilder);
    }

    #region [DbSets da aplicação.]

    /// <summary>
    /// Table names follow EF conventions or the assembly's configuration classes; the lowercasing
    /// pass in OnModelCreating renames columns, keys, foreign keys and indexes but never tables.
    /// </summary>
    public DbSet<EmpresaContratante> EmpresaContratantes { get; set; }
    public DbSet<Usuario> Usuarios { get; set; }
    public DbSet<AtendimentoSemanal> AtendimentosSemanais { get; set; }
    public DbSet<Mesa> Mesas { get; set; }
    public DbSet<EmpresaIntegracaoApi> EmpresaIntegracaoApis { get; set; }
    public DbSet<EmpresaTemplateComprovante> EmpresaTemplatesComprovante { get; set; }
    public DbSet<DiaAtendimento> DiaAtendimentos { get; set; }
    public DbSet<DiaAtendimentoHorario> DiaAtendimentoHorarios { get; set; }
    public DbSet<CalendarioDiaSemana> CalendarioDiaSemanas { get; set; }
    public DbSet<CalendarioDiaSemanaHorario> CalendarioDiaSemanaHorarios { get; set; }
    public DbSet<ZaldeLia.Entidades.Produto.Produto> Produtos { get; set; }
    public DbSet<ZaldeLia.Entidades.Produto.ProdutoPromocao> ProdutoPromocaos { get; set; }
    public DbSet<ZaldeLia.Entidades.Produto.ProdutoPromocaoRegra> ProdutoPromocaoRegras { get; set; }
    public DbSet<ZaldeLia.Entidades.Produto.ProdutoImagem> ProdutoImagems { get; set; }
    public DbSet<ZaldeLia.Entidades.Produto.Grupo> Grupos { get; set; }
    public DbSet<ZaldeLia.Entidades.Produto.GrupoDivisao> GrupoDivisaos { get; set; }
    public DbSet<ZaldeLia.Entidades.Produto.FracionamentoRegra> FracionamentoRegras { get; set; }
    public DbSet<GrupoPromocao> GrupoPromocaos { get; set; }
    public DbSet<ZaldeLia.Entidades.Produto.GrupoPromocaoRegra> GrupoPromocaoRegras { get; set; }
    public DbSet<ZaldeLia.Entidades.Produto.GrupoImagem> GrupoImagems { get; set; }
    public DbSet<ZaldeLia.Entidades.Produto.GrupoExtra> GrupoExtras { get; set; }
    public DbSet<ZaldeLia.Entidades.Produto.GrupoExtraGrupo> GrupoExtraGrupos { get; set; }
    public DbSet<ZaldeLia.Entidades.Produto.GrupoExtraProduto> GrupoExtraProdutos { get; set; }
    public DbSet<ZaldeLia.Entidades.Produto.Extra> Extras { get; set; }
    public DbSet<ZaldeLia.Entidades.Produto.Divisao> Divisoes { get; set; }
    public DbSet<ZaldeLia.Entidades.Produto.TipoUso> TipoUsos { get; set; }
    public DbSet<ZaldeLia.Entidades.Produto.Tamanho> Tamanhos { get; set; }
    public DbSet<ZaldeLia.Entidades.Produto.TamanhoDivisao> TamanhoDivisaos { get; set; }
    public DbSet<ZaldeLia.Entidades.Produto.ProdutoTamanho> ProdutoTamanhos { get; set; }
    public DbSet<ZaldeLia.Entidades.Produto.GrupoTamanho> GrupoTamanhos { get; set; }
    public DbSet<ZaldeLia.Entidades.Produto.GrupoExtraTamanho> GrupoExtraTamanhos { get; set; }
    public DbSet<ZaldeLia.Entidades.Produto.ExtraTamanho> ExtraTamanhos { get; set; }
    public DbSet<ZaldeLia.Entidades.Cliente.ClienteLoja> ClienteLojas { get; set; }
    public DbSet<ZaldeLia.Entidades.Cliente.Cliente> Clientes { get; set; }
    public DbSet<ZaldeLia.Entidades.Cliente.ClienteHistoricoCompra> ClienteHistoricoCompras { get; set; }
    public DbSet<ZaldeLia.Entidades.Pedido.Pedido> Pedidos { get; set; }
    public DbSet<ZaldeLia.Entidades.Pedido.PedidoItem> PedidoItens { get; set; }
    public DbSet<ZaldeLia.Entidades.Pedido.PedidoItemExtra> PedidoItemExtras { get; set; }
    public DbSet<ZaldeLia.Entidades.Pedido.PedidoItemProduto> PedidoItemProdutos { get; set; }
    public DbSet<ZaldeLia.Entidades.Pedido.EmpresaCaixa> EmpresaCaixas { get; set; }
    public DbSet<ZaldeLia.Entidades.Pedido.PedidoProcessamentoDestino> PedidoProcessamentoDestinos { get; set; }
    public DbSet<ZaldeLia.Entidades.Pedido.PedidoAutomationClaim> PedidoAutomationClaims { get; set; }
    public DbSet<ZaldeLia.Entidades.Pedido.PedidoReimpressao> PedidoReimpressoes { get; set; }
    public DbSet<ZaldeLia.Entidades.Pedido.PedidoDuplicidadeControle> PedidoDuplicidadeControles { get; set; }
    public DbSet<ZaldeLia.Entidades.Atendimento.AtendimentoPresencial> AtendimentosPresenciais { get; set; }
    public DbSet<ZaldeLia.Entidades.Atendimento.AtendimentoPresencialPedido> AtendimentosPresenciaisPedidos { get; set; }
    public DbSet<ZaldeLia.Entidades.Atendimento.AtendimentoPresencialPagamento> AtendimentosPresenciaisPagamentos { get; set; }
    public DbSet<ZaldeLia.Entidades.Atendimento.Comanda> Comandas { get; set; }
    public DbSet<ZaldeLia.Entidades.Atendimento.ContadorComandaEmpresa> ContadoresComandaEmpresa { get; set; }
    public DbSet<ZaldeLia.Entidades.Atendimento.ComandaPagamento> ComandaPagamentos { get; set; }
    public DbSet<ZaldeLia.Entidades.Atendimento.CaixaOperador> CaixasOperadores { get; set; }
    public DbSet<ZaldeLia.Entidades.Pedido.EnderecoManual> EnderecosManuais { get; set; }
    public DbSet<ZaldeLia.Entidades.Rastreio.EnderecoSolicitacao> EnderecoSolicitacaos { get; set; }
    public DbSet<EnderecoCache> EnderecosCache { get; set; }
    public DbSet<ZaldeLia.Entidades.Rastreio.DistanciaCache> DistanciasCache { get; set; }
    public DbSet<ZaldeLia.Entidades.Rastreio.ApiQuota> ApiQuotas { get; set; }
    public DbSet<ZaldeLia.Entidades.Rastreio.RotaCache> RotaCaches { get; set; }
    public DbSet<ZaldeLia.Entidades.Empresa.EmpresaEnderecoBloqueado> EmpresaEnderecosBloqueados { get; set; }
    public DbSet<ZaldeLia.Entidades.Rastreio.PlaceAutocompleteCatalog> PlacesAutocompleteCatalog { get; set; }
    public DbSet<ZaldeLia.Entidades.Rastreio.PlaceDetailsCatalog> PlacesDetailsCatalog { get; set; }
    public DbSet<ZaldeLia.Entidades.Empresa.EmpresaSlug> EmpresaSlugs { get; set; }
    public DbSet<ZaldeLia.Entidades.Empresa.CepEmpresa> CepEmpresas { get; set; }
    public DbSet<ZaldeLia.Entidades.Empresa.TaxaEntregaRegra> TaxaEntregaRegras { get; set; }
    public DbSet<ZaldeLia.Entidades.Empresa.FormaPagamento> FormasPagamento { get; set; }
    public DbSet<ZaldeLia.Entidades.Pedido.CupomDesconto> CupomDescontos { get; set; }
    public DbSet<ZaldeLia.Entidades.Infra.VersaoProd> Versoes { get; set; }
    public DbSet<ZaldeLia.Entidades.Infra.MonitoramentoLocal> MonitoramentosLocais { get; set; }
    public DbSet<ZaldeLia.Entidades.Infra.MonitoramentoLocalLog> MonitoramentosLocaisLogs { get; set; }
    public DbSet<ZaldeLia.Entidades.Infra.MonitoramentoLocalComando> MonitoramentosLocaisComandos { get; set; }
    public DbSet<ZaldeLia.Entidades.Combo.Combo> Combos { get; set; }
    public DbSet<ZaldeLia.Entidades.Combo.ComboItem> ComboItens { get; set; }
    public DbSet<ZaldeLia.Entidades.Combo.ComboItemGrupo> ComboItemGrupos { get; set; }
    public DbSet<ZaldeLia.Entidades.Combo.ComboItemGrupoProduto> ComboItemGrupoProdutos { get; set; }
    public DbSet<ZaldeLia.Entidades.Combo.ComboImagem> ComboImagens { get; set; }
    public DbSet<ZaldeLia.Entidades.Combo.ComboGrupoImagem> ComboGrupoImagens { get; set; }
    public DbSet<ZaldeLia.Entidades.Combo.ComboDisponibilidade> ComboDisponibilidades { get; set; }
    #endregion

    #region [Método de mapeamento das entidades no contexto Zaldelia.]

    /// <summary>
    /// Normalises a value to UTC before it is written. Utc values pass through unchanged, and Local
    /// values are converted with ToUniversalTime.
    /// </summary>
    private static DateTime ToUtc(DateTime v)
    {
        if (v.Kind == DateTimeKind.Utc) return v;
        if (v.Kind == DateTimeKind.Local) return v.ToUniversalTime();
        // An Unspecified value is read as the server's local time. For example, 10:00 Unspecified
        // on a server at UTC-3 is stored as 13:00 UTC.
        return DateTime.SpecifyKind(v, DateTimeKind.Local).ToUniversalTime();
    }

    /// <summary>
    /// Null stays null; any other value goes through ToUtc with the same Kind rules.
    /// </summary>
    private static DateTime? ToUtcNullable(DateTime? v)
    {
        if (v is null) return null;
        return ToUtc(v.Value);
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        base.OnModelCreating(modelBuilder);
        // Runs before the loops below, so entity types and properties added by configuration
        // classes also get the UTC converter and the lowercased names.
        modelBuilder.ApplyConfigurationsFromAssembly(System.Reflection.Assembly.GetExecutingAssembly());

        // Every DateTime and DateTime? property in the model gets a converter. Writes normalise to
        // UTC, and reads tag the stored value as Utc without shifting it.
        foreach (var entity in modelBuilder.Model.GetEntityTypes())
        {
            foreach (var prop in entity.GetProperties())
            {
                if (prop.ClrType == typeof(DateTime))
                {
                    prop.SetValueConverter(
                        new Microsoft.EntityFrameworkCore.Storage.ValueConversion.ValueConverter<DateTime, DateTime>(
                            v => ToUtc(v),
                            v => DateTime.SpecifyKind(v, DateTimeKind.Utc)
                        )
                    );
                }
                else if (prop.ClrType == typeof(DateTime?))
                {
                    prop.SetValueConverter(
                        new Microsoft.EntityFrameworkCore.Storage.ValueConversion.ValueConverter<DateTime?, DateTime?>(
                            v => ToUtcNullable(v),
                            v => v.HasValue ? DateTime.SpecifyKind(v.Value, DateTimeKind.Utc) : v
                        )
                    );
                }
            }
        }

        // Soft delete: queries on this set leave out rows whose Excluido flag is set, unless a
        // query calls IgnoreQueryFilters.
        modelBuilder.Entity<ZaldeLia.Entidades.Produto.Grupo>()
            .HasQueryFilter(g => !g.Excluido);

        modelBuilder.Entity<ZaldeLia.Entidades.Produto.Produto>()
            .HasQueryFilter(p => !p.Excluido);

        // Child rows are filtered through their parent. An image, size, division, extra link or
        // promotion whose Grupo is marked Excluido disappears from queries even though the child
        // row itself has no such flag.
        modelBuilder.Entity<ZaldeLia.Entidades.Produto.GrupoImagem>()
            .HasQueryFilter(x => !x.Grupo.Excluido);

        modelBuilder.Entity<ZaldeLia.Entidades.Produto.GrupoTamanho>()
            .HasQueryFilter(x => !x.Grupo.Excluido);

        modelBuilder.Entity<ZaldeLia.Entidades.Produto.GrupoDivisao>()
            .HasQueryFilter(x => !x.Grupo.Excluido);

        modelBuilder.Entity<ZaldeLia.Entidades.Produto.GrupoExtraGrupo>()
            .HasQueryFilter(x => !x.Grupo.Excluido);

        modelBuilder.Entity<GrupoPromocao>()
            .HasQueryFilter(x => !x.Grupo.Excluido);

        // Same parent-based filtering for Produto children: rows tied to a deleted Produto are
        // hidden.
        modelBuilder.Entity<ZaldeLia.Entidades.Produto.ProdutoImagem>()
            .HasQueryFilter(x => !x.Produto.Excluido);

        modelBuilder.Entity<ZaldeLia.Entidades.Produto.ProdutoTamanho>()
            .HasQueryFilter(x => !x.Produto.Excluido);

        modelBuilder.Entity<ZaldeLia.Entidades.Produto.ProdutoPromocao>()
            .HasQueryFilter(x => !x.Produto.Excluido);

        // This filter uses the row's own Ativo flag rather than a parent's Excluido, so inactive
        // links are hidden from every query on this set.
        modelBuilder.Entity<ZaldeLia.Entidades.Produto.GrupoExtraProduto>()
            .HasQueryFilter(x => x.Ativo);

        modelBuilder.Entity<ZaldeLia.Entidades.Infra.MonitoramentoLocal>(entity =>
        {
            // The unique index covers only non-null fingerprints, so any number of machines may
            // lack one while two with the same fingerprint are rejected. The raw filter SQL names
            // the column in lowercase, which matches the lowercasing pass below.
            entity.HasIndex(x => x.MachineFingerprint)
                .IsUnique()
                .HasFilter("machinefingerprint IS NOT NULL")
                .HasDatabaseName("ux_monitoramento_local_machinefingerprint");

            entity.HasIndex(x => x.InstallId)
                .HasDatabaseName("ix_monitoramento_local_installid");

            entity.HasIndex(x => x.EmpresaId)
                .HasDatabaseName("ix_monitoramento_local_empresaid");

            entity.HasIndex(x => x.CaixaId)
                .HasDatabaseName("ix_monitoramento_local_caixaid");

            // Indexes on heartbeat time and status support lookups of machines by last contact or
            // current state.
            entity.HasIndex(x => x.UltimoHeartbeat)
                .HasDatabaseName("ix_monitoramento_local_ultimoheartbeat");

            entity.HasIndex(x => x.Status)
                .HasDatabaseName("ix_monitoramento_local_status");
        });

        modelBuilder.Entity<ZaldeLia.Entidades.Infra.MonitoramentoLocalLog>(entity =>
        {
            entity.HasIndex(x => x.MonitoramentoLocalId)
                .HasDatabaseName("ix_monitoramento_local_log_monitoramentoid");

            // Deleting a monitored machine keeps its log rows and clears their
            // MonitoramentoLocalId, so logs outlive the machine record.
            entity.HasOne(x => x.Monitoramento)
                .WithMany(x => x.Logs)
                .HasForeignKey(x => x.MonitoramentoLocalId)
                .OnDelete(DeleteBehavior.SetNull);
        });

        modelBuilder.Entity<ZaldeLia.Entidades.Infra.MonitoramentoLocalComando>(entity =>
        {
            // Explicit table name for commands, instead of the name EF would derive from the
            // DbSet.
            entity.ToTable("monitoramento_local_comando");

            // Each RequestId may appear once; a second command with the same RequestId fails at
            // the database on insert.
            entity.HasIndex(x => x.RequestId)
                .IsUnique()
                .HasDatabaseName("ux_monitoramento_comando_requestid");

            // Composite indexes match lookups by machine or install together with status.
            entity.HasIndex(x => new { x.MonitoramentoLocalId, x.Status })
                .HasDatabaseName("ix_monitoramento_comando_monitoramento_status");

            entity.HasIndex(x => new { x.InstallId, x.Status })
                .HasDatabaseName("ix_monitoramento_comando_install_status");

            // Unlike logs, commands are deleted together with their machine, and the machine has
            // no navigation collection back to them.
            entity.HasOne(x => x.Monitoramento)
                .WithMany()
                .HasForeignKey(x => x.MonitoramentoLocalId)
                .OnDelete(DeleteBehavior.Cascade);
        });

        // Lowercases every column, primary or alternate key, foreign key constraint and index name
        // so they match PostgreSQL's folding of unquoted identifiers. For example, property
        // IdEmpresa maps to column idempresa.
        foreach (var entidade in modelBuilder.Model.GetEntityTypes())
        {
            foreach (var propriedade in entidade.GetProperties())
            {
                // Any HasColumnName set before this point is replaced here by the lowercased
                // property name; only names set after this loop survive as written.
                propriedade.SetColumnName(propriedade.Name.ToLower());
            }

            foreach (var chave in entidade.GetKeys())
            {
                // Key names such as a derived primary key name are lowercased too, including those
                // set by the assembly's configuration classes.
                chave.SetName(chave.GetName().ToLower());
            }

            foreach (var chaveEstrangeira in entidade.GetForeignKeys())
            {
                chaveEstrangeira.SetConstraintName(chaveEstrangeira.GetConstraintName().ToLower());
            }

            foreach (var indice in entidade.GetIndexes())
            {
                indice.SetDatabaseName(indice.GetDatabaseName().ToLower());
            }
        }

        // Configured after the lowercasing pass, so the names given here are final. The two
        // composite indexes declared below are not passed through that pass either.
        modelBuilder.Entity<ZaldeLia.Entidades.Pedido.PedidoReimpressao>(entity =>
        {
            entity.HasKey(x => x.Id);
            // Spelled in lowercase by hand because this mapping comes after the lowercasing loop.
            entity.Property(x => x.IdPedido).HasColumnName("idpedido");

            // Reprint requests are deleted with their order, and Pedido has no navigation
            // collection back to them.
            entity.HasOne(x => x.Pedido)
                .WithMany()
                .HasForeignKey(x => x.IdPedido)
                .OnDelete(DeleteBehavior.Cascade);

            // Indexes match fetching pending reprints per company in request order, and also per
            // company and cash register.
            entity.HasIndex(x => new { x.IdEmpresa, x.Status, x.SolicitadoEmUtc });
            entity.HasIndex(x => new { x.IdEmpresa, x.CaixaId, x.Status, x.SolicitadoEmUtc });
        });

        // Replaces the lowercased tipopedido with a snake_case name; as this runs after the loop,
        // the name stays as written.
        modelBuilder.Entity<ZaldeLia.Entidades.Pedido.Pedido>()
            .Property(p => p.TipoPedido)
            .HasColumnName("tipo_pedido");

        // Both image permission flags get snake_case column names rather than the lowercased
        // property names.
        modelBuilder.Entity<ZaldeLia.Entidades.Empresa.EmpresaContratante>()
            .Property(p => p.PermiteImagemProduto)
            .HasColumnName("permite_imagem_produto");

        modelBuilder.Entity<ZaldeLia.Entidades.Empresa.EmpresaContratante>()
            .Property(p => p.PermiteImagemCombo)
            .HasColumnName("permite_imagem_combo");

        // Every ComboImagem column is given a snake_case name here, overriding the plain
        // lowercased names from the earlier pass.
        modelBuilder.Entity<ZaldeLia.Entidades.Combo.ComboImagem>(e =>
        {
            e.Property(p => p.IdEmpresa).HasColumnName("id_empresa");
            e.Property(p => p.IdCombo).HasColumnName("id_combo");
            e.Property(p => p.NomeArquivo).HasColumnName("nome_arquivo");
            e.Property(p => p.CaminhoArquivo).HasColumnName("caminho_arquivo");
            e.Property(p => p.DataCriacao).HasColumnName("data_criacao");
            e.Property(p => p.IdUsuarioCriacao).HasColumnName("id_usuario_criacao");
            e.Property(p => p.DataAlteracao).HasColumnName("data_alteracao");
            e.Property(p => p.IdUsuarioAlteracao).HasColumnName("id_usuario_alteracao");

            // Index on the combo reference; the name is set explicitly, so it is not derived from
            // the property.
            e.HasIndex(p => p.IdCombo).HasDatabaseName("ux_combo_imagem_id_combo");

            // One-to-one relation: each combo has at most one Imagem, linked by IdCombo, and
            // deleting the combo deletes its image row.
            e.HasOne(p => p.Combo)
             .WithOne(p => p.Imagem)
             .HasForeignKey<ZaldeLia.Entidades.Combo.ComboImagem>(p => p.IdCombo)
             .OnDelete(DeleteBehavior.Cascade)
             .HasConstraintName("fk_combo_imagem_combo_id_combo");
        });

        modelBuilder.Entity<ZaldeLia.Entidades.Combo.ComboGrupoImagem>(e =>
        {
            e.Property(p => p.IdEmpresa).HasColumnName("id_empresa");
            e.Property(p => p.NomeArquivo).HasColumnName("nome_arquivo");
            e.Property(p => p.CaminhoArquivo).HasColumnName("caminho_arquivo");
            e.Property(p => p.DataCriacao).HasColumnName("data_criacao");
            e.Property(p => p.IdUsuarioCriacao).HasColumnName("id_usuario_criacao");
            e.Property(p => p.DataAlteracao).HasColumnName("data_alteracao");
            e.Property(p => p.IdUsuarioAlteracao).HasColumnName("id_usuario_alteracao");

            // Index on the company column with an explicit name; no relation to Combo is
            // configured for this entity here.
            e.HasIndex(p => p.IdEmpresa).HasDatabaseName("ux_combo_grupo_imagem_id_empresa");
        });

        modelBuilder.Entity<ZaldeLia.Entidades.Combo.ComboDisponibilidade>(e =>
        {
            e.Property(p => p.IdCombo).HasColumnName("id_combo");
            e.Property(p => p.DiaSemana).HasColumnName("dia_semana");
            e.Property(p => p.HoraInicio).HasColumnName("hora_inicio");
            e.Property(p => p.HoraFim).HasColumnName("hora_fim");

            // Composite index matches looking up a combo's availability windows for a given
            // weekday.
            e.HasIndex(p => new { p.IdCombo, p.DiaSemana }).HasDatabaseName("ix_combo_disponibilidade_id_combo_dia_semana");

            // A combo owns its availability rows through Disponibilidades; deleting the combo
            // removes them.
            e.HasOne(p => p.Combo)
             .WithMany(p => p.Disponibilidades)
             .HasForeignKey(p => p.IdCombo)
             .OnDelete(DeleteBehavior.Cascade)
             .HasConstraintName("fk_combo_disponibilidade_combo_id_combo");
        });
    }

    #endregion
}
