/*
 * Persists the settings of a contracting company through one ZaldeLiaDbContext: the company
 * record, its weekly service hours, its permitted CEPs and its delivery fee rules. Save methods
 * choose between insert and update by whether Id is zero. Every write method calls
 * SaveChangesAsync itself, so callers get committed data back. Fee rule updates and deletes only
 * match a row by both its Id and the company, so a rule id that belongs to another company behaves
 * as not found.
 */
using ZaldeLia.Dados.Context;
using ZaldeLia.Dados.Interfaces;
using ZaldeLia.Entidades.Empresa;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZaldeLia.Dados.Repositorios
{
    public class EmpresaRepositorio : IEmpresaRepositorio
    {
        private readonly ZaldeLiaDbContext _context;

        public EmpresaRepositorio(ZaldeLiaDbContext context)
        {
            _context = context;
        }

        // Contratante
        public Task<EmpresaContratante?> BuscarPorIdAsync(int idEmpresa)
            => _context.Set<EmpresaContratante>()
                .AsNoTracking()
                .FirstOrDefaultAsync(e => e.Id == idEmpresa);

        /// <summary>
        /// An Id of 0 means a new row: Add inserts it and EF fills Id on save. Any other Id goes
        /// through Update, which attaches the object and marks every column modified, so properties
        /// left unset on the passed object overwrite the stored values.
        /// </summary>
        public async Task<EmpresaContratante?> SalvarEmpresaAsync(EmpresaContratante empresa)
        {
            if (empresa.Id == 0)
            {
                _context.EmpresaContratantes.Add(empresa);
            }
            else
            {
                _context.EmpresaContratantes.Update(empresa);
            }

            await _context.SaveChangesAsync();
            return empresa;
        }


        // Atendimento
        public async Task<AtendimentoSemanal?> BuscarAtendimentoSemanalPorEmpresaAsync(int idEmpresa)
        {
            return await _context.AtendimentosSemanais
                .AsNoTracking()
                .FirstOrDefaultAsync(a => a.IdEmpresa == idEmpresa);
        }
        /// <summary>
        /// Uses the same insert-or-update rule as SalvarEmpresaAsync, keyed on Id being 0.
        /// </summary>
        public async Task<AtendimentoSemanal?> SalvarAtendimentoSemanalAsync(AtendimentoSemanal entidade)
        {
            if (entidade.Id == 0)
            {
                _context.AtendimentosSemanais.Add(entidade);
            }
            else
            {
                _context.AtendimentosSemanais.Update(entidade);
            }

            await _context.SaveChangesAsync();
            return entidade;
        }
        

        // CEP Empresa
        public async Task<List<CepEmpresa>> BuscarTodosPermitidosAsync(int idEmpresa)
        {
            return await _context.CepEmpresas
            .Where(c => c.IdEmpresa == idEmpresa)
            .OrderBy(c => c.Cep)
            .ToListAsync();
        }

        /// <summary>
        /// Returns false without writing when the company already has this CEP, and true after
        /// inserting it. The CEP is trimmed first, so " 12345-678 " and "12345-678" count as the
        /// same entry. No other normalisation is applied, and a null cep throws at Trim.
        /// </summary>
        public async Task<bool> AdicionarCepPermitidoAsync(int idEmpresa, string cep, int idUsuarioCriacao)
        {
            cep = cep.Trim();

            var existe = await _context.CepEmpresas
                .AnyAsync(c => c.IdEmpresa == idEmpresa && c.Cep == cep);

            if (existe)
                return false;

            var novoCep = new CepEmpresa
            {
                IdEmpresa = idEmpresa,
                Cep = cep,
                IdUsuarioCriacao = idUsuarioCriacao,
                DataCriacao = DateTime.Now,
            };

            _context.CepEmpresas.Add(novoCep);
            await _context.SaveChangesAsync();

            return true;
        }

        /// <summary>
        /// The cep is not trimmed here, so it must exactly match the stored value, which
        /// AdicionarCepPermitidoAsync trimmed. Returns false when nothing matches.
        /// </summary>
        public async Task<bool> RemoverCepPermitidoAsync(int idEmpresa, string cep)
        {
            var entidade = await _context.CepEmpresas
                .FirstOrDefaultAsync(c => c.IdEmpresa == idEmpresa && c.Cep == cep);

            if (entidade == null)
                return false;

            _context.CepEmpresas.Remove(entidade);
            await _context.SaveChangesAsync();

            return true;
        }

        /// <summary>
        /// Runs any predicate the caller supplies against the CEP table as an existence check,
        /// without loading rows.
        /// </summary>
        public Task<bool> ExisteAsync(System.Linq.Expressions.Expression<Func<CepEmpresa, bool>> predicate)
            => _context.CepEmpresas.AnyAsync(predicate);

        /// <summary>
        /// Inserts and saves without the duplicate check that AdicionarCepPermitidoAsync performs.
        /// </summary>
        public async Task InserirAsync(CepEmpresa entity)
        {
            await _context.CepEmpresas.AddAsync(entity);
            await _context.SaveChangesAsync();
        }

        
        // Taxa de Entrega
        public async Task<TaxaEntregaRegra?> SalvarTaxaEntregaRegraAsync(TaxaEntregaRegra regra)
        {
            // For an update, the stored rule is looked up by Id and IdEmpresa together. If no row
            // matches, null is returned and nothing is saved. Otherwise the listed fields are
            // copied onto the tracked row and DataAlteracao is stamped with local time. Fields
            // that are not copied, such as IdEmpresa, keep their stored values.
            if (regra.Id == 0)
            {
                // INSERT
                await _context.TaxaEntregaRegras.AddAsync(regra);
            }
            else
            {
                // UPDATE
                var existente = await _context.TaxaEntregaRegras
                    .FirstOrDefaultAsync(x => x.Id == regra.Id && x.IdEmpresa == regra.IdEmpresa);

                if (existente == null)
                    return null;

                existente.Tipo = regra.Tipo;
                existente.ValorTaxaPorKm = regra.ValorTaxaPorKm;

                existente.Cep = regra.Cep;
                existente.Cidade = regra.Cidade;
                existente.Bairro = regra.Bairro;
                existente.Rua = regra.Rua;

                existente.DistanciaMinKm = regra.DistanciaMinKm;
                existente.DistanciaMaxKm = regra.DistanciaMaxKm;
                existente.ValorTaxaFixa = regra.ValorTaxaFixa;

                existente.ValorMinimoEntregaGratis = regra.ValorMinimoEntregaGratis;
                existente.Ativo = regra.Ativo;
                existente.DataAlteracao = DateTime.Now;
                existente.IdUsuarioAlteracao = regra.IdUsuarioAlteracao;

                // The row is already tracked, so this Update call marks all of its columns
                // modified rather than only the ones that changed.
                _context.TaxaEntregaRegras.Update(existente);
            }

            // After saving, an insert returns the passed object, whose Id EF has now filled. An
            // update returns FindAsync's result, which EF serves from the row already tracked
            // above.
            await _context.SaveChangesAsync();

            // Retorna sempre o registro final salvo (para obter o ID)
            return regra.Id == 0
                ? regra // Id será preenchido pelo EF após o SaveChangesAsync
                : await _context.TaxaEntregaRegras.FindAsync(regra.Id);
        }

        /// <summary>
        /// Reports whether a by-address rule of the company already has exactly this CEP, city,
        /// district and street. A null city, district or street matches only rows where that column
        /// is null, not any value. For example, a city set with a null bairro finds only rules for
        /// that city that have no district. ignoreId excludes the rule being edited, so saving it
        /// unchanged does not count as a duplicate.
        /// </summary>
        public async Task<bool> ExisteRegraEnderecoAsync(int idEmpresa, string cep, string? cidade, string? bairro, string? rua, int? ignoreId = null)
        {
            var query = _context.TaxaEntregaRegras
                .AsNoTracking()
                .Where(x =>
                    x.IdEmpresa == idEmpresa &&
                    x.Tipo == TipoRegraEntrega.PorEndereco &&
                    x.Cep == cep
                )
                .AsQueryable();

            query = cidade is null ? query.Where(x => x.Cidade == null) : query.Where(x => x.Cidade == cidade);
            query = bairro is null ? query.Where(x => x.Bairro == null) : query.Where(x => x.Bairro == bairro);
            query = rua is null ? query.Where(x => x.Rua == null) : query.Where(x => x.Rua == rua);

            if (ignoreId.HasValue)
                query = query.Where(x => x.Id != ignoreId.Value);

            return await query.AnyAsync();
        }

        public async Task<List<TaxaEntregaRegra>> BuscarTaxasEntregaPorEmpresaAsync(int idEmpresa)
        {
            return await _context.TaxaEntregaRegras
                .AsNoTracking()
                .Where(x => x.IdEmpresa == idEmpresa)
                .ToListAsync();
        }

        /// <summary>
        /// Deletes the rule only when it belongs to idEmpresa; otherwise returns false, just as for
        /// an unknown id.
        /// </summary>
        public async Task<bool> ExcluirTaxaEntregaAsync(int idEmpresa, int idRegra)
        {
            var regra = await _context.TaxaEntregaRegras
                .FirstOrDefaultAsync(x => x.Id == idRegra && x.IdEmpresa == idEmpresa);

            if (regra == null)
                return false;

            _context.TaxaEntregaRegras.Remove(regra);
            await _context.SaveChangesAsync();

            return true;
        }

        //Gerenciar empresas(Master)
        public async Task<List<EmpresaContratante>> BuscarTodasEmpresaAsync()
        {
            // Loads every company with tracking and no company filter.
            return await _context.EmpresaContratantes.ToListAsync();
        }


        /// <summary>
        /// Performs the same read as BuscarPorIdAsync and also loads the EnderecoCache navigation
        /// in the same query.
        /// </summary>
        public Task<EmpresaContratante?> BuscarPorIdComEnderecoCacheAsync(int idEmpresa)
        => _context.Set<EmpresaContratante>()
            .AsNoTracking()
            .Include(e => e.EnderecoCache)
            .FirstOrDefaultAsync(e => e.Id == idEmpresa);
    }
}
