/*
 * Creates an in-person order for the user's company, attached either to an open walk-in service
 * (atendimento) or to an open comanda. CriarAsync first validates the input, the target, the
 * optional customers and the service type against the company settings. Any failure returns an
 * error result before anything is written. It then opens a transaction, builds the Pedido with one
 * line per item priced by CalcularItemAsync, applies the discount and saves once to get the order
 * id. With that id it records the purchase history, the atendimento link or the comanda updates,
 * saves again and commits; exceptions are logged, rolled back and rethrown.
 */
using ZaldeLia.Core.DTOs;
using ZaldeLia.Core.Util;
using ZaldeLia.Dados.Context;
using ZaldeLia.Entidades.Atendimento;
using ZaldeLia.Entidades.Cliente;
using ZaldeLia.Entidades.Pedido;
using ZaldeLia.Negocio.Interface;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace ZaldeLia.Negocio.Servicos;

public sealed partial class PedidoPresencialNegocio : IPedidoPresencialNegocio
{
    public async Task<CriarPedidoPresencialResultado> CriarAsync(
        Entidades.Empresa.Usuario usuario,
        CriarPedidoPresencialDTO dto,
        OrigemPedido origem,
        CancellationToken ct)
    {
        // Every failure path goes through Erro, which echoes the requested atendimento id, or 0
        // when the DTO itself is missing.
        if (usuario is null || usuario.IdEmpresa <= 0)
            return Erro(dto?.IdAtendimentoPresencial ?? 0, "Usuario invalido.");

        if (dto is null || dto.Itens is null || dto.Itens.Count == 0)
            return Erro(dto?.IdAtendimentoPresencial ?? 0, "O pedido nao possui itens.");

        // Each item must be a product with a quantity from 1 to 99 and a positive reference; one
        // bad item rejects the whole order, e.g. quantities 2 and 100 fail on the 100.
        if (dto.Itens.Any(x =>
                x.Tipo != TipoItemPedidoPresencial.Produto
                || x.Quantidade <= 0
                || x.Quantidade > 99
                || x.IdReferencia <= 0))
        {
            return Erro(dto.IdAtendimentoPresencial, "Item ou quantidade invalida.");
        }

        // Only one target is loaded: a set IdComanda skips the atendimento lookup entirely. Both
        // lookups are limited to the user's company and to an open status, so closed or foreign
        // targets come back null and are rejected below.
        var atendimento = dto.IdComanda.HasValue
            ? null
            : await _db.AtendimentosPresenciais
                .Include(x => x.Pedidos)
                .SingleOrDefaultAsync(x =>
                    x.Id == dto.IdAtendimentoPresencial &&
                    x.IdEmpresa == usuario.IdEmpresa &&
                    x.Status == StatusAtendimento.Aberto,
                    ct);

        var comanda = dto.IdComanda.HasValue
            ? await _db.Comandas
                .Include(x => x.Pedidos)
                .SingleOrDefaultAsync(x =>
                    x.Id == dto.IdComanda!.Value &&
                    x.IdEmpresa == usuario.IdEmpresa &&
                    x.Situacao == SituacaoComanda.Aberta,
                    ct)
            : null;

        if (dto.IdComanda.HasValue && comanda is null)
            return Erro(dto.IdAtendimentoPresencial, "Comanda nao encontrada ou nao permite novos pedidos.");

        if (!dto.IdComanda.HasValue && atendimento is null)
            return Erro(dto.IdAtendimentoPresencial, "Atendimento nao encontrado ou nao permite novos pedidos.");

        // The store customer is only checked to belong to the company; unlike the customer below,
        // it is not loaded.
        if (dto.IdClienteLoja.HasValue)
        {
            var lojaValida = await _db.ClienteLojas.AnyAsync(x =>
                x.Id == dto.IdClienteLoja.Value &&
                x.IdEmpresa == usuario.IdEmpresa, ct);

            if (!lojaValida)
                return Erro(dto.IdAtendimentoPresencial, "Cliente nao pertence a empresa atual.");
        }

        Entidades.Cliente.Cliente? cliente = null;
        // The customer must belong to the company and be active; it is loaded because its purchase
        // total is updated after the order is saved.
        if (dto.IdCliente.HasValue)
        {
            cliente = await _db.Clientes.SingleOrDefaultAsync(x =>
                x.Id == dto.IdCliente.Value &&
                x.IdEmpresa == usuario.IdEmpresa &&
                x.Ativo, ct);

            if (cliente is null)
                return Erro(dto.IdAtendimentoPresencial, "Cliente nao pertence a empresa atual ou esta inativo.");
        }

        // SingleAsync throws if the company row is missing; this runs before the try, so that
        // error is not logged by the catch below.
        var empresa = await _db.EmpresaContratantes
            .AsNoTracking()
            .SingleAsync(x => x.Id == usuario.IdEmpresa, ct);

        // Blank input falls back to BALCAO; otherwise it is trimmed and upper-cased, so " entrega
        // " becomes ENTREGA.
        var tipoAtendimento = string.IsNullOrWhiteSpace(dto.TipoAtendimento)
            ? "BALCAO"
            : dto.TipoAtendimento.Trim().ToUpperInvariant();

        // A comanda tied to a table forces CONSUMO_LOCAL whatever was sent, and that still has to
        // pass the PermiteConsumoLocal check.
        if (comanda?.IdMesa is not null)
            tipoAtendimento = "CONSUMO_LOCAL";

        if (tipoAtendimento is not ("BALCAO" or "ENTREGA" or "RETIRADA" or "CONSUMO_LOCAL"))
            return Erro(dto.IdAtendimentoPresencial, "Tipo de atendimento inválido.");

        if (tipoAtendimento == "ENTREGA" && !empresa.PermiteEntrega)
            return Erro(dto.IdAtendimentoPresencial, "A empresa não permite entrega.");

        if (tipoAtendimento == "RETIRADA" && !empresa.PermiteRetirada)
            return Erro(dto.IdAtendimentoPresencial, "A empresa não permite retirada.");

        if (tipoAtendimento == "RETIRADA" && string.IsNullOrWhiteSpace(dto.NomeCliente))
            return Erro(dto.IdAtendimentoPresencial, "Informe o nome do cliente para pedidos de retirada.");

        if (tipoAtendimento == "CONSUMO_LOCAL" && !empresa.PermiteConsumoLocal)
            return Erro(dto.IdAtendimentoPresencial, "A empresa não permite consumo local.");

        // Delivery needs every address field except Complemento.
        if (tipoAtendimento == "ENTREGA")
        {
            var endereco = dto.EnderecoEntrega;
            if (endereco is null ||
                string.IsNullOrWhiteSpace(endereco.Cep) ||
                string.IsNullOrWhiteSpace(endereco.Endereco) ||
                string.IsNullOrWhiteSpace(endereco.Numero) ||
                string.IsNullOrWhiteSpace(endereco.Bairro) ||
                string.IsNullOrWhiteSpace(endereco.Cidade) ||
                string.IsNullOrWhiteSpace(endereco.Uf))
            {
                return Erro(dto.IdAtendimentoPresencial, "Informe o endereço completo para a entrega.");
            }
        }

        // Delivery fee, clamped at zero. For a comanda that already has a fee it is 0, e.g.
        // comanda fee 5 with 8 sent gives 0; comanda fee 0 with ENTREGA and 8 sent gives 8, which
        // is later stored on the comanda, not on the order.
        var tacConfigurada = dto.IdComanda.HasValue
            ? comanda!.ValorTaxaEntrega > 0
                ? 0
                : tipoAtendimento == "ENTREGA"
                    ? Math.Max(0, dto.TaxaEntrega)
                    : 0
            : tipoAtendimento == "ENTREGA"
                ? Math.Max(0, dto.TaxaEntrega)
                : 0;

        // Only atendimento orders take a discount; comanda orders ignore ValorDesconto.
        var descontoDigitado = dto.IdComanda.HasValue
            ? 0
            : Math.Max(0, dto.ValorDesconto);

        if (!empresa.PermiteQuantidadePedido &&
            dto.Itens.Any(x => x.Quantidade != 1))
        {
            return Erro(dto.IdAtendimentoPresencial,
                "A empresa nao permite alterar a quantidade deste pedido.");
        }

        // Returns inside the try leave without committing, and disposing the uncommitted
        // transaction discards it; all of them happen before the first save.
        await using var tx = await _db.Database.BeginTransactionAsync(ct);
        try
        {
            // Name precedence: the sent name trimmed, then the loaded customer's name, then
            // Consumidor.
            var nomeCliente = !string.IsNullOrWhiteSpace(dto.NomeCliente)
                ? dto.NomeCliente.Trim()
                : cliente?.Nome ?? "Consumidor";

            var telefone = string.IsNullOrWhiteSpace(dto.TelefoneCliente)
                ? null
                : TelefoneUtil.OnlyDigits(dto.TelefoneCliente);

            string? cpf = null;
            // The CPF is required only when it goes on the invoice, and punctuated input is
            // accepted once its digits number exactly 11.
            if (dto.CpfNaNota)
            {
                cpf = TelefoneUtil.OnlyDigits(dto.CpfCliente);
                if (cpf.Length != 11)
                    return Erro(dto.IdAtendimentoPresencial, "Informe um CPF válido para a nota.");
            }

            var agora = DateTime.UtcNow;
            // ValorTotal starts at the delivery fee (0 for comanda orders), and each item total is
            // added to it in the loop below.
            var pedido = new Entidades.Pedido.Pedido
            {
                IdEmpresa = usuario.IdEmpresa,
                IdComanda = comanda?.Id,
                Origem = origem,
                IdUsuarioCriacao = usuario.Id,
                IdCliente = cliente?.Id,
                IdClienteLoja = dto.IdClienteLoja
                    ?? atendimento?.IdClienteLoja
                    ?? comanda?.IdClienteLoja,
                NomeCliente = nomeCliente,
                TelefoneCliente = telefone,
                CpfNaNota = dto.CpfNaNota,
                CpfCliente = cpf,
                FormaPagamento = "A DEFINIR",
                TipoEntrega = tipoAtendimento == "ENTREGA"
                    ? "entrega"
                    : tipoAtendimento == "CONSUMO_LOCAL"
                        ? "consumo_local"
                        : tipoAtendimento == "RETIRADA"
                            ? "retirada"
                            : "balcao",
                ValorTaxaEntrega = dto.IdComanda.HasValue ? 0 : tacConfigurada,
                EnderecoEntrega = tipoAtendimento == "ENTREGA" ? dto.EnderecoEntrega?.Endereco : null,
                NumeroEntrega = tipoAtendimento == "ENTREGA" ? dto.EnderecoEntrega?.Numero : null,
                ComplementoEntrega = tipoAtendimento == "ENTREGA" ? dto.EnderecoEntrega?.Complemento : null,
                BairroEntrega = tipoAtendimento == "ENTREGA" ? dto.EnderecoEntrega?.Bairro : null,
                CidadeEntrega = tipoAtendimento == "ENTREGA" ? dto.EnderecoEntrega?.Cidade : null,
                UfEntrega = tipoAtendimento == "ENTREGA" ? dto.EnderecoEntrega?.Uf : null,
                CepEntrega = tipoAtendimento == "ENTREGA" ? TelefoneUtil.OnlyDigits(dto.EnderecoEntrega?.Cep) : null,
                TipoPedido = origem == OrigemPedido.Integracao
                    ? TipoPedido.Integracao
                    : TipoPedido.Presencial,
                Status = "ABERTO",
                StatusZaldeliaAutomation = 1,
                DataPedido = agora,
                DataCriacao = agora,
                Observacoes = Limpar(dto.Observacao, 300),
                ValorTotal = dto.IdComanda.HasValue ? 0 : tacConfigurada,
                ValorDescontoAplicado = 0,
                Itens = []
            };
            foreach (var item in dto.Itens)
            {
                // CalcularItemAsync supplies the priced line; a failure on any item aborts the
                // whole order with its message.
                var calculo = await CalcularItemAsync(usuario.IdEmpresa, empresa.DivisaoMedia, empresa.TimeZoneId, item, ct);
                if (!calculo.Sucesso)
                    return Erro(dto.IdAtendimentoPresencial, calculo.Mensagem!);

                var itemPedido = calculo.Item!;
                itemPedido.Quantidade = item.Quantidade;
                // Each line is rounded half away from zero, e.g. a unit price of 3.335 times 3 is
                // 10.005, stored as 10.01.
                itemPedido.ValorTotal = Math.Round(itemPedido.ValorUnitario * item.Quantidade, 2,
                    MidpointRounding.AwayFromZero);
                itemPedido.Observacoes = Limpar(item.Observacao, 500);
                pedido.Itens.Add(itemPedido);
                pedido.ValorTotal += itemPedido.ValorTotal;
            }

            // This rounded sum includes the delivery fee, e.g. a fee of 5 and items of 20 give 25,
            // so a discount of 30 is rejected and a discount of 10 leaves 15.
            var valorItensArredondado = Math.Round(pedido.ValorTotal, 2, MidpointRounding.AwayFromZero);

            if (descontoDigitado > valorItensArredondado)
            {
                return Erro(
                    dto.IdAtendimentoPresencial,
                    "O desconto não pode ser maior que o valor total do pedido.");
            }

            pedido.ValorDescontoAplicado = Math.Round(
                descontoDigitado,
                2,
                MidpointRounding.AwayFromZero);

            // Max keeps the total from going negative.
            pedido.ValorTotal = Math.Max(
                0,
                valorItensArredondado - pedido.ValorDescontoAplicado);
            _db.Pedidos.Add(pedido);
            // The first save makes pedido.Id available to the history row, the atendimento link
            // and the result.
            await _db.SaveChangesAsync(ct);

            if (cliente is not null)
            {
                // The customer's running total grows by the order total after the discount and the
                // fee.
                cliente.ValorTotalComprado += pedido.ValorTotal;
                _db.ClienteHistoricoCompras.Add(new ClienteHistoricoCompra
                {
                    IdEmpresa = pedido.IdEmpresa,
                    IdCliente = cliente.Id,
                    IdPedido = pedido.Id,
                    ValorPedido = pedido.ValorTotal,
                    DataCompra = agora
                });
            }

            if (atendimento is not null)
            {
                // Links the order to its atendimento; a comanda order gets no such row.
                _db.AtendimentosPresenciaisPedidos.Add(new AtendimentoPresencialPedido
                {
                    IdAtendimentoPresencial = atendimento.Id,
                    IdPedido = pedido.Id,
                    IdUsuarioLancamento = usuario.Id,
                    DataLancamento = AgoraUtc(empresa.TimeZoneId)
                });
            }

            if (comanda is not null)
            {
                // The comanda takes the name and phone of its latest order, including a null
                // phone, and keeps its first non-zero delivery fee; totals are recalculated after
                // these changes.
                comanda.NomeCliente = nomeCliente;
                comanda.TelefoneCliente = telefone;
                if (comanda.ValorTaxaEntrega == 0) comanda.ValorTaxaEntrega = tacConfigurada;
                await _comandaNegocio.RecalcularTotaisAsync(comanda, ct);
            }

            // The second save persists the history, link, customer and comanda changes before the
            // commit, so they are stored together with the order or not at all.
            await _db.SaveChangesAsync(ct);
            await tx.CommitAsync(ct);

            // IdAtendimento is 0 for comanda orders.
            return new CriarPedidoPresencialResultado
            {
                Sucesso = true,
                Mensagem = $"Pedido #{pedido.Id} criado com sucesso.",
                IdPedido = pedido.Id,
                ValorTotal = pedido.ValorTotal,
                IdAtendimento = atendimento?.Id ?? 0
            };
        }
        catch (Exception ex)
        {
            // Logs with the company id, rolls back and rethrows so the caller sees the original
            // exception.
            _logger.LogError(ex, "Falha transacional ao criar pedido presencial para a empresa {EmpresaId}.",
                usuario.IdEmpresa);
            await tx.RollbackAsync(ct);
            throw;
        }
    }
}
