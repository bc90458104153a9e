/*
 * Contract for product administration per user: save, read, list with images and optional filters,
 * photo upload and delete, export, a quantity limit check, and promotion editing. Most calls
 * report a success flag with a message next to the result.
 */
using ZaldeLia.Core.DTOs;
using ZaldeLia.Core.ViewModels;
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Produto;
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldeLia.Negocio.Interface
{
    public interface IProdutoNegocio
    {
        Task<(bool sucesso, string mensagem)> SalvarOuAtualizarAsync(Produto produtoEntrada, Usuario usuario);
        Task<(Produto? obj, bool sucesso, string mensagem)> ConsultarProdutoAsync(Usuario usuario, int idProduto);        
        Task<(List<Produto>? lista, bool sucesso, string mensagem)> BuscarTodosProdutoComImagemAsync(Usuario usuario);
        Task<(List<Produto>? lista, bool sucesso, string mensagem)> BuscarTodosProdutoComImagemFiltradoAsync(
        Usuario usuario,
        string? consulta = null,
        bool? status = null,
        int? idGrupo = null);
        Task<(Produto? obj, bool sucesso, string mensagem)> ObterProdutoAsync(Usuario usuario, int id);
        /// <summary>
        /// Photo upload and product delete both receive the web root path alongside the user and
        /// product id.
        /// </summary>
        Task<(bool sucesso, string mensagem)> SalvarFotoProdutoAsync(Usuario usuario, IFormFile fotoProduto, int idProduto, string webRootPath);        
        Task<(bool sucesso, string mensagem)> ExcluirProdutoAsync(Usuario usuario, int idProduto, string webRootPath);
        Task<List<ProdutoImportadoDTO>> ExportarProdutosAsync(int idEmpresa);
        /// <summary>
        /// Receives the current cart and the order date along with product, quantity and company.
        /// Returns whether the request stays within the limit, plus a message.
        /// </summary>
        Task<(bool dentroDoLimite, string mensagem)> VerificarLimiteProdutoAsync(
            int idProduto,
            int quantidade,
            int idEmpresa,
            DateTime dataPedido,
             List<PedidoConfirmacaoViewModel> carrinhoAtual);
        Task<List<Produto>> BuscarProdutosDaEmpresaAsync(int idEmpresa);

        Task<(Produto? obj, bool sucesso, string mensagem)> ObterProdutoComPromocaoAsync(Usuario usuario, int idProduto);
        Task<(bool sucesso, string mensagem)> SalvarPromocaoProdutoAsync(Usuario usuario, ProdutoPromocaoViewModel vm);

    }
}
