/*
 * Turns one order into a filled receipt template. Both entry points do the same setup first: the
 * 58 or 80 mm preset with zero margins and the preset's column count, then MapToReceiptData, then
 * the company name and address overridden by the arguments. After that, one hands the lines to
 * ReceiptGdiPrinter and the other writes PDF bytes to disk. MapToReceiptData passes only strings
 * to the template, with money formatted as pt-BR currency.
 */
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
        /// <summary>
        /// numeroVia defaults to 1. A blank documentName becomes "ZaldeLia_{numero_pedido}_VIA{n}",
        /// so order 42 with no via gives "ZaldeLia_42_VIA1".
        /// </summary>
        public static void Imprimir(PedidoJsonDTO pedido, string templateDeltaJson, string impressora, string nomeEmpresa, string enderecoEmpresa, int larguraBobinaMm, int? larguraRealMm, int? numeroVia, string documentName, string numeroComanda)
        {
            var opt = ComprovanteHelper.CriarOptionsPadrao(larguraBobinaMm, larguraRealMm, null, 0, 0, 0, 0);
            var data = MapToReceiptData(pedido, numeroVia ?? 1, numeroComanda);
            // The ?? keeps the order's own company name only when the argument is null; an empty
            // string still replaces it.
            data.Empresa.Nome = nomeEmpresa ?? data.Empresa.Nome;
            data.Empresa.Endereco = enderecoEmpresa ?? data.Empresa.Endereco;
            var lines = ComprovanteHelper.GerarLinhas(templateDeltaJson, data, opt);

            ReceiptGdiPrinter.PrintLines(lines, opt, impressora,
                string.IsNullOrWhiteSpace(documentName) ? $"ZaldeLia_{pedido.numero_pedido}_VIA{numeroVia ?? 1}" : documentName);
        }

        public static void ImprimirComoPdf(PedidoJsonDTO pedido, string templateDeltaJson, string caminhoPdf, string nomeEmpresa, string enderecoEmpresa, int larguraBobinaMm, int? larguraRealMm, int? numeroVia, string numeroComanda, bool abrirAoFinal)
        {
            var opt = ComprovanteHelper.CriarOptionsPadrao(larguraBobinaMm, larguraRealMm, null, 0, 0, 0, 0);
            var data = MapToReceiptData(pedido, numeroVia ?? 1, numeroComanda);
            data.Empresa.Nome = nomeEmpresa ?? data.Empresa.Nome;
            data.Empresa.Endereco = enderecoEmpresa ?? data.Empresa.Endereco;
            var pdf = ComprovanteHelper.GerarPdfBytes(templateDeltaJson, data, opt);

            // GetFullPath resolves a bare file name against the current directory. The folder is
            // created only when a directory part was found, and File.WriteAllBytes then overwrites
            // any existing file.
            var dir = Path.GetDirectoryName(Path.GetFullPath(caminhoPdf));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllBytes(caminhoPdf, pdf);

            if (abrirAoFinal) ImpressaoHelper.AbrirArquivo(caminhoPdf);
        }

        /// <summary>
        /// The date is formatted as "dd/MM/yy HH:mm" followed by "h", and the via as "{n} VIA", so
        /// 2 gives "2 VIA".
        /// </summary>
        public static ReceiptData MapToReceiptData(PedidoJsonDTO pedido, int numeroVia, string numeroComanda)
        {
            var br = new System.Globalization.CultureInfo("pt-BR");

            string tipoAtendimento;
            string entregaBloco = "";

            // codigo_tipo 3 is a table and 2 is counter pickup. Any other value gets the delivery
            // header, and the delivery block stays "" when entrega is null.
            if (pedido.codigo_tipo == 3)
            {
                // 3 = mesa
                var m = (pedido.mesa ?? "").Trim();
                tipoAtendimento = string.IsNullOrWhiteSpace(m) ? "CONSUMO LOCAL" : $"CONSUMO LOCAL - Mesa {m}";
            }
            else if (pedido.codigo_tipo == 2)
            {
                tipoAtendimento = "RETIRADA NO BALCÃO";
            }
            else
            {
                tipoAtendimento = "ENTREGA PARA:";
                if (pedido.entrega != null)
                {
                    var e = pedido.entrega;
                    // The Trim/TrimEnd pair drops the dangling comma of an empty number: "Rua A"
                    // with no number gives "Rua A, ", then "Rua A,", then "Rua A".
                    var linha1 = $"{e.endereco}, {e.numero}".Trim().TrimEnd(',');
                    var compl = (e.complemento ?? "").Trim();
                    if (!string.IsNullOrWhiteSpace(compl))
                        linha1 += $" - {compl}";

                    var linha2 = $"{e.bairro} - {e.cidade}/{e.uf}".Trim().TrimEnd('-', ' ');
                    // The CEP line is added only when a CEP is present; the lines of the block are
                    // joined with "\n".
                    var linha3 = string.IsNullOrWhiteSpace(e.cep) ? "" : $"CEP: {e.cep}";
                    entregaBloco = linha1;
                    if (!string.IsNullOrWhiteSpace(linha2))
                        entregaBloco += "\n" + linha2;
                    if (!string.IsNullOrWhiteSpace(linha3))
                        entregaBloco += "\n" + linha3;
                }
            }

            // The subtotal is taken back out of the stored total. Null fee or discount count as 0,
            // so a total of 55 with a 5 fee and a 10 discount gives 55 - 5 + 10 = 60.
            var taxa = pedido.valor_taxa_entrega ?? 0m;
            var desconto = pedido.valor_desconto ?? 0m;
            var geral = pedido.valor_total_pedido;
            var subtotal = geral - taxa + desconto;

            var itens = new List<ReceiptData.ItemData>();
            // A null item, flavor or extras list yields no entries instead of throwing.
            foreach (var it in pedido.itens ?? new List<item>())
            {
                var sabores = new List<ReceiptData.SaborData>();
                foreach (var s in it.produto ?? new List<produto>())
                {
                    sabores.Add(new ReceiptData.SaborData
                    {
                        Codigo = s.codigo ?? "",
                        Nome = s.nome ?? "",
                        Obs = s.descricao ?? ""
                    });
                }

                var extras = new List<ReceiptData.ExtraData>();
                foreach (var ex in it.extras ?? new List<extra>())
                {
                    extras.Add(new ReceiptData.ExtraData
                    {
                        Nome = ex.nome ?? "",
                        Valor = ex.valor_total.ToString("C", br)
                    });
                }

                // When observacao is blank, reflection looks for a public instance property named
                // "observacoes" (case ignored). Its value is used only if it is a string.
                var obsItem = (it?.observacao ?? "").Trim();
                if (string.IsNullOrWhiteSpace(obsItem))
                {
                    var p = it?.GetType().GetProperty("observacoes", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.IgnoreCase);
                    if (p?.GetValue(it) is string s2)
                        obsItem = (s2 ?? "").Trim();
                }

                // A quantity of zero or less is printed as "1".
                itens.Add(new ReceiptData.ItemData
                {
                    Qtd = (it.quantidade <= 0 ? 1 : it.quantidade).ToString(),
                    Grupo = it.grupo ?? "",
                    Tamanho = it.nome_tamanho ?? "",
                    Divisao = it.divisao_nome ?? "",
                    Valor = it.valor_total.ToString("C", br),
                    Observacoes = obsItem,
                    Sabores = sabores,
                    Extras = extras
                });
            }

            // Every null text from the order becomes "" so the template never receives a null
            // field.
            return new ReceiptData
            {
                Empresa = new ReceiptData.EmpresaData
                {
                    Nome = pedido.nome_empresa ?? "",
                    Endereco = pedido.endereco_empresa ?? ""
                },
                Pedido = new ReceiptData.PedidoData
                {
                    Numero = pedido.numero_pedido ?? "",
                    Comanda = numeroComanda ?? "",
                    DataHora = pedido.data_pedido.ToString("dd/MM/yy HH:mm", br) + "h",
                    TipoAtendimento = tipoAtendimento,
                    EntregaBloco = entregaBloco,
                    Via = $"{numeroVia} VIA"
                },
                Cliente = new ReceiptData.ClienteData
                {
                    Nome = pedido.cliente?.nome ?? "",
                    Telefone = pedido.cliente?.telefone ?? ""
                },
                Total = new ReceiptData.TotalData
                {
                    Subtotal = subtotal.ToString("C", br),
                    TaxaEntrega = taxa.ToString("C", br),
                    Geral = geral.ToString("C", br)
                },
                Pagamento = new ReceiptData.PagamentoData
                {
                    Nome = pedido.pagamento?.forma_pagamento ?? ""
                },
                Itens = itens
            };
        }
    }
}
