/*
 * Builds a company's sales dashboard figures and an order export, both limited to a local-time
 * window chosen by a named filter. Each public method resolves the company's time zone and fails
 * if it cannot. It then turns the filter into a half-open local window through CalcularPeriodo,
 * converts both ends to UTC and selects that company's orders inside them. BuscarDadosAsync counts
 * and sums per status in the database, then hands the same query to MontarSerieAsync to bucket
 * orders by local hour, day, month or year. ExportarAsync loads the rows once and does its totals
 * and formatting in memory.
 */
using ZaldeLia.Core.DTOs;
using ZaldeLia.Core.Helpers;
using ZaldeLia.Dados.Context;
using ZaldeLia.Negocio.Interface;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using System.Globalization;

namespace ZaldeLia.Negocio.Servicos
{
    public class DashboardNegocio : IDashboardNegocio
    {
        private readonly ZaldeLiaDbContext _ctx;
        private readonly ILogger<DashboardNegocio> _logger;

        /// <summary>
        /// Status values compared against StatusZaldeliaAutomation. Orders with any other value
        /// still count in TotalPedidos but in no per-status count or sum, and they export as
        /// "Outro".
        /// </summary>
        private const int STATUS_EM_PROCESSO = 1;
        private const int STATUS_CANCELADO = 2;
        private const int STATUS_ENTREGUE = 3;

        public DashboardNegocio(ZaldeLiaDbContext ctx, ILogger<DashboardNegocio> logger)
        {
            _ctx = ctx;
            _logger = logger;
        }

        /// <summary>
        /// Runs seven aggregate queries plus the series load one after another on the same filtered
        /// query, each awaited before the next, since one DbContext instance cannot run overlapping
        /// operations. TotalLiquido is set to the delivered amount only.
        /// </summary>
        public async Task<DashboardDadosDTO> BuscarDadosAsync(int idEmpresa, DashboardFiltroDTO filtro, string timeZoneId)
        {
            // A null filter is replaced by a default one; if its TipoConsulta is null,
            // CalcularPeriodo treats it as "Hoje".
            filtro ??= new DashboardFiltroDTO();

            var timeZone = ObterTimeZoneObrigatorio(timeZoneId);
            var (inicioLocal, fimLocal, tipoConsulta, periodoLabel) = CalcularPeriodo(filtro, timeZone);
            // The window is half-open, [inicioBusca, fimBusca), and is compared directly with
            // DataPedido, so DataPedido is treated as UTC here and in every ConverterUtcParaLocal
            // call below.
            var inicioBusca = TimeZoneHelper.ConverterLocalParaUtc(inicioLocal, timeZone);
            var fimBusca = TimeZoneHelper.ConverterLocalParaUtc(fimLocal, timeZone);

            var baseQuery = _ctx.Pedidos
                .AsNoTracking()
                .Where(p => p.IdEmpresa == idEmpresa && p.DataPedido >= inicioBusca && p.DataPedido < fimBusca);

            var totalPedidos = await baseQuery.CountAsync();
            var pedidosEmProcesso = await baseQuery.CountAsync(p => p.StatusZaldeliaAutomation == STATUS_EM_PROCESSO);
            var pedidosEntregues = await baseQuery.CountAsync(p => p.StatusZaldeliaAutomation == STATUS_ENTREGUE);
            var pedidosCancelados = await baseQuery.CountAsync(p => p.StatusZaldeliaAutomation == STATUS_CANCELADO);

            // The cast to decimal? lets the SQL SUM come back as null when no order matches
            // instead of failing, and ?? 0m turns that into zero.
            var valorRecebido = await baseQuery.Where(p => p.StatusZaldeliaAutomation == STATUS_ENTREGUE).SumAsync(p => (decimal?)p.ValorTotal) ?? 0m;
            var valorAReceber = await baseQuery.Where(p => p.StatusZaldeliaAutomation == STATUS_EM_PROCESSO).SumAsync(p => (decimal?)p.ValorTotal) ?? 0m;
            var valorCancelado = await baseQuery.Where(p => p.StatusZaldeliaAutomation == STATUS_CANCELADO).SumAsync(p => (decimal?)p.ValorTotal) ?? 0m;

            // The series gets the local bounds rather than the UTC ones because its buckets are
            // laid out in local dates and hours.
            var (categoriasGrafico, faturamento, quantidadePedidosSerie) = await MontarSerieAsync(baseQuery, tipoConsulta, inicioLocal, fimLocal, timeZone);

            return new DashboardDadosDTO
            {
                TipoConsulta = tipoConsulta,
                PeriodoLabel = periodoLabel,
                TotalPedidos = totalPedidos,
                PedidosEmProcesso = pedidosEmProcesso,
                PedidosEntregues = pedidosEntregues,
                PedidosCancelados = pedidosCancelados,
                ValorRecebido = valorRecebido,
                ValorAReceber = valorAReceber,
                ValorCancelado = valorCancelado,
                TotalLiquido = valorRecebido,
                CategoriasFaturamento = categoriasGrafico,
                Faturamento = faturamento,
                QuantidadePedidosSerie = quantidadePedidosSerie
            };
        }

