/*
 * Holds the order-list filters (search text, numeric status, date range and service type), the
 * listed orders and the select options. Every collection starts empty, so the view can loop over
 * them without null checks.
 */
using ZaldeLia.Entidades.Empresa;
using System;
using System.Collections.Generic;

namespace ZaldeLia.Core.ViewModels;

using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Collections.Generic;

public class IndexPedidoViewModel
{
    public string? Pesquisar { get; set; }
    public int? Status { get; set; }
    public DateTime? DataInicio { get; set; }
    public DateTime? DataFim { get; set; }
    public string? TipoAtendimento { get; set; }

    public IEnumerable<Entidades.Pedido.Pedido> Pedidos { get; set; }
        = new List<Entidades.Pedido.Pedido>();

    /// <summary>
    /// Starts empty, so a view that reads it by key must handle keys that are absent.
    /// </summary>
    public Dictionary<int, DateTime> DatasPedidoLocais { get; set; }
        = new Dictionary<int, DateTime>();

    public List<SelectListItem> TipoAtendimentoOptions { get; set; }
        = new List<SelectListItem>();
 
    public List<SelectListItem> StatusOptions { get; set; }
        = new List<SelectListItem>();
}
