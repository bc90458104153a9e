/*
 * Gates in-person order creation on an open cash register for register operators, and builds the
 * register menu from active products and combos. Sized products expand into one entry per size;
 * products without sizes and each active combo give one entry each. Icons come from the stored
 * product image only when the classifier asks for a thumbnail, falling back to the category
 * default otherwise. Combos are appended only when an administrator can be resolved for the user.
 */
using System.Linq.Expressions;
using ZaldeLia.Core.Config;
using ZaldeLia.Core.DTOs;
using ZaldeLia.Core.Excecoes;
using ZaldeLia.Core.Helpers;
using ZaldeLia.Core.Integracoes;
using ZaldeLia.Dados.Interface;
using ZaldeLia.Entidades.Atendimento;
using ZaldeLia.Entidades.Combo;
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Negocio.Interface;
using ZaldeLia.Negocio.Loja;
using Microsoft.Extensions.Configuration;

namespace ZaldeLia.Negocio.Servicos;

public sealed partial class PedidoPresencialNegocio : IPedidoPresencialNegocio
{
    public async Task<CriarPedidoPresencialResultado> CriarDepoisValidarCaixaAsync(
        Usuario? usuario,
        CriarPedidoPresencialDTO? dto,
        CancellationToken ct = default)
    {
        // Only OPERADORCAIXA users must have an open register; a null user or any other type goes
        // straight to CriarAsync.
        if (usuario != null && usuario.Tipo == TipoUsuario.OPERADORCAIXA &&
            await _caixa.ObterAbertoAsync(usuario) == null)
        {
            // The error carries the attendance id from the DTO, or 0 when the DTO is null.
            return Erro(dto?.IdAtendimentoPresencial ?? 0, "Abra o caixa antes de criar um pedido.");
        }

        // The origin is always Caixa here, whatever the user type.
        return await CriarAsync(usuario, dto, OrigemPedido.Caixa, ct);
    }

    /// <summary>
    /// Builds a single-entry list so the caller can AddRange it alongside product entries.
    /// </summary>
    private static List<CaixaCardapioItemDTO> ComboSemCardapioCaixa(Combo combo)
    {
        // Each combo item's options are built against the full product list of the combo, not just
        // that product.
        var itensCombo = combo.Itens.Select(item => item.Produto).ToList();

        return new[]
        {
            new CaixaCardapioItemDTO
            {
                // IdProduto holds the combo id, so consumers must use TipoItem "Combo" to tell it
                // apart from a product id.
                IdProduto = combo.IdCombo,
                NomeProduto = combo.Nome,
                DescricaoProduto = string.IsNullOrWhiteSpace(combo.Descricao)
                    ? "Combo"
                    : combo.Descricao,
                PrecoBase = combo.Preco,
                IconeUrl = CaixaProdutoClassificador.IconeUrlPadrao(CaixaProdutoCategoria.Combo),
                Disponivel = combo.Status == StatusCombo.ATIVO,
                TipoItem = "Combo",
                CategoriaProduto = CaixaProdutoCategoria.Combo.ToThumbnailKey(),
                CategoriaLabel = CaixaProdutoClassificador.Label(CaixaProdutoCategoria.Combo),
                DestinoPreparo = DestinoPreparoCaixa.Cozinha.ToPayloadValue(),
                DestinoPreparoLabel = DestinoPreparoCaixa.Cozinha.ToLabel(),
                Combo = new CaixaComboCardapioDTO
                {
                    IdCombo = combo.IdCombo,
                    Nome = combo.Nome,
                    Descricao = combo.Descricao,
                    Preco = combo.Preco,
                    Status = combo.Status.ToString(),
                    Itens = itensCombo.Select(produto =>
                        CaixaProdutoClassificador.MontarOpcoesAdicionaisCompletas(
                            produto,
                            itensCombo)).ToList()
                }
            }
        }.ToList();
    }

    private async Task<string> ResolverIconeUrlCardapioCaixaAsync(
        Produto produto,
        CaixaProdutoCategoria categoria,
        CancellationToken ct)
    {
        // Empty or whitespace images skip the storage call entirely.
        if (string.IsNullOrWhiteSpace(produto.Imagem))
            return CaixaProdutoClassificador.IconeUrlPadrao(categoria);

        try
        {
            var caminho = await _imagens.SalvarAsync(
                ZaldeLiaSecrets.Current.CaixaCardapioIconId,
                produto.Imagem!,
                ct);

            // A null path from storage also falls back to the category default.
            return caminho ?? CaixaProdutoClassificador.IconeUrlPadrao(categoria);
        }
        catch
        {
            return CaixaProdutoClassificador.IconeUrlPadrao(categoria);
        }
    }

