/*
 * Describes an order as a JSON document with snake_case keys: PedidoJsonDTO holds the header,
 * customer, delivery address, payment and totals, and owns a list of item entries, each with its
 * own products and extras. Property names match their JSON keys except in three places where the
 * attribute renames the key, and two members marked JsonIgnore exist only in memory. Collections
 * start as empty lists, so a document lacking them still yields lists that can be iterated.
 */
using System.Text.Json.Serialization;

namespace ZaldeLia.Core.DTOs
{
    public class PedidoJsonDTO
    {
        [JsonPropertyName("numero_pedido")]
        public string numero_pedido { get; set; }

        /// <summary>
        /// Non-nullable: a document without data_pedido leaves DateTime.MinValue here instead of
        /// failing.
        /// </summary>
        [JsonPropertyName("data_pedido")]
        public DateTime data_pedido { get; set; }

        [JsonPropertyName("itens")]
        public List<item> itens { get; set; } = new();

        [JsonPropertyName("tipo_entrega")]
        public string tipo_entrega { get; set; }
        [JsonPropertyName("mesa")]
        public string? mesa { get; set; }
        [JsonPropertyName("codigo_tipo")]
        public int codigo_tipo { get; set; }
        /// <summary>
        /// cliente, entrega and pagamento are all nullable, so an order can omit whole sections and
        /// readers must check each for null.
        /// </summary>
        [JsonPropertyName("cliente")]
        public cliente? cliente { get; set; }

        [JsonPropertyName("entrega")]
        public entrega? entrega { get; set; }

        [JsonPropertyName("pagamento")]
        public pagamento? pagamento { get; set; }

        [JsonPropertyName("cupom_codigo")]
        public string? cupom_codigo { get; set; }

        // calculados no Delphi
        [JsonPropertyName("valor_desconto")]
        public decimal? valor_desconto { get; set; }

        [JsonPropertyName("valor_taxa_entrega")]
        public decimal? valor_taxa_entrega { get; set; }

        /// <summary>
        /// The wire key is valor_taxa_forma_pagto while the property is spelled out in full;
        /// renaming the property leaves the JSON unchanged, but editing the attribute changes the
        /// key.
        /// </summary>
        [JsonPropertyName("valor_taxa_forma_pagto")]
        public decimal? valor_taxa_forma_pagamento { get; set; }

        /// <summary>
        /// Unlike the nullable discount and fee fields, which read as null when absent, a missing
        /// valor_total_pedido becomes 0.
        /// </summary>
        [JsonPropertyName("valor_total_pedido")]
        public decimal valor_total_pedido { get; set; }

        [JsonPropertyName("nome_empresa")]
        public string? nome_empresa { get; set; }

        [JsonPropertyName("endereco_empresa")]
        public string? endereco_empresa { get; set; }
    }

    public class cliente
    {
        [JsonPropertyName("nome")]
        public string nome { get; set; }  

        [JsonPropertyName("telefone")]
        public string telefone { get; set; }

        /// <summary>
        /// cpf_na_nota and cpf are independent here; nothing prevents true with a null cpf, or a
        /// cpf with false.
        /// </summary>
        [JsonPropertyName("cpf_na_nota")]
        public bool cpf_na_nota { get; set; }

        [JsonPropertyName("cpf")]
        public string? cpf { get; set; }
    }


    public class entrega
    {
        [JsonPropertyName("endereco")]
        public string endereco { get; set; }      

        [JsonPropertyName("numero")]
        public string numero { get; set; }

        [JsonPropertyName("complemento")]
        public string complemento { get; set; }

        [JsonPropertyName("bairro")]
        public string bairro { get; set; }

        [JsonPropertyName("cidade")]
        public string cidade { get; set; }

        [JsonPropertyName("uf")]
        public string uf { get; set; }

        [JsonPropertyName("cep")]
        public string cep { get; set; }
    }


    public class pagamento
    {
        [JsonPropertyName("codigo")]
        public string codigo { get; set; }

        [JsonPropertyName("forma_pagamento")]
        public string forma_pagamento { get; set; }

