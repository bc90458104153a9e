/*
 * Normalizes an order DTO in place and returns the same instance. Null strings become empty or get
 * generated codes, null collections become empty lists, and quantities are raised to at least 1.
 * Missing unit prices and totals are derived from one another, with extras handled before items
 * and items before the order. Pad5 reduces an order number to five digits.
 */
using ZaldeLia.Core.DTOs;

namespace ZaldeLia.Gerenciador.Helpers
{
    public static class PedidoImpressaoAdapter
    {
        public static PedidoJsonDTO PrepararParaEngine(PedidoJsonDTO p)
        {
            if (p == null) throw new ArgumentNullException(nameof(p));

            p.numero_pedido ??= "";
            p.tipo_entrega ??= "";
            p.nome_empresa ??= "";
            p.endereco_empresa ??= "";

            p.cliente ??= new cliente();
            p.cliente.nome ??= "";
            p.cliente.telefone ??= "";
            p.cliente.cpf ??= "";

            p.entrega ??= new entrega();
            p.entrega.endereco ??= "";
            p.entrega.numero ??= "";
            p.entrega.complemento ??= "";
            p.entrega.bairro ??= "";
            p.entrega.cidade ??= "";
            p.entrega.uf ??= "";
            p.entrega.cep ??= "";

            p.pagamento ??= new pagamento();
            p.pagamento.codigo ??= "";
            p.pagamento.forma_pagamento ??= "";

            p.itens ??= new List<item>();

            // CODIGOS PARA GARANTIR O HANDLE
            int itemCounter = 0;
            // Codes come from 1-based counters, so the third item gets "GRP003" and "IT003" when
            // its codes are null.
            foreach (var it in p.itens)
            {
                itemCounter++;

                it.grupo ??= "";
                it.codigo_grupo ??= $"GRP{itemCounter:000}";
                it.codigo ??= $"IT{itemCounter:000}";
                it.nome_tamanho ??= "";
                it.divisao_nome ??= "";
                it.divisao_codigo ??= "";
                it.observacao ??= "";
                if (it.quantidade <= 0) it.quantidade = 1;
                // A missing unit price is taken from the item total, with a non-positive total
                // treated as 0: total 30 and quantity 2 give 15. Quantity is already at least 1
                // here.
                if (it.valor_unitario <= 0)
                {
                    var totalItem = it.valor_total;
                    if (totalItem <= 0) totalItem = 0;
                    it.valor_unitario = it.quantidade > 0 ? (totalItem / it.quantidade) : totalItem;
                }

                it.produto ??= new List<produto>();
                int prodCounter = 0;
                foreach (var pr in it.produto)
                {
                    prodCounter++;
                    // Item 2, product 1 gives "201"; item 12, product 3 gives "1203".
                    pr.codigo ??= $"{itemCounter}{prodCounter:00}";
                    pr.nome ??= "";
                    pr.descricao ??= "";
                }

                it.extras ??= new List<extra>();
                int extraCounter = 0;
                foreach (var ex in it.extras)
                {
                    extraCounter++;
                    // The same scheme with an EX prefix, so item 2, extra 3 gives "EX203".
                    ex.codigo ??= $"EX{itemCounter}{extraCounter:00}";
                    ex.nome ??= "";
                    ex.grupo_extra ??= "EXTRAS";

                    if (ex.quantidade <= 0) ex.quantidade = 1;

                    if (ex.valor_unitario <= 0)
                    {
                        var extraTotal = ex.valor_total;
                        ex.valor_unitario = ex.quantidade > 0 ? (extraTotal / ex.quantidade) : extraTotal;
                    }

                    // A missing extra total is rebuilt from the settled unit price: 2.5 times 2
                    // gives 5.
                    if (ex.valor_total <= 0 && ex.valor_unitario > 0)
                    {
                        ex.valor_total = ex.valor_unitario * ex.quantidade;
                    }
                }

                // This runs after the extras loop, so their totals are filled in: unit 15,
                // quantity 2 and extras 5 give 35.
                if (it.valor_total <= 0)
                {
                    var extrasTotal = it.extras?.Sum(x => x.valor_total) ?? 0m;
                    it.valor_total = it.valor_unitario * it.quantidade + extrasTotal;
                }
            }

            // DEFAULTS DE TOTAIS — mantém como está
            if (!p.valor_taxa_entrega.HasValue) p.valor_taxa_entrega = 0m;
            if (!p.valor_desconto.HasValue) p.valor_desconto = 0m;

            // Item totals 35 and 20, fee 8 and discount 5 give 58.
            if (p.valor_total_pedido <= 0)
            {
                var subtotalItens = p.itens.Sum(x => x.valor_total);
                p.valor_total_pedido = subtotalItens + p.valor_taxa_entrega.GetValueOrDefault() - p.valor_desconto.GetValueOrDefault();
            }

            return p;
        }

        /// <summary>
        /// Keeps only the digits, takes the last five and pads them on the left with zeros: "A-123"
        /// gives "00123" and "1234567" gives "34567". Blank or digit-free input gives "00001".
        /// </summary>
        public static string Pad5(string n)
        {
            if (string.IsNullOrWhiteSpace(n)) return "00001";
            var digits = new string(n.Where(char.IsDigit).ToArray());
            if (string.IsNullOrWhiteSpace(digits)) return "00001";
            if (digits.Length > 5) digits = digits.Substring(digits.Length - 5);
            return digits.PadLeft(5, '0');
        }

    }
}
