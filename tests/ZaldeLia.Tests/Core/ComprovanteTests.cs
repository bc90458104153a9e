/*
 * Renders a Quill-style delta template against receipt data as structured lines, plain text and
 * PDF, and reads the PDF back with PdfPig to check its text. It also checks that
 * PedidoImpressaoAdapter fills missing fields and derives prices and totals on an order, and that
 * ImpressaoModelo1 builds text and a PDF file from the adapted order. The PDF written by
 * ImprimirComoPdf lands in a fixed folder that the test deletes afterwards off Windows.
 */
using UglyToad.PdfPig;
using ZaldeLia.Core.DTOs;
using ZaldeLia.Core.Helpers;
using ZaldeLia.Core.Helpers.Comprovante;
using ZaldeLia.Gerenciador.Helpers;

namespace ZaldeLia.Tests.Core;

public class ComprovanteTests
{
    /// <summary>
    /// The {itens.begin} and {itens.end} markers enclose lines repeated for each item: with the two
    /// items in Dados there are two item lines. The line attributes, such as align on the first
    /// newline, apply to the text before that newline.
    /// </summary>
    private const string Delta = """
        {"ops":[
         {"insert":"{empresa.nome}","attributes":{"bold":true}},{"insert":"\n","attributes":{"align":"center"}},
         {"insert":"Pedido {pedido.numero}"},{"insert":"\n"},
         {"insert":"-----"},{"insert":"\n"},
         {"insert":"{itens.begin}"},{"insert":"\n"},
         {"insert":"{item.grupo_valor}"},{"insert":"\n"},
         {"insert":"{sabores.linha}"},{"insert":"\n"},
         {"insert":"{itens.end}"},{"insert":"\n"},
         {"insert":"Desconto: {total.desconto}"},{"insert":"\n"},
         {"insert":"TOTAL GERAL: {total.geral}"},{"insert":"\n"},
         {"insert":"Troco para: {pagamento.trocoPara}"},{"insert":"\n"}
        ]}
        """;

    // No discount, and change typed but not wanted: both lines must go.
    private static ReceiptData Dados() => new()
    {
        Empresa = new() { Nome = "Pizzaria Teste" },
        Pedido = new() { Numero = "123" },
        Total = new() { Geral = "R$ 70,00" },
        Pagamento = new() { Nome = "Dinheiro", QuerTroco = false, TrocoPara = "R$ 100,00" },
        Itens = new()
        {
            new() { Qtd = "1", Grupo = "Pizza", Valor = "R$ 50,00", Sabores = new() { new() { Codigo = "1", Nome = "Calabresa" } } },
            new() { Qtd = "2", Grupo = "Refrigerante", Valor = "R$ 20,00" }
        }
    };

    [Fact]
    public void Modelo_vira_linhas_texto_e_pdf_com_os_itens_e_sem_as_linhas_vazias()
    {
        // The 58 mm preset; its Colunas gives the plain-text line width checked below.
        var opt = ReceiptRenderOptions.For58();

        var linhas = TemplateComprovanteEngine.RenderLinesFromDeltaJson(Delta, Dados(), opt);
        Assert.Equal(ReceiptAlign.Center, linhas[0].Align);
        Assert.Equal("Pizzaria Teste", linhas[0].LeftText);
        Assert.True(linhas[0].LeftStyle!.Bold);
        Assert.Contains(linhas, l => l.IsSeparator);
        // Split lines carry a left and a right part. Each item line and the "TOTAL GERAL:" line
        // become one, but "Pedido 123" does not.
        var itens = linhas.Where(l => l.IsSplit).Select(l => (l.LeftText, l.RightText)).ToList();
        Assert.Equal(new[] { ("1x Pizza", "R$ 50,00"), ("2x Refrigerante", "R$ 20,00"), ("TOTAL GERAL:", "R$ 70,00") }, itens);

        var texto = TemplateComprovanteEngine.RenderPlainTextFromDeltaJson(Delta, Dados(), opt);
        var linhasTexto = texto.Split('\n');
        // The item line is padded so that its trimmed length equals the full column width, with
        // the value ending in the last column.
        Assert.Contains(linhasTexto, l => l.StartsWith("1x Pizza") && l.TrimEnd().EndsWith("R$ 50,00") && l.TrimEnd().Length == opt.Colunas);
        Assert.Contains("1-Calabresa", texto);
        // Total.Desconto is never set in Dados, so the whole discount line, label included, is
        // dropped.
        Assert.DoesNotContain("Desconto", texto);
        Assert.DoesNotContain("Troco", texto);

        var pdf = TemplateComprovanteEngine.RenderPdfFromDeltaJson(Delta, Dados(), opt);
        using var doc = PdfDocument.Open(pdf);
        var textoPdf = string.Concat(doc.GetPages().Select(p => p.Text));
        foreach (var esperado in new[] { "Pizzaria Teste", "Pedido 123", "1x Pizza", "2x Refrigerante", "Calabresa", "R$ 70,00" })
            Assert.Contains(esperado, textoPdf);
        Assert.DoesNotContain("Troco", textoPdf);
    }

