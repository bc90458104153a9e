/*
 * Reads and writes products through a single injected EF Core context, with nearly every query
 * scoped to one company by IdEmpresa. Saving a product first persists the product graph and then
 * reconciles its size rows against what is stored, matching on IdTamanho. List queries use
 * AsNoTracking, so their results are detached, while the single-product lookups return tracked
 * entities. Callers can edit such a tracked entity and then call SaveChangesAsync to commit,
 * because all methods share the same context and its change tracker.
 */
using ZaldeLia.Core.DTOs;
using ZaldeLia.Core.Helpers;
using ZaldeLia.Dados.Context;
using ZaldeLia.Dados.Interfaces;
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Pedido;
using ZaldeLia.Entidades.Produto;
using Microsoft.EntityFrameworkCore;
using Npgsql.EntityFrameworkCore.PostgreSQL.Update.Internal;
using Npgsql.PostgresTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZaldeLia.Dados.Repositorios
{
    /// <summary>
    /// Works on the context it is given, so its tracked changes are visible to every method until a
    /// save.
    /// </summary>
    public class ProdutoRepositorio: IProdutoRepositorio
    {
        private readonly ZaldeLiaDbContext _context;

        public ProdutoRepositorio(ZaldeLiaDbContext context)
        {
            _context = context;
        }

        public async Task<Produto> SalvarProdutoAsync(Produto produto)
        {
            // An Id of 0 marks a product not yet stored. Add marks the whole graph as new, while
            // Update marks existing rows as modified.
            if (produto.Id == 0)
            {
                _context.Produtos.Add(produto);
                // This runs after Add or Update because only then do the entry states exist that
                // PreencherTamanhosNovos checks.
                PreencherTamanhosNovos(produto);
                // This save assigns the generated product Id, which the size lookup below and the
                // IdProduto link depend on.
                await _context.SaveChangesAsync();
            }
            else
            {
                _context.Produtos.Update(produto);
                PreencherTamanhosNovos(produto);
                await _context.SaveChangesAsync();
            }

            // ---- ProdutoTamanho ----
            // buscar os existentes de uma vez
            var existentes = await _context.ProdutoTamanhos
                .Where(pt => pt.IdProduto == produto.Id)
                .ToListAsync();

            if (produto.ProdutoTamanhos != null && produto.ProdutoTamanhos.Any())
            {
                foreach (var ptNovo in produto.ProdutoTamanhos)
                {
                    ptNovo.IdProduto = produto.Id; // garantir vínculo

                    // Sizes are matched by IdTamanho only. A stored row with the same IdTamanho is
                    // overwritten in place rather than duplicated.
                    var existente = existentes.FirstOrDefault(x => x.IdTamanho == ptNovo.IdTamanho);

                    if (existente != null)
                    {
                        existente.Valor = ptNovo.Valor;
                        existente.Ordem = ptNovo.Ordem;
                        existente.Ativo = ptNovo.Ativo;
                        existente.DataAlteracao = DateTime.Now;
                        // When IdUsuarioAlteracao is null, the creating user is recorded as the
                        // editor.
                        existente.IdUsuarioAlteracao = produto.IdUsuarioAlteracao ?? produto.IdUsuarioCriacao;
                    }
                    else
                    {
                        ptNovo.Ativo = ptNovo.Ativo;
                        ptNovo.DataCriacao = DateTime.Now;
                        ptNovo.IdEmpresa = produto.IdEmpresa;
                        ptNovo.IdUsuarioCriacao = produto.IdUsuarioCriacao;
                        _context.ProdutoTamanhos.Add(ptNovo);
                    }
                }
            }
            // A size row that is stored but absent from produto.ProdutoTamanhos is left untouched,
            // not removed.
            await _context.SaveChangesAsync(); // commit final
            return produto;
        }

        /// <summary>
        /// Fills the creation audit fields, meaning date, company and creating user, on size rows
        /// the tracker has in the Added state. A null collection is skipped.
        /// </summary>
        private void PreencherTamanhosNovos(Produto produto)
        {
            if (produto.ProdutoTamanhos == null) return;
            foreach (var pt in produto.ProdutoTamanhos)
            {
                // Rows in the Modified or Unchanged state keep their original creation data.
                if (_context.Entry(pt).State != EntityState.Added) continue;
                pt.DataCriacao = DateTime.Now;
                pt.IdEmpresa = produto.IdEmpresa;
                pt.IdUsuarioCriacao = produto.IdUsuarioCriacao;
            }
        }

        //CONSULTA PRODUTO GET EDIT
        public async Task<Produto?> BuscarPorIdAsync(int id, int idEmpresa)
        {
            // Requiring a matching IdEmpresa means an id belonging to another company returns
            // null. Excluded products are still returned.
            return await _context.Produtos
                .Include(p => p.Grupo) // join
                .Include(p => p.ProdutoTamanhos) // join filho
                .FirstOrDefaultAsync(g => g.Id == id && g.IdEmpresa == idEmpresa);
        }
        /// <summary>
        /// Checks whether the SKU is already in use in the company. Stored SKUs are upper-cased
        /// before comparison while sku is used as given, so a match needs sku in upper case.
        /// Passing the product's own Id as idProdutoIgnorar lets an edit keep its SKU, and the
        /// default 0 ignores nothing.
        /// </summary>
        public Task<bool> ExisteSkuAsync(int idEmpresa, string sku, int idProdutoIgnorar = 0)
        {
            return _context.Produtos.AnyAsync(p =>
                p.IdEmpresa == idEmpresa &&
                p.Id != idProdutoIgnorar &&
                p.Sku != null &&
                p.Sku.ToUpper() == sku);
        }

        /// <summary>
        /// Uses the same duplicate rule as the SKU check, but compares barcodes exactly as stored.
        /// </summary>
        public Task<bool> ExisteCodigoBarrasAsync(int idEmpresa, string codigoBarras, int idProdutoIgnorar = 0)
        {
            return _context.Produtos.AnyAsync(p =>
                p.IdEmpresa == idEmpresa &&
                p.Id != idProdutoIgnorar &&
                p.CodigoBarras != null &&
                p.CodigoBarras == codigoBarras);
        }

        public async Task<EmpresaContratante?> BuscarPorIdEmpresaAsync(int id)
        {
            // FindAsync checks the tracked entities before querying the database.
            return await _context.EmpresaContratantes.FindAsync(id);
        }


        //CONSULTA PRODUTO 
        public async Task<Produto?> ConsultaProdutoAsync(Usuario usuario, int idProduto)
        {

            // The company comes from the user, so a product from another company yields null. The
            // result is tracked, so edits to it can be committed with SaveChangesAsync.
            var produto = await _context.Produtos
                .Include(g => g.Grupo)
                .Include(p => p.ProdutoTamanhos) // join filho
                .FirstOrDefaultAsync(g => g.Id == idProduto && g.IdEmpresa == usuario.IdEmpresa);

            return produto;
        }

        public async Task<List<Produto>> BuscarTodosProdutoComImagemAsync(Usuario usuario)
        {
            // Soft-deleted products are filtered out, and every image of each product is loaded.
            var produtos = await _context.Produtos.AsNoTracking()
                .Where(g => g.IdEmpresa == usuario.IdEmpresa && !g.Excluido)
                .Include(g => g.ProdutoImagems )
                .ToListAsync();
            return produtos;
        }
        public async Task<List<Produto>> BuscarTodosProdutoComImagemFiltradoAsync(Usuario usuario, string? consulta, bool? status, int? idGrupo)
        {
            // Escapes the LIKE wildcards so the search text is matched literally. For example,
            // "50%_off" becomes "%50\%\_off%". The backslash is doubled first so that the escapes
            // added afterwards are not themselves escaped.
            var termo = consulta?.Trim() ?? "";
            if (termo != "")
            {
                termo = termo
                    .Replace("\\", "\\\\")
                    .Replace("%", "\\%")
                    .Replace("_", "\\_");

                termo = $"%{termo}%";
            }

            var query = _context.Produtos
            .AsNoTracking()
            .Where(p =>
                p.IdEmpresa == usuario.IdEmpresa &&
                !p.Excluido);


            if (!string.IsNullOrWhiteSpace(termo))
            {
                query = query.Where(p =>
                    EF.Functions.ILike(p.Nome, termo, @"\"));
            }

            if (status.HasValue)
            {
                query = query.Where(p => p.Status == status.Value);
            }
            // A null or non-positive idGrupo applies no group filter.
            if (idGrupo > 0 && idGrupo.HasValue)
            {
                query = query.Where(p => p.IdGrupo == idGrupo);
            }
            return await query
                .Include(g => g.ProdutoImagems) // todas imagens
                .Include(g => g.Grupo)
                .ToListAsync();
        }

        public async Task ExcluirProdutoAsync(int idProduto, string webRootPath)
        {
            // The product is looked up by Id alone, with no company condition.
            var produto = await _context.Produtos
                                .Include(g => g.ProdutoImagems) // join filho
                                .FirstOrDefaultAsync(g => g.Id == idProduto);
            if (produto != null)
            {
                // Apagar imagem
                var caminho = produto.ProdutoImagems?.FirstOrDefault()?.CaminhoArquivo;
                // Only the path of the first image is passed to FileHelper.
                await FileHelper.SaveFileAsync(null, webRootPath, "Produtos", null, caminho);

                // This is a soft delete. The row stays, but it is flagged as excluded and inactive
                // so the filtered listings skip it.
                produto.Excluido = true;
                produto.Status = false;
                produto.DataAlteracao = DateTime.UtcNow;
                _context.Produtos.Update(produto);
                await _context.SaveChangesAsync();
            }

        }

        /// <summary>
        /// Exports the company's active, non-excluded products.
        /// </summary>
        public async Task<List<ProdutoImportadoDTO>> ExportarProdutosAsync(int idEmpresa)
        {
            var produtos = await _context.Produtos
                .Include(p => p.Grupo)
                .Where(p => p.IdEmpresa == idEmpresa && p.Status && !p.Excluido)
                .ToListAsync();

            // Converter para DTO
            return produtos.Select(p =>
            {
                // CodigoTerceiro is split on '_'. For example, "123_G" gives Codigo "123" and
                // Variacao "G". A null value gives "" for both, and any part after the second
                // piece, such as "X" in "123_G_X", is dropped.
                var partes = (p.CodigoTerceiro ?? "").Split('_');
                var codigo = partes.ElementAtOrDefault(0);
                var variacao = partes.Length > 1 ? partes[1] : "";

                return new ProdutoImportadoDTO
                {
                    Codigo = codigo,
                    Variacao = variacao,
                    Grupo = p.Grupo?.CodigoTerceiro ?? "",
                    Nome = p.Nome,
                    Observacoes = p.Descricao,
                    ValorUnitario = p.ValorBase

                };
            }).ToList();
        }

        /// <summary>
        /// Sums item quantities from the company's non-cancelled orders on the calendar date of
        /// data. An item counts once with its full Quantidade if any of its flavours is the
        /// product. An item of quantity 2 with the product in two flavours therefore adds 2, not 4.
        /// </summary>
        public async Task<int> SomarQuantidadeVendidaDiaAsync(int idProduto, int idEmpresa, DateTime data)
        {
            return await _context.Pedidos
                .Where(p => p.IdEmpresa == idEmpresa && p.DataPedido.Date == data.Date && p.StatusZaldeliaAutomation != PedidoStatusHelper.StatusCancelado)
                .SelectMany(p => p.Itens)
                .Where(item => item.Sabores.Any(s => s.IdProduto == idProduto))
                .SumAsync(item => item.Quantidade);
        }

        /// <summary>
        /// Applies the same counting rule as the daily sum, with no date limit.
        /// </summary>
        public async Task<int> SomarQuantidadeVendidaTotalAsync(int idProduto, int idEmpresa)
        {
            return await _context.Pedidos
                .Where(p => p.IdEmpresa == idEmpresa  && p.StatusZaldeliaAutomation != PedidoStatusHelper.StatusCancelado)
                .SelectMany(p => p.Itens)
                .Where(item => item.Sabores.Any(s => s.IdProduto == idProduto))
                .SumAsync(item => item.Quantidade);
        }


        /// <summary>
        /// Includes excluded and inactive products as well.
        /// </summary>
        public async Task<List<Produto>> BuscarProdutosDaEmpresaAsync(int idEmpresa)
        {
            return await _context.Produtos
                .AsNoTracking()
                .Where(p => p.IdEmpresa == idEmpresa)
                .ToListAsync();
        }

        public async Task<Produto?> ObterProdutoComPromocaoAsync(Usuario usuario, int idProduto)
        {
            // Loads the promotion with its rules and the sizes with their size records, tracked,
            // for non-excluded products of the user's company.
            var produto  = await _context.Produtos
                .Include(p => p.Promocao)
                    .ThenInclude(pp => pp.Regras)
                .Include(p => p.ProdutoTamanhos)
                    .ThenInclude(pt => pt.Tamanho)
                .FirstOrDefaultAsync(p => p.Id == idProduto && p.IdEmpresa == usuario.IdEmpresa && !p.Excluido);

            return produto;
        }


        //Usar esse metodo quando for apenas alterar alguma coisa e salvar. Ex. toogle de produto ativo/desativo
        public async Task SaveChangesAsync()
        {
            // Commits whatever the shared context is tracking, including entities returned by the
            // tracked queries above.
            await _context.SaveChangesAsync();
        }
    }
}
