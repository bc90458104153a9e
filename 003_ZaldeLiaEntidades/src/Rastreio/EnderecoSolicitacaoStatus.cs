namespace ZaldeLia.Entidades.Rastreio
{
    /// <summary>
    /// Fase do ciclo de vida da alteração solicitada.
    /// </summary>
    public enum EnderecoSolicitacaoStatus : int
    {
        /// <summary>Aguardando avaliação.</summary>
        Pendente = 1,

        /// <summary>Aprovado.</summary>
        Aprovado = 2,

        /// <summary>Recusado.</summary>
        Recusado = 3
    }
}
