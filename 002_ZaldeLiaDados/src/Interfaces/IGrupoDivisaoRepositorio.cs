/*
 * Reads and writes group-division links: Adicionar and Atualizar are synchronous and return
 * nothing, and SaveChangesAsync is a separate awaitable call.
 */
using ZaldeLia.Entidades.Produto;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldeLia.Dados.Interfaces
{
    public interface IGrupoDivisaoRepositorio
    {
        Task<List<GrupoDivisao>> ObterPorGrupoAsync(int idGrupo);
        void Adicionar(GrupoDivisao vinculo);
        void Atualizar(GrupoDivisao vinculo);
        Task SaveChangesAsync();
    }
}
