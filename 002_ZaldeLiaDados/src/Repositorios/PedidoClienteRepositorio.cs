/*
 * Reads one customer's orders within one company from the EF Core context, with change tracking
 * turned off. One method turns matching orders, newest first, into list rows and sums item
 * quantities inside the query. The other loads a single order with its related data.
 */
using ZaldeLia.Entidades.Pedido;
using Microsoft.EntityFrameworkCore;
using ZaldeLia.Core.ViewModels.PedidoCliente; 
using ZaldeLia.Dados.Interfaces;
using ZaldeLia.Dados.Context;

namespace ZaldeLia.Dados.Repositorios
{
    public class PedidoClienteRepositorio : IPedidoClienteRepositorio
    {
        private readonly ZaldeLiaDbContext _context;

        public PedidoClienteRepositorio(ZaldeLiaDbContext context)
        {
            _context = context;
        }

        public async Task<List<PedidoClienteListaViewModel>> ListarMeusPedidosAsync(int idEmpresa, int idClienteLoja)
        {
            // An empty list comes back when the customer has no orders; QuantidadeItens adds up
            // each item's Quantidade, so items of 2 and 3 give 5.
            return await _context.Set<Pedido>()
                .AsNoTracking()
                .Where(x => x.IdEmpresa == idEmpresa && x.IdClienteLoja == idClienteLoja)
                .OrderByDescending(x => x.DataPedido)
                .Select(x => new PedidoClienteListaViewModel
                {
                    IdPedido = x.Id,
                    DataPedido = x.DataPedido,
                    ValorTotal = x.ValorTotal,
                    Status = x.Status,
                    StatusZaldeliaAutomation = x.StatusZaldeliaAutomation,
                    QuantidadeItens = x.Itens.Sum(i => i.Quantidade),
                    PodeRepetir = true 
                })
                .ToListAsync();
        }

        /// <summary>
        /// Returns null when the id exists but belongs to another company or customer, as well as
        /// when it does not exist.
        /// </summary>
        public async Task<Pedido?> BuscarDetalhesPedidoClienteAsync(int idEmpresa, int idClienteLoja, int idPedido)
        {
            // Itens is included three times so that each path, to flavors and to both branches of
            // extras, is loaded; AsSplitQuery runs these as separate SQL queries.
            return await _context.Set<Pedido>()
                .AsNoTracking()
                .Where(p => p.Id == idPedido && p.IdEmpresa == idEmpresa && p.IdClienteLoja == idClienteLoja)
                .Include(p => p.EnderecoCache)
                .Include(p => p.EnderecoManual)
                .Include(p => p.Mesa)
                .Include(p => p.CupomDesconto)
                .Include(p => p.Itens)
                    .ThenInclude(i => i.Sabores)
                        .ThenInclude(s => s.Produto)
                .Include(p => p.Itens)
                    .ThenInclude(i => i.Extras)
                        .ThenInclude(e => e.GrupoExtra)
                .Include(p => p.Itens)
                    .ThenInclude(i => i.Extras)
                        .ThenInclude(e => e.PedidoItemProduto)
                            .ThenInclude(pip => pip.Produto)
                .AsSplitQuery()
                .FirstOrDefaultAsync();
        }
    }
}