    public async Task<List<CaixaCardapioItemDTO>> ObterCardapioCaixaAsync(
        Usuario? usuario,
        CancellationToken ct = default)
    {
        // Cancellation is checked before the product query and again per product at 111.
        ct.ThrowIfCancellationRequested();
        var cardapio = new List<CaixaCardapioItemDTO>();

        // Sizes, image and add-on details are loaded eagerly because every entry below reads them.
        var produtos = await _produtos.ListarAsync(
            filtro: p => p.Status == StatusProduto.ATIVO,
            incluirTamanhos: true,
            incluirImagem: true,
            incluirOpcoesAdicionaisDetalhes: true,
            incluirGruposAdicionaisDetalhes: true,
            ct: ct);

        foreach (var produto in produtos)
        {
            ct.ThrowIfCancellationRequested();
            // The thumbnail decision and destination are per product, while the category may be
            // re-resolved per size at 141.
            var exibirComThumbnail = CaixaProdutoClassificador.RequerThumbnail(produto);
            var categoria = CaixaProdutoClassificador.ResolverCategoria(produto);
            var destino = CaixaProdutoClassificador.ResolverDestino(produto);

            // Without sizes, the entry uses the product id and base price and is marked available.
            if (!produto.Tamanhos.Any())
            {
                var iconeUrl = exibirComThumbnail
                    ? await ResolverIconeUrlCardapioCaixaAsync(produto, categoria, ct)
                    : CaixaProdutoClassificador.IconeUrlPadrao(categoria);

                cardapio.Add(new CaixaCardapioItemDTO
                {
                    IdProduto = produto.IdProduto,
                    NomeProduto = produto.Nome,
                    DescricaoProduto = produto.Descricao,
                    PrecoBase = produto.Preco,
                    IconeUrl = iconeUrl,
                    Disponivel = true,
                    TipoItem = "Produto",
                    CategoriaProduto = categoria.ToThumbnailKey(),
                    CategoriaLabel = CaixaProdutoClassificador.Label(categoria),
                    DestinoPreparo = destino.ToPayloadValue(),
                    DestinoPreparoLabel = destino.ToLabel()
                });
                continue;
            }

            // Each size becomes its own entry whose IdProduto is the size id; a product "Suco"
            // with sizes "P" and "G" yields "Suco (P)" and "Suco (G)", each at its own PrecoBase.
            foreach (var tamanho in produto.Tamanhos)
            {
                var tamanhoCategoria = CaixaProdutoClassificador.ResolverCategoria(produto, tamanho);
                // With thumbnails, the same image is sent to storage once per size.
                var iconeUrl = exibirComThumbnail
                    ? await ResolverIconeUrlCardapioCaixaAsync(produto, tamanhoCategoria, ct)
                    : CaixaProdutoClassificador.IconeUrlPadrao(tamanhoCategoria);

                cardapio.Add(new CaixaCardapioItemDTO
                {
                    IdProduto = tamanho.IdProdutoTamanho,
                    NomeProduto = $"{produto.Nome} ({tamanho.Tamanho})",
                    DescricaoProduto = produto.Descricao,
                    PrecoBase = tamanho.PrecoBase,
                    IconeUrl = iconeUrl,
                    Disponivel = true,
                    TipoItem = "Produto",
                    CategoriaProduto = tamanhoCategoria.ToThumbnailKey(),
                    CategoriaLabel = CaixaProdutoClassificador.Label(tamanhoCategoria),
                    DestinoPreparo = destino.ToPayloadValue(),
                    DestinoPreparoLabel = destino.ToLabel()
                });
            }
        }

        // With no administrator resolved for the user, the menu holds products only.
        if (ObterAdministrador(usuario) is { } admin)
        {
            var combos = await _combos.ObterTodosAsync(admin);
            foreach (var combo in combos.Where(c => c.Status == StatusCombo.ATIVO))
                cardapio.AddRange(ComboSemCardapioCaixa(combo));
        }

        // Product entries come first in query order, followed by combo entries.
        return cardapio;
    }
}
