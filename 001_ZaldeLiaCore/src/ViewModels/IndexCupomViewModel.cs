/*
 * Coupon list page model with search, status filter, coupons found and options, plus a
 * single-coupon modal model.
 */
using ZaldeLia.Entidades.Pedido;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldeLia.Core.ViewModels
{
    using Microsoft.AspNetCore.Mvc.Rendering;

    public class IndexCupomViewModel
    {
        public string Pesquisar { get; set; }
        public bool? Status { get; set; }

        public List<CupomDesconto> Cupons { get; set; } = new();
        public List<SelectListItem> StatusOptions { get; set; } = new();
    }


    /// <summary>
    /// Cupom starts as a new instance, so an empty modal renders without null checks.
    /// </summary>
    public class ModalCupomViewModel
    {
        public CupomDesconto Cupom { get; set; } = new();
    }
}
