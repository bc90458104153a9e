using System.Globalization;
using ZaldeLia.Core.DTOs;
using ZaldeLia.Core.Helpers.Comprovante;

namespace ZaldeLia.Core.Helpers
{
    /// <summary>
    /// Prints an order through a company template (Quill delta): on a printer with GDI+, or into a
    /// PDF file.
    /// </summary>
    public static class ImpressaoModeloTemplate
    {
        public static void Imprimir(PedidoJsonDTO pedido, string templateDeltaJson, string impressora, string nomeEmpresa, string enderecoEmpresa, int larguraBobinaMm, int? larguraRealMm, int? numeroVia, string documentName, string numeroComanda)
        {
            var opt = ComprovanteHelper.CriarOptionsPadrao(larguraBobinaMm, larguraRealMm, null, 0, 0, 0, 0);
            var data = MontarReceiptData(pedido, nomeEmpresa, enderecoEmpresa, numeroVia, numeroComanda);
            var lines = ComprovanteHelper.GerarLinhas(templateDeltaJson, data, opt);

            ReceiptGdiPrinter.PrintLines(lines, opt, impressora,
                string.IsNullOrWhiteSpace(documentName) ? $"ZaldeLia_{pedido.numero_pedido}_VIA{numeroVia ?? 1}" : documentName);
        }

        public static void ImprimirComoPdf(PedidoJsonDTO pedido, string templateDeltaJson, string caminhoPdf, string nomeEmpresa, string enderecoEmpresa, int larguraBobinaMm, int? larguraRealMm, int? numeroVia, string numeroComanda, bool abrirAoFinal)
        {
            var opt = ComprovanteHelper.CriarOptionsPadrao(larguraBobinaMm, larguraRealMm, null, 0, 0, 0, 0);
            var data = MontarReceiptData(pedido, nomeEmpresa, enderecoEmpresa, numeroVia, numeroComanda);
            var pdf = ComprovanteHelper.GerarPdfBytes(templateDeltaJson, data, opt);

            var dir = Path.GetDirectoryName(Path.GetFullPath(caminhoPdf));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllBytes(caminhoPdf, pdf);

            if (abrirAoFinal) ImpressaoHelper.AbrirArquivo(caminhoPdf);
        }

        /// <summary>
        /// The order as the template tokens read it: amounts as pt-BR currency, the company name and
        /// address from the arguments when given, else from the order.
        /// </summary>
        public static ReceiptData MontarReceiptData(PedidoJsonDTO pedido, string? nomeEmpresa, string? enderecoEmpresa, int? numeroVia, string? numeroComanda)
        {
            var br = new CultureInfo("pt-BR");
            string tipoAtendimento = pedido.codigo_tipo switch
            {
                3 => string.IsNullOrWhiteSpace(pedido.mesa) ? "CONSUMO LOCAL" : $"CONSUMO LOCAL - Mesa {pedido.mesa.Trim()}",
                2 => "RETIRADA NO BALCÃO",
                _ => "ENTREGA PARA:"
            };

            var entregaBloco = "";
            if (pedido.codigo_tipo != 2 && pedido.codigo_tipo != 3 && pedido.entrega != null)
            {
                var e = pedido.entrega;
                var linhas = new List<string> { $"{e.endereco}, {e.numero}".Trim().TrimEnd(',') + (string.IsNullOrWhiteSpace(e.complemento) ? "" : $" - {e.complemento.Trim()}") };
                linhas.Add($"{e.bairro} - {e.cidade}/{e.uf}".Trim().TrimEnd('-', ' '));
                if (!string.IsNullOrWhiteSpace(e.cep)) linhas.Add($"CEP: {e.cep}");
                entregaBloco = string.Join("\n", linhas.Where(l => !string.IsNullOrWhiteSpace(l)));
            }

            var taxa = pedido.valor_taxa_entrega ?? 0m;
            var desconto = pedido.valor_desconto ?? 0m;

            return new ReceiptData
            {
                Empresa = new ReceiptData.EmpresaData
                {
                    Nome = nomeEmpresa ?? pedido.nome_empresa ?? "",
                    Endereco = enderecoEmpresa ?? pedido.endereco_empresa ?? ""
                },
                Pedido = new ReceiptData.PedidoData
                {
                    Numero = pedido.numero_pedido ?? "",
                    Comanda = numeroComanda ?? "",
                    DataHora = pedido.data_pedido.ToString("dd/MM/yy HH:mm", br) + "h",
                    TipoAtendimento = tipoAtendimento,
                    EntregaBloco = entregaBloco,
                    Via = $"{numeroVia ?? 1} VIA"
                },
                Cliente = new ReceiptData.ClienteData
                {
                    Nome = pedido.cliente?.nome ?? "",
                    Telefone = pedido.cliente?.telefone ?? ""
                },
                Total = new ReceiptData.TotalData
                {
                    Subtotal = (pedido.valor_total_pedido - taxa + desconto).ToString("C", br),
                    TaxaEntrega = taxa.ToString("C", br),
                    Desconto = desconto > 0 ? desconto.ToString("C", br) : "",
                    Geral = pedido.valor_total_pedido.ToString("C", br)
                },
                Pagamento = new ReceiptData.PagamentoData
                {
                    Nome = pedido.pagamento?.forma_pagamento ?? "",
                    QuerTroco = pedido.pagamento?.quer_troco ?? false,
                    TrocoPara = pedido.pagamento?.quer_troco == true ? pedido.pagamento.valor_troco.ToString("C", br) : ""
                },
                Itens = (pedido.itens ?? new List<item>()).Select(it => new ReceiptData.ItemData
                {
                    Qtd = (it.quantidade <= 0 ? 1 : it.quantidade).ToString(),
                    Grupo = it.grupo ?? "",
                    Tamanho = it.nome_tamanho ?? "",
                    Divisao = it.divisao_nome ?? "",
                    Valor = it.valor_total.ToString("C", br),
                    Observacoes = (it.observacao ?? "").Trim(),
                    Sabores = (it.produto ?? new List<produto>()).Select(s => new ReceiptData.SaborData
                    {
                        Codigo = s.codigo ?? "",
                        Nome = s.nome ?? "",
                        Obs = s.descricao ?? ""
                    }).ToList(),
                    Extras = (it.extras ?? new List<extra>()).Select(x => new ReceiptData.ExtraData
                    {
                        Nome = x.nome ?? "",
                        Valor = x.valor_total.ToString("C", br)
                    }).ToList()
                }).ToList()
            };
        }
    }
}
