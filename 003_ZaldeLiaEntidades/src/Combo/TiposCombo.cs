/*
 * Integer-backed enums that classify how a combo is priced, how each combo item is valued, and how
 * combo items pick products.
 */
using System.ComponentModel.DataAnnotations;
using ZaldeLia.Entidades;
using ZaldeLia.Entidades.Empresa;

namespace ZaldeLia.Entidades.Combo
{
    public enum TipoValorCombo : int
    {
        Dinamico = 0,
        PrecoFixo = 1
    }

    public enum TipoValorItemCombo : int
    {
        ValorPadrao = 0,
        Gratuito = 1,
        ValorFixo = 2,
        PercentualDesconto = 3
    }

    public enum TipoSelecaoComboItem : int
    {
        /// <summary>
        /// Values start at 1, so a default 0 matches no member.
        /// </summary>
        QualquerProdutoDosGrupos = 1,
        ProdutoEspecifico = 2
    }
}
