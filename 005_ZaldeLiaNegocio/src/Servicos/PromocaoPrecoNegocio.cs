/*
 * Works out a product's promotional price for a given local moment. The product's own active
 * promotion is checked first, then its group's, and the first one with a usable rule for that
 * weekday and size decides the price. Matching rules are read from the context without tracking. A
 * fixed-value promotion sets the final price outright, while any other type applies the largest
 * matching percentage to the base price. If neither gives a positive value, the base price is
 * returned unchanged.
 */
using ZaldeLia.Dados.Context;
using ZaldeLia.Entidades.Produto;
using ZaldeLia.Negocio.Interface;
using Microsoft.EntityFrameworkCore;

namespace ZaldeLia.Negocio.Servicos
{
    public class PromocaoPrecoNegocio : IPromocaoPrecoNegocio
    {
        /// <summary>
        /// Only read here; every query uses AsNoTracking, so nothing is attached to this context.
        /// </summary>
        private readonly ZaldeLiaDbContext _context;

        public PromocaoPrecoNegocio(ZaldeLiaDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Worked example: price 19.99 at 10% gives 19.99 × 0.9 = 17.991, which rounds to 17.99.
        /// Exact halves round up in size, so 0.125 becomes 0.13.
        /// </summary>
        private static decimal AplicarPct(decimal preco, decimal pct)
            => Math.Round(preco * (1m - pct / 100m), 2, MidpointRounding.AwayFromZero);

        public async Task<PrecoPromoResultado> CalcularAsync(
            Produto produto,
            int? idTamanho,
            decimal precoBase,
            DateTime agoraLocal,
            CancellationToken ct)
        {
            // DayOfWeek numbers Sunday as 0 through Saturday as 6, and rules only match when
            // DiaSemana is stored on that same scale.
            int dow = (int)agoraLocal.DayOfWeek;

            // ── 1. Promoção do produto ────────────────────────────────────
            if (produto.Promocao?.Ativo == true)
            {
                var tipoProd = produto.Promocao.Tipo;
                // When a size is given, both rules for that size and rules with no size match.
                // Without a size, only rules with no size match.
                var regrasProduto = await _context.Set<ProdutoPromocaoRegra>()
                    .AsNoTracking()
                    .Where(r => r.IdProdutoPromocao == produto.Promocao.Id
                        && r.DiaSemana == dow
                        && (idTamanho.HasValue
                            ? (r.IdTamanho == null || r.IdTamanho == idTamanho.Value)
                            : r.IdTamanho == null))
                    .ToListAsync(ct);

                // No matching rule, or no positive value, does not return here; control falls
                // through to the group promotion.
                if (regrasProduto.Count > 0)
                {
                    if (tipoProd == TipoPromocao.ValorFixo)
                    {
                        // The fixed value becomes the final price rather than being subtracted
                        // from it. The query has no OrderBy, so when several rules have positive
                        // values, the row order returned decides which one is used.
                        decimal precoFixo = regrasProduto
                            .Select(r => r.ValorFixoDesconto)
                            .Where(v => v.HasValue && v.Value > 0m)
                            .Select(v => Math.Round(v!.Value, 2, MidpointRounding.AwayFromZero))
                            .FirstOrDefault();

                        // FirstOrDefault yields 0 when no positive value exists, which skips this
                        // return.
                        if (precoFixo > 0m)
                            return new PrecoPromoResultado
                            {
                                PrecoFinal   = precoFixo,
                                HasPromocao  = true,
                                IsPrecoFixo  = true,
                                ValorFixo    = precoFixo
                            };
                    }
                    else
                    {
                        // The highest percentage among the matching rules wins; for example, rules
                        // with 10 and 20 give 20.
                        decimal maxPct = regrasProduto
                            .Select(r => r.PercentualDesconto)
                            .DefaultIfEmpty(0)
                            .Max();

                        // A zero or negative maximum is treated as no discount and falls through.
                        if (maxPct > 0m)
                            return new PrecoPromoResultado
                            {
                                PrecoFinal        = AplicarPct(precoBase, maxPct),
                                PercentualDesconto = maxPct,
                                HasPromocao       = true
                            };
                    }
                }
            }

            // ── 2. Promoção do grupo ──────────────────────────────────────
            if (produto.Grupo?.Promocao?.Ativo == true)
            {
                var tipoGrupo = produto.Grupo.Promocao.Tipo;
                // Uses the same weekday and size matching as the product rules, but keyed on the
                // group's promotion.
                var regrasGrupo = await _context.Set<GrupoPromocaoRegra>()
                    .AsNoTracking()
                    .Where(r => r.IdGrupoPromocao == produto.Grupo.Promocao.Id
                        && r.DiaSemana == dow
                        && (idTamanho.HasValue
                            ? (r.IdTamanho == null || r.IdTamanho == idTamanho.Value)
                            : r.IdTamanho == null))
                    .ToListAsync(ct);

                if (regrasGrupo.Count > 0)
                {
                    if (tipoGrupo == TipoPromocao.ValorFixo)
                    {
                        // Fixed-value handling mirrors the product case: the first positive value
                        // in returned order becomes the price.
                        decimal precoFixo = regrasGrupo
                            .Select(r => r.ValorFixoDesconto)
                            .Where(v => v.HasValue && v.Value > 0m)
                            .Select(v => Math.Round(v!.Value, 2, MidpointRounding.AwayFromZero))
                            .FirstOrDefault();

                        if (precoFixo > 0m)
                            return new PrecoPromoResultado
                            {
                                PrecoFinal  = precoFixo,
                                HasPromocao = true,
                                IsPrecoFixo = true,
                                ValorFixo   = precoFixo
                            };
                    }
                    else
                    {
                        // The largest group percentage is applied to the same base price.
                        decimal maxPct = regrasGrupo
                            .Select(r => r.PercentualDesconto)
                            .DefaultIfEmpty(0)
                            .Max();

                        if (maxPct > 0m)
                            return new PrecoPromoResultado
                            {
                                PrecoFinal        = AplicarPct(precoBase, maxPct),
                                PercentualDesconto = maxPct,
                                HasPromocao       = true
                            };
                    }
                }
            }

            // ── Sem promoção válida: preço inalterado ────────────────────
            return new PrecoPromoResultado { PrecoFinal = precoBase };
        }

    }
}
