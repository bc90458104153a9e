/*
 * Reads per-company catalog lookups keyed by third-party code and bulk-writes imported catalog
 * rows into PostgreSQL. The lookup methods run untracked EF Core queries and build dictionaries
 * from a normalized code to an id or to a detached entity. Most upsert methods share one pattern:
 * borrow the DbContext's connection, start a transaction, create a temporary table that is dropped
 * at commit, stream rows into it with binary COPY, then merge it into the real table with one
 * INSERT … SELECT … ON CONFLICT that stamps the user and now(). The link upserts take database ids
 * rather than codes, so the rows they point to must already be written and mapped by the lookups.
 * InserirGrupoDivisoesAsync is the exception: it builds one multi-row INSERT through EF Core and
 * never overwrites existing links.
 */
using ZaldeLia.Dados.Context;
using ZaldeLia.Core.Helpers;
using ZaldeLia.Dados.Interfaces;
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Produto;
using Microsoft.EntityFrameworkCore;
using Npgsql;

namespace ZaldeLia.Dados.Repositorios
{
    /// <summary>
    /// Holds no state except the injected context, so every method reads or writes through that
    /// context's connection and transaction.
    /// </summary>
    public class PedidoRepositorioImportacao : IPedidoRepositorioImportacao
    {
        /// <summary>
        /// Shared by all methods; the upserts reach its underlying connection so that COPY and raw
        /// commands run on the same session as the EF transaction.
        /// </summary>
        private readonly ZaldeLiaDbContext _db;
        /// <summary>
        /// The context is taken as given; connection lifetime stays with it, and each upsert closes
        /// the connection only if that upsert opened it.
        /// </summary>
        public PedidoRepositorioImportacao(ZaldeLiaDbContext db) { _db = db; }

        // ============== MAPPERS / LOOKUPS ==============
        public async Task<Dictionary<string, int>> MapearGruposPorCodigoAsync(int idEmpresa)
            => await _db.Grupos.AsNoTracking()
                    .Where(g => g.IdEmpresa == idEmpresa && !g.Excluido)
                    .Select(g => new { g.Id, g.CodigoTerceiro })
                    .ToDictionaryAsync(
                        x => TextKey.NormalizeKey(x.CodigoTerceiro),
                        x => x.Id
                   );

        /// <summary>
        /// Unlike the group lookup, this has no Excluido filter, so soft-deleted products are also
        /// returned and can match an imported code. The projection fills only the listed columns
        /// into detached Produto instances. ToDictionaryAsync throws if two products normalize to
        /// the same key, so the whole lookup fails rather than picking one.
        /// </summary>
        public async Task<Dictionary<string, Produto>> MapearProdutosPorCodigoAsync(int idEmpresa)
            => await _db.Produtos.AsNoTracking()
                    .Where(p => p.IdEmpresa == idEmpresa)
                    .Select(p => new Produto
                    {
                        Id = p.Id,
                        IdEmpresa = p.IdEmpresa,
                        IdGrupo = p.IdGrupo,
                        CodigoTerceiro = p.CodigoTerceiro,
                        Nome = p.Nome,
                        Descricao = p.Descricao,
                        ValorBase = p.ValorBase,
                        Status = p.Status,
                        Excluido = p.Excluido,
                        Ordem = p.Ordem,
                        IdUsuarioCriacao = p.IdUsuarioCriacao,
                        DataCriacao = p.DataCriacao,
                        IdUsuarioAlteracao = p.IdUsuarioAlteracao,
                        DataAlteracao = p.DataAlteracao
                    }).ToDictionaryAsync(p => TextKey.NormalizeKey(p.CodigoTerceiro), p => p);

        /// <summary>
        /// Like the product lookup, this includes rows with Excluido set and throws on two codes
        /// that normalize to one key. Each value is a detached Extra holding only the projected
        /// columns.
        /// </summary>
        public async Task<Dictionary<string, Extra>> MapearExtrasPorCodigoAsync(int idEmpresa)
            => await _db.Extras.AsNoTracking()
                    .Where(e => e.IdEmpresa == idEmpresa)
                    .Select(e => new Extra
                    {
                        Id = e.Id,
                        IdEmpresa = e.IdEmpresa,
                        IdGrupoExtra = e.IdGrupoExtra,
                        CodigoTerceiro = e.CodigoTerceiro,
                        Nome = e.Nome,
                        Descricao = e.Descricao,
                        ValorAdicional = e.ValorAdicional,
                        Ordem = e.Ordem,
                        Status = e.Status,
                        Excluido = e.Excluido,
                        IdUsuarioCriacao = e.IdUsuarioCriacao,
                        DataCriacao = e.DataCriacao,
                        IdUsuarioAlteracao = e.IdUsuarioAlteracao,
                        DataAlteracao = e.DataAlteracao
                    })                   
                    .ToDictionaryAsync(e => TextKey.NormalizeKey(e.CodigoTerceiro), e => e);

