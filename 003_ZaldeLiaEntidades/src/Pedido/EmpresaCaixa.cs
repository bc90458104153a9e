using System;
using System.ComponentModel.DataAnnotations;
using ZaldeLia.Entidades.Empresa;

namespace ZaldeLia.Entidades.Pedido
{
    /// <summary>
    /// Terminal/caixa físico ou lógico por empresa.
    /// </summary>
    public class EmpresaCaixa
    {
        /// <summary>
        /// Chave interna do caixa na empresa.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Empresa dona do caixa.
        /// </summary>
        public int IdEmpresa { get; set; }

        /// <summary>
        /// Código manual do caixa dentro da empresa.
        /// </summary>
        public string Codigo { get; set; } = string.Empty;

        /// <summary>
        /// Nome amigável do caixa.
        /// </summary>
        public string Nome { get; set; } = string.Empty;

        /// <summary>
        /// Posição de ordenação do caixa.
        /// </summary>
        public int Ordem { get; set; }

        /// <summary>
        /// Indica se o caixa está ativo.
        /// </summary>
        public bool Ativo { get; set; } = true;

        /// <summary>
        /// Liga ou desliga a automação para o caixa.
        /// </summary>
        public bool UsaAutomation { get; set; } = true;

        /// <summary>
        /// Data em que o cadastro foi criado.
        /// </summary>
        public DateTime DataCriacao { get; set; } = DateTime.Now;

        /// <summary>
        /// Última atualização do cadastro do caixa.
        /// </summary>
        public DateTime? DataAlteracao { get; set; }

        /// <summary>
        /// Empresa vinculada ao caixa.
        /// </summary>
        public EmpresaContratante? EmpresaContratante { get; set; }
    }
}
