using System;
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    public partial class AddTamanhoExtras : Migration
    {
        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder
                .HasAnnotation("ProductVersion", "9.0.6")
                .HasAnnotation("Relational:MaxIdentifierLength", 63);

            NpgsqlModelBuilderExtensions.UseIdentityByDefaultColumns(modelBuilder);

            modelBuilder.Entity("ZaldeLia.Entidades.Empresa.AtendimentoSemanal", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer")
                        .HasColumnName("id");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<int>("Id"));

                    b.Property<bool>("Domingo")
                        .HasColumnType("boolean")
                        .HasColumnName("domingo");

                    b.Property<int>("IdEmpresa")
                        .HasColumnType("integer")
                        .HasColumnName("idempresa");

                    b.Property<bool>("Quarta")
                        .HasColumnType("boolean")
                        .HasColumnName("quarta");

                    b.Property<bool>("Quinta")
                        .HasColumnType("boolean")
                        .HasColumnName("quinta");

                    b.Property<bool>("Sabado")
                        .HasColumnType("boolean")
                        .HasColumnName("sabado");

                    b.Property<bool>("Segunda")
                        .HasColumnType("boolean")
                        .HasColumnName("segunda");

                    b.Property<bool>("Sexta")
                        .HasColumnType("boolean")
                        .HasColumnName("sexta");

                    b.Property<bool>("Terca")
                        .HasColumnType("boolean")
                        .HasColumnName("terca");

                    b.HasKey("Id")
                        .HasName("pk_atendimento_semanal");

                    b.HasIndex("IdEmpresa")
                        .IsUnique()
                        .HasDatabaseName("ix_atendimento_semanal_idempresa");

                    b.ToTable("atendimento_semanal", (string)null);
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Empresa.CepEmpresa", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer")
                        .HasColumnName("id");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<int>("Id"));

                    b.Property<string>("Cep")
                        .IsRequired()
                        .HasMaxLength(10)
                        .HasColumnType("character varying(10)")
                        .HasColumnName("cep");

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

                    b.Property<int>("IdUsuarioCriacao")
                        .HasColumnType("integer")
                        .HasColumnName("idusuariocriacao");

                    b.Property<decimal?>("ValorMinimoEntregaGratis")
                        .HasColumnType("decimal(10,2)")
                        .HasColumnName("valorminimoentregagratis");

                    b.Property<decimal?>("ValorTaxaEntrega")
                        .HasColumnType("decimal(10,2)")
                        .HasColumnName("valortaxaentrega");

                    b.HasKey("Id")
                        .HasName("pk_cep_empresa");

                    b.HasIndex("IdUsuarioAlteracao")
                        .HasDatabaseName("ix_cep_empresa_idusuarioalteracao");

                    b.HasIndex("IdUsuarioCriacao")
                        .HasDatabaseName("ix_cep_empresa_idusuariocriacao");

                    b.HasIndex("IdEmpresa", "Cep")
                        .IsUnique()
                        .HasDatabaseName("ix_cep_empresa_idempresa_cep");

                    b.ToTable("cep_empresa", (string)null);
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Empresa.EmpresaContratante", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer")
                        .HasColumnName("id");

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

                    b.Property<long?>("EnderecoCacheId")
                        .HasColumnType("bigint")
                        .HasColumnName("enderecocacheid");

                    b.Property<TimeSpan?>("HoraFimAtendimento")
                        .HasColumnType("interval")
                        .HasColumnName("horafimatendimento");

                    b.Property<TimeSpan?>("HoraInicioAtendimento")
                        .HasColumnType("interval")
                        .HasColumnName("horainicioatendimento");

                    b.Property<int?>("IdUsuarioAlteracao")
                        .HasColumnType("integer")
                        .HasColumnName("idusuarioalteracao");

                    b.Property<int>("IdUsuarioCriacao")
                        .HasColumnType("integer")
                        .HasColumnName("idusuariocriacao");

                    b.Property<string>("InstagramEmpresa")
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

                    b.Property<bool>("Status")
                        .HasColumnType("boolean")
                        .HasColumnName("status");

                    b.Property<string>("Telefone")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("telefone");

                    b.Property<string>("TimeZoneId")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("timezoneid");

                    b.Property<string>("Uf")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("uf");

                    b.Property<string>("WhatsappEmpresa")
                        .HasColumnType("text")
                        .HasColumnName("whatsappempresa");

                    b.HasKey("Id")
                        .HasName("pk_empresa_contratante");

                    b.HasIndex("EnderecoCacheId")
                        .HasDatabaseName("ix_empresa_contratante_enderecocacheid");

                    b.HasIndex("IdUsuarioAlteracao")
                        .HasDatabaseName("ix_empresa_contratante_idusuarioalteracao");

                    b.HasIndex("IdUsuarioCriacao")
                        .HasDatabaseName("ix_empresa_contratante_idusuariocriacao");

                    b.ToTable("empresa_contratante", (string)null);
                });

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

                    b.HasIndex("Slug")
                        .IsUnique()
                        .HasDatabaseName("ix_empresa_slug_slug");

                    b.ToTable("empresa_slug", (string)null);
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Empresa.TaxaEntregaRegra", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer")
                        .HasColumnName("id");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<int>("Id"));

                    b.Property<bool>("Ativo")
                        .HasColumnType("boolean")
                        .HasColumnName("ativo");

                    b.Property<string>("Bairro")
                        .HasMaxLength(120)
                        .HasColumnType("character varying(120)")
                        .HasColumnName("bairro");

                    b.Property<string>("Cep")
                        .HasMaxLength(8)
                        .HasColumnType("character varying(8)")
                        .HasColumnName("cep");

                    b.Property<string>("Cidade")
                        .HasMaxLength(100)
                        .HasColumnType("character varying(100)")
                        .HasColumnName("cidade");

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

                    b.Property<int>("IdUsuarioCriacao")
                        .HasColumnType("integer")
                        .HasColumnName("idusuariocriacao");

                    b.Property<string>("Rua")
                        .HasMaxLength(200)
                        .HasColumnType("character varying(200)")
                        .HasColumnName("rua");

                    b.Property<short>("Tipo")
                        .HasColumnType("smallint")
                        .HasColumnName("tipo");

                    b.Property<decimal?>("ValorMinimoEntregaGratis")
                        .HasPrecision(10, 2)
                        .HasColumnType("decimal(10,2)")
                        .HasColumnName("valorminimoentregagratis");

                    b.Property<decimal?>("ValorTaxaFixa")
                        .HasPrecision(10, 2)
                        .HasColumnType("decimal(10,2)")
                        .HasColumnName("valortaxafixa");

                    b.Property<decimal?>("ValorTaxaPorKm")
                        .HasPrecision(10, 2)
                        .HasColumnType("decimal(10,2)")
                        .HasColumnName("valortaxaporkm");

                    b.HasKey("Id")
                        .HasName("pk_taxa_entrega_regra");

                    b.HasIndex("IdUsuarioAlteracao")
                        .HasDatabaseName("ix_taxa_entrega_regra_idusuarioalteracao");

                    b.HasIndex("IdUsuarioCriacao")
                        .HasDatabaseName("ix_taxa_entrega_regra_idusuariocriacao");

                    b.HasIndex("IdEmpresa", "Tipo")
                        .HasDatabaseName("ix_taxa_entrega_empresa_tipo");

                    b.HasIndex("IdEmpresa", "Cep", "Cidade", "Bairro", "Rua")
                        .IsUnique()
                        .HasDatabaseName("ux_taxa_entrega_endereco")
                        .HasFilter("tipo = 2");

                    b.ToTable("taxa_entrega_regra", null, t =>
                        {
                            t.HasCheckConstraint("ck_taxa_entrega_por_endereco", "(tipo = 2 AND cep IS NOT NULL AND valortaxafixa IS NOT NULL) OR (tipo <> 2)");

                            t.HasCheckConstraint("ck_taxa_entrega_por_km", "(tipo = 1 AND valortaxaporkm IS NOT NULL AND cep IS NULL AND valortaxafixa IS NULL) OR (tipo <> 1)");
                        });
                });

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

                    b.Property<int?>("IdUsuarioCriacao")
                        .HasColumnType("integer")
                        .HasColumnName("idusuariocriacao");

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

                    b.Property<bool>("CpfNaNota")
                        .HasColumnType("boolean")
                        .HasColumnName("cpfnanota");

                    b.Property<DateTime?>("DataAlteracao")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("dataalteracao");

                    b.Property<DateTime>("DataCriacao")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("datacriacao");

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

                    b.Property<decimal?>("ValorTaxaEntrega")
                        .HasColumnType("numeric")
                        .HasColumnName("valortaxaentrega");

                    b.Property<decimal>("ValorTotal")
                        .HasColumnType("numeric")
                        .HasColumnName("valortotal");

                    b.Property<decimal?>("ValorTroco")
                        .HasColumnType("numeric")
                        .HasColumnName("valortroco");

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

            modelBuilder.Entity("ZaldeLia.Entidades.Pedido.PedidoItem", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer")
                        .HasColumnName("id");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<int>("Id"));

                    b.Property<int?>("IdDivisao")
                        .HasColumnType("integer")
                        .HasColumnName("iddivisao");

                    b.Property<int>("IdGrupo")
                        .HasColumnType("integer")
                        .HasColumnName("idgrupo");

                    b.Property<int>("IdPedido")
                        .HasColumnType("integer")
                        .HasColumnName("idpedido");

                    b.Property<int?>("IdTamanho")
                        .HasColumnType("integer")
                        .HasColumnName("idtamanho");

                    b.Property<string>("NomeGrupo")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("nomegrupo");

                    b.Property<string>("NomeTamanho")
                        .HasColumnType("text")
                        .HasColumnName("nometamanho");

                    b.Property<string>("Observacoes")
                        .HasColumnType("text")
                        .HasColumnName("observacoes");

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

                    b.Property<int?>("IdProduto")
                        .HasColumnType("integer")
                        .HasColumnName("idproduto");

                    b.HasKey("Id")
                        .HasName("pk_pedido_item_produto");

                    b.HasIndex("IdPedidoItem")
                        .HasDatabaseName("ix_pedido_item_produto_idpedidoitem");

                    b.HasIndex("IdProduto")
                        .HasDatabaseName("ix_pedido_item_produto_idproduto");

                    b.ToTable("pedido_item_produto", (string)null);
                });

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

            modelBuilder.Entity("ZaldeLia.Entidades.Produto.ExtraTamanho", b =>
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

                    b.Property<int>("IdEmpresa")
                        .HasColumnType("integer")
                        .HasColumnName("idempresa");

                    b.Property<int>("IdExtra")
                        .HasColumnType("integer")
                        .HasColumnName("idextra");

                    b.Property<int>("IdTamanho")
                        .HasColumnType("integer")
                        .HasColumnName("idtamanho");

                    b.Property<int?>("IdUsuarioAlteracao")
                        .HasColumnType("integer")
                        .HasColumnName("idusuarioalteracao");

                    b.Property<int>("IdUsuarioCriacao")
                        .HasColumnType("integer")
                        .HasColumnName("idusuariocriacao");

                    b.Property<int>("Ordem")
                        .HasColumnType("integer")
                        .HasColumnName("ordem");

                    b.Property<decimal>("Valor")
                        .HasColumnType("numeric")
                        .HasColumnName("valor");

                    b.HasKey("Id")
                        .HasName("pk_extra_tamanho");

                    b.HasIndex("IdEmpresa")
                        .HasDatabaseName("ix_extra_tamanho_idempresa");

                    b.HasIndex("IdTamanho")
                        .HasDatabaseName("ix_extra_tamanho_idtamanho");

                    b.HasIndex("IdExtra", "IdTamanho")
                        .IsUnique()
                        .HasDatabaseName("ix_extra_tamanho_idextra_idtamanho");

                    b.ToTable("extra_tamanho", (string)null);
                });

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

                    b.Property<bool>("Excluido")
                        .HasColumnType("boolean")
                        .HasColumnName("excluido");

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

            modelBuilder.Entity("ZaldeLia.Entidades.Produto.GrupoExtraTamanho", b =>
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

                    b.Property<int>("IdEmpresa")
                        .HasColumnType("integer")
                        .HasColumnName("idempresa");

                    b.Property<int>("IdGrupoExtra")
                        .HasColumnType("integer")
                        .HasColumnName("idgrupoextra");

                    b.Property<int>("IdTamanho")
                        .HasColumnType("integer")
                        .HasColumnName("idtamanho");

                    b.Property<int?>("IdUsuarioAlteracao")
                        .HasColumnType("integer")
                        .HasColumnName("idusuarioalteracao");

                    b.Property<int>("IdUsuarioCriacao")
                        .HasColumnType("integer")
                        .HasColumnName("idusuariocriacao");

                    b.HasKey("Id")
                        .HasName("pk_grupo_extra_tamanho");

                    b.HasIndex("IdEmpresa")
                        .HasDatabaseName("ix_grupo_extra_tamanho_idempresa");

                    b.HasIndex("IdTamanho")
                        .HasDatabaseName("ix_grupo_extra_tamanho_idtamanho");

                    b.HasIndex("IdGrupoExtra", "IdTamanho")
                        .IsUnique()
                        .HasDatabaseName("ix_grupo_extra_tamanho_idgrupoextra_idtamanho");

                    b.ToTable("grupo_extra_tamanho", (string)null);
                });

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

            modelBuilder.Entity("ZaldeLia.Entidades.Produto.GrupoTamanho", b =>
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

                    b.Property<int>("IdEmpresa")
                        .HasColumnType("integer")
                        .HasColumnName("idempresa");

                    b.Property<int>("IdGrupo")
                        .HasColumnType("integer")
                        .HasColumnName("idgrupo");

                    b.Property<int>("IdTamanho")
                        .HasColumnType("integer")
                        .HasColumnName("idtamanho");

                    b.Property<int?>("IdUsuarioAlteracao")
                        .HasColumnType("integer")
                        .HasColumnName("idusuarioalteracao");

                    b.Property<int>("IdUsuarioCriacao")
                        .HasColumnType("integer")
                        .HasColumnName("idusuariocriacao");

                    b.HasKey("Id")
                        .HasName("pk_grupo_tamanho");

                    b.HasIndex("IdTamanho")
                        .HasDatabaseName("ix_grupo_tamanho_idtamanho");

                    b.HasIndex("IdGrupo", "IdTamanho")
                        .IsUnique()
                        .HasDatabaseName("ix_grupo_tamanho_idgrupo_idtamanho");

                    b.ToTable("grupo_tamanho", (string)null);
                });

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

                    b.Property<bool>("Excluido")
                        .HasColumnType("boolean")
                        .HasColumnName("excluido");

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

                    b.Property<int?>("QuantidadeLimite")
                        .HasColumnType("integer")
                        .HasColumnName("quantidadelimite");

                    b.Property<bool>("Status")
                        .HasColumnType("boolean")
                        .HasColumnName("status");

                    b.Property<int?>("TipoLimite")
                        .HasColumnType("integer")
                        .HasColumnName("tipolimite");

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

            modelBuilder.Entity("ZaldeLia.Entidades.Produto.ProdutoTamanho", b =>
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

                    b.Property<int>("IdEmpresa")
                        .HasColumnType("integer")
                        .HasColumnName("idempresa");

                    b.Property<int>("IdProduto")
                        .HasColumnType("integer")
                        .HasColumnName("idproduto");

                    b.Property<int>("IdTamanho")
                        .HasColumnType("integer")
                        .HasColumnName("idtamanho");

                    b.Property<int?>("IdUsuarioAlteracao")
                        .HasColumnType("integer")
                        .HasColumnName("idusuarioalteracao");

                    b.Property<int>("IdUsuarioCriacao")
                        .HasColumnType("integer")
                        .HasColumnName("idusuariocriacao");

                    b.Property<int>("Ordem")
                        .HasColumnType("integer")
                        .HasColumnName("ordem");

                    b.Property<decimal>("Valor")
                        .HasColumnType("numeric")
                        .HasColumnName("valor");

                    b.HasKey("Id")
                        .HasName("pk_produto_tamanho");

                    b.HasIndex("IdEmpresa")
                        .HasDatabaseName("ix_produto_tamanho_idempresa");

                    b.HasIndex("IdProduto")
                        .HasDatabaseName("ix_produto_tamanho_idproduto");

                    b.HasIndex("IdTamanho")
                        .HasDatabaseName("ix_produto_tamanho_idtamanho");

                    b.ToTable("produto_tamanho", (string)null);
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Produto.Tamanho", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer")
                        .HasColumnName("id");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<int>("Id"));

                    b.Property<bool>("Ativo")
                        .HasColumnType("boolean")
                        .HasColumnName("ativo");

                    b.Property<string>("CodigoTerceiro")
                        .HasColumnType("text")
                        .HasColumnName("codigoterceiro");

                    b.Property<DateTime?>("DataAlteracao")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("dataalteracao");

                    b.Property<DateTime>("DataCriacao")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("datacriacao");

                    b.Property<string>("Descricao")
                        .HasColumnType("text")
                        .HasColumnName("descricao");

                    b.Property<bool>("Excluido")
                        .HasColumnType("boolean")
                        .HasColumnName("excluido");

                    b.Property<int>("IdEmpresa")
                        .HasColumnType("integer")
                        .HasColumnName("idempresa");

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

                    b.HasKey("Id")
                        .HasName("pk_tamanho");

                    b.HasIndex("IdEmpresa")
                        .HasDatabaseName("ix_tamanho_idempresa");

                    b.ToTable("tamanho", (string)null);
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Produto.TamanhoDivisao", b =>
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

                    b.Property<int>("IdTamanho")
                        .HasColumnType("integer")
                        .HasColumnName("idtamanho");

                    b.Property<int?>("IdUsuarioAlteracao")
                        .HasColumnType("integer")
                        .HasColumnName("idusuarioalteracao");

                    b.Property<int>("IdUsuarioCriacao")
                        .HasColumnType("integer")
                        .HasColumnName("idusuariocriacao");

                    b.HasKey("Id")
                        .HasName("pk_tamanho_divisao");

                    b.HasIndex("IdDivisao")
                        .HasDatabaseName("ix_tamanho_divisao_iddivisao");

                    b.HasIndex("IdEmpresa")
                        .HasDatabaseName("ix_tamanho_divisao_idempresa");

                    b.HasIndex("IdTamanho")
                        .HasDatabaseName("ix_tamanho_divisao_idtamanho");

                    b.ToTable("tamanho_divisao", (string)null);
                });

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

            modelBuilder.Entity("ZaldeLia.Entidades.Rastreio.ApiQuota", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer")
                        .HasColumnName("id");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<int>("Id"));

                    b.Property<DateTime>("DayUtc")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("dayutc");

                    b.Property<int>("Limit")
                        .HasColumnType("integer")
                        .HasColumnName("limit");

                    b.Property<string>("Provider")
                        .IsRequired()
                        .HasMaxLength(32)
                        .HasColumnType("character varying(32)")
                        .HasColumnName("provider");

                    b.Property<DateTime>("UpdatedAtUtc")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("updatedatutc");

                    b.Property<int>("Used")
                        .HasColumnType("integer")
                        .HasColumnName("used");

                    b.HasKey("Id")
                        .HasName("pk_api_quota");

                    b.HasIndex("Provider", "DayUtc")
                        .IsUnique()
                        .HasDatabaseName("ux_api_quota_provider_day");

                    b.ToTable("api_quota", (string)null);
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Rastreio.DistanciaCache", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("id");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<long>("Id"));

                    b.Property<DateTime>("CreatedAtUtc")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("createdatutc");

                    b.Property<string>("DestinationKey")
                        .IsRequired()
                        .HasMaxLength(512)
                        .HasColumnType("character varying(512)")
                        .HasColumnName("destinationkey");

                    b.Property<double>("DistanceKm")
                        .HasColumnType("double precision")
                        .HasColumnName("distancekm");

                    b.Property<double>("DurationMin")
                        .HasColumnType("double precision")
                        .HasColumnName("durationmin");

                    b.Property<DateTime>("ExpiresAtUtc")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("expiresatutc");

                    b.Property<string>("KeyHash")
                        .IsRequired()
                        .HasMaxLength(64)
                        .HasColumnType("character varying(64)")
                        .HasColumnName("keyhash");

                    b.Property<string>("Mode")
                        .IsRequired()
                        .HasMaxLength(64)
                        .HasColumnType("character varying(64)")
                        .HasColumnName("mode");

                    b.Property<string>("OriginKey")
                        .IsRequired()
                        .HasMaxLength(512)
                        .HasColumnType("character varying(512)")
                        .HasColumnName("originkey");

                    b.Property<string>("Provider")
                        .IsRequired()
                        .HasMaxLength(32)
                        .HasColumnType("character varying(32)")
                        .HasColumnName("provider");

                    b.HasKey("Id")
                        .HasName("pk_distancia_cache");

                    b.HasIndex("KeyHash")
                        .IsUnique()
                        .HasDatabaseName("ux_distancia_cache_keyhash");

                    b.ToTable("distancia_cache", (string)null);
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Rastreio.EnderecoCache", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("id");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<long>("Id"));

                    b.Property<string>("City")
                        .IsRequired()
                        .HasMaxLength(128)
                        .HasColumnType("character varying(128)")
                        .HasColumnName("city");

                    b.Property<string>("Country")
                        .IsRequired()
                        .HasMaxLength(256)
                        .HasColumnType("character varying(256)")
                        .HasColumnName("country");

                    b.Property<DateTime>("CreatedAtUtc")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("createdatutc");

                    b.Property<string>("District")
                        .IsRequired()
                        .HasMaxLength(128)
                        .HasColumnType("character varying(128)")
                        .HasColumnName("district");

                    b.Property<DateTime>("ExpiresAtUtc")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("expiresatutc");

                    b.Property<string>("Key")
                        .IsRequired()
                        .HasMaxLength(512)
                        .HasColumnType("character varying(512)")
                        .HasColumnName("key");

                    b.Property<double>("Latitude")
                        .HasColumnType("double precision")
                        .HasColumnName("latitude");

                    b.Property<double>("Longitude")
                        .HasColumnType("double precision")
                        .HasColumnName("longitude");

                    b.Property<string>("Number")
                        .IsRequired()
                        .HasMaxLength(32)
                        .HasColumnType("character varying(32)")
                        .HasColumnName("number");

                    b.Property<string>("Provider")
                        .IsRequired()
                        .HasMaxLength(32)
                        .HasColumnType("character varying(32)")
                        .HasColumnName("provider");

                    b.Property<string>("State")
                        .IsRequired()
                        .HasMaxLength(128)
                        .HasColumnType("character varying(128)")
                        .HasColumnName("state");

                    b.Property<string>("Street")
                        .IsRequired()
                        .HasMaxLength(256)
                        .HasColumnType("character varying(256)")
                        .HasColumnName("street");

                    b.Property<string>("ZipCode")
                        .IsRequired()
                        .HasMaxLength(16)
                        .HasColumnType("character varying(16)")
                        .HasColumnName("zipcode");

                    b.HasKey("Id")
                        .HasName("pk_endereco_cache");

                    b.HasIndex("Key")
                        .IsUnique()
                        .HasDatabaseName("ux_endereco_cache_key");

                    b.ToTable("endereco_cache", (string)null);
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Empresa.AtendimentoSemanal", b =>
                {
                    b.HasOne("ZaldeLia.Entidades.Empresa.EmpresaContratante", "Empresa")
                        .WithOne("AtendimentoSemanal")
                        .HasForeignKey("ZaldeLia.Entidades.Empresa.AtendimentoSemanal", "IdEmpresa")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("fk_atendimento_semanal_empresa_contratante_idempresa");

                    b.Navigation("Empresa");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Empresa.CepEmpresa", b =>
                {
                    b.HasOne("ZaldeLia.Entidades.Empresa.EmpresaContratante", "Empresa")
                        .WithMany("CepsPermitidos")
                        .HasForeignKey("IdEmpresa")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("fk_cep_empresa_empresa_contratante_idempresa");

                    b.HasOne("ZaldeLia.Entidades.Empresa.Usuario", "UsuarioAlteracao")
                        .WithMany()
                        .HasForeignKey("IdUsuarioAlteracao")
                        .OnDelete(DeleteBehavior.Restrict)
                        .HasConstraintName("fk_cep_empresa_usuario_idusuarioalteracao");

                    b.HasOne("ZaldeLia.Entidades.Empresa.Usuario", "UsuarioCriacao")
                        .WithMany()
                        .HasForeignKey("IdUsuarioCriacao")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired()
                        .HasConstraintName("fk_cep_empresa_usuario_idusuariocriacao");

                    b.Navigation("Empresa");

                    b.Navigation("UsuarioAlteracao");

                    b.Navigation("UsuarioCriacao");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Empresa.EmpresaContratante", b =>
                {
                    b.HasOne("ZaldeLia.Entidades.Rastreio.EnderecoCache", "EnderecoCache")
                        .WithMany()
                        .HasForeignKey("EnderecoCacheId")
                        .OnDelete(DeleteBehavior.SetNull)
                        .HasConstraintName("fk_empresa_contratante_endereco_cache_enderecocacheid");

                    b.HasOne("ZaldeLia.Entidades.Empresa.Usuario", "UsuarioAlteracao")
                        .WithMany()
                        .HasForeignKey("IdUsuarioAlteracao")
                        .OnDelete(DeleteBehavior.Restrict)
                        .HasConstraintName("fk_empresa_contratante_usuario_idusuarioalteracao");

                    b.HasOne("ZaldeLia.Entidades.Empresa.Usuario", "UsuarioCriacao")
                        .WithMany()
                        .HasForeignKey("IdUsuarioCriacao")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired()
                        .HasConstraintName("fk_empresa_contratante_usuario_idusuariocriacao");

                    b.Navigation("EnderecoCache");

                    b.Navigation("UsuarioAlteracao");

                    b.Navigation("UsuarioCriacao");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Empresa.EmpresaSlug", b =>
                {
                    b.HasOne("ZaldeLia.Entidades.Empresa.EmpresaContratante", "Empresa")
                        .WithMany()
                        .HasForeignKey("IdEmpresa")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("fk_empresa_slug_empresa_contratante_idempresa");

                    b.Navigation("Empresa");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Empresa.TaxaEntregaRegra", b =>
                {
                    b.HasOne("ZaldeLia.Entidades.Empresa.EmpresaContratante", "Empresa")
                        .WithMany("TaxasEntregaRegras")
                        .HasForeignKey("IdEmpresa")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("fk_taxa_entrega_regra_empresa_contratante_idempresa");

                    b.HasOne("ZaldeLia.Entidades.Empresa.Usuario", "UsuarioAlteracao")
                        .WithMany()
                        .HasForeignKey("IdUsuarioAlteracao")
                        .OnDelete(DeleteBehavior.Restrict)
                        .HasConstraintName("fk_taxa_entrega_regra_usuario_idusuarioalteracao");

                    b.HasOne("ZaldeLia.Entidades.Empresa.Usuario", "UsuarioCriacao")
                        .WithMany()
                        .HasForeignKey("IdUsuarioCriacao")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired()
                        .HasConstraintName("fk_taxa_entrega_regra_usuario_idusuariocriacao");

                    b.Navigation("Empresa");

                    b.Navigation("UsuarioAlteracao");

                    b.Navigation("UsuarioCriacao");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Empresa.Usuario", b =>
                {
                    b.HasOne("ZaldeLia.Entidades.Empresa.EmpresaContratante", "EmpresaContratante")
                        .WithMany()
                        .HasForeignKey("IdEmpresa")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("fk_usuario_empresa_contratante_idempresa");

                    b.HasOne("ZaldeLia.Entidades.Empresa.Usuario", "UsuarioAlteracao")
                        .WithMany()
                        .HasForeignKey("IdUsuarioAlteracao")
                        .OnDelete(DeleteBehavior.Restrict)
                        .HasConstraintName("fk_usuario_usuario_idusuarioalteracao");

                    b.HasOne("ZaldeLia.Entidades.Empresa.Usuario", "UsuarioCriacao")
                        .WithMany()
                        .HasForeignKey("IdUsuarioCriacao")
                        .OnDelete(DeleteBehavior.Restrict)
                        .HasConstraintName("fk_usuario_usuario_idusuariocriacao");

                    b.Navigation("EmpresaContratante");

                    b.Navigation("UsuarioAlteracao");

                    b.Navigation("UsuarioCriacao");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Pedido.Pedido", b =>
                {
                    b.HasOne("ZaldeLia.Entidades.Empresa.EmpresaContratante", "EmpresaContratante")
                        .WithMany()
                        .HasForeignKey("IdEmpresa")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("fk_pedido_empresa_contratante_idempresa");

                    b.HasOne("ZaldeLia.Entidades.Empresa.Usuario", "UsuarioAlteracao")
                        .WithMany()
                        .HasForeignKey("IdUsuarioAlteracao")
                        .OnDelete(DeleteBehavior.Restrict)
                        .HasConstraintName("fk_pedido_usuario_idusuarioalteracao");

                    b.HasOne("ZaldeLia.Entidades.Empresa.Usuario", "UsuarioCriacao")
                        .WithMany()
                        .HasForeignKey("IdUsuarioCriacao")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired()
                        .HasConstraintName("fk_pedido_usuario_idusuariocriacao");

                    b.Navigation("EmpresaContratante");

                    b.Navigation("UsuarioAlteracao");

                    b.Navigation("UsuarioCriacao");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Pedido.PedidoItem", b =>
                {
                    b.HasOne("ZaldeLia.Entidades.Pedido.Pedido", "Pedido")
                        .WithMany("Itens")
                        .HasForeignKey("IdPedido")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("fk_pedido_item_pedido_idpedido");

                    b.Navigation("Pedido");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Pedido.PedidoItemExtra", b =>
                {
                    b.HasOne("ZaldeLia.Entidades.Produto.Extra", "Extra")
                        .WithMany()
                        .HasForeignKey("IdExtra")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("fk_pedido_item_extra_extra_idextra");

                    b.HasOne("ZaldeLia.Entidades.Produto.GrupoExtra", "GrupoExtra")
                        .WithMany()
                        .HasForeignKey("IdGrupoExtra")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("fk_pedido_item_extra_grupo_extra_idgrupoextra");

                    b.HasOne("ZaldeLia.Entidades.Pedido.PedidoItem", "PedidoItem")
                        .WithMany("Extras")
                        .HasForeignKey("IdPedidoItem")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("fk_pedido_item_extra_pedido_item_idpedidoitem");

                    b.Navigation("Extra");

                    b.Navigation("GrupoExtra");

                    b.Navigation("PedidoItem");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Pedido.PedidoItemProduto", b =>
                {
                    b.HasOne("ZaldeLia.Entidades.Pedido.PedidoItem", "PedidoItem")
                        .WithMany("Sabores")
                        .HasForeignKey("IdPedidoItem")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("fk_pedido_item_produto_pedido_item_idpedidoitem");

                    b.HasOne("ZaldeLia.Entidades.Produto.Produto", "Produto")
                        .WithMany()
                        .HasForeignKey("IdProduto")
                        .OnDelete(DeleteBehavior.Restrict)
                        .HasConstraintName("fk_pedido_item_produto_produto_idproduto");

                    b.Navigation("PedidoItem");

                    b.Navigation("Produto");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Produto.Divisao", b =>
                {
                    b.HasOne("ZaldeLia.Entidades.Empresa.EmpresaContratante", "Empresa")
                        .WithMany()
                        .HasForeignKey("IdEmpresa")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("fk_divisao_empresa_contratante_idempresa");

                    b.HasOne("ZaldeLia.Entidades.Produto.TipoUso", "TipoUso")
                        .WithMany("Divisoes")
                        .HasForeignKey("IdTipoUso")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("fk_divisao_tipo_uso_idtipouso");

                    b.Navigation("Empresa");

                    b.Navigation("TipoUso");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Produto.Extra", b =>
                {
                    b.HasOne("ZaldeLia.Entidades.Empresa.EmpresaContratante", "Empresa")
                        .WithMany()
                        .HasForeignKey("IdEmpresa")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("fk_extra_empresa_contratante_idempresa");

                    b.HasOne("ZaldeLia.Entidades.Produto.GrupoExtra", "GrupoExtra")
                        .WithMany()
                        .HasForeignKey("IdGrupoExtra")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("fk_extra_grupo_extra_idgrupoextra");

                    b.HasOne("ZaldeLia.Entidades.Empresa.Usuario", "UsuarioAlteracao")
                        .WithMany()
                        .HasForeignKey("IdUsuarioAlteracao")
                        .OnDelete(DeleteBehavior.Restrict)
                        .HasConstraintName("fk_extra_usuario_idusuarioalteracao");

                    b.HasOne("ZaldeLia.Entidades.Empresa.Usuario", "UsuarioCriacao")
                        .WithMany()
                        .HasForeignKey("IdUsuarioCriacao")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired()
                        .HasConstraintName("fk_extra_usuario_idusuariocriacao");

                    b.Navigation("Empresa");

                    b.Navigation("GrupoExtra");

                    b.Navigation("UsuarioAlteracao");

                    b.Navigation("UsuarioCriacao");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Produto.ExtraTamanho", b =>
                {
                    b.HasOne("ZaldeLia.Entidades.Empresa.EmpresaContratante", "Empresa")
                        .WithMany()
                        .HasForeignKey("IdEmpresa")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired()
                        .HasConstraintName("fk_extra_tamanho_empresa_contratante_idempresa");

                    b.HasOne("ZaldeLia.Entidades.Produto.Extra", "Extra")
                        .WithMany("ExtraTamanhos")
                        .HasForeignKey("IdExtra")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("fk_extra_tamanho_extra_idextra");

                    b.HasOne("ZaldeLia.Entidades.Produto.Tamanho", "Tamanho")
                        .WithMany("ExtraTamanhos")
                        .HasForeignKey("IdTamanho")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired()
                        .HasConstraintName("fk_extra_tamanho_tamanho_idtamanho");

                    b.Navigation("Empresa");

                    b.Navigation("Extra");

                    b.Navigation("Tamanho");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Produto.Grupo", b =>
                {
                    b.HasOne("ZaldeLia.Entidades.Empresa.EmpresaContratante", "Empresa")
                        .WithMany()
                        .HasForeignKey("IdEmpresa")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("fk_grupo_empresa_contratante_idempresa");

                    b.HasOne("ZaldeLia.Entidades.Produto.TipoUso", "TipoUso")
                        .WithMany()
                        .HasForeignKey("IdTipoUso")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("fk_grupo_tipo_uso_idtipouso");

                    b.HasOne("ZaldeLia.Entidades.Empresa.Usuario", "UsuarioAlteracao")
                        .WithMany()
                        .HasForeignKey("IdUsuarioAlteracao")
                        .OnDelete(DeleteBehavior.Restrict)
                        .HasConstraintName("fk_grupo_usuario_idusuarioalteracao");

                    b.HasOne("ZaldeLia.Entidades.Empresa.Usuario", "UsuarioCriacao")
                        .WithMany()
                        .HasForeignKey("IdUsuarioCriacao")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired()
                        .HasConstraintName("fk_grupo_usuario_idusuariocriacao");

                    b.Navigation("Empresa");

                    b.Navigation("TipoUso");

                    b.Navigation("UsuarioAlteracao");

                    b.Navigation("UsuarioCriacao");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Produto.GrupoDivisao", b =>
                {
                    b.HasOne("ZaldeLia.Entidades.Produto.Divisao", "Divisao")
                        .WithMany("GrupoDivisoes")
                        .HasForeignKey("IdDivisao")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("fk_grupo_divisao_divisao_iddivisao");

                    b.HasOne("ZaldeLia.Entidades.Produto.Grupo", "Grupo")
                        .WithMany("GrupoDivisoes")
                        .HasForeignKey("IdGrupo")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired()
                        .HasConstraintName("fk_grupo_divisao_grupo_idgrupo");

                    b.Navigation("Divisao");

                    b.Navigation("Grupo");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Produto.GrupoExtra", b =>
                {
                    b.HasOne("ZaldeLia.Entidades.Empresa.EmpresaContratante", "Empresa")
                        .WithMany()
                        .HasForeignKey("IdEmpresa")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("fk_grupo_extra_empresa_contratante_idempresa");

                    b.HasOne("ZaldeLia.Entidades.Produto.Grupo", "Grupo")
                        .WithMany()
                        .HasForeignKey("IdGrupo")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("fk_grupo_extra_grupo_idgrupo");

                    b.HasOne("ZaldeLia.Entidades.Empresa.Usuario", "UsuarioAlteracao")
                        .WithMany()
                        .HasForeignKey("IdUsuarioAlteracao")
                        .OnDelete(DeleteBehavior.Restrict)
                        .HasConstraintName("fk_grupo_extra_usuario_idusuarioalteracao");

                    b.HasOne("ZaldeLia.Entidades.Empresa.Usuario", "UsuarioCriacao")
                        .WithMany()
                        .HasForeignKey("IdUsuarioCriacao")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired()
                        .HasConstraintName("fk_grupo_extra_usuario_idusuariocriacao");

                    b.Navigation("Empresa");

                    b.Navigation("Grupo");

                    b.Navigation("UsuarioAlteracao");

                    b.Navigation("UsuarioCriacao");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Produto.GrupoExtraTamanho", b =>
                {
                    b.HasOne("ZaldeLia.Entidades.Empresa.EmpresaContratante", "Empresa")
                        .WithMany()
                        .HasForeignKey("IdEmpresa")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired()
                        .HasConstraintName("fk_grupo_extra_tamanho_empresa_contratante_idempresa");

                    b.HasOne("ZaldeLia.Entidades.Produto.GrupoExtra", "GrupoExtra")
                        .WithMany("GrupoExtraTamanhos")
                        .HasForeignKey("IdGrupoExtra")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("fk_grupo_extra_tamanho_grupo_extra_idgrupoextra");

                    b.HasOne("ZaldeLia.Entidades.Produto.Tamanho", "Tamanho")
                        .WithMany("GrupoExtraTamanhos")
                        .HasForeignKey("IdTamanho")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired()
                        .HasConstraintName("fk_grupo_extra_tamanho_tamanho_idtamanho");

                    b.Navigation("Empresa");

                    b.Navigation("GrupoExtra");

                    b.Navigation("Tamanho");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Produto.GrupoImagem", b =>
                {
                    b.HasOne("ZaldeLia.Entidades.Empresa.EmpresaContratante", "Empresa")
                        .WithMany()
                        .HasForeignKey("IdEmpresa")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("fk_grupo_imagem_empresa_contratante_idempresa");

                    b.HasOne("ZaldeLia.Entidades.Produto.Grupo", "Grupo")
                        .WithMany("GrupoImagems")
                        .HasForeignKey("IdGrupo")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("fk_grupo_imagem_grupo_idgrupo");

                    b.HasOne("ZaldeLia.Entidades.Empresa.Usuario", "UsuarioCriacao")
                        .WithMany()
                        .HasForeignKey("IdUsuarioCriacao")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired()
                        .HasConstraintName("fk_grupo_imagem_usuario_idusuariocriacao");

                    b.Navigation("Empresa");

                    b.Navigation("Grupo");

                    b.Navigation("UsuarioCriacao");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Produto.GrupoTamanho", b =>
                {
                    b.HasOne("ZaldeLia.Entidades.Produto.Grupo", "Grupo")
                        .WithMany("GrupoTamanhos")
                        .HasForeignKey("IdGrupo")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("fk_grupo_tamanho_grupo_idgrupo");

                    b.HasOne("ZaldeLia.Entidades.Produto.Tamanho", "Tamanho")
                        .WithMany("GrupoTamanhos")
                        .HasForeignKey("IdTamanho")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired()
                        .HasConstraintName("fk_grupo_tamanho_tamanho_idtamanho");

                    b.Navigation("Grupo");

                    b.Navigation("Tamanho");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Produto.Produto", b =>
                {
                    b.HasOne("ZaldeLia.Entidades.Produto.Divisao", "Divisao")
                        .WithMany()
                        .HasForeignKey("IdDivisao")
                        .OnDelete(DeleteBehavior.SetNull)
                        .HasConstraintName("fk_produto_divisao_iddivisao");

                    b.HasOne("ZaldeLia.Entidades.Empresa.EmpresaContratante", "Empresa")
                        .WithMany()
                        .HasForeignKey("IdEmpresa")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("fk_produto_empresa_contratante_idempresa");

                    b.HasOne("ZaldeLia.Entidades.Produto.Grupo", "Grupo")
                        .WithMany()
                        .HasForeignKey("IdGrupo")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("fk_produto_grupo_idgrupo");

                    b.HasOne("ZaldeLia.Entidades.Empresa.Usuario", "UsuarioAlteracao")
                        .WithMany()
                        .HasForeignKey("IdUsuarioAlteracao")
                        .OnDelete(DeleteBehavior.Restrict)
                        .HasConstraintName("fk_produto_usuario_idusuarioalteracao");

                    b.HasOne("ZaldeLia.Entidades.Empresa.Usuario", "UsuarioCriacao")
                        .WithMany()
                        .HasForeignKey("IdUsuarioCriacao")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired()
                        .HasConstraintName("fk_produto_usuario_idusuariocriacao");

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
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("fk_produto_imagem_empresa_contratante_idempresa");

                    b.HasOne("ZaldeLia.Entidades.Produto.Produto", "Produto")
                        .WithMany("ProdutoImagems")
                        .HasForeignKey("IdProduto")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("fk_produto_imagem_produto_idproduto");

                    b.HasOne("ZaldeLia.Entidades.Empresa.Usuario", "UsuarioCriacao")
                        .WithMany()
                        .HasForeignKey("IdUsuarioCriacao")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired()
                        .HasConstraintName("fk_produto_imagem_usuario_idusuariocriacao");

                    b.Navigation("Empresa");

                    b.Navigation("Produto");

                    b.Navigation("UsuarioCriacao");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Produto.ProdutoTamanho", b =>
                {
                    b.HasOne("ZaldeLia.Entidades.Empresa.EmpresaContratante", "Empresa")
                        .WithMany()
                        .HasForeignKey("IdEmpresa")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired()
                        .HasConstraintName("fk_produto_tamanho_empresa_contratante_idempresa");

                    b.HasOne("ZaldeLia.Entidades.Produto.Produto", "Produto")
                        .WithMany("ProdutoTamanhos")
                        .HasForeignKey("IdProduto")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("fk_produto_tamanho_produto_idproduto");

                    b.HasOne("ZaldeLia.Entidades.Produto.Tamanho", "Tamanho")
                        .WithMany("ProdutoTamanhos")
                        .HasForeignKey("IdTamanho")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired()
                        .HasConstraintName("fk_produto_tamanho_tamanho_idtamanho");

                    b.Navigation("Empresa");

                    b.Navigation("Produto");

                    b.Navigation("Tamanho");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Produto.Tamanho", b =>
                {
                    b.HasOne("ZaldeLia.Entidades.Empresa.EmpresaContratante", "Empresa")
                        .WithMany()
                        .HasForeignKey("IdEmpresa")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired()
                        .HasConstraintName("fk_tamanho_empresa_contratante_idempresa");

                    b.Navigation("Empresa");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Produto.TamanhoDivisao", b =>
                {
                    b.HasOne("ZaldeLia.Entidades.Produto.Divisao", "Divisao")
                        .WithMany("TamanhoDivisoes")
                        .HasForeignKey("IdDivisao")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired()
                        .HasConstraintName("fk_tamanho_divisao_divisao_iddivisao");

                    b.HasOne("ZaldeLia.Entidades.Empresa.EmpresaContratante", "Empresa")
                        .WithMany()
                        .HasForeignKey("IdEmpresa")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired()
                        .HasConstraintName("fk_tamanho_divisao_empresa_contratante_idempresa");

                    b.HasOne("ZaldeLia.Entidades.Produto.Tamanho", "Tamanho")
                        .WithMany("TamanhoDivisoes")
                        .HasForeignKey("IdTamanho")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired()
                        .HasConstraintName("fk_tamanho_divisao_tamanho_idtamanho");

                    b.Navigation("Divisao");

                    b.Navigation("Empresa");

                    b.Navigation("Tamanho");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Empresa.EmpresaContratante", b =>
                {
                    b.Navigation("AtendimentoSemanal")
                        .IsRequired();

                    b.Navigation("CepsPermitidos");

                    b.Navigation("TaxasEntregaRegras");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Pedido.Pedido", b =>
                {
                    b.Navigation("Itens");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Pedido.PedidoItem", b =>
                {
                    b.Navigation("Extras");

                    b.Navigation("Sabores");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Produto.Divisao", b =>
                {
                    b.Navigation("GrupoDivisoes");

                    b.Navigation("TamanhoDivisoes");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Produto.Extra", b =>
                {
                    b.Navigation("ExtraTamanhos");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Produto.Grupo", b =>
                {
                    b.Navigation("GrupoDivisoes");

                    b.Navigation("GrupoImagems");

                    b.Navigation("GrupoTamanhos");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Produto.GrupoExtra", b =>
                {
                    b.Navigation("GrupoExtraTamanhos");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Produto.Produto", b =>
                {
                    b.Navigation("ProdutoImagems");

                    b.Navigation("ProdutoTamanhos");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Produto.Tamanho", b =>
                {
                    b.Navigation("ExtraTamanhos");

                    b.Navigation("GrupoExtraTamanhos");

                    b.Navigation("GrupoTamanhos");

                    b.Navigation("ProdutoTamanhos");

                    b.Navigation("TamanhoDivisoes");
                });

            modelBuilder.Entity("ZaldeLia.Entidades.Produto.TipoUso", b =>
                {
                    b.Navigation("Divisoes");
                });
#pragma warning restore 612, 618
        }
    }
}
