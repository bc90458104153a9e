/*
 * Renames the join table that links order items to products from PedidoItemProduto to
 * pedido_item_produto, and renames its primary key, foreign keys and indexes to match the
 * snake_case names the other tables use. Up drops the two foreign keys and the primary key,
 * renames the table, renames both indexes, then recreates the keys under new names. Down runs the
 * same steps in mirror order with the old names. BuildTargetModel describes the whole model as Up
 * should leave it: every entity, column mapping, index and relationship. It changes nothing in the
 * database itself.
 */
using System;
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20250716231714_RenomearTabelaPedidoItemProduto")]
    public class RenomearTabelaPedidoItemProduto : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Both foreign keys are dropped here so they can be recreated further down under names
            // that carry the new table name. PostgreSQL keeps a constraint's name when its table
            // is renamed, so without this drop-and-add the old fk_pedidoitemproduto_* names would
            // remain on the renamed table.
            migrationBuilder.DropForeignKey(
                name: "fk_pedidoitemproduto_pedido_item_idpedidoitem",
                table: "PedidoItemProduto");

            // The key to produto is dropped for the same naming reason. Its column idproduto is
            // nullable in the model, so rows with no product are allowed both before and after
            // this migration.
            migrationBuilder.DropForeignKey(
                name: "fk_pedidoitemproduto_produto_idproduto",
                table: "PedidoItemProduto");

            // From here until AddPrimaryKey, the table has no primary key and no foreign keys. The
            // remaining steps in Up restore all three, so they have to run together with these
            // drops rather than on their own.
            migrationBuilder.DropPrimaryKey(
                name: "pk_pedidoitemproduto",
                table: "PedidoItemProduto");

            // RenameTable changes only the table's name; the rows, the columns and the identity on
            // id stay as they are. Every later call in Up must refer to pedido_item_produto,
            // because the mixed-case name no longer exists once this step has run.
            migrationBuilder.RenameTable(
                name: "PedidoItemProduto",
                newName: "pedido_item_produto");

            // The indexes are renamed in place rather than dropped and rebuilt, so their contents
            // are kept. The table argument already uses the new name because RenameTable has run
            // before this step.
            migrationBuilder.RenameIndex(
                name: "ix_pedidoitemproduto_idproduto",
                table: "pedido_item_produto",
                newName: "ix_pedido_item_produto_idproduto");

            // The new index name follows the ix_<table>_<column> pattern used throughout the
            // model. For example, ix_pedido_item_produto_idpedidoitem is 3 + 20 + 12 = 35
            // characters, well inside the 63-character identifier limit recorded in
            // BuildTargetModel.
            migrationBuilder.RenameIndex(
                name: "ix_pedidoitemproduto_idpedidoitem",
                table: "pedido_item_produto",
                newName: "ix_pedido_item_produto_idpedidoitem");

            // Recreates the primary key on the unchanged id column. Its name,
            // pk_pedido_item_produto, is the same as HasName in the PedidoItemProduto block of
            // BuildTargetModel, so the database and the target model agree.
            migrationBuilder.AddPrimaryKey(
                name: "pk_pedido_item_produto",
                table: "pedido_item_produto",
                column: "id");

            // Cascade means that deleting a pedido_item row also deletes its pedido_item_produto
            // rows. Down recreates its key with the same column, principal and Cascade, so only
            // the constraint name differs between the two directions.
            migrationBuilder.AddForeignKey(
                name: "fk_pedido_item_produto_pedido_item_idpedidoitem",
                table: "pedido_item_produto",
                column: "idpedidoitem",
                principalTable: "pedido_item",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            // Restrict makes the database refuse to delete a produto row while any
            // pedido_item_produto row still points at it. Because idproduto may be null, rows
            // without a product are not checked by this key at all.
            migrationBuilder.AddForeignKey(
                name: "fk_pedido_item_produto_produto_idproduto",
                table: "pedido_item_produto",
                column: "idproduto",
                principalTable: "produto",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down undoes Up in mirror order: it drops the snake_case keys, renames the table
            // back, renames the indexes back, then recreates the keys under the earlier names. It
            // expects the names that Up created, so it only works on a database where Up ran to
            // the end.
            migrationBuilder.DropForeignKey(
                name: "fk_pedido_item_produto_pedido_item_idpedidoitem",
                table: "pedido_item_produto");

            // This key is dropped before the table is renamed back, for the same reason as in Up:
            // constraint names do not follow a table rename.
            migrationBuilder.DropForeignKey(
                name: "fk_pedido_item_produto_produto_idproduto",
                table: "pedido_item_produto");

            // Removing pk_pedido_item_produto leaves the table with no primary key until
            // AddPrimaryKey further down in Down.
            migrationBuilder.DropPrimaryKey(
                name: "pk_pedido_item_produto",
                table: "pedido_item_produto");

            // After this rename, every later call in Down uses PedidoItemProduto. EF Core's
            // PostgreSQL provider quotes identifiers, so the mixed case is kept rather than folded
            // to lower case, and later statements must use exactly this spelling.
            migrationBuilder.RenameTable(
                name: "pedido_item_produto",
                newName: "PedidoItemProduto");

            // These renames restore the index names without underscores between words. These are
            // the names Up looks for if the migration is applied again.
            migrationBuilder.RenameIndex(
                name: "ix_pedido_item_produto_idproduto",
                table: "PedidoItemProduto",
                newName: "ix_pedidoitemproduto_idproduto");

            // This restores the idpedidoitem index name that Up renames at its start.
            migrationBuilder.RenameIndex(
                name: "ix_pedido_item_produto_idpedidoitem",
                table: "PedidoItemProduto",
                newName: "ix_pedidoitemproduto_idpedidoitem");

            // Recreates pk_pedidoitemproduto on id, which is the exact name Up drops. Any other
            // name here would make a later Up fail at its DropPrimaryKey step.
            migrationBuilder.AddPrimaryKey(
                name: "pk_pedidoitemproduto",
                table: "PedidoItemProduto",
                column: "id");

            // The columns, principal tables and delete behaviours are the same as in Up: Cascade
            // from pedido_item here, Restrict from produto below. Only the constraint names
            // differ.
            migrationBuilder.AddForeignKey(
                name: "fk_pedidoitemproduto_pedido_item_idpedidoitem",
                table: "PedidoItemProduto",
                column: "idpedidoitem",
                principalTable: "pedido_item",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            // Restrict toward produto again, and idproduto stays nullable, as in Up.
            migrationBuilder.AddForeignKey(
                name: "fk_pedidoitemproduto_produto_idproduto",
                table: "PedidoItemProduto",
                column: "idproduto",
                principalTable: "produto",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // ProductVersion records the EF Core version this model was built for.
            // Relational:MaxIdentifierLength is 63 because that is PostgreSQL's identifier limit;
            // EF Core shortens any name longer than that. The longest constraint name in this
            // model, fk_empresa_contratante_usuario_idusuarioalteracao, is 3 + 20 + 8 + 18 = 49
            // characters, so it stays as written.
            modelBuilder
                .HasAnnotation("ProductVersion", "9.0.6")
                .HasAnnotation("Relational:MaxIdentifierLength", 63);

            // Makes identity the default value-generation strategy for integer keys in this model.
            // Columns become GENERATED BY DEFAULT AS IDENTITY, so the database supplies an id when
            // an insert gives none but still accepts an explicit one.
            NpgsqlModelBuilderExtensions.UseIdentityByDefaultColumns(modelBuilder);

            // Entities are named by string rather than by CLR type, so this model does not depend
            // on the current shape of the entity classes. EmpresaContratante is the company row
            // that most other entities reference through a foreign key on IdEmpresa. Every string
            // property in this block is IsRequired, so every text column here is NOT NULL,
            // including Complemento.
            modelBuilder.Entity("ZaldeLia.Entidades.Empresa.EmpresaContratante", b =>
                {
                    // ValueGeneratedOnAdd tells EF Core that the key is produced by the database
                    // on insert. A new entity is sent without an id, and the generated value is
                    // read back into Id after SaveChanges.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer")
                        .HasColumnName("id");

                    // This sets the identity strategy on this property alone. It agrees with the
                    // model-wide call above, and the per-property setting is the one that applies
                    // if the two ever differ.
                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<int>("Id"));

                    b.Property<string>("Bairro")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("bairro");

                    b.Property<string>("Cep")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("cep");

                    b.Property<string>("Cidade")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("cidade");

                    b.Property<string>("Cnpj")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("cnpj");

                    b.Property<string>("Complemento")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("complemento");

                    // DataAlteracao is nullable while DataCriacao is not. Every row therefore has
                    // a creation time, but a row that was never changed can keep a null change
                    // time. Both map to timestamp with time zone.
                    b.Property<DateTime?>("DataAlteracao")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("dataalteracao");

                    b.Property<DateTime>("DataCriacao")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("datacriacao");

                    b.Property<string>("Endereco")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("endereco");

                    // Both TimeSpan columns map to PostgreSQL interval and are nullable, so either
                    // one may be absent. Nothing in the model requires one to be earlier than the
                    // other.
                    b.Property<TimeSpan?>("HoraFimAtendimento")
                        .HasColumnType("interval")
                        .HasColumnName("horafimatendimento");

                    b.Property<TimeSpan?>("HoraInicioAtendimento")
                        .HasColumnType("interval")
                        .HasColumnName("horainicioatendimento");

                    // These are audit columns: IdUsuarioCriacao is required and IdUsuarioAlteracao
                    // is optional. Both point at usuario through Restrict keys set up in the
                    // relationship section, so a user cannot be deleted while a company row still
                    // names it in either column.
                    b.Property<int?>("IdUsuarioAlteracao")
                        .HasColumnType("integer")
                        .HasColumnName("idusuarioalteracao");

                    b.Property<int>("IdUsuarioCriacao")
                        .HasColumnType("integer")
                        .HasColumnName("idusuariocriacao");

                    b.Property<string>("InstagramEmpresa")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("instagramempresa");

                    b.Property<string>("NomeFantasia")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("nomefantasia");

                    b.Property<string>("Numero")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("numero");

                    b.Property<string>("RazaoSocial")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("razaosocial");

                    // Status is a non-nullable boolean with no database default in the model. EF
                    // Core sends the property's value on insert, so an entity that never set it is
                    // stored as false.
                    b.Property<bool>("Status")
                        .HasColumnType("boolean")
                        .HasColumnName("status");

                    b.Property<string>("Telefone")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("telefone");

                    // TimeZoneId is stored as free text. The model places no constraint on its
                    // format or allowed values.
                    b.Property<string>("TimeZoneId")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("timezoneid");

                    b.Property<string>("Uf")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("uf");

                    b.Property<string>("WhatsappEmpresa")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("whatsappempresa");

                    // The indexes on the two audit keys matter for user deletes: PostgreSQL does
                    // not index foreign-key columns by itself, and each Restrict check on a
                    // usuario delete searches these columns.
                    b.HasKey("Id")
                        .HasName("pk_empresa_contratante");

                    b.HasIndex("IdUsuarioAlteracao")
                        .HasDatabaseName("ix_empresa_contratante_idusuarioalteracao");

                    b.HasIndex("IdUsuarioCriacao")
                        .HasDatabaseName("ix_empresa_contratante_idusuariocriacao");

                    // The second argument is the schema; null leaves the table in the connection's
                    // default schema. Table names here are snake_case, while HasColumnName maps
                    // each PascalCase property to an all-lowercase column.
                    b.ToTable("empresa_contratante", (string)null);
                });

            // EmpresaSlug maps text slugs to a company. A company may have several slug rows,
            // because the index on IdEmpresa is not unique.
            modelBuilder.Entity("ZaldeLia.Entidades.Empresa.EmpresaSlug", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer")
                        .HasColumnName("id");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<int>("Id"));

                    b.Property<int>("IdEmpresa")
                        .HasColumnType("integer")
                        .HasColumnName("idempresa");

                    b.Property<string>("Slug")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("slug");

                    b.HasKey("Id")
                        .HasName("pk_empresa_slug");

                    b.HasIndex("IdEmpresa")
                        .HasDatabaseName("ix_empresa_slug_idempresa");

                    // The unique index on Slug means no two rows can share a slug, even across
                    // different companies. Inserting a duplicate fails in the database with a
                    // unique-violation error. The comparison is on exact text, so "Abc" and "abc"
                    // count as different slugs.
                    b.HasIndex("Slug")
                        .IsUnique()
                        .HasDatabaseName("ix_empresa_slug_slug");

                    b.ToTable("empresa_slug", (string)null);
                });

            // Usuario belongs to one company through IdEmpresa. It also records which other
            // usuario created it and which last changed it, through keys that point back at this
            // same table.
            modelBuilder.Entity("ZaldeLia.Entidades.Empresa.Usuario", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer")
                        .HasColumnName("id");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<int>("Id"));

                    b.Property<DateTime?>("DataAlteracao")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("dataalteracao");

                    b.Property<DateTime>("DataCriacao")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("datacriacao");

                    b.Property<int>("IdEmpresa")
                        .HasColumnType("integer")
                        .HasColumnName("idempresa");

                    b.Property<int?>("IdUsuarioAlteracao")
                        .HasColumnType("integer")
                        .HasColumnName("idusuarioalteracao");

                    // Unlike every other table that has this column, IdUsuarioCriacao is nullable
                    // here, so a usuario row can exist with no creating user. Its self-referencing
                    // key is optional to match.
                    b.Property<int?>("IdUsuarioCriacao")
                        .HasColumnType("integer")
                        .HasColumnName("idusuariocriacao");

                    // Login carries only NOT NULL. No index or uniqueness is declared for it in
                    // this model.
                    b.Property<string>("Login")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("login");

                    b.Property<string>("NomeUsuario")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("nomeusuario");

                    b.Property<string>("Senha")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("senha");

                    b.Property<bool>("Status")
                        .HasColumnType("boolean")
                        .HasColumnName("status");

                    b.HasKey("Id")
                        .HasName("pk_usuario");

                    b.HasIndex("IdEmpresa")
                        .HasDatabaseName("ix_usuario_idempresa");

                    b.HasIndex("IdUsuarioAlteracao")
                        .HasDatabaseName("ix_usuario_idusuarioalteracao");

                    b.HasIndex("IdUsuarioCriacao")
                        .HasDatabaseName("ix_usuario_idusuariocriacao");

                    b.ToTable("usuario", (string)null);
                });

            // Pedido holds one order. All the *Entrega address fields, NomeCliente, CpfCliente,
            // TelefoneCliente and Observacoes are nullable strings. FormaPagamento, Status and
            // TipoEntrega are required text.
            modelBuilder.Entity("ZaldeLia.Entidades.Pedido.Pedido", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer")
                        .HasColumnName("id");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<int>("Id"));

                    b.Property<string>("BairroEntrega")
                        .HasColumnType("text")
                        .HasColumnName("bairroentrega");

                    b.Property<string>("CepEntrega")
                        .HasColumnType("text")
                        .HasColumnName("cepentrega");

                    b.Property<string>("CidadeEntrega")
                        .HasColumnType("text")
                        .HasColumnName("cidadeentrega");

                    b.Property<string>("ComplementoEntrega")
                        .HasColumnType("text")
                        .HasColumnName("complementoentrega");

                    b.Property<string>("CpfCliente")
                        .HasColumnType("text")
                        .HasColumnName("cpfcliente");

                    // CpfNaNota and QuerTroco are non-nullable booleans, so every order stores an
                    // explicit true or false for each of them.
                    b.Property<bool>("CpfNaNota")
                        .HasColumnType("boolean")
                        .HasColumnName("cpfnanota");

                    b.Property<DateTime?>("DataAlteracao")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("dataalteracao");

                    b.Property<DateTime>("DataCriacao")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("datacriacao");

                    // DataPedido is a required timestamp kept separately from DataCriacao. The
                    // model does not tie the two values together.
                    b.Property<DateTime>("DataPedido")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("datapedido");

                    b.Property<string>("EnderecoEntrega")
                        .HasColumnType("text")
                        .HasColumnName("enderecoentrega");

                    b.Property<string>("FormaPagamento")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("formapagamento");

                    b.Property<int>("IdEmpresa")
                        .HasColumnType("integer")
                        .HasColumnName("idempresa");

                    b.Property<int?>("IdUsuarioAlteracao")
                        .HasColumnType("integer")
                        .HasColumnName("idusuarioalteracao");

                    b.Property<int>("IdUsuarioCriacao")
                        .HasColumnType("integer")
                        .HasColumnName("idusuariocriacao");

                    b.Property<string>("NomeCliente")
                        .HasColumnType("text")
                        .HasColumnName("nomecliente");

                    b.Property<string>("NumeroEntrega")
                        .HasColumnType("text")
                        .HasColumnName("numeroentrega");

                    b.Property<string>("Observacoes")
                        .HasColumnType("text")
                        .HasColumnName("observacoes");

                    b.Property<bool>("QuerTroco")
                        .HasColumnType("boolean")
                        .HasColumnName("quertroco");

                    // Status is stored as text, not as an integer or enum type, so the database
                    // accepts any string here. StatusZaldeliaAutomation, next to it, is stored as
                    // an integer.
                    b.Property<string>("Status")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("status");

                    b.Property<int>("StatusZaldeliaAutomation")
                        .HasColumnType("integer")
                        .HasColumnName("statusfmenuautomation");

                    b.Property<string>("TelefoneCliente")
                        .HasColumnType("text")
                        .HasColumnName("telefonecliente");

                    b.Property<string>("TipoEntrega")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("tipoentrega");

                    b.Property<string>("UfEntrega")
                        .HasColumnType("text")
                        .HasColumnName("ufentrega");

                    // numeric with no precision or scale is PostgreSQL's arbitrary-precision type.
                    // A decimal such as 12.345 is stored exactly as sent rather than rounded to
                    // two places. ValorTroco is nullable, while ValorTotal always has a value.
                    b.Property<decimal>("ValorTotal")
                        .HasColumnType("numeric")
                        .HasColumnName("valortotal");

                    b.Property<decimal?>("ValorTroco")
                        .HasColumnType("numeric")
                        .HasColumnName("valortroco");

                    // Besides the key, orders are indexed by company and by both audit users, the
                    // same columns that carry foreign keys in the relationship section.
                    b.HasKey("Id")
                        .HasName("pk_pedido");

                    b.HasIndex("IdEmpresa")
                        .HasDatabaseName("ix_pedido_idempresa");

                    b.HasIndex("IdUsuarioAlteracao")
                        .HasDatabaseName("ix_pedido_idusuarioalteracao");

                    b.HasIndex("IdUsuarioCriacao")
                        .HasDatabaseName("ix_pedido_idusuariocriacao");

                    b.ToTable("pedido", (string)null);
                });

            // PedidoItem is one line of an order. It belongs to Pedido through IdPedido with
            // cascade delete, and it has the Extras and Sabores collections declared at the end of
            // the model.
            modelBuilder.Entity("ZaldeLia.Entidades.Pedido.PedidoItem", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer")
                        .HasColumnName("id");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<int>("Id"));

                    // IdDivisao and IdGrupo are plain integers: no relationship is configured for
                    // them, and only IdPedido is indexed. The database therefore keeps no foreign
                    // key on these two columns and does not check that the ids exist.
                    b.Property<int?>("IdDivisao")
                        .HasColumnType("integer")
                        .HasColumnName("iddivisao");

                    b.Property<int>("IdGrupo")
                        .HasColumnType("integer")
                        .HasColumnName("idgrupo");

                    b.Property<int>("IdPedido")
                        .HasColumnType("integer")
                        .HasColumnName("idpedido");

                    // NomeGrupo is required text stored on the item row itself, so reading it does
                    // not depend on a grupo row.
                    b.Property<string>("NomeGrupo")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("nomegrupo");

                    b.Property<string>("Observacoes")
                        .HasColumnType("text")
                        .HasColumnName("observacoes");

                    // Quantidade is an integer with no check constraint in the model, so the
                    // database itself does not reject zero or negative values.
                    b.Property<int>("Quantidade")
                        .HasColumnType("integer")
                        .HasColumnName("quantidade");

                    b.Property<decimal>("ValorTotal")
                        .HasColumnType("numeric")
                        .HasColumnName("valortotal");

                    b.Property<decimal>("ValorUnitario")
                        .HasColumnType("numeric")
                        .HasColumnName("valorunitario");

                    b.HasKey("Id")
                        .HasName("pk_pedido_item");

                    b.HasIndex("IdPedido")
                        .HasDatabaseName("ix_pedido_item_idpedido");

                    b.ToTable("pedido_item", (string)null);
                });

            // PedidoItemExtra records an extra chosen for an order line. It keeps the extra's
            // name, its group's name, the quantity and the values on the row itself, next to the
            // ids of Extra, GrupoExtra and PedidoItem. Each of those three ids has its own index
            // and a required foreign key.
            modelBuilder.Entity("ZaldeLia.Entidades.Pedido.PedidoItemExtra", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer")
                        .HasColumnName("id");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<int>("Id"));

                    b.Property<int>("IdExtra")
                        .HasColumnType("integer")
                        .HasColumnName("idextra");

                    b.Property<int>("IdGrupoExtra")
                        .HasColumnType("integer")
                        .HasColumnName("idgrupoextra");

                    b.Property<int>("IdPedidoItem")
                        .HasColumnType("integer")
                        .HasColumnName("idpedidoitem");

                    b.Property<string>("NomeExtra")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("nomeextra");

                    b.Property<string>("NomeGrupoExtra")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("nomegrupoextra");

                    b.Property<int>("Quantidade")
                        .HasColumnType("integer")
                        .HasColumnName("quantidade");

                    b.Property<decimal>("ValorTotal")
                        .HasColumnType("numeric")
                        .HasColumnName("valortotal");

                    b.Property<decimal>("ValorUnitario")
                        .HasColumnType("numeric")
                        .HasColumnName("valorunitario");

                    b.HasKey("Id")
                        .HasName("pk_pedido_item_extra");

                    b.HasIndex("IdExtra")
                        .HasDatabaseName("ix_pedido_item_extra_idextra");

                    b.HasIndex("IdGrupoExtra")
                        .HasDatabaseName("ix_pedido_item_extra_idgrupoextra");

                    b.HasIndex("IdPedidoItem")
                        .HasDatabaseName("ix_pedido_item_extra_idpedidoitem");

                    b.ToTable("pedido_item_extra", (string)null);
                });

            // This is the entity that Up renames. Its key name, index names and ToTable already
            // use pedido_item_produto, which is exactly what the Up steps produce.
            modelBuilder.Entity("ZaldeLia.Entidades.Pedido.PedidoItemProduto", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer")
                        .HasColumnName("id");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<int>("Id"));

                    b.Property<int>("IdPedidoItem")
                        .HasColumnType("integer")
                        .HasColumnName("idpedidoitem");

                    // IdProduto is int?, so the column is nullable and the key to produto is
                    // optional. Its index still contains rows where the value is null.
                    b.Property<int?>("IdProduto")
                        .HasColumnType("integer")
                        .HasColumnName("idproduto");

                    b.HasKey("Id")
                        .HasName("pk_pedido_item_produto");

                    b.HasIndex("IdPedidoItem")
                        .HasDatabaseName("ix_pedido_item_produto_idpedidoitem");

                    b.HasIndex("IdProduto")
                        .HasDatabaseName("ix_pedido_item_produto_idproduto");

                    // This table name is what connects the model to the RenameTable step; both use
                    // pedido_item_produto.
                    b.ToTable("pedido_item_produto", (string)null);
                });

            // Divisao belongs to a company and to a TipoUso, both through required keys.
            // QuantidadeDivisoes is a plain integer with no range set in the model.
            modelBuilder.Entity("ZaldeLia.Entidades.Produto.Divisao", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer")
                        .HasColumnName("id");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<int>("Id"));

                    b.Property<string>("CodigoTerceiro")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("codigoterceiro");

                    b.Property<int>("IdEmpresa")
                        .HasColumnType("integer")
                        .HasColumnName("idempresa");

                    b.Property<int>("IdTipoUso")
                        .HasColumnType("integer")
                        .HasColumnName("idtipouso");

                    b.Property<string>("NomeDivisao")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("nomedivisao");

                    b.Property<int>("QuantidadeDivisoes")
                        .HasColumnType("integer")
                        .HasColumnName("quantidadedivisoes");

                    b.HasKey("Id")
                        .HasName("pk_divisao");

                    b.HasIndex("IdEmpresa")
                        .HasDatabaseName("ix_divisao_idempresa");

                    b.HasIndex("IdTipoUso")
                        .HasDatabaseName("ix_divisao_idtipouso");

                    b.ToTable("divisao", (string)null);
                });

            // Extra belongs to a company and to a GrupoExtra and carries the usual audit columns.
            // ValorAdicional is nullable numeric, so an extra can store no value at all, which is
            // different from storing zero.
            modelBuilder.Entity("ZaldeLia.Entidades.Produto.Extra", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer")
                        .HasColumnName("id");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<int>("Id"));

                    b.Property<string>("CodigoTerceiro")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("codigoterceiro");

                    b.Property<DateTime?>("DataAlteracao")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("dataalteracao");

                    b.Property<DateTime>("DataCriacao")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("datacriacao");

                    b.Property<string>("Descricao")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("descricao");

                    b.Property<int>("IdEmpresa")
                        .HasColumnType("integer")
                        .HasColumnName("idempresa");

                    b.Property<int>("IdGrupoExtra")
                        .HasColumnType("integer")
                        .HasColumnName("idgrupoextra");

                    b.Property<int?>("IdUsuarioAlteracao")
                        .HasColumnType("integer")
                        .HasColumnName("idusuarioalteracao");

                    b.Property<int>("IdUsuarioCriacao")
                        .HasColumnType("integer")
                        .HasColumnName("idusuariocriacao");

                    b.Property<string>("Nome")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("nome");

                    // Ordem is a plain integer with no unique index, here and on the other
                    // catalogue entities. The database therefore allows two rows to have the same
                    // position.
                    b.Property<int>("Ordem")
                        .HasColumnType("integer")
                        .HasColumnName("ordem");

                    b.Property<bool>("Status")
                        .HasColumnType("boolean")
                        .HasColumnName("status");

                    b.Property<decimal?>("ValorAdicional")
                        .HasColumnType("numeric")
                        .HasColumnName("valoradicional");

                    b.HasKey("Id")
                        .HasName("pk_extra");

                    b.HasIndex("IdEmpresa")
                        .HasDatabaseName("ix_extra_idempresa");

                    b.HasIndex("IdGrupoExtra")
                        .HasDatabaseName("ix_extra_idgrupoextra");

                    b.HasIndex("IdUsuarioAlteracao")
                        .HasDatabaseName("ix_extra_idusuarioalteracao");

                    b.HasIndex("IdUsuarioCriacao")
                        .HasDatabaseName("ix_extra_idusuariocriacao");

                    b.ToTable("extra", (string)null);
                });

            // Grupo belongs to a company and a TipoUso. Rows of GrupoDivisao, GrupoExtra,
            // GrupoImagem and Produto point at it through their IdGrupo keys.
            modelBuilder.Entity("ZaldeLia.Entidades.Produto.Grupo", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer")
                        .HasColumnName("id");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<int>("Id"));

                    b.Property<string>("CodigoTerceiro")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("codigoterceiro");

                    b.Property<DateTime?>("DataAlteracao")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("dataalteracao");

                    b.Property<DateTime>("DataCriacao")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("datacriacao");

                    b.Property<string>("Descricao")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("descricao");

                    b.Property<int>("IdEmpresa")
                        .HasColumnType("integer")
                        .HasColumnName("idempresa");

                    b.Property<int>("IdTipoUso")
                        .HasColumnType("integer")
                        .HasColumnName("idtipouso");

                    b.Property<int?>("IdUsuarioAlteracao")
                        .HasColumnType("integer")
                        .HasColumnName("idusuarioalteracao");

                    b.Property<int>("IdUsuarioCriacao")
                        .HasColumnType("integer")
                        .HasColumnName("idusuariocriacao");

                    b.Property<string>("Nome")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("nome");

                    b.Property<int>("Ordem")
                        .HasColumnType("integer")
                        .HasColumnName("ordem");

                    b.Property<bool>("Status")
                        .HasColumnType("boolean")
                        .HasColumnName("status");

                    b.HasKey("Id")
                        .HasName("pk_grupo");

                    b.HasIndex("IdEmpresa")
                        .HasDatabaseName("ix_grupo_idempresa");

                    b.HasIndex("IdTipoUso")
                        .HasDatabaseName("ix_grupo_idtipouso");

                    b.HasIndex("IdUsuarioAlteracao")
                        .HasDatabaseName("ix_grupo_idusuarioalteracao");

                    b.HasIndex("IdUsuarioCriacao")
                        .HasDatabaseName("ix_grupo_idusuariocriacao");

                    b.ToTable("grupo", (string)null);
                });

            // GrupoDivisao links a Grupo to a Divisao. It has IdEmpresa, IdUsuarioCriacao and
            // IdUsuarioAlteracao columns, but only IdDivisao and IdGrupo get indexes and
            // relationships. Those other three columns are therefore not checked against any
            // table. Ativo is its boolean flag, where other entities use Status.
            modelBuilder.Entity("ZaldeLia.Entidades.Produto.GrupoDivisao", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer")
                        .HasColumnName("id");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<int>("Id"));

                    b.Property<bool>("Ativo")
                        .HasColumnType("boolean")
                        .HasColumnName("ativo");

                    b.Property<DateTime?>("DataAlteracao")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("dataalteracao");

                    b.Property<DateTime>("DataCriacao")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("datacriacao");

                    b.Property<int>("IdDivisao")
                        .HasColumnType("integer")
                        .HasColumnName("iddivisao");

                    b.Property<int>("IdEmpresa")
                        .HasColumnType("integer")
                        .HasColumnName("idempresa");

                    b.Property<int>("IdGrupo")
                        .HasColumnType("integer")
                        .HasColumnName("idgrupo");

                    b.Property<int?>("IdUsuarioAlteracao")
                        .HasColumnType("integer")
                        .HasColumnName("idusuarioalteracao");

                    b.Property<int>("IdUsuarioCriacao")
                        .HasColumnType("integer")
                        .HasColumnName("idusuariocriacao");

                    b.HasKey("Id")
                        .HasName("pk_grupo_divisao");

                    b.HasIndex("IdDivisao")
                        .HasDatabaseName("ix_grupo_divisao_iddivisao");

                    b.HasIndex("IdGrupo")
                        .HasDatabaseName("ix_grupo_divisao_idgrupo");

                    b.ToTable("grupo_divisao", (string)null);
                });

            // GrupoExtra belongs to a company and a Grupo. QuantidadeMaxima is nullable, so a
            // group can have no maximum stored, and the model sets no lower bound on the value.
            modelBuilder.Entity("ZaldeLia.Entidades.Produto.GrupoExtra", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer")
                        .HasColumnName("id");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<int>("Id"));

                    b.Property<string>("CodigoTerceiro")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("codigoterceiro");

                    b.Property<DateTime?>("DataAlteracao")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("dataalteracao");

                    b.Property<DateTime>("DataCriacao")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("datacriacao");

                    b.Property<string>("Descricao")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("descricao");

                    b.Property<int>("IdEmpresa")
                        .HasColumnType("integer")
                        .HasColumnName("idempresa");

                    b.Property<int>("IdGrupo")
                        .HasColumnType("integer")
                        .HasColumnName("idgrupo");

                    b.Property<int?>("IdUsuarioAlteracao")
                        .HasColumnType("integer")
                        .HasColumnName("idusuarioalteracao");

                    b.Property<int>("IdUsuarioCriacao")
                        .HasColumnType("integer")
                        .HasColumnName("idusuariocriacao");

                    b.Property<string>("NomeGrupoExtra")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("nomegrupoextra");

                    b.Property<int>("Ordem")
                        .HasColumnType("integer")
                        .HasColumnName("ordem");

                    b.Property<int?>("QuantidadeMaxima")
                        .HasColumnType("integer")
                        .HasColumnName("quantidademaxima");

                    b.Property<bool>("Status")
                        .HasColumnType("boolean")
                        .HasColumnName("status");

                    b.HasKey("Id")
                        .HasName("pk_grupo_extra");

                    b.HasIndex("IdEmpresa")
                        .HasDatabaseName("ix_grupo_extra_idempresa");

                    b.HasIndex("IdGrupo")
                        .HasDatabaseName("ix_grupo_extra_idgrupo");

                    b.HasIndex("IdUsuarioAlteracao")
                        .HasDatabaseName("ix_grupo_extra_idusuarioalteracao");

                    b.HasIndex("IdUsuarioCriacao")
                        .HasDatabaseName("ix_grupo_extra_idusuariocriacao");

                    b.ToTable("grupo_extra", (string)null);
                });

            // GrupoImagem stores a file name and path as required text, plus an order. It has only
            // creation audit columns, with no DataAlteracao or IdUsuarioAlteracao, so image rows
            // carry no record of changes.
            modelBuilder.Entity("ZaldeLia.Entidades.Produto.GrupoImagem", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer")
                        .HasColumnName("id");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<int>("Id"));

                    b.Property<string>("CaminhoArquivo")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("caminhoarquivo");

                    b.Property<DateTime>("DataCriacao")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("datacriacao");

                    b.Property<int>("IdEmpresa")
                        .HasColumnType("integer")
                        .HasColumnName("idempresa");

                    b.Property<int>("IdGrupo")
                        .HasColumnType("integer")
                        .HasColumnName("idgrupo");

                    b.Property<int>("IdUsuarioCriacao")
                        .HasColumnType("integer")
                        .HasColumnName("idusuariocriacao");

                    b.Property<string>("NomeArquivo")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("nomearquivo");

                    b.Property<int>("Ordem")
                        .HasColumnType("integer")
                        .HasColumnName("ordem");

                    b.HasKey("Id")
                        .HasName("pk_grupo_imagem");

                    b.HasIndex("IdEmpresa")
                        .HasDatabaseName("ix_grupo_imagem_idempresa");

                    b.HasIndex("IdGrupo")
                        .HasDatabaseName("ix_grupo_imagem_idgrupo");

                    b.HasIndex("IdUsuarioCriacao")
                        .HasDatabaseName("ix_grupo_imagem_idusuariocriacao");

                    b.ToTable("grupo_imagem", (string)null);
                });

            // Produto has a required Grupo and an optional Divisao. ValorBase is required numeric,
            // whereas Extra.ValorAdicional may be null.
            modelBuilder.Entity("ZaldeLia.Entidades.Produto.Produto", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer")
                        .HasColumnName("id");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<int>("Id"));

                    b.Property<string>("CodigoTerceiro")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("codigoterceiro");

                    b.Property<DateTime?>("DataAlteracao")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("dataalteracao");

                    b.Property<DateTime>("DataCriacao")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("datacriacao");

                    b.Property<string>("Descricao")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("descricao");

                    b.Property<int?>("IdDivisao")
                        .HasColumnType("integer")
                        .HasColumnName("iddivisao");

                    b.Property<int>("IdEmpresa")
                        .HasColumnType("integer")
                        .HasColumnName("idempresa");

                    b.Property<int>("IdGrupo")
                        .HasColumnType("integer")
                        .HasColumnName("idgrupo");

                    b.Property<int?>("IdUsuarioAlteracao")
                        .HasColumnType("integer")
                        .HasColumnName("idusuarioalteracao");

                    b.Property<int>("IdUsuarioCriacao")
                        .HasColumnType("integer")
                        .HasColumnName("idusuariocriacao");

                    b.Property<string>("Nome")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("nome");

                    b.Property<int>("Ordem")
                        .HasColumnType("integer")
                        .HasColumnName("ordem");

                    b.Property<bool>("Status")
                        .HasColumnType("boolean")
                        .HasColumnName("status");

                    b.Property<decimal>("ValorBase")
                        .HasColumnType("numeric")
                        .HasColumnName("valorbase");

                    b.HasKey("Id")
                        .HasName("pk_produto");

                    b.HasIndex("IdDivisao")
                        .HasDatabaseName("ix_produto_iddivisao");

                    b.HasIndex("IdEmpresa")
                        .HasDatabaseName("ix_produto_idempresa");

                    b.HasIndex("IdGrupo")
                        .HasDatabaseName("ix_produto_idgrupo");

                    b.HasIndex("IdUsuarioAlteracao")
                        .HasDatabaseName("ix_produto_idusuarioalteracao");

                    b.HasIndex("IdUsuarioCriacao")
                        .HasDatabaseName("ix_produto_idusuariocriacao");

                    b.ToTable("produto", (string)null);
                });

            // ProdutoImagem has the same shape as GrupoImagem but hangs off a produto row instead
            // of a grupo.
            modelBuilder.Entity("ZaldeLia.Entidades.Produto.ProdutoImagem", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer")
                        .HasColumnName("id");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<int>("Id"));

                    b.Property<string>("CaminhoArquivo")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("caminhoarquivo");

                    b.Property<DateTime>("DataCriacao")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("datacriacao");

                    b.Property<int>("IdEmpresa")
                        .HasColumnType("integer")
                        .HasColumnName("idempresa");

                    b.Property<int>("IdProduto")
                        .HasColumnType("integer")
                        .HasColumnName("idproduto");

                    b.Property<int>("IdUsuarioCriacao")
                        .HasColumnType("integer")
                        .HasColumnName("idusuariocriacao");

                    b.Property<string>("NomeArquivo")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("nomearquivo");

                    b.Property<int>("Ordem")
                        .HasColumnType("integer")
                        .HasColumnName("ordem");

                    b.HasKey("Id")
                        .HasName("pk_produto_imagem");

                    b.HasIndex("IdEmpresa")
                        .HasDatabaseName("ix_produto_imagem_idempresa");

                    b.HasIndex("IdProduto")
                        .HasDatabaseName("ix_produto_imagem_idproduto");

                    b.HasIndex("IdUsuarioCriacao")
                        .HasDatabaseName("ix_produto_imagem_idusuariocriacao");

                    b.ToTable("produto_imagem", (string)null);
                });

            // TipoUso holds only an id and a name. Divisao and Grupo both reference it through
            // cascading keys, so deleting a tipo_uso row removes its divisao and grupo rows, and
            // further cascades continue from those rows.
            modelBuilder.Entity("ZaldeLia.Entidades.Produto.TipoUso", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer")
                        .HasColumnName("id");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<int>("Id"));

                    b.Property<string>("Nome")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("nome");

                    b.HasKey("Id")
                        .HasName("pk_tipo_uso");

                    b.ToTable("tipo_uso", (string)null);
                });

            // From here on, each entity is revisited to declare its relationships. WithMany() with
            // no argument means the principal has no collection navigation back to these rows; a
            // named argument pairs the key with a collection declared at the end of the model.
            modelBuilder.Entity("ZaldeLia.Entidades.Empresa.EmpresaContratante", b =>
                {
                    // Both audit keys use Restrict: deleting a usuario fails while any company
                    // still names it as creator or last changer. IsRequired appears only on the
                    // creation key, which matches the nullability of the two columns.
                    b.HasOne("ZaldeLia.Entidades.Empresa.Usuario", "UsuarioAlteracao")
                        .WithMany()
                        .HasForeignKey("IdUsuarioAlteracao")
                        .HasConstraintName("fk_empresa_contratante_usuario_idusuarioalteracao")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("ZaldeLia.Entidades.Empresa.Usuario", "UsuarioCriacao")
                        .WithMany()
                        .HasForeignKey("IdUsuarioCriacao")
                        .IsRequired()
                        .HasConstraintName("fk_empresa_contratante_usuario_idusuariocriacao")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.Navigation("UsuarioAlteracao");

                    b.Navigation("UsuarioCriacao");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Empresa.EmpresaSlug", b =>
                {
                    // Deleting a company cascades to its slugs. Once those rows are gone, their
                    // values can be used again under the unique Slug index.
                    b.HasOne("ZaldeLia.Entidades.Empresa.EmpresaContratante", "Empresa")
                        .WithMany()
                        .HasForeignKey("IdEmpresa")
                        .IsRequired()
                        .HasConstraintName("fk_empresa_slug_empresa_contratante_idempresa")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("Empresa");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Empresa.Usuario", b =>
                {
                    // Deleting a company cascades to its users. Each of those user deletions is
                    // then still subject to the Restrict keys that other rows hold on usuario.
                    b.HasOne("ZaldeLia.Entidades.Empresa.EmpresaContratante", "EmpresaContratante")
                        .WithMany()
                        .HasForeignKey("IdEmpresa")
                        .IsRequired()
                        .HasConstraintName("fk_usuario_empresa_contratante_idempresa")
                        .OnDelete(DeleteBehavior.Cascade);

                    // Both self-references on usuario use Restrict. A user who is named as creator
                    // or last changer of another user cannot be deleted until that other row's
                    // column is cleared or the other row is removed.
                    b.HasOne("ZaldeLia.Entidades.Empresa.Usuario", "UsuarioAlteracao")
                        .WithMany()
                        .HasForeignKey("IdUsuarioAlteracao")
                        .HasConstraintName("fk_usuario_usuario_idusuarioalteracao")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("ZaldeLia.Entidades.Empresa.Usuario", "UsuarioCriacao")
                        .WithMany()
                        .HasForeignKey("IdUsuarioCriacao")
                        .HasConstraintName("fk_usuario_usuario_idusuariocriacao")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.Navigation("EmpresaContratante");

                    b.Navigation("UsuarioAlteracao");

                    b.Navigation("UsuarioCriacao");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Pedido.Pedido", b =>
                {
                    // Orders cascade from their company but hold Restrict keys to the users who
                    // created or last changed them.
                    b.HasOne("ZaldeLia.Entidades.Empresa.EmpresaContratante", "EmpresaContratante")
                        .WithMany()
                        .HasForeignKey("IdEmpresa")
                        .IsRequired()
                        .HasConstraintName("fk_pedido_empresa_contratante_idempresa")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("ZaldeLia.Entidades.Empresa.Usuario", "UsuarioAlteracao")
                        .WithMany()
                        .HasForeignKey("IdUsuarioAlteracao")
                        .HasConstraintName("fk_pedido_usuario_idusuarioalteracao")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("ZaldeLia.Entidades.Empresa.Usuario", "UsuarioCriacao")
                        .WithMany()
                        .HasForeignKey("IdUsuarioCriacao")
                        .IsRequired()
                        .HasConstraintName("fk_pedido_usuario_idusuariocriacao")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.Navigation("EmpresaContratante");

                    b.Navigation("UsuarioAlteracao");

                    b.Navigation("UsuarioCriacao");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Pedido.PedidoItem", b =>
                {
                    // WithMany("Itens") pairs this key with the Pedido.Itens collection declared
                    // at the end, so the two form one relationship. Cascade means deleting a
                    // pedido deletes its items, and through the keys below also their extras and
                    // their pedido_item_produto rows.
                    b.HasOne("ZaldeLia.Entidades.Pedido.Pedido", "Pedido")
                        .WithMany("Itens")
                        .HasForeignKey("IdPedido")
                        .IsRequired()
                        .HasConstraintName("fk_pedido_item_pedido_idpedido")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("Pedido");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Pedido.PedidoItemExtra", b =>
                {
                    // Both catalogue keys cascade: deleting an Extra or a GrupoExtra also deletes
                    // the pedido_item_extra rows that reference it, including rows that belong to
                    // existing orders.
                    b.HasOne("ZaldeLia.Entidades.Produto.Extra", "Extra")
                        .WithMany()
                        .HasForeignKey("IdExtra")
                        .IsRequired()
                        .HasConstraintName("fk_pedido_item_extra_extra_idextra")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("ZaldeLia.Entidades.Produto.GrupoExtra", "GrupoExtra")
                        .WithMany()
                        .HasForeignKey("IdGrupoExtra")
                        .IsRequired()
                        .HasConstraintName("fk_pedido_item_extra_grupo_extra_idgrupoextra")
                        .OnDelete(DeleteBehavior.Cascade);

                    // The key to PedidoItem cascades as well and feeds the PedidoItem.Extras
                    // collection.
                    b.HasOne("ZaldeLia.Entidades.Pedido.PedidoItem", "PedidoItem")
                        .WithMany("Extras")
                        .HasForeignKey("IdPedidoItem")
                        .IsRequired()
                        .HasConstraintName("fk_pedido_item_extra_pedido_item_idpedidoitem")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("Extra");

                    b.Navigation("GrupoExtra");

                    b.Navigation("PedidoItem");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Pedido.PedidoItemProduto", b =>
                {
                    // This key pairs with PedidoItem.Sabores, so pedido_item_produto rows appear
                    // in that collection. Its constraint name and Cascade behaviour match the
                    // AddForeignKey call in Up.
                    b.HasOne("ZaldeLia.Entidades.Pedido.PedidoItem", "PedidoItem")
                        .WithMany("Sabores")
                        .HasForeignKey("IdPedidoItem")
                        .IsRequired()
                        .HasConstraintName("fk_pedido_item_produto_pedido_item_idpedidoitem")
                        .OnDelete(DeleteBehavior.Cascade);

                    // There is no IsRequired here, matching the nullable IdProduto. It uses
                    // Restrict, while PedidoItemExtra uses Cascade toward Extra: a produto named
                    // on any order line cannot be deleted, but an extra can be, and its order rows
                    // go with it.
                    b.HasOne("ZaldeLia.Entidades.Produto.Produto", "Produto")
                        .WithMany()
                        .HasForeignKey("IdProduto")
                        .HasConstraintName("fk_pedido_item_produto_produto_idproduto")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.Navigation("PedidoItem");

                    b.Navigation("Produto");
                });

            // Divisao cascades from both its company and its TipoUso. WithMany("Divisoes") feeds
            // the TipoUso.Divisoes collection.
            modelBuilder.Entity("ZaldeLia.Entidades.Produto.Divisao", b =>
                {
                    b.HasOne("ZaldeLia.Entidades.Empresa.EmpresaContratante", "Empresa")
                        .WithMany()
                        .HasForeignKey("IdEmpresa")
                        .IsRequired()
                        .HasConstraintName("fk_divisao_empresa_contratante_idempresa")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("ZaldeLia.Entidades.Produto.TipoUso", "TipoUso")
                        .WithMany("Divisoes")
                        .HasForeignKey("IdTipoUso")
                        .IsRequired()
                        .HasConstraintName("fk_divisao_tipo_uso_idtipouso")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("Empresa");

                    b.Navigation("TipoUso");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Produto.Extra", b =>
                {
                    b.HasOne("ZaldeLia.Entidades.Empresa.EmpresaContratante", "Empresa")
                        .WithMany()
                        .HasForeignKey("IdEmpresa")
                        .IsRequired()
                        .HasConstraintName("fk_extra_empresa_contratante_idempresa")
                        .OnDelete(DeleteBehavior.Cascade);

                    // Deleting a GrupoExtra deletes its extras, and each of those deletions
                    // cascades in turn into pedido_item_extra.
                    b.HasOne("ZaldeLia.Entidades.Produto.GrupoExtra", "GrupoExtra")
                        .WithMany()
                        .HasForeignKey("IdGrupoExtra")
                        .IsRequired()
                        .HasConstraintName("fk_extra_grupo_extra_idgrupoextra")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("ZaldeLia.Entidades.Empresa.Usuario", "UsuarioAlteracao")
                        .WithMany()
                        .HasForeignKey("IdUsuarioAlteracao")
                        .HasConstraintName("fk_extra_usuario_idusuarioalteracao")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("ZaldeLia.Entidades.Empresa.Usuario", "UsuarioCriacao")
                        .WithMany()
                        .HasForeignKey("IdUsuarioCriacao")
                        .IsRequired()
                        .HasConstraintName("fk_extra_usuario_idusuariocriacao")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.Navigation("Empresa");

                    b.Navigation("GrupoExtra");

                    b.Navigation("UsuarioAlteracao");

                    b.Navigation("UsuarioCriacao");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Produto.Grupo", b =>
                {
                    b.HasOne("ZaldeLia.Entidades.Empresa.EmpresaContratante", "Empresa")
                        .WithMany()
                        .HasForeignKey("IdEmpresa")
                        .IsRequired()
                        .HasConstraintName("fk_grupo_empresa_contratante_idempresa")
                        .OnDelete(DeleteBehavior.Cascade);

                    // WithMany() here gives TipoUso no collection of groups, unlike its Divisoes
                    // collection, but the key still cascades on delete.
                    b.HasOne("ZaldeLia.Entidades.Produto.TipoUso", "TipoUso")
                        .WithMany()
                        .HasForeignKey("IdTipoUso")
                        .IsRequired()
                        .HasConstraintName("fk_grupo_tipo_uso_idtipouso")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("ZaldeLia.Entidades.Empresa.Usuario", "UsuarioAlteracao")
                        .WithMany()
                        .HasForeignKey("IdUsuarioAlteracao")
                        .HasConstraintName("fk_grupo_usuario_idusuarioalteracao")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("ZaldeLia.Entidades.Empresa.Usuario", "UsuarioCriacao")
                        .WithMany()
                        .HasForeignKey("IdUsuarioCriacao")
                        .IsRequired()
                        .HasConstraintName("fk_grupo_usuario_idusuariocriacao")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.Navigation("Empresa");

                    b.Navigation("TipoUso");

                    b.Navigation("UsuarioAlteracao");

                    b.Navigation("UsuarioCriacao");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Produto.GrupoDivisao", b =>
                {
                    // Deleting a Divisao removes its grupo_divisao links. Deleting a Grupo is
                    // refused while any link to it exists, because the key below uses Restrict.
                    b.HasOne("ZaldeLia.Entidades.Produto.Divisao", "Divisao")
                        .WithMany("GrupoDivisoes")
                        .HasForeignKey("IdDivisao")
                        .IsRequired()
                        .HasConstraintName("fk_grupo_divisao_divisao_iddivisao")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("ZaldeLia.Entidades.Produto.Grupo", "Grupo")
                        .WithMany("GrupoDivisoes")
                        .HasForeignKey("IdGrupo")
                        .IsRequired()
                        .HasConstraintName("fk_grupo_divisao_grupo_idgrupo")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.Navigation("Divisao");

                    b.Navigation("Grupo");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Produto.GrupoExtra", b =>
                {
                    b.HasOne("ZaldeLia.Entidades.Empresa.EmpresaContratante", "Empresa")
                        .WithMany()
                        .HasForeignKey("IdEmpresa")
                        .IsRequired()
                        .HasConstraintName("fk_grupo_extra_empresa_contratante_idempresa")
                        .OnDelete(DeleteBehavior.Cascade);

                    // If a grupo delete goes ahead, it cascades to its grupo_extra rows, from
                    // there to their extras, and from there to the order extras that reference
                    // them.
                    b.HasOne("ZaldeLia.Entidades.Produto.Grupo", "Grupo")
                        .WithMany()
                        .HasForeignKey("IdGrupo")
                        .IsRequired()
                        .HasConstraintName("fk_grupo_extra_grupo_idgrupo")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("ZaldeLia.Entidades.Empresa.Usuario", "UsuarioAlteracao")
                        .WithMany()
                        .HasForeignKey("IdUsuarioAlteracao")
                        .HasConstraintName("fk_grupo_extra_usuario_idusuarioalteracao")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("ZaldeLia.Entidades.Empresa.Usuario", "UsuarioCriacao")
                        .WithMany()
                        .HasForeignKey("IdUsuarioCriacao")
                        .IsRequired()
                        .HasConstraintName("fk_grupo_extra_usuario_idusuariocriacao")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.Navigation("Empresa");

                    b.Navigation("Grupo");

                    b.Navigation("UsuarioAlteracao");

                    b.Navigation("UsuarioCriacao");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Produto.GrupoImagem", b =>
                {
                    b.HasOne("ZaldeLia.Entidades.Empresa.EmpresaContratante", "Empresa")
                        .WithMany()
                        .HasForeignKey("IdEmpresa")
                        .IsRequired()
                        .HasConstraintName("fk_grupo_imagem_empresa_contratante_idempresa")
                        .OnDelete(DeleteBehavior.Cascade);

                    // WithMany("GrupoImagems") pairs this cascading key with the
                    // Grupo.GrupoImagems collection declared at the end of the model.
                    b.HasOne("ZaldeLia.Entidades.Produto.Grupo", "Grupo")
                        .WithMany("GrupoImagems")
                        .HasForeignKey("IdGrupo")
                        .IsRequired()
                        .HasConstraintName("fk_grupo_imagem_grupo_idgrupo")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("ZaldeLia.Entidades.Empresa.Usuario", "UsuarioCriacao")
                        .WithMany()
                        .HasForeignKey("IdUsuarioCriacao")
                        .IsRequired()
                        .HasConstraintName("fk_grupo_imagem_usuario_idusuariocriacao")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.Navigation("Empresa");

                    b.Navigation("Grupo");

                    b.Navigation("UsuarioCriacao");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Produto.Produto", b =>
                {
                    // SetNull clears IdDivisao on a product when its divisao is deleted, instead
                    // of deleting the product; this works because the column is int?. For example,
                    // deleting divisao 7 leaves every product that had IdDivisao 7 with IdDivisao
                    // null.
                    b.HasOne("ZaldeLia.Entidades.Produto.Divisao", "Divisao")
                        .WithMany()
                        .HasForeignKey("IdDivisao")
                        .HasConstraintName("fk_produto_divisao_iddivisao")
                        .OnDelete(DeleteBehavior.SetNull);

                    b.HasOne("ZaldeLia.Entidades.Empresa.EmpresaContratante", "Empresa")
                        .WithMany()
                        .HasForeignKey("IdEmpresa")
                        .IsRequired()
                        .HasConstraintName("fk_produto_empresa_contratante_idempresa")
                        .OnDelete(DeleteBehavior.Cascade);

                    // Deleting a grupo cascades to its products. A product named by any
                    // pedido_item_produto row blocks that cascade through the Restrict key on that
                    // table.
                    b.HasOne("ZaldeLia.Entidades.Produto.Grupo", "Grupo")
                        .WithMany()
                        .HasForeignKey("IdGrupo")
                        .IsRequired()
                        .HasConstraintName("fk_produto_grupo_idgrupo")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("ZaldeLia.Entidades.Empresa.Usuario", "UsuarioAlteracao")
                        .WithMany()
                        .HasForeignKey("IdUsuarioAlteracao")
                        .HasConstraintName("fk_produto_usuario_idusuarioalteracao")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("ZaldeLia.Entidades.Empresa.Usuario", "UsuarioCriacao")
                        .WithMany()
                        .HasForeignKey("IdUsuarioCriacao")
                        .IsRequired()
                        .HasConstraintName("fk_produto_usuario_idusuariocriacao")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.Navigation("Divisao");

                    b.Navigation("Empresa");

                    b.Navigation("Grupo");

                    b.Navigation("UsuarioAlteracao");

                    b.Navigation("UsuarioCriacao");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Produto.ProdutoImagem", b =>
                {
                    b.HasOne("ZaldeLia.Entidades.Empresa.EmpresaContratante", "Empresa")
                        .WithMany()
                        .HasForeignKey("IdEmpresa")
                        .IsRequired()
                        .HasConstraintName("fk_produto_imagem_empresa_contratante_idempresa")
                        .OnDelete(DeleteBehavior.Cascade);

                    // The key to Produto cascades and pairs with Produto.ProdutoImagems, so a
                    // product's images are deleted along with it.
                    b.HasOne("ZaldeLia.Entidades.Produto.Produto", "Produto")
                        .WithMany("ProdutoImagems")
                        .HasForeignKey("IdProduto")
                        .IsRequired()
                        .HasConstraintName("fk_produto_imagem_produto_idproduto")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("ZaldeLia.Entidades.Empresa.Usuario", "UsuarioCriacao")
                        .WithMany()
                        .HasForeignKey("IdUsuarioCriacao")
                        .IsRequired()
                        .HasConstraintName("fk_produto_imagem_usuario_idusuariocriacao")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.Navigation("Empresa");

                    b.Navigation("Produto");

                    b.Navigation("UsuarioCriacao");
                });

            // These last blocks declare the collection side of relationships already configured
            // above. Each name must match the WithMany argument used there; for example, Itens
            // matches WithMany("Itens") in the PedidoItem block.
            modelBuilder.Entity("ZaldeLia.Entidades.Pedido.Pedido", b =>
                {
                    b.Navigation("Itens");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Pedido.PedidoItem", b =>
                {
                    // PedidoItem exposes two collections: Extras, filled from pedido_item_extra,
                    // and Sabores, filled from pedido_item_produto.
                    b.Navigation("Extras");

                    b.Navigation("Sabores");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Produto.Divisao", b =>
                {
                    b.Navigation("GrupoDivisoes");
                });

            // Grupo's collections cover only GrupoDivisoes and GrupoImagems. Its GrupoExtra and
            // Produto relationships were declared with WithMany() and have no collection here.
            modelBuilder.Entity("ZaldeLia.Entidades.Produto.Grupo", b =>
                {
                    b.Navigation("GrupoDivisoes");

                    b.Navigation("GrupoImagems");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Produto.Produto", b =>
                {
                    b.Navigation("ProdutoImagems");
                });

            // Divisoes is the only collection on TipoUso, matching WithMany("Divisoes") in the
            // Divisao relationship block.
            modelBuilder.Entity("ZaldeLia.Entidades.Produto.TipoUso", b =>
                {
                    b.Navigation("Divisoes");
                });
        }
    }
}
