/*
 * Builds the cashier menu for the user's company as a list of menu items. Active, non-deleted
 * groups with at least one active, non-deleted product come first, ordered by Ordem then Nome.
 * When the company has an active combo with a fixed price, one extra "Combos" entry is put at the
 * front. The combo list is loaded only to decide whether that entry appears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using ZaldeLia.Core.DTOs;
using ZaldeLia.Dados.Context;
using ZaldeLia.Entidades.Catalogo;
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Pedido;
using ZaldeLia.Entidades.Produto;
using ZaldeLia.Negocio.Interface;
using Microsoft.EntityFrameworkCore;

namespace ZaldeLia.Negocio.Servicos;

public sealed partial class PedidoPresencialNegocio : IPedidoPresencialNegocio
{
    public async Task<List<CaixaCardapioItemDTO>> ListarItensCardapioAsync(Usuario usuario, CancellationToken ct = default)
    {
        // The same product filter is used in Any and Count, so a listed group always counts at
        // least one product. A group with no images gets the placeholder path.
        var grupos = await _db.Grupos
            .AsNoTracking()
            .Where(g => g.IdEmpresa == usuario.IdEmpresa && g.Status && !g.Excluido
                && _db.Produtos.Any(p => p.IdGrupo == g.Id && p.Status && !p.Excluido))
            .OrderBy(g => g.Ordem)
            .ThenBy(g => g.Nome)
            .Select(g => new CaixaCardapioItemDTO
            {
                Id = g.Id,
                Nome = g.Nome,
                PermiteContinuo = g.PermiteContinuo,
                ImagemUrl = g.GrupoImagems
                    .OrderBy(i => i.Ordem)
                    .Select(i => "/Grupos/" + i.NomeArquivo)
                    .FirstOrDefault() ?? "/theme/assets/img/semImagem.png",
                Tipo = TipoItemCardapio.Grupo,
                QuantidadeProdutos = _db.Produtos.Count(p => p.IdGrupo == g.Id && p.Status && !p.Excluido)
            })
            .ToListAsync(ct);

        // Combos without PrecoFixo are left out and cannot trigger the Combos entry.
        var combos = await _db.Combos
            .AsNoTracking()
            .Include(c => c.Imagem)
            .Where(c => c.IdEmpresa == usuario.IdEmpresa && c.Ativo && c.PrecoFixo.HasValue)
            .OrderBy(c => c.Nome)
            .ToListAsync(ct);

        if (combos.Count == 0)
            return grupos;

        // Id 0 marks this entry as not being a real group.
        var itemCombos = new CaixaCardapioItemDTO
        {
            Id = 0,
            Nome = "Combos",
            Tipo = TipoItemCardapio.Combo
        };

        // Takes the path from the newest row by DataCriacao, or null if the company has none.
        var base64Grupo = await _db.ComboGrupoImagens
            .AsNoTracking()
            .Where(x => x.IdEmpresa == usuario.IdEmpresa)
            .OrderByDescending(x => x.DataCriacao)
            .Select(x => x.CaminhoArquivo)
            .FirstOrDefaultAsync(ct);

        itemCombos.ImagemUrl = !string.IsNullOrWhiteSpace(base64Grupo)
            ? "/Combos/Grupo/" + base64Grupo
            : "/theme/assets/img/semImagem.png";

        // Puts the entry at index 0, so [Bebidas, Lanches] becomes [Combos, Bebidas, Lanches].
        grupos.Insert(0, itemCombos);
        return grupos;
    }
}
