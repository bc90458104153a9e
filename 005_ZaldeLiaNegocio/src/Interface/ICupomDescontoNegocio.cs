using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Pedido;

namespace ZaldeLia.Negocio.Interface
{
    /// <summary>
    /// Coupon registration and validation, scoped to the user's company.
    /// </summary>
    public interface ICupomDescontoNegocio
    {
        /// <summary>
        /// A null status filter presumably returns coupons in every state.
        /// </summary>
        Task<(List<CupomDesconto> lista, bool sucesso, string msg)> BuscarTodosFiltradoAsync(Usuario usuario, string? pesquisar, bool? status);

        Task<(CupomDesconto cupom, bool sucesso, string msg)> ConsultarAsync(Usuario usuario, int id);

        Task<(bool sucesso, string msg)> SalvarOuAtualizarAsync(CupomDesconto cupom, Usuario usuario);

        Task<(bool sucesso, string msg)> ExcluirAsync(Usuario usuario, int id);

        /// <summary>
        /// Valida o cupom pelo código e calcula o valor de desconto a ser aplicado sobre o subtotal.
        /// Retorna: sucesso, mensagem, valorDesconto, cupomEncontrado
        /// </summary>
        Task<(bool sucesso, string msg, decimal valorDesconto, CupomDesconto? cupom)>
            ValidarECalcularDescontoAsync(
                Usuario usuario,
                string codigoCupom,
                decimal valorSubTotalComExtras,
                decimal? taxaEntrega);

        /// <summary>
        /// Incrementa o contador de uso do cupom (caso tenha uso limitado).
        /// </summary>
        Task RegistrarUsoAsync(CupomDesconto cupom, Usuario usuario);

        /// <summary>
        /// The defaults check only active coupons available online, inside their date window, with
        /// the usage limit ignored. A null time means the implementation picks the current time.
        /// </summary>
        Task<bool> ExisteCupomParaEmpresaAsync(
            int idEmpresa,
            bool somenteDisponiveisOnline = true,
            bool somenteAtivos = true,
            bool considerarJanelaDatas = true,
            bool considerarLimiteUso = false,
            DateTime? agora = null);
    }
}