        /// <summary>
        /// The key falls back to Nome when CodigoTerceiro is null, matching how
        /// UpsertFormasPagamentoAsync picks a stored code. For example, a form with no code and
        /// Nome "Pix" is keyed by NormalizeKey("Pix").
        /// </summary>
        public async Task<Dictionary<string, FormaPagamento>> MapearFormasPorCodigoAsync(int idEmpresa)
            => await _db.FormasPagamento.AsNoTracking()
                    .Where(f => f.IdEmpresa == idEmpresa)
                    .Select(f => new FormaPagamento
                    {
                        Id = f.Id,
                        IdEmpresa = f.IdEmpresa,
                        CodigoTerceiro = f.CodigoTerceiro,
                        Nome = f.Nome,
                        Descricao = f.Descricao,
                        Ordem = f.Ordem,
                        Status = f.Status,               
                        PermiteTroco = f.PermiteTroco,
                        DisponivelOnline = f.DisponivelOnline,
                        TaxaPercentual = f.TaxaPercentual,
                        IdUsuarioCriacao = f.IdUsuarioCriacao,
                        DataCriacao = f.DataCriacao,
                        IdUsuarioAlteracao = f.IdUsuarioAlteracao,
                        DataAlteracao = f.DataAlteracao,
                    })                    
                    .ToDictionaryAsync(f => TextKey.NormalizeKey(f.CodigoTerceiro ?? f.Nome), f => f);

