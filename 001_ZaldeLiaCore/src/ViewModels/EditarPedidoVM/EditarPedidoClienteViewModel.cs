/*
 * Holds an order id with the customer's name, phone and CPF, plus a flag for including the CPF on
 * the receipt.
 */
namespace ZaldeLia.Core.ViewModels.EditarPedidoVM
{
    public class EditarPedidoClienteViewModel
    {
        public int Id { get; set; }

        public string? NomeCliente { get; set; }
        public string? TelefoneCliente { get; set; }

        public bool CpfNaNota { get; set; }
        public string? CpfCliente { get; set; }
    }
}
