/*
 * Central order contract covering the pull of orders to process, status updates, online
 * registration, back-office search, edit, cancel, reprint and delete, item edits, draft creation,
 * per-destination processing and register maintenance. Most back-office operations take the acting
 * Usuario and report a success flag with a message.
 */
using ZaldeLia.Core.DTOs;
using ZaldeLia.Core.DTOs.API;
using ZaldeLia.Core.ViewModels;
using ZaldeLia.Core.ViewModels.PedidoItemVM;
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Pedido;
using System.Threading.Tasks;

namespace ZaldeLia.Negocio.Interface
{
    public interface IPedidoNegocio
    {
        Task<List<Pedido>> AtualizarEObterPedidosParaProcessarAsync(int empresa);
        /// <summary>
        /// Two overloads: one limited to a given list of new orders, and one taking only the
        /// company.
        /// </summary>
        Task AtualizarCasosNaoProcessados(List<Pedido> listPedidosNovos, int empresa);
        Task AtualizarCasosNaoProcessados(int empresa);
        Task<List<PedidoItem>> ListarItensPedido(int idPedido);
        Task<List<PedidoItemExtra>> ListarItensExtraPedido(int idPedidoItem);
        Task UpdateStatusProcessoAsync(Pedido objPedido, int empresa);
        /// <summary>
        /// Takes the store slug rather than a company id, and returns the created Pedido alongside
        /// the success flag and message.
        /// </summary>
        Task<(bool Sucesso, string Mensagem, Pedido Pedido)> RegistrarPedidoAsync(string slug, FinalizarPedidoViewModel viewModel);
        Task<PedidoDetalhadoViewModel> BuscarPedidoPorIdAsync(EmpresaContratante empresa, int id);

        Task<DashboardDadosDTO> BuscarDadosDashboardAsync(int idEmpresa, string tipoConsulta);


        /// <summary>
        /// Status and both date bounds are nullable. Failures come back through the sucesso flag
        /// and mensagem next to the order sequence.
        /// </summary>
        Task<(IEnumerable<Pedido> listaPedidos, bool sucesso, string mensagem)> BuscarPedidosFiltradosAsync(
       Usuario usuario,
       string pesquisar,
       int? status,
       DateTime? dataInicio,
       DateTime? dataFim);

        /// <summary>
        /// Looks up by internal id, while ObterPorNumeroAsync looks up by company and the long
        /// order number. The encontrado flag tells whether obj holds a result.
        /// </summary>
        Task<(Pedido obj, bool encontrado, string mensagemErro)> ConsultarPedidoAsync(Usuario usuario, int id);

        Task<(bool sucesso, string mensagem)> SalvarOuAtualizarAsync(Pedido pedido, Usuario usuario);

        Task<(bool sucesso, string mensagem)> CancelarPedidoAsync(int idPedido, Usuario usuario);
        Task<(bool sucesso, string mensagem)> MarcarParaReimpressaoAsync(int idPedido, Usuario usuario);
        Task<(bool sucesso, string mensagem)> ExcluirPedidoAsync(Usuario usuario, int id);

        Task<Pedido?> ObterPorNumeroAsync(int idEmpresa, long numeroPedido);
         
        /// <summary>
        /// Works on the company and order number, not the internal id, and returns ok with a
        /// message.
        /// </summary>
        Task<(bool ok, string msg)> MarcarParaReprocessarPorNumeroAsync(int idEmpresa, long numeroPedido);

        Task<int> ContarPorStatusAsync(int idEmpresa, int status);
        /// <summary>
        /// Unit and total values are passed separately from the form view model, so the caller
        /// supplies the priced amounts.
        /// </summary>
        Task<(bool sucesso, string mensagem)> SalvarOuAtualizarItemAsync(Usuario usuario, PedidoItemFormViewModel vm, decimal valorUnitario, decimal valorTotal);
        Task<(bool sucesso, string mensagem)> RemoverItemAsync(Usuario usuario, int idPedido, int idPedidoItem);

        /// <summary>
        /// Besides the flag and message, returns the id of the created draft.
        /// </summary>
        Task<(bool sucesso, string mensagem, int idPedido)> CriarPedidoRascunhoAsync(
            Usuario usuario,
            ZaldeLia.Entidades.Pedido.Pedido pedido);

        /// <summary>
        /// Destination-scoped counterparts of the pull, mark-processed and unprocessed-update
        /// operations, each keyed by a destino string.
        /// </summary>
        Task<List<Pedido>> AtualizarEObterPedidosParaProcessarPorDestinoAsync(int idEmpresa, string destino);

        Task<(bool ok, string msg)> MarcarDestinoComoProcessadoAsync(int idEmpresa, long numeroPedido, string destino);

        Task AtualizarCasosNaoProcessadosPorDestinoAsync(int idEmpresa, string destino);

        // === Caixas (Automation) ===
        Task<(bool ok, ZaldeLia.Entidades.Pedido.EmpresaCaixa? caixa, string msg)> ValidarCaixaAutomationAsync(int idEmpresa, string codigoCaixa);
        /// <summary>
        /// Register maintenance: listing by company, saving from a DTO, and switching a register
        /// active or inactive by its id.
        /// </summary>
        Task<List<ZaldeLia.Entidades.Pedido.EmpresaCaixa>> ListarCaixasAsync(int idEmpresa);
        Task<(bool ok, string msg)> SalvarCaixaAsync(EmpresaCaixaSalvarDto dto);
        Task<(bool ok, string msg)> AlterarStatusCaixaAsync(int idEmpresa, int idCaixa, bool ativo);

    }
}
