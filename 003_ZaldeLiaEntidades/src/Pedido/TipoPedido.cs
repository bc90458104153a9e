namespace ZaldeLia.Entidades.Pedido
{
    /// <summary>
    /// Indica a origem de criação do pedido.
    /// </summary>
    public enum TipoPedido : int
    {
        /// <summary>Pedido feito pelo cliente.</summary>
        CriadoPorCliente = 1,

        /// <summary>Pedido criado pelo administrador.</summary>
        CriadoPorAdministrador = 2,

        /// <summary>Pedido criado pelo garçom.</summary>
        CriadoPorGarcom = 3
    }
}
