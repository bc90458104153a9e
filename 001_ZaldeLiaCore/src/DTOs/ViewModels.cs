/*
 * Data shapes passed between the web layer and services: dashboard figures and their export,
 * payloads for confirmation and reopen-modal alert dialogs, group records, and an import document
 * whose nested lists follow a snake_case JSON layout. Only the import types carry JsonPropertyName
 * attributes, so only they expect those exact keys under System.Text.Json. No type here holds
 * logic; the initializers decide what a caller sees when a value is never assigned.
 */
using ZaldeLia.Entidades;
using ZaldeLia.Entidades.Produto;
using Microsoft.AspNetCore.Http;
using System.Collections.Generic;
using System.Security.AccessControl;

namespace ZaldeLia.Core.DTOs
{
    public class DashboardDadosDTO
    {
        public int TotalPedidos { get; set; }
        public decimal ValorRecebido { get; set; }
        public decimal ValorAReceber { get; set; }
        public decimal ValorCancelado { get; set; }
        public decimal TotalLiquido { get; set; }
        public string TipoConsulta { get; set; } = "Mensal";

        /// <summary>
        /// These lists start empty rather than null, so a view can render an empty chart without
        /// null checks; nothing here ties their lengths together.
        /// </summary>
        public List<decimal> Faturamento { get; set; } = new();
        public List<string> CategoriasFaturamento { get; set; } = new();

        public int PedidosEmProcesso { get; set; }
        public int PedidosEntregues { get; set; }
        public int PedidosCancelados { get; set; }

        public List<int> QuantidadePedidosSerie { get; set; } = new();
        public string PeriodoLabel { get; set; } = "";
    }

    /// <summary>
    /// Export counterpart of the dashboard, with the same totals plus one line per order; unlike
    /// DashboardDadosDTO, TipoConsulta defaults to an empty string.
    /// </summary>
    public class DashboardExportDTO
    	{
    		public int TotalPedidos { get; set; }
    		public decimal ValorRecebido { get; set; }
    		public decimal ValorAReceber { get; set; }
    		public decimal ValorCancelado { get; set; }
    		public decimal TotalLiquido { get; set; }

    		public string TipoConsulta { get; set; } = "";
    		public string PeriodoLabel { get; set; } = "";

    		public List<PedidoExportLinhaDTO> Pedidos { get; set; } = new();
    	}
    /// <summary>
    /// If the caller sets nothing, Tipo is "warning", Alterar is false, and the nullable fields
    /// stay null.
    /// </summary>
    public class DispararSweetAlertConfirmacaoRequestDTO
    {
        public string? Titulo { get; set; }
        public string? Mensagem { get; set; }
        public string Tipo { get; set; } = "warning";
        public bool Alterar { get; set; } = false;
        public string? IdButton { get; set; }
        public string? FuncaoConfirmar { get; set; }
    }

    /// <summary>
    /// Tipo falls back to "info", and ReabrirModal stays false unless set.
    /// </summary>
    public class DispararSweetAlertReabrirModalRequestDTO
    {
        public string? Titulo { get; set; }
        public string? Mensagem { get; set; }
        public string Tipo { get; set; } = "info";
        public string? NomeModal { get; set; }
        public bool ReabrirModal { get; set; }
    }
    /// <summary>
    /// Relacao has no initializer, so it holds its type's default until assigned, while CodigoGrupo
    /// starts as an empty string.
    /// </summary>
    public class GrupoDivisaoDTO
    {
        public GrupoDivisao Relacao { get; set; }
        public string CodigoGrupo { get; set; } = string.Empty;

    }
    public class GrupoDto
    {
        public int Id { get; set; }          // "codigo" do seu grupo
        public string Nome { get; set; } = "";
        /// <summary>
        /// Nullable but initialized to false, so it is null only when a caller or deserializer sets
        /// it to null.
        /// </summary>
        public bool? PermiteObs { get; set; } = false;
        public string Descricao { get; set; } = "";
        public string? Agrupamento { get; set; }
        public bool Status { get; set; }
        public string? Imagem { get; set; }  // caminho da imagem (opcional)
    }
    /// <summary>
    /// Root of an import document. None of its lists has an initializer, so a key missing from the
    /// JSON leaves that list null, and consumers must check before iterating.
    /// </summary>
    public class ImportacaoCadastroDTO
    {
        [System.Text.Json.Serialization.JsonPropertyName("titulo")]
        public string Titulo { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("grupos")]
        public List<GrupoImportadoDTO> Grupos { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("produtos")]
        public List<ProdutoImportadoDTO> Produtos { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("tamanhos")]
        public List<TamanhoImportadoDTO> Tamanhos { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("produtos_tamanhos")]
        public List<ProdutoTamanhoImportadoDTO> ProdutosTamanhos { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("grupos_tamanhos")]
        public List<GrupoTamanhoImportadoDTO> GruposTamanhos { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("complementos")]
        public List<ComplementoImportadoDTO> Complementos { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("taxa_entrega")]
        public List<TaxaEntregaKmImportadoDTO> TaxaEntrega { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("forma_pagamento")]
        public List<FormaPagamentoImportadoDTO> FormasPagamento { get; set; }
    }
    /// <summary>
    /// Links a product and a size through their string codes, with a price, order and active flag
    /// for that pairing.
    /// </summary>
    public class ProdutoTamanhoImportadoDTO
    {
        [System.Text.Json.Serialization.JsonPropertyName("codigo_produto")]
        public string CodigoProduto { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("codigo_tamanho")]
        public string CodigoTamanho { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("valor")]
        public decimal Valor { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("ordem")]
        public int Ordem { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("ativo")]
        public bool Ativo { get; set; }
    }


    /// <summary>
    /// Group-to-size link by string codes, with an active flag and an ordering.
    /// </summary>
    public class GrupoTamanhoImportadoDTO
    {
        [System.Text.Json.Serialization.JsonPropertyName("codigo_grupo")]
        public string CodigoGrupo { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("codigo_tamanho")]
        public string CodigoTamanho { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("ativo")]
        public bool Ativo { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("ordem")]
        public int Ordem { get; set; }
    }

    /// <summary>
    /// Unlike the import lists, Extras starts as an empty list, so a missing extras key yields an
    /// empty collection instead of null.
    /// </summary>
    public class GrupoExtraPlanoDTO
    {
        [System.Text.Json.Serialization.JsonPropertyName("nome_grupo")]
        public string NomeGrupo { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("codigo_grupo_terceiro")]
        public string CodigoGrupoTerceiro { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("extras")]
        public List<ExtraPlanoDTO> Extras { get; set; } = new();
    }

    /// <summary>
    /// Distance-based fee bracket. The km bounds are strings that default to empty, so converting
    /// them to numbers falls to the reader. MinimoGratis stays null when absent.
    /// </summary>
    public class TaxaEntregaKmImportadoDTO
    {
        [System.Text.Json.Serialization.JsonPropertyName("valor")]
        public decimal Valor { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("minimo_gratis")]
        public decimal? MinimoGratis { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("km_de")]
        public string Km_De { get; set; } = string.Empty;

        [System.Text.Json.Serialization.JsonPropertyName("km_ate")]
        public string Km_Ate { get; set; } = string.Empty;
    }
}
