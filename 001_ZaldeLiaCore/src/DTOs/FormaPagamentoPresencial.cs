namespace ZaldeLia.Core.DTOs
{
    // Constantes (strings) para descrição/ID de formas de pagamento presenciais.
    public static class FormaPagamentoPresencial
    {
        // 💰 FIADO
        public const string Fiado = "FIADO";
    }
}