        // -------------- UPSERTS (COPY BINÁRIO + ON CONFLICT) --------------
        public async Task UpsertProdutosAsync(int idEmpresa, int userId, IEnumerable<Produto> itens)
        {
            // The cast is needed because BeginBinaryImportAsync exists only on NpgsqlConnection.
            // If the context uses another provider, this line throws InvalidCastException.
            var conn = (NpgsqlConnection)_db.Database.GetDbConnection();
            // Records whether this call must open and later close the connection, so a connection
            // the caller opened is left open after the method returns.
            var own = conn.State != System.Data.ConnectionState.Open;

            // Normalize + dedupe by (empresa, codigo)
            var lote = itens
                .Where(p => !string.IsNullOrWhiteSpace(p?.CodigoTerceiro))
                .Select(p => new
                {
                    IdEmpresa = idEmpresa,
                    IdGrupo = p.IdGrupo,
                    Codigo = NormalizarChave(p.CodigoTerceiro),
                    Nome = string.IsNullOrWhiteSpace(p.Nome) ? p.CodigoTerceiro : p.Nome.Trim(),
                    Descricao = string.IsNullOrWhiteSpace(p.Descricao)
                                    ? (string.IsNullOrWhiteSpace(p.Nome) ? p.CodigoTerceiro : p.Nome.Trim())
                                    : p.Descricao.Trim(),
                    ValorBase = p.ValorBase,
                    Ordem = p.Ordem <= 0 ? 1 : p.Ordem
                })
                .GroupBy(x => (x.IdEmpresa, x.Codigo))   // dedupe
                .Select(g => g.First())
                .ToList();

            // At this point lote holds one row per normalized code, and the first item wins. For
            // example, "abc" and " ABC " both become "ABC". Nome falls back to the raw, untrimmed
            // CodigoTerceiro, and Ordem values such as 0 or -3 become 1. Returning here, before
            // the connection is opened, means an empty or all-blank batch touches no connection
            // and starts no transaction.
            if (lote.Count == 0) return;

            // The connection is opened before the transaction so that BeginTransactionAsync and
            // the raw commands below share one physical session.
            if (own) await conn.OpenAsync();
            // The temporary table, the COPY and the merge all belong to this transaction. Because
            // of on commit drop, the staging table disappears exactly when the merge is committed.
            await using var tx = await _db.Database.BeginTransactionAsync();
            try
            {
                // PostgreSQL temp tables are per session. The IF NOT EXISTS clause keeps this step
                // from failing if the table is still present on the session.
                await using (var cmdCreate = conn.CreateCommand())
                {
                    cmdCreate.CommandText = @"
                create temporary table if not exists tmp_import_produto
                (
                  idempresa      int,
                  idgrupo        int,
                  codigoterceiro text,
                  nome           text,
                  descricao      text,
                  valorbase      numeric,
                  ordem          int
                ) on commit drop;";
                    await cmdCreate.ExecuteNonQueryAsync();
                }

                // Column order in the COPY list must match the WriteAsync calls below one to one,
                // with matching types. A mismatch makes the COPY fail.
                await using (var writer = await conn.BeginBinaryImportAsync(@"
            COPY tmp_import_produto (idempresa, idgrupo, codigoterceiro, nome, descricao, valorbase, ordem)
            FROM STDIN (FORMAT BINARY)"))
                {
                    // The deduplication above matters for this stream. PostgreSQL rejects an ON
                    // CONFLICT DO UPDATE that would change the same target row twice in one
                    // statement, so duplicate codes in the staging table would fail the whole
                    // merge.
                    foreach (var r in lote)
                    {
                        await writer.StartRowAsync();
                        await writer.WriteAsync(r.IdEmpresa, NpgsqlTypes.NpgsqlDbType.Integer);
                        await writer.WriteAsync(r.IdGrupo, NpgsqlTypes.NpgsqlDbType.Integer);
                        await writer.WriteAsync(r.Codigo, NpgsqlTypes.NpgsqlDbType.Text);
                        await writer.WriteAsync(r.Nome, NpgsqlTypes.NpgsqlDbType.Text);
                        await writer.WriteAsync(r.Descricao, NpgsqlTypes.NpgsqlDbType.Text);
                        await writer.WriteAsync(r.ValorBase, NpgsqlTypes.NpgsqlDbType.Numeric);
                        await writer.WriteAsync(r.Ordem, NpgsqlTypes.NpgsqlDbType.Integer);
                    }
                    // CompleteAsync commits the COPY data. If the writer were disposed without it,
                    // Npgsql would cancel the import and the temp table would stay empty.
                    await writer.CompleteAsync();
                }

                await using (var cmdCreate = conn.CreateCommand())
                {
                    // EXCLUDED is the proposed staging row. On conflict the existing product is
                    // updated and revived, with status set to true and excluido set to false. Its
                    // datacriacao and idusuariocriacao keep their original values, and only the
                    // alteration columns are stamped.
                    cmdCreate.CommandText = @"
                INSERT INTO produto
                (idempresa, idgrupo, codigoterceiro, nome, descricao, valorbase, status, excluido, ordem, idusuariocriacao, datacriacao)
                SELECT t.idempresa, t.idgrupo, t.codigoterceiro, t.nome, t.descricao, t.valorbase, true, false, t.ordem, @userId, now()
                FROM tmp_import_produto t
                ON CONFLICT ON CONSTRAINT uq_produto_empresa_codigo DO UPDATE
                SET idgrupo            = EXCLUDED.idgrupo,
                    nome               = EXCLUDED.nome,
                    descricao          = EXCLUDED.descricao,
                    valorbase          = EXCLUDED.valorbase,
                    status             = true,
                    excluido           = false,
                    ordem              = EXCLUDED.ordem,
                    idusuarioalteracao = @userId,
                    dataalteracao      = now();"; // ⚠️ NÃO SET datacriacao aqui
                    // The same userId value fills both @userId references, first as creator on
                    // insert and then as alterer on update.
                    cmdCreate.Parameters.AddWithValue("userId", userId);
                    await cmdCreate.ExecuteNonQueryAsync();
                }

                await tx.CommitAsync();
            }
            catch
            {
                // The rollback undoes the COPY and any partial merge. Rethrowing with throw; keeps
                // the original stack trace for the caller.
                await tx.RollbackAsync();
                throw;
            }
            finally
            {
                // This runs on success and failure alike, so a connection this method opened is
                // always closed again.
                if (own) await conn.CloseAsync();
            }
        }
        /// <summary>
        /// This follows the same staging pattern as the product upsert with two differences. There
        /// is no empty-batch shortcut, so the connection opens and the transaction starts even for
        /// no items. Codes are only uppercased, not trimmed or filtered for blanks.
        /// </summary>
        public async Task UpsertExtrasAsync(int idEmpresa, int userId, IEnumerable<Extra> itens)
        {
            var conn = (NpgsqlConnection)_db.Database.GetDbConnection();
            var own = conn.State != System.Data.ConnectionState.Open;
            if (own) await conn.OpenAsync();

            // The transaction is disposed in the finally block below. Disposing an uncommitted EF
            // transaction rolls it back, so a failure before CommitAsync discards the staged rows.
            var tx = await _db.Database.BeginTransactionAsync();
            try
            {
                using (var cmdCreate = conn.CreateCommand())
                {
                    cmdCreate.CommandText = @"
                    create temporary table if not exists tmp_import_extra
                    (
                      idempresa int,
                      idgrupoextra int,
                      codigoterceiro text,
                      nome text,
                      descricao text,
                      valoradicional numeric,
                      ordem int
                    ) on commit drop;";
                    await cmdCreate.ExecuteNonQueryAsync();
                }

                using (var writer = await conn.BeginBinaryImportAsync(@"
                COPY tmp_import_extra (idempresa, idgrupoextra, codigoterceiro, nome, descricao, valoradicional, ordem)
                FROM STDIN (FORMAT BINARY)"))
                {
                    // Items are grouped by uppercased code and the first of each group is kept. A
                    // null code groups as the empty string, so all code-less extras collapse into
                    // one row with code "".
                    foreach (var e in itens.GroupBy(x => (x.CodigoTerceiro ?? "").ToUpperInvariant()).Select(g => g.First()))
                    {
                        await writer.StartRowAsync();
                        await writer.WriteAsync(idEmpresa, NpgsqlTypes.NpgsqlDbType.Integer);
                        await writer.WriteAsync(e.IdGrupoExtra, NpgsqlTypes.NpgsqlDbType.Integer);
                        // The stored code is recomputed the same way as the grouping key, so the
                        // code written is exactly the key used for deduplication.
                        await writer.WriteAsync((e.CodigoTerceiro ?? "").ToUpperInvariant(), NpgsqlTypes.NpgsqlDbType.Text);
                        // Nome falls back to the code, and Descricao falls back to Nome and then
                        // to the code. Only null triggers these fallbacks, so empty strings are
                        // written as they are.
                        await writer.WriteAsync(e.Nome ?? e.CodigoTerceiro, NpgsqlTypes.NpgsqlDbType.Text);
                        await writer.WriteAsync(e.Descricao ?? e.Nome ?? e.CodigoTerceiro, NpgsqlTypes.NpgsqlDbType.Text);
                        await writer.WriteAsync(e.ValorAdicional, NpgsqlTypes.NpgsqlDbType.Numeric);
                        await writer.WriteAsync(e.Ordem <= 0 ? 1 : e.Ordem, NpgsqlTypes.NpgsqlDbType.Integer);
                    }
                    await writer.CompleteAsync();
                }

                using (var cmdCreate = conn.CreateCommand())
                {
                    // The merge depends on a unique constraint or index on (idempresa,
                    // codigoterceiro) in the extra table. On conflict it overwrites group, texts,
                    // value and order, and revives the row.
                    cmdCreate.CommandText = @"
                insert into extra
                (idempresa, idgrupoextra, codigoterceiro, nome, descricao, valoradicional, status, excluido, ordem, idusuariocriacao, datacriacao)
                select t.idempresa, t.idgrupoextra, t.codigoterceiro, t.nome, t.descricao, t.valoradicional, true, false, t.ordem, @userId, now()
                from tmp_import_extra t
                on conflict (idempresa, codigoterceiro) do update
                set idgrupoextra   = excluded.idgrupoextra,
                    nome           = excluded.nome,
                    descricao      = excluded.descricao,
                    valoradicional = excluded.valoradicional,
                    status         = true,
                    excluido       = false,
                    ordem          = excluded.ordem,
                    idusuarioalteracao = @userId,
                    dataalteracao      = now();"; // ⚠️ NÃO SET datacriacao aqui
                    cmdCreate.Parameters.AddWithValue("userId", userId);
                    await cmdCreate.ExecuteNonQueryAsync();
                }

                await tx.CommitAsync();
                // The connection is closed here only after a successful commit. This method has no
                // finally block for the connection.
                if (own) await conn.CloseAsync();
            }
            finally { tx.Dispose(); }
        }
        /// <summary>
        /// This stages payment forms the same way. The key is CodigoTerceiro, or Nome when there is
        /// no code, uppercased without trimming.
        /// </summary>
        public async Task UpsertFormasPagamentoAsync(int idEmpresa, int userId, IEnumerable<FormaPagamento> formas)
        {
            var conn = (NpgsqlConnection)_db.Database.GetDbConnection();
            var own = conn.State != System.Data.ConnectionState.Open;
            if (own) await conn.OpenAsync();

            var tx = await _db.Database.BeginTransactionAsync();
            try
            {
                using (var cmdCreate = conn.CreateCommand())
                {
                    cmdCreate.CommandText = @"
                    create temporary table if not exists tmp_import_formapag
                    (
                      idempresa int,
                      codigoterceiro text,
                      nome text,
                      descricao text,
                      ordem int,
                      permitetroco boolean,
                      disponivelonline boolean,
                      taxapercentual numeric
                    ) on commit drop;";
                    await cmdCreate.ExecuteNonQueryAsync();
                }

                using (var writer = await conn.BeginBinaryImportAsync(@"
                COPY tmp_import_formapag (idempresa, codigoterceiro, nome, descricao, ordem, permitetroco, disponivelonline, taxapercentual)
                FROM STDIN (FORMAT BINARY)"))
                {
                    // Grouping uses the same code-or-name key that is written below. For example,
                    // items with code null and Nome "pix" or "PIX" share the key "PIX", and only
                    // the first is written.
                    foreach (var f in formas.GroupBy(x => (x.CodigoTerceiro ?? x.Nome ?? "").ToUpperInvariant()).Select(g => g.First()))
                    {
                        await writer.StartRowAsync();
                        await writer.WriteAsync(idEmpresa, NpgsqlTypes.NpgsqlDbType.Integer);
                        // cp repeats the grouping key so that the stored codigoterceiro equals the
                        // deduplication key.
                        var cp = (f.CodigoTerceiro ?? f.Nome ?? "").ToUpperInvariant();
                        await writer.WriteAsync(cp, NpgsqlTypes.NpgsqlDbType.Text);
                        await writer.WriteAsync(f.Nome, NpgsqlTypes.NpgsqlDbType.Text);
                        // Nome is written without any fallback, so a null name reaches the nome
                        // column as null. Descricao falls back to Nome.
                        await writer.WriteAsync(f.Descricao ?? f.Nome, NpgsqlTypes.NpgsqlDbType.Text);
                        await writer.WriteAsync(f.Ordem <= 0 ? 1 : f.Ordem, NpgsqlTypes.NpgsqlDbType.Integer);
                        await writer.WriteAsync(f.PermiteTroco, NpgsqlTypes.NpgsqlDbType.Boolean);
                        await writer.WriteAsync(f.DisponivelOnline, NpgsqlTypes.NpgsqlDbType.Boolean);
                        // A missing rate is written as a database null rather than zero, and the
                        // update clause then overwrites any stored rate with that null.
                        await writer.WriteAsync(f.TaxaPercentual.HasValue ? f.TaxaPercentual.Value : (decimal?)null, NpgsqlTypes.NpgsqlDbType.Numeric);
                    }
                    await writer.CompleteAsync();
                }

                using (var cmdCreate = conn.CreateCommand())
                {
                    // Unlike the other catalog merges, this one sets no excluido column on either
                    // insert or update. Status is set to true in both paths.
                    cmdCreate.CommandText = @"
                insert into forma_pagamento
                (idempresa, codigoterceiro, nome, descricao, ordem, status, permitetroco, disponivelonline, taxapercentual, idusuariocriacao, datacriacao)
                select t.idempresa, t.codigoterceiro, t.nome, t.descricao, t.ordem, true, t.permitetroco, t.disponivelonline, t.taxapercentual, @userId, now()
                from tmp_import_formapag t
                on conflict (idempresa, codigoterceiro) do update
                set nome              = excluded.nome,
                    descricao         = excluded.descricao,
                    ordem             = excluded.ordem,
                    status            = true,
                    permitetroco      = excluded.permitetroco,
                    disponivelonline  = excluded.disponivelonline,
                    taxapercentual    = excluded.taxapercentual,
                    idusuarioalteracao = @userId,
                    dataalteracao      = now();"; // ⚠️ NÃO SET datacriacao aqui
                    cmdCreate.Parameters.AddWithValue("userId", userId);
                    await cmdCreate.ExecuteNonQueryAsync();
                }

                await tx.CommitAsync();
                if (own) await conn.CloseAsync();
            }
            finally { tx.Dispose(); }
        }

        /// <summary>
        /// Inserts group-division links in one statement. Existing (idempresa, idgrupo, iddivisao)
        /// links are left untouched by DO NOTHING, so their ativo is never changed here.
        /// </summary>
        public async Task InserirGrupoDivisoesAsync(IEnumerable<GrupoDivisao> relacoes)
        {
            // The list is materialized once so the empty check and the loop enumerate the source a
            // single time. An empty input returns before any SQL is built.
            var lista = relacoes.ToList();
            if (!lista.Any())
                return;

            // The {0} slot is filled by string.Format with the generated placeholder tuples only.
            // Row values travel as parameters and never enter the SQL text.
            var sql = @"
                insert into grupo_divisao (idempresa, idgrupo, iddivisao, ativo, idusuariocriacao, datacriacao)
                values {0}
                on conflict (idempresa, idgrupo, iddivisao) do nothing;";

            var valuesList = new List<string>();
            var parameters = new List<object>();
            int i = 0;

            foreach (var r in lista)
            {
                // The i++ operands are evaluated left to right, so row 0 gets @p0 through @p4 and
                // row 1 gets @p5 through @p9. The five Add calls below must stay in this same
                // order so each value lands on its placeholder.
                valuesList.Add($"(@p{i++}, @p{i++}, @p{i++}, @p{i++}, @p{i++}, now())");
                parameters.Add(r.IdEmpresa);
                parameters.Add(r.IdGrupo);
                parameters.Add(r.IdDivisao);
                parameters.Add(r.Ativo);
                parameters.Add(r.IdUsuarioCriacao);
            }

            // The result is one INSERT with one tuple per relation. For two relations the VALUES
            // list reads "(@p0, …, now()),(@p5, …, now())".
            var finalSql = string.Format(sql, string.Join(",", valuesList));
            // This runs through EF Core rather than on the raw connection. It joins a transaction
            // only if the caller has one open on the context.
            await _db.Database.ExecuteSqlRawAsync(finalSql, parameters.ToArray());
        }

        // -------------- MAPEAMENTOS (miolo) ---------------
        public async Task<Dictionary<string, int>> MapearTamanhosPorCodigoAsync(int idEmpresa)
            => await _db.Tamanhos.AsNoTracking()
                    .Where(t => t.IdEmpresa == idEmpresa && !t.Excluido)
                    .Select(t => new { t.Id, t.CodigoTerceiro })
                    .ToDictionaryAsync(
                        x => TextKey.NormalizeKey(x.CodigoTerceiro ?? ""), // protege contra null
                        x => x.Id
                   );

        // -------------- UPSERTS (COPY BINÁRIO + ON CONFLICT) --------------

        public async Task UpsertTamanhosAsync(int idEmpresa, int userId, IEnumerable<Tamanho> itens)
        {
            // This is the sizes upsert. Unlike extras and forms, blank codes are dropped before
            // staging.
            var conn = (NpgsqlConnection)_db.Database.GetDbConnection();
            var own = conn.State != System.Data.ConnectionState.Open;
            if (own) await conn.OpenAsync();

            var tx = await _db.Database.BeginTransactionAsync();
            try
            {
                await using (var cmdCreate = conn.CreateCommand())
                {
                    cmdCreate.CommandText = @"
            create temporary table if not exists tmp_import_tamanho
            (
              idempresa int,
              codigoterceiro text,
              nome text,
              descricao text,
              ordem int,
              ativo boolean
            ) on commit drop;";
                    await cmdCreate.ExecuteNonQueryAsync();
                }

                await using (var writer = await conn.BeginBinaryImportAsync(@"
        COPY tmp_import_tamanho (idempresa, codigoterceiro, nome, descricao, ordem, ativo)
        FROM STDIN (FORMAT BINARY)"))
                {
                    // Blank or whitespace codes are skipped, and the rest are grouped by
                    // uppercased code with the first item kept. Codes are not trimmed, so "P" and
                    // "P " stay distinct keys.
                    foreach (var t in itens.Where(x => !string.IsNullOrWhiteSpace(x.CodigoTerceiro)).GroupBy(x => x.CodigoTerceiro.ToUpperInvariant()).Select(g => g.First()))
                    {
                        await writer.StartRowAsync();
                        await writer.WriteAsync(idEmpresa, NpgsqlTypes.NpgsqlDbType.Integer);
                        // The stored code is the same uppercase form as the grouping key, with no
                        // trimming.
                        await writer.WriteAsync(t.CodigoTerceiro.ToUpperInvariant(), NpgsqlTypes.NpgsqlDbType.Text);
                        await writer.WriteAsync(t.Nome ?? t.CodigoTerceiro, NpgsqlTypes.NpgsqlDbType.Text);
                        await writer.WriteAsync(t.Descricao ?? t.Nome ?? t.CodigoTerceiro, NpgsqlTypes.NpgsqlDbType.Text);
                        await writer.WriteAsync(t.Ordem <= 0 ? 1 : t.Ordem, NpgsqlTypes.NpgsqlDbType.Integer);
                        // The imported Ativo is written as given. The merge below copies it onto
                        // existing sizes, while excluido is always reset to false.
                        await writer.WriteAsync(t.Ativo, NpgsqlTypes.NpgsqlDbType.Boolean);
                    }
                    await writer.CompleteAsync();
                }

                await using (var cmdCreate = conn.CreateCommand())
                {
                    // On conflict, the texts, order and ativo are overwritten and the row is
                    // undeleted. Creation audit columns are left as they were.
                    cmdCreate.CommandText = @"
            insert into tamanho (idempresa, codigoterceiro, nome, descricao, ordem, ativo, excluido, idusuariocriacao, datacriacao)
            select t.idempresa, t.codigoterceiro, t.nome, t.descricao, t.ordem, t.ativo, false, @userId, now()
            from tmp_import_tamanho t
            on conflict (idempresa, codigoterceiro) do update set
                nome = excluded.nome,
                descricao = excluded.descricao,
                ordem = excluded.ordem,
                ativo = excluded.ativo,       
                excluido = false,
                idusuarioalteracao = @userId,
                dataalteracao = now();";
                    cmdCreate.Parameters.AddWithValue("userId", userId);
                    await cmdCreate.ExecuteNonQueryAsync();
                }

                await tx.CommitAsync();
                if (own) await conn.CloseAsync();
            }
            finally { await tx.DisposeAsync(); }
        }

        /// <summary>
        /// The idgrupo and idtamanho values must already be database ids, for example from
        /// MapearGruposPorCodigoAsync and MapearTamanhosPorCodigoAsync. Existing links take the
        /// imported ativo.
        /// </summary>
        public async Task UpsertGrupoTamanhosAsync(int idEmpresa, int userId, IEnumerable<GrupoTamanho> itens)
        {
            // The link rows carry no codes, so deduplication and the conflict target use only ids.
            var conn = (NpgsqlConnection)_db.Database.GetDbConnection();
            var own = conn.State != System.Data.ConnectionState.Open;
            if (own) await conn.OpenAsync();

            var tx = await _db.Database.BeginTransactionAsync();
            try
            {
                await using (var cmdCreate = conn.CreateCommand())
                {
                    cmdCreate.CommandText = @"
            create temporary table if not exists tmp_import_grupo_tamanho
            (
              idempresa int,
              idgrupo   int,
              idtamanho int,
              ativo     boolean
            ) on commit drop;";
                    await cmdCreate.ExecuteNonQueryAsync();
                }

                await using (var writer = await conn.BeginBinaryImportAsync(@"
        COPY tmp_import_grupo_tamanho (idempresa, idgrupo, idtamanho, ativo)
        FROM STDIN (FORMAT BINARY)"))
                {
                    // Rows are deduplicated by (IdGrupo, IdTamanho). Any IdEmpresa on the items is
                    // ignored, because every staged row gets the method's idEmpresa, which matches
                    // the conflict key (idempresa, idgrupo, idtamanho).
                    foreach (var r in itens.GroupBy(x => (x.IdGrupo, x.IdTamanho)).Select(g => g.First()))
                    {
                        await writer.StartRowAsync();
                        await writer.WriteAsync(idEmpresa, NpgsqlTypes.NpgsqlDbType.Integer);
                        await writer.WriteAsync(r.IdGrupo, NpgsqlTypes.NpgsqlDbType.Integer);
                        await writer.WriteAsync(r.IdTamanho, NpgsqlTypes.NpgsqlDbType.Integer);
                        await writer.WriteAsync(r.Ativo, NpgsqlTypes.NpgsqlDbType.Boolean);
                    }
                    await writer.CompleteAsync();
                }

                await using (var cmdCreate = conn.CreateCommand())
                {
                    // An existing link keeps its creation audit columns. Only ativo and the
                    // alteration stamp change.
                    cmdCreate.CommandText = @"
            insert into grupo_tamanho
              (idempresa, idgrupo, idtamanho, ativo, idusuariocriacao, datacriacao)
            select t.idempresa, t.idgrupo, t.idtamanho, t.ativo, @userId, now()
            from tmp_import_grupo_tamanho t
            on conflict (idempresa, idgrupo, idtamanho) do update
            set ativo              = excluded.ativo,
                idusuarioalteracao = @userId,
                dataalteracao      = now();";
                    cmdCreate.Parameters.AddWithValue("userId", userId);
                    await cmdCreate.ExecuteNonQueryAsync();
                }

                await tx.CommitAsync();
                if (own) await conn.CloseAsync();
            }
            finally { await tx.DisposeAsync(); }
        }

        /// <summary>
        /// This stages per-product size prices. The ids must already be database ids, and the pair
        /// (IdProduto, IdTamanho) identifies a row within the company.
        /// </summary>
        public async Task UpsertProdutoTamanhosAsync(int idEmpresa, int userId, IEnumerable<ProdutoTamanho> itens)
        {
            var conn = (NpgsqlConnection)_db.Database.GetDbConnection();
            var own = conn.State != System.Data.ConnectionState.Open;
            if (own) await conn.OpenAsync();

            var tx = await _db.Database.BeginTransactionAsync();
            try
            {
                await using (var cmdCreate = conn.CreateCommand())
                {
                    cmdCreate.CommandText = @"
            create temporary table if not exists tmp_import_produto_tamanho
            (
              idempresa int,
              idproduto int,
              idtamanho int,
              valor numeric,
              ativo boolean,
              ordem int
            ) on commit drop;";
                    await cmdCreate.ExecuteNonQueryAsync();
                }

                await using (var writer = await conn.BeginBinaryImportAsync(@"
        COPY tmp_import_produto_tamanho (idempresa, idproduto, idtamanho, valor, ativo, ordem)
        FROM STDIN (FORMAT BINARY)"))
                {
                    // The first item per (IdProduto, IdTamanho) pair wins. For example, two
                    // entries for product 7 and size 3 with values 10 and 12 stage only the value
                    // 10 row.
                    foreach (var r in itens.GroupBy(x => (x.IdProduto, x.IdTamanho)).Select(g => g.First()))
                    {
                        await writer.StartRowAsync();
                        await writer.WriteAsync(idEmpresa, NpgsqlTypes.NpgsqlDbType.Integer);
                        await writer.WriteAsync(r.IdProduto, NpgsqlTypes.NpgsqlDbType.Integer);
                        await writer.WriteAsync(r.IdTamanho, NpgsqlTypes.NpgsqlDbType.Integer);
                        await writer.WriteAsync(r.Valor, NpgsqlTypes.NpgsqlDbType.Numeric);
                        await writer.WriteAsync(r.Ativo, NpgsqlTypes.NpgsqlDbType.Boolean);
                        // As in the other upserts, an order of zero or less is stored as 1.
                        await writer.WriteAsync(r.Ordem <= 0 ? 1 : r.Ordem, NpgsqlTypes.NpgsqlDbType.Integer);
                    }
                    await writer.CompleteAsync();
                }

                await using (var cmdCreate = conn.CreateCommand())
                {
                    // On conflict, the price, ativo and ordem are overwritten and the alteration
                    // stamp is set. The row keeps its original creation user and date.
                    cmdCreate.CommandText = @"
            insert into produto_tamanho (idempresa, idproduto, idtamanho, valor, ativo, ordem, idusuariocriacao, datacriacao)
            select t.idempresa, t.idproduto, t.idtamanho, t.valor, t.ativo, t.ordem, @userId, now()
            from tmp_import_produto_tamanho t
            on conflict (idempresa, idproduto, idtamanho) do update set
                valor = excluded.valor,
                ativo = excluded.ativo,
                ordem = excluded.ordem,
                idusuarioalteracao = @userId,
                dataalteracao = now();";
                    cmdCreate.Parameters.AddWithValue("userId", userId);
                    await cmdCreate.ExecuteNonQueryAsync();
                }

                await tx.CommitAsync();
                if (own) await conn.CloseAsync();
            }
            finally { await tx.DisposeAsync(); }
        }

        // normalização de chave
        internal static string NormalizarChave(string s) => (s ?? string.Empty).Trim().ToUpperInvariant();
    }
}