        [JsonPropertyName("quer_troco")]
        public bool quer_troco { get; set; }

        [JsonPropertyName("valor_troco")]
        public decimal valor_troco { get; set; }

        /// <summary>
        /// JsonIgnore keeps this out of both reading and writing, so it has to be set in code and
        /// is lost on a JSON round trip.
        /// </summary>
        [JsonIgnore]
        public decimal? taxa_forma_pagamento_percentual { get; set; }
    }


    public class item
    {
        [JsonPropertyName("grupo")]
        public string grupo { get; set; }      

        [JsonPropertyName("codigo_grupo")]
        public string codigo_grupo { get; set; }

        [JsonPropertyName("codigo")]
        public string codigo { get; set; }

        // NULL em item normal; posição do item no combo (1..n) quando origem = COMBO
        [JsonPropertyName("combo_numero")]
        public int? combo_numero { get; set; }

        // Ordem do produto dentro do sabor da divisão. Preenchido apenas pelo
        // caminho de DIVISÃO no FecharPedido e usado pelo planner para ordenar
        // a impressão por sabor. Itens normais/combo mantêm null.
        [JsonPropertyName("combo_ordem")]
        public int? combo_ordem { get; set; }

        [JsonPropertyName("divisao_tipo_exibicao")]
        public string? divisao_tipo_exibicao { get; set; }

        [JsonPropertyName("divisao_partes")]
        public int? divisao_partes { get; set; }

        /// <summary>
        /// An item holds a list of products rather than one, and the list starts empty.
        /// </summary>
        [JsonPropertyName("produto")]
        public List<produto> produto { get; set; } = new();

        [JsonPropertyName("quantidade")]
        public int quantidade { get; set; }

        [JsonPropertyName("valor_unitario")]
        public decimal valor_unitario { get; set; }

        /// <summary>
        /// Read as given; nothing in this type multiplies quantidade by valor_unitario or adds the
        /// extras.
        /// </summary>
        [JsonPropertyName("valor_total")]
        public decimal valor_total { get; set; }

        [JsonPropertyName("nome_tamanho")]
        public string? nome_tamanho { get; set; }

        [JsonPropertyName("extras")]
        public List<extra> extras { get; set; } = new();
        [JsonPropertyName("divisao_codigo")]
        public string? divisao_codigo { get; set; }
        [JsonPropertyName("divisao_nome")]
        public string? divisao_nome { get; set; }
        [JsonPropertyName("observacao")]
        public string? observacao { get; set; }
    }


    public class produto
    {
        [JsonPropertyName("nome")]
        public string nome { get; set; }

        [JsonPropertyName("codigo")]
        public string codigo { get; set; }

        /// <summary>
        /// The attribute spans two lines yet still applies to descricao.
        /// </summary>
        [JsonPropertyName("descricao")
        ]
            public string? descricao { get; set; }
    }

    public class extra
    {
        [JsonPropertyName("codigo")]
        public string codigo { get; set; }

        [JsonPropertyName("nome")]
        public string nome { get; set; }

        [JsonPropertyName("grupo_extra")]
        public string grupo_extra { get; set; }

        /// <summary>
        /// Defaults to true, so a document without extra_geral deserializes as true; the value is
        /// read and written under extra_geral, not under the property name.
        /// </summary>
        [JsonPropertyName("extra_geral")]
        public bool ehextrageral { get; set; } = true;

        [JsonPropertyName("quantidade")]
        public int quantidade { get; set; }

        [JsonPropertyName("valor_unitario")]
        public decimal valor_unitario { get; set; }

        [JsonPropertyName("valor_total")]
        public decimal valor_total { get; set; }
        /// <summary>
        /// Read and written under the key nome_grupo even though the property is named
        /// nomesaborvinculado.
        /// </summary>
        [JsonPropertyName("nome_grupo")]
        public string? nomesaborvinculado { get; set; }
        /// <summary>
        /// JsonIgnore keeps this out of the JSON entirely, so it only carries a value set in code.
        /// </summary>
        [JsonIgnore]
        public int? id_produto_sabor { get; set; }
    }
}
