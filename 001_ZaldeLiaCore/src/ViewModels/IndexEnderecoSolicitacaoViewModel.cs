/*
 * Address request list page. EnderecoSolicitacaoLinhaVM is one row of the table with address
 * parts, type, status, coordinates and creation time. IndexEnderecoSolicitacaoViewModel holds the
 * search text and optional date range, status and type filters, their dropdown options, and the
 * rows.
 */
using System;
using System.Collections.Generic;
using ZaldeLia.Entidades.Rastreio;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace ZaldeLia.Core.ViewModels
{
    /// <summary>
    /// Text fields start empty rather than null; coordinates here are plain doubles, unlike the
    /// nullable parsed values in EnderecoSolicitacaoViewModel.
    /// </summary>
    public class EnderecoSolicitacaoLinhaVM
    {
        public long Id { get; set; }
        public int IdEmpresa { get; set; }
        public string Uf { get; set; } = "";
        public string Cidade { get; set; } = "";
        public string Bairro { get; set; } = "";
        public string Rua { get; set; } = "";
        public string Numero { get; set; } = "";
        public string Cep { get; set; } = "";
        public EnderecoSolicitacaoTipo Tipo { get; set; }
        public EnderecoSolicitacaoStatus Status { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public DateTime DataCriacao { get; set; }
    }

    /// <summary>
    /// Every filter is nullable, so an unset field binds to null instead of a default date or enum
    /// value.
    /// </summary>
    public class IndexEnderecoSolicitacaoViewModel
    {
        public string Pesquisar { get; set; }
        public DateTime? DataInicio { get; set; }
        public DateTime? DataFim { get; set; }
        public EnderecoSolicitacaoStatus? Status { get; set; }
        public EnderecoSolicitacaoTipo? Tipo { get; set; }
        public List<SelectListItem> StatusOptions { get; set; } = new();
        public List<SelectListItem> TipoOptions { get; set; } = new();
        public List<EnderecoSolicitacaoLinhaVM> Itens { get; set; } = new();
    }
}
