/*
 * Carries dashboard data both ways: DashboardFiltro brings in a year, month or single date plus a
 * query type, and DashboardViewModel returns a period label, order counts, received, pending,
 * cancelled and net values, status counts, and list series. The series hold faturamento values,
 * their category labels and order quantities.
 */
using System;
using System.Collections.Generic;

namespace ZaldeLia.Core.ViewModels
{
    public class DashboardViewModel
    {
        public string PeriodoLabel { get; set; }
        public string TipoConsulta { get; set; }

        public int TotalPedidos { get; set; }
        public decimal ValorRecebido { get; set; }
        public decimal ValorAReceber { get; set; }
        public decimal ValorCancelado { get; set; }
        public decimal TotalLiquido { get; set; }

        public int PedidosEmProcesso { get; set; }
        public int PedidosEntregues { get; set; }
        public int PedidosCancelados { get; set; }

        public List<decimal> Faturamento { get; set; } = new();
        public List<string> CategoriasFaturamento { get; set; } = new();

        public List<int> QuantidadePedidosSerie { get; set; } = new();
    }


    public class DashboardFiltro
    {
        public int? Ano { get; set; }
        public int? Mes { get; set; }
        public DateTime? Data { get; set; }

        /// <summary>
        /// If the request supplies no TipoConsulta, the bound filter keeps Mensal.
        /// </summary>
        public string TipoConsulta { get; set; } = "Mensal";
    }


}
