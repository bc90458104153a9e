namespace ZaldeLia.Entidades.Rastreio
{
    /// <summary>
    /// Tipo de mudança solicitada no endereço do pedido.
    /// </summary>
    public enum EnderecoSolicitacaoTipo : int
    {
        /// <summary>Preenche endereço incompleto.</summary>
        Novo = 1,

        /// <summary>Correção de endereço errado.</summary>
        Ajuste = 2,
    }
}