        /// <summary>
        /// Unlike BuscarDadosAsync, loads the window's rows in a single query ordered by DataPedido
        /// and computes totals with LINQ to Objects, where Sum over an empty list is simply 0.
        /// Export rows keep that chronological order.
        /// </summary>
        public async Task<DashboardExportDTO> ExportarAsync(int idEmpresa, DashboardFiltroDTO filtro, string timeZoneId)
        {
            filtro ??= new DashboardFiltroDTO();

            var timeZone = ObterTimeZoneObrigatorio(timeZoneId);
            var (inicioLocal, fimLocal, tipoConsulta, periodoLabel) = CalcularPeriodo(filtro, timeZone);
            var inicioBusca = TimeZoneHelper.ConverterLocalParaUtc(inicioLocal, timeZone);
            var fimBusca = TimeZoneHelper.ConverterLocalParaUtc(fimLocal, timeZone);

            var pedidos = await _ctx.Pedidos
                .AsNoTracking()
                .Where(p => p.IdEmpresa == idEmpresa && p.DataPedido >= inicioBusca && p.DataPedido < fimBusca)
                .OrderBy(p => p.DataPedido)
                .Select(p => new
                {
                    Numero = p.Id.ToString(),
                    Cliente = p.NomeCliente,
                    Telefone = p.TelefoneCliente,
                    Cpf = p.CpfCliente,
                    Status = p.StatusZaldeliaAutomation,
                    Valor = p.ValorTotal,
                    DataPedido = p.DataPedido
                })
                .ToListAsync();

            var valorRecebido = pedidos.Where(p => p.Status == STATUS_ENTREGUE).Sum(p => p.Valor);
            var valorAReceber = pedidos.Where(p => p.Status == STATUS_EM_PROCESSO).Sum(p => p.Valor);
            var valorCancelado = pedidos.Where(p => p.Status == STATUS_CANCELADO).Sum(p => p.Valor);

            var linhas = pedidos.Select(p =>
            {
                // The date is shown in the company's zone as "yyyy-MM-dd HH:mm" with the invariant
                // culture, so the separators do not depend on the server's culture. A blank CPF
                // becomes null, while a missing name or phone becomes an empty string.
                var dataLocal = TimeZoneHelper.ConverterUtcParaLocal(p.DataPedido, timeZone);
                return new PedidoExportLinhaDTO
                {
                    Numero = p.Numero,
                    Cliente = p.Cliente ?? "",
                    Telefone = p.Telefone ?? "",
                    Cpf = string.IsNullOrWhiteSpace(p.Cpf) ? null : p.Cpf,
                    Status = StatusTexto(p.Status),
                    Valor = p.Valor,
                    Data = dataLocal.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture)
                };
            }).ToList();

            return new DashboardExportDTO
            {
                TipoConsulta = tipoConsulta,
                PeriodoLabel = periodoLabel,
                TotalPedidos = pedidos.Count,
                ValorRecebido = valorRecebido,
                ValorAReceber = valorAReceber,
                ValorCancelado = valorCancelado,
                TotalLiquido = valorRecebido,
                Pedidos = linhas
            };
        }