    [Fact]
    public void Linha_so_com_o_total_no_fim_do_modelo_mantem_o_valor()
    {
        // The total sits alone on the template's last line, with no label before it.
        const string delta = """
            {"ops":[{"insert":"Pedido {pedido.numero}\n-----\n{total.geral}\n"}]}
            """;
        var dados = new ReceiptData { Pedido = new() { Numero = "1" }, Total = new() { Geral = "R$ 70,00" } };

        var texto = TemplateComprovanteEngine.RenderPlainTextFromDeltaJson(delta, dados, ReceiptRenderOptions.For58());
        Assert.Contains("R$ 70,00", texto);
    }

    private static PedidoJsonDTO Pedido() => new()
    {
        numero_pedido = "77",
        data_pedido = new DateTime(2024, 3, 5, 19, 30, 0),
        codigo_tipo = 1,
        tipo_entrega = "entrega",
        cliente = new cliente { nome = "Maria", telefone = "(11) 99999-0000" },
        entrega = new entrega { endereco = "Rua A", numero = "10", bairro = "Centro", cidade = "Bela Cruz", uf = "CE", cep = "62570-000" },
        pagamento = new pagamento { codigo = "1", forma_pagamento = "Dinheiro" },
        itens = new()
        {
            new item { grupo = "Pizza", quantidade = 1, valor_total = 50m, produto = new() { new produto { nome = "Calabresa" } } },
            // No total and no codes: the adapter derives them.
            new item { grupo = "Refrigerante", quantidade = 0, valor_unitario = 10m, extras = new() { new extra { nome = "Gelo", valor_unitario = 1m, quantidade = 2 } } }
        },
        valor_taxa_entrega = 5m
    };

    [Fact]
    public void Adaptador_preenche_nulos_e_deriva_precos_e_totais()
    {
        var p = Pedido();
        // With its code set to null, the first flavour's code must be filled in; "101" is
        // expected.
        p.itens[0].produto[0].codigo = null!;

        // Changes the order in place. The Modelo1 test also uses its return value, so it returns
        // the order.
        PedidoImpressaoAdapter.PrepararParaEngine(p);

        var refri = p.itens[1];
        // The quantity 0 becomes 1, and the second item gets the codes IT002 and GRP002.
        Assert.Equal(1, refri.quantidade);
        Assert.Equal("IT002", refri.codigo);
        Assert.Equal("GRP002", refri.codigo_grupo);
        // Worked numbers: the extra is 2 × 1 = 2, and the item is 10 × 1 + 2 = 12.
        Assert.Equal(2m, refri.extras[0].valor_total);
        Assert.Equal(12m, refri.valor_total);
        Assert.Equal(50m, p.itens[0].valor_unitario);
        Assert.Equal("101", p.itens[0].produto[0].codigo);
        Assert.Equal(0m, p.valor_desconto);
        // 67 is 50 + 12 + the delivery fee of 5, with a discount of 0.
        Assert.Equal(67m, p.valor_total_pedido);
        Assert.Equal("", p.itens[0].observacao);
        // A null order throws ArgumentNullException rather than returning.
        Assert.Throws<ArgumentNullException>(() => PedidoImpressaoAdapter.PrepararParaEngine(null!));
    }

    [Fact]
    public void Modelo1_monta_o_texto_e_grava_o_pdf_do_pedido()
    {
        var p = PedidoImpressaoAdapter.PrepararParaEngine(Pedido());

        var texto = ImpressaoModelo1.MontarComprovanteModelo1(p, "Pizzaria Teste", "Rua B, 1", 32, 30, 2, "00001").ToString();
        Assert.Contains("Nº Pedido: 77 - 00001", texto);
        Assert.Contains("CLIENTE: Maria", texto);
        Assert.Contains("ENTREGA PARA:", texto);
        Assert.Contains("Calabresa", texto);
        Assert.Matches(@"TOTAL GERAL:\s+R\$ 67[.,]00", texto);
        // The via number 2 passed in appears as "2 VIA" in the text and as via2 in the PDF file
        // name below.
        Assert.Contains("2 VIA", texto);

        var pasta = @"C:\ZALDELIA\pedidos";
        try
        {
            ImpressaoModelo1.ImprimirComoPdf(p, "Pizzaria Teste", "Rua B, 1", FontSizeKind.Media, 58, 2, "00001");
            // The file name is built from the order number 77 and the via number.
            using var doc = PdfDocument.Open(Path.Combine(pasta, "pedido_77_via2.pdf"));
            var textoPdf = string.Concat(doc.GetPages().Select(pg => pg.Text));
            foreach (var esperado in new[] { "Pizzaria Teste", "Calabresa", "TOTAL GERAL", "67", "2 VIA" })
                Assert.Contains(esperado, textoPdf);
        }
        finally
        {
            // Off Windows the path is one relative directory name under the working directory.
            if (!OperatingSystem.IsWindows() && Directory.Exists(pasta)) Directory.Delete(pasta, true);
        }
    }
}