        /// <summary>
        /// Maps a status code to its Portuguese label; any value outside the three constants gives
        /// "Outro".
        /// </summary>
        private static string StatusTexto(int status)
        {
            return status switch
            {
                STATUS_ENTREGUE => "Entregue",
                STATUS_CANCELADO => "Cancelado",
                STATUS_EM_PROCESSO => "Em processo",
                _ => "Outro"
            };
        }

        /// <summary>
        /// When the helper returns null for a missing or unrecognised id, the bad id is logged and
        /// an InvalidOperationException is thrown; there is no fallback zone.
        /// </summary>
        private TimeZoneInfo ObterTimeZoneObrigatorio(string? timeZoneId)
        {
            var timeZone = TimeZoneHelper.ObterTimeZoneInfo(timeZoneId);
            if (timeZone == null)
            {
                _logger.LogError("TimeZoneId inválido ou ausente no Dashboard: {TimeZoneId}", timeZoneId);
                throw new InvalidOperationException("A configuração de fuso horário da empresa está inválida.");
            }

            return timeZone;
        }

        /// <summary>
        /// Returns the inclusive local start, the exclusive local end, a canonical type name and a
        /// display label. Names are trimmed and compared case-insensitively, "Mensal" is returned
        /// as "MesAtual", and an unknown name falls back to today. "Today" comes from the current
        /// UTC clock converted to the company's zone.
        /// </summary>
        private static (DateTime inicioLocal, DateTime fimLocal, string tipo, string label) CalcularPeriodo(DashboardFiltroDTO filtro, TimeZoneInfo timeZone)
        {
            var agoraLocal = TimeZoneHelper.ConverterUtcParaLocal(DateTime.UtcNow, timeZone);
            var hoje = agoraLocal.Date;
            var tipo = (filtro.TipoConsulta ?? "Hoje").Trim();

            if (tipo.Equals("Hoje", StringComparison.OrdinalIgnoreCase))
                return (hoje, hoje.AddDays(1), "Hoje", hoje.ToString("dd/MM/yyyy"));

            if (tipo.Equals("Ontem", StringComparison.OrdinalIgnoreCase))
            {
                var ontem = hoje.AddDays(-1);
                return (ontem, ontem.AddDays(1), "Ontem", ontem.ToString("dd/MM/yyyy"));
            }

            if (tipo.Equals("SemanaAtual", StringComparison.OrdinalIgnoreCase))
            {
                // DayOfWeek counts Sunday as 0, so the week is shifted to start on Monday: Sunday
                // goes back 6 days, Wednesday (3) goes back 2.
                var diaSemana = (int)hoje.DayOfWeek;
                var diasDesdeSegunda = diaSemana == 0 ? 6 : diaSemana - 1;
                var inicioSemana = hoje.AddDays(-diasDesdeSegunda);
                var fimSemana = inicioSemana.AddDays(7);
                // The label's end date is one day before fimSemana because the window's end is
                // exclusive, so it shows the Sunday.
                var label = $"{inicioSemana:dd/MM/yyyy} - {fimSemana.AddDays(-1):dd/MM/yyyy}";
                return (inicioSemana, fimSemana, "SemanaAtual", label);
            }

            if (tipo.Equals("Ultimos7Dias", StringComparison.OrdinalIgnoreCase))
            {
                // Going back six days and counting today covers seven calendar days; the
                // thirty-day case below uses -29 in the same way.
                var inicio = hoje.AddDays(-6);
                var fim = hoje.AddDays(1);
                var label = $"{inicio:dd/MM/yyyy} - {hoje:dd/MM/yyyy}";
                return (inicio, fim, "Ultimos7Dias", label);
            }

            if (tipo.Equals("MesAtual", StringComparison.OrdinalIgnoreCase) || tipo.Equals("Mensal", StringComparison.OrdinalIgnoreCase))
            {
                var inicioMes = new DateTime(hoje.Year, hoje.Month, 1);
                var fimMes = inicioMes.AddMonths(1);
                return (inicioMes, fimMes, "MesAtual", inicioMes.ToString("MM/yyyy"));
            }

            if (tipo.Equals("Ultimos30Dias", StringComparison.OrdinalIgnoreCase))
            {
                var inicio = hoje.AddDays(-29);
                var fim = hoje.AddDays(1);
                var label = $"{inicio:dd/MM/yyyy} - {hoje:dd/MM/yyyy}";
                return (inicio, fim, "Ultimos30Dias", label);
            }

            if (tipo.Equals("AnoAtual", StringComparison.OrdinalIgnoreCase))
            {
                var inicioAno = new DateTime(hoje.Year, 1, 1);
                var fimAno = inicioAno.AddYears(1);
                return (inicioAno, fimAno, "AnoAtual", hoje.Year.ToString());
            }

            if (tipo.Equals("Ultimos12Meses", StringComparison.OrdinalIgnoreCase))
            {
                var inicioMesAtual = new DateTime(hoje.Year, hoje.Month, 1);
                // If the current month is March, inicio is April of the previous year and fim is
                // the first of next April, which gives twelve whole months with the current one
                // last.
                var inicio = inicioMesAtual.AddMonths(-11);
                var fim = inicioMesAtual.AddMonths(1);
                var label = $"{inicio:MM/yyyy} - {inicioMesAtual:MM/yyyy}";
                return (inicio, fim, "Ultimos12Meses", label);
            }

            if (tipo.Equals("Ultimos3Anos", StringComparison.OrdinalIgnoreCase))
            {
                // Covers two full previous years plus the current one, up to the first of January
                // of next year.
                var inicioAno = new DateTime(hoje.Year - 2, 1, 1);
                var fimAno = new DateTime(hoje.Year + 1, 1, 1);
                var label = $"{hoje.Year - 2} - {hoje.Year}";
                return (inicioAno, fimAno, "Ultimos3Anos", label);
            }

            return (hoje, hoje.AddDays(1), "Hoje", hoje.ToString("dd/MM/yyyy"));
        }

        /// <summary>
        /// Loads only the date and value of every order in the window, converts each date to local
        /// time, and then buckets them by the type. Matching on the type here is exact and
        /// case-sensitive, unlike in CalcularPeriodo. The three returned lists are always the same
        /// length and line up by index.
        /// </summary>
        private static async Task<(List<string> Categorias, List<decimal> Faturamento, List<int> Quantidade)> MontarSerieAsync(
            IQueryable<ZaldeLia.Entidades.Pedido.Pedido> baseQuery,
            string tipo,
            DateTime iniLocal,
            DateTime fimLocal,
            TimeZoneInfo timeZone)
        {
            var pedidosParaSerie = await baseQuery
                .Select(p => new { p.DataPedido, p.ValorTotal })
                .ToListAsync();

            var pedidosSerie = pedidosParaSerie
                .Select(x => new { DataLocal = TimeZoneHelper.ConverterUtcParaLocal(x.DataPedido, timeZone), x.ValorTotal })
                .ToList();

            if (tipo == "Hoje" || tipo == "Ontem" || tipo == "Diario")
            {
                // 24 labels "00" to "23", so a bucket's index is the local hour of the order.
                var categorias = Enumerable.Range(0, 24).Select(h => h.ToString("00")).ToList();
                var valoresPorHora = new List<decimal>(Enumerable.Repeat(0m, 24));
                var quantidadesPorHora = new List<int>(Enumerable.Repeat(0, 24));

                foreach (var pedido in pedidosSerie)
                {
                    // Only orders whose local date equals the window's start day are counted;
                    // others are skipped.
                    if (pedido.DataLocal.Date != iniLocal.Date)
                        continue;

                    var hora = pedido.DataLocal.Hour;
                    valoresPorHora[hora] += pedido.ValorTotal;
                    quantidadesPorHora[hora] += 1;
                }

                return (categorias, valoresPorHora, quantidadesPorHora);
            }

            if (tipo == "SemanaAtual" || tipo == "Ultimos7Dias" || tipo == "MesAtual" || tipo == "Mensal" || tipo == "Ultimos30Dias")
            {
                // Bucket count is the span in days: 7 for the week types, 28 to 31 for the current
                // month, 30 for the last thirty days. The guard keeps at least one bucket.
                var totalDias = (fimLocal.Date - iniLocal.Date).Days;
                if (totalDias <= 0) totalDias = 1;

                var categorias = Enumerable.Range(0, totalDias)
                    .Select(i => iniLocal.AddDays(i).ToString("dd/MM"))
                    .ToList();

                var valoresPorDia = new List<decimal>(Enumerable.Repeat(0m, totalDias));
                var quantidadesPorDia = new List<int>(Enumerable.Repeat(0, totalDias));

                foreach (var pedido in pedidosSerie)
                {
                    var diaLocal = pedido.DataLocal.Date;
                    if (diaLocal < iniLocal.Date || diaLocal >= fimLocal.Date)
                        continue;

                    // The index is the number of days since the start, so an order on the window's
                    // third day lands in bucket 2. The second check repeats the range test above
                    // on that index.
                    var indice = (diaLocal - iniLocal.Date).Days;
                    if (indice < 0 || indice >= totalDias)
                        continue;

                    valoresPorDia[indice] += pedido.ValorTotal;
                    quantidadesPorDia[indice] += 1;
                }

                return (categorias, valoresPorDia, quantidadesPorDia);
            }

            if (tipo == "AnoAtual")
            {
                // For AnoAtual, iniLocal is January 1, so the labels run from "01" to "12" of the
                // current year.
                var categorias = Enumerable.Range(1, 12)
                    .Select(m => new DateTime(iniLocal.Year, m, 1).ToString("MM/yyyy"))
                    .ToList();

                var valorPorMes = new List<decimal>(Enumerable.Repeat(0m, 12));
                var qtdPorMes = new List<int>(Enumerable.Repeat(0, 12));

                foreach (var pedido in pedidosSerie.Where(p => p.DataLocal >= iniLocal && p.DataLocal < fimLocal))
                {
                    var indice = pedido.DataLocal.Month - 1;
                    if (indice < 0 || indice >= 12) continue;

                    valorPorMes[indice] += pedido.ValorTotal;
                    qtdPorMes[indice] += 1;
                }

                return (categorias, valorPorMes, qtdPorMes);
            }

            if (tipo == "Ultimos12Meses")
            {
                var categorias = Enumerable.Range(0, 12)
                    .Select(i => iniLocal.AddMonths(i))
                    .Select(m => m.ToString("MM/yyyy"))
                    .ToList();

                var valorPorMes = new List<decimal>(Enumerable.Repeat(0m, 12));
                var qtdPorMes = new List<int>(Enumerable.Repeat(0, 12));

                foreach (var pedido in pedidosSerie)
                {
                    // Months are counted from the window's first month. With iniLocal in April of
                    // last year and an order in January of this year: 1 × 12 + (1 − 4) = 9, the
                    // tenth bucket.
                    var indice = ((pedido.DataLocal.Year - iniLocal.Year) * 12) + (pedido.DataLocal.Month - iniLocal.Month);
                    if (indice < 0 || indice >= 12) continue;

                    valorPorMes[indice] += pedido.ValorTotal;
                    qtdPorMes[indice] += 1;
                }

                return (categorias, valorPorMes, qtdPorMes);
            }

            if (tipo == "Ultimos3Anos")
            {
                // One bucket per calendar year; an order's year is looked up in this array, and
                // orders from any other year are skipped.
                var anos = new[] { iniLocal.Year, iniLocal.Year + 1, iniLocal.Year + 2 };
                var categorias = anos.Select(a => a.ToString()).ToList();

                var valorPorAno = new List<decimal>(Enumerable.Repeat(0m, 3));
                var qtdPorAno = new List<int>(Enumerable.Repeat(0, 3));

                foreach (var pedido in pedidosSerie)
                {
                    var indice = Array.IndexOf(anos, pedido.DataLocal.Year);
                    if (indice < 0) continue;

                    valorPorAno[indice] += pedido.ValorTotal;
                    qtdPorAno[indice] += 1;
                }

                return (categorias, valorPorAno, qtdPorAno);
            }

            // A type that matches no branch produces empty lists, so the chart has no points.
            return (new List<string>(), new List<decimal>(), new List<int>());
        }
    }
}
