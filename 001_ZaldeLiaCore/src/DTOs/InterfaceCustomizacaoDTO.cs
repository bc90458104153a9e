/*
 * Carries a full set of interface theme values, one property per JSON key, where every key is
 * written with a leading double hyphen in the style of a CSS custom property name. Colours, fonts
 * and sizes are plain strings passed through as text, with nothing here validating or parsing
 * them, while the bold flags are nullable booleans. No property has an initializer, so a
 * deserialized instance holds null for any key the JSON leaves out, and a consumer has to treat
 * null as not set. Keys are grouped by screen area, and most areas pair a -principal value with a
 * -select value.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace ZaldeLia.Core.DTOs
{
    /// <summary>
    /// Property names and JSON keys are linked only through the attributes: renaming a property
    /// keeps the wire key, while editing an attribute string changes which JSON key is read and
    /// written.
    /// </summary>
    public class InterfaceCustomizacaoDTO
    {
        /// <summary>
        /// The first nine keys carry no area prefix, unlike every later group, whose keys start
        /// with the area name such as body, conteudo or menu.
        /// </summary>
        [JsonPropertyName("--cor-primaria")]
        public string CorPrimaria { get; set; }

        [JsonPropertyName("--cor-secundaria")]
        public string CorSecundaria { get; set; }

        [JsonPropertyName("--cor-clara")]
        public string CorClara { get; set; }

        [JsonPropertyName("--cor-fundo")]
        public string CorFundo { get; set; }

        [JsonPropertyName("--cor-texto")]
        public string CorTexto { get; set; }

        [JsonPropertyName("--cor-texto-principal")]
        public string CorTextoPrincipal { get; set; }

        [JsonPropertyName("--cor-button-primaria")]
        public string CorButtonPrimaria { get; set; }

        [JsonPropertyName("--cor-button-secundaria")]
        public string CorButtonSecundaria { get; set; }

        /// <summary>
        /// Like the other colour keys this is free text; nothing here checks that it holds a valid
        /// colour or derives it from CorPrimaria.
        /// </summary>
        [JsonPropertyName("--cor-primaria-transparent")]
        public string CorPrimariaTransparent { get; set; }

        // seção body
        [JsonPropertyName("--body-fundo-cor-primaria")]
        public string BodyFundoCorPrimaria { get; set; }

        // seção conteúdo
        [JsonPropertyName("--conteudo-fundo-cor-principal")]
        public string ConteudoFundoCorPrincipal { get; set; }

        // seção button-extra
        [JsonPropertyName("--button-extra-fundo-cor-principal")]
        public string ButtonExtraFundoCorPrincipal { get; set; }

        /// <summary>
        /// From here each element of an area comes as a pair, a -principal key and a -select key
        /// for the same part (fundo, borda or texto), and each can be set without the other.
        /// </summary>
        [JsonPropertyName("--button-extra-fundo-cor-select")]
        public string ButtonExtraFundoCorSelect { get; set; }

        [JsonPropertyName("--button-extra-borda-cor-principal")]
        public string ButtonExtraBordaCorPrincipal { get; set; }

        [JsonPropertyName("--button-extra-borda-cor-select")]
        public string ButtonExtraBordaCorSelect { get; set; }

        [JsonPropertyName("--button-extra-texto-cor-principal")]
        public string ButtonExtraTextoCorPrincipal { get; set; }

        [JsonPropertyName("--button-extra-texto-cor-select")]
        public string ButtonExtraTextoCorSelect { get; set; }

        // seção button-cardapio
        [JsonPropertyName("--button-cardapio-fundo-cor-principal")]
        public string ButtonCardapioFundoCorPrincipal { get; set; }

        /// <summary>
        /// Same six-key layout as button-extra: fundo, borda and texto, each with a -principal and
        /// a -select key.
        /// </summary>
        [JsonPropertyName("--button-cardapio-fundo-cor-select")]
        public string ButtonCardapioFundoCorSelect { get; set; }

        [JsonPropertyName("--button-cardapio-borda-cor-principal")]
        public string ButtonCardapioBordaCorPrincipal { get; set; }

        [JsonPropertyName("--button-cardapio-borda-cor-select")]
        public string ButtonCardapioBordaCorSelect { get; set; }

        [JsonPropertyName("--button-cardapio-texto-cor-principal")]
        public string ButtonCardapioTextoCorPrincipal { get; set; }

        [JsonPropertyName("--button-cardapio-texto-cor-select")]
        public string ButtonCardapioTextoCorSelect { get; set; }
        // seção título
        [JsonPropertyName("--titulo-cor-principal")]
        public string TituloCorPrincipal { get; set; }

        /// <summary>
        /// The title and subtitle groups have no fundo key, only a text colour and a borda colour,
        /// each as a -principal and -select pair.
        /// </summary>
        [JsonPropertyName("--titulo-cor-select")]
        public string TituloCorSelect { get; set; }

        [JsonPropertyName("--titulo-borda-cor-principal")]
        public string TituloBordaCorPrincipal { get; set; }

        [JsonPropertyName("--titulo-borda-cor-select")]
        public string TituloBordaCorSelect { get; set; }

        // seção subtítulo
        [JsonPropertyName("--subtitulo-cor-principal")]
        public string SubtituloCorPrincipal { get; set; }

        [JsonPropertyName("--subtitulo-cor-select")]
        public string SubtituloCorSelect { get; set; }
        [JsonPropertyName("--subtitulo-borda-cor-principal")]
        public string SubtituloBordaCorPrincipal { get; set; }

        [JsonPropertyName("--subtitulo-borda-cor-select")]
        public string SubtituloBordaCorSelect { get; set; }
        // seção fachada
        [JsonPropertyName("--fachada-fundo-cor-principal")]
        public string FachadaFundoCorPrincipal { get; set; }

        [JsonPropertyName("--fachada-fundo-cor-select")]
        public string FachadaFundoCorSelect { get; set; }

        /// <summary>
        /// Beside fundo and borda this group has an unqualified -cor pair, giving six keys;
        /// fachada-aberto below repeats all six under its own prefix.
        /// </summary>
        [JsonPropertyName("--fachada-cor-principal")]
        public string FachadaCorPrincipal { get; set; }

        [JsonPropertyName("--fachada-cor-select")]
        public string FachadaCorSelect { get; set; }

        [JsonPropertyName("--fachada-borda-cor-principal")]  
        public string FachadaBordaCorPrincipal { get; set; }

        [JsonPropertyName("--fachada-borda-cor-select")]
        public string FachadaBordaCorSelect { get; set; }

        // seção fachada-aberto
        [JsonPropertyName("--fachada-aberto-fundo-cor-principal")]
        public string FachadaAbertoFundoCorPrincipal { get; set; }

        [JsonPropertyName("--fachada-aberto-fundo-cor-select")]
        public string FachadaAbertoFundoCorSelect { get; set; }

        [JsonPropertyName("--fachada-aberto-cor-principal")]
        public string FachadaAbertoCorPrincipal { get; set; }

        [JsonPropertyName("--fachada-aberto-cor-select")]
        public string FachadaAbertoCorSelect { get; set; }

        [JsonPropertyName("--fachada-aberto-borda-cor-principal")]
        public string FachadaAbertoBordaCorPrincipal { get; set; }

        [JsonPropertyName("--fachada-aberto-borda-cor-select")]
        public string FachadaAbertoBordaCorSelect { get; set; }

        // seção menu
        [JsonPropertyName("--menu-nome-empresa-cor-principal")]
        public string MenuNomeEmpresaCorPrincipal { get; set; }

        /// <summary>
        /// Only the company name has a -select counterpart in the menu group; background,
        /// atendimento, address, open days, icons and cart alert each have a -principal key alone.
        /// </summary>
        [JsonPropertyName("--menu-nome-empresa-cor-select")]
        public string MenuNomeEmpresaCorSelect { get; set; }

        [JsonPropertyName("--menu-fundo-cor-principal")]
        public string MenuFundoCorPrincipal { get; set; }

        [JsonPropertyName("--menu-atendimento-cor-principal")]
        public string MenuAtendimentoCorPrincipal { get; set; }

        /// <summary>
        /// Keys for text inside a menu element use text rather than texto as in the earlier groups,
        /// so the JSON has to spell them exactly as these attributes do.
        /// </summary>
        [JsonPropertyName("--menu-text-atendimento-cor-principal")]
        public string MenuTextAtendimentoCorPrincipal { get; set; }

        [JsonPropertyName("--menu-endereco-cor-principal")]
        public string MenuEnderecoCorPrincipal { get; set; }

        [JsonPropertyName("--menu-dias-abertos-cor-principal")]
        public string MenuDiasAbertosCorPrincipal { get; set; }

        [JsonPropertyName("--menu-icones-cor-principal")]
        public string MenuIconesCorPrincipal { get; set; }

        [JsonPropertyName("--menu-alerta-carrinho-cor-principal")]
        public string MenuAlertaCarrinhoCorPrincipal { get; set; }

        [JsonPropertyName("--menu-text-alerta-carrinho-cor-principal")]
        public string MenuTextAlertaCarrinhoCorPrincipal { get; set; }

        // seção menu destaque
        [JsonPropertyName("--menu-endereco-font")]
        public string MenuEnderecoFont { get; set; }
        /// <summary>
        /// Bold is a nullable bool: null when the JSON omits the key or sends null, which stays
        /// distinct from an explicit false.
        /// </summary>
        [JsonPropertyName("--menu-endereco-bold")]
        public bool? MenuEnderecoBold { get; set; }
        /// <summary>
        /// Font size is kept as a string, so units and format are whatever the JSON supplies;
        /// nothing here converts it to a number.
        /// </summary>
        [JsonPropertyName("--menu-endereco-font-size")]
        public string MenuEnderecoFontSize { get; set; }

        /// <summary>
        /// Each text element from here on uses the same three keys, -font, -bold and -font-size,
        /// under its own prefix.
        /// </summary>
        [JsonPropertyName("--menu-dias-abertos-font")]
        public string MenuDiasAbertosFont { get; set; }
        [JsonPropertyName("--menu-dias-abertos-bold")]
        public bool? MenuDiasAbertosBold { get; set; }
        [JsonPropertyName("--menu-dias-abertos-font-size")]
        public string MenuDiasAbertosFontSize { get; set; }

        [JsonPropertyName("--menu-atendimento-font")]
        public string MenuAtendimentoFont { get; set; }
        [JsonPropertyName("--menu-atendimento-bold")]
        public bool? MenuAtendimentoBold { get; set; }
        [JsonPropertyName("--menu-atendimento-font-size")]
        public string MenuAtendimentoFontSize { get; set; }

        // seção fachada
        [JsonPropertyName("--fachada-aberto-font")]
        public string FachadaAbertoFont { get; set; }
        [JsonPropertyName("--fachada-aberto-bold")]
        public bool? FachadaAbertoBold { get; set; }
        [JsonPropertyName("--fachada-aberto-font-size")]
        public string FachadaAbertoFontSize { get; set; }

        /// <summary>
        /// Font keys exist for fachada-aberto and fachada-fechado, while the colour groups above
        /// cover fachada and fachada-aberto and have no fachada-fechado keys.
        /// </summary>
        [JsonPropertyName("--fachada-fechado-font")]
        public string FachadaFechadoFont { get; set; }
        [JsonPropertyName("--fachada-fechado-bold")]
        public bool? FachadaFechadoBold { get; set; }
        [JsonPropertyName("--fachada-fechado-font-size")]
        public string FachadaFechadoFontSize { get; set; }

        // seção cardapio
        [JsonPropertyName("--cardapio-btn-font")]
        public string CardapioBtnFont { get; set; }
        /// <summary>
        /// Six cardapio text elements share this layout, btn, grupo, titulo, selecao, produto and
        /// descricao, each with its own font, bold and size keys.
        /// </summary>
        [JsonPropertyName("--cardapio-btn-bold")]
        public bool? CardapioBtnBold { get; set; }
        [JsonPropertyName("--cardapio-btn-font-size")]
        public string CardapioBtnFontSize { get; set; }

        [JsonPropertyName("--cardapio-grupo-font")]
        public string CardapioGrupoFont { get; set; }
        [JsonPropertyName("--cardapio-grupo-bold")]
        public bool? CardapioGrupoBold { get; set; }
        [JsonPropertyName("--cardapio-grupo-font-size")]
        public string CardapioGrupoFontSize { get; set; }

        [JsonPropertyName("--cardapio-titulo-font")]
        public string CardapioTituloFont { get; set; }
        [JsonPropertyName("--cardapio-titulo-bold")]
        public bool? CardapioTituloBold { get; set; }
        [JsonPropertyName("--cardapio-titulo-font-size")]
        public string CardapioTituloFontSize { get; set; }

        [JsonPropertyName("--cardapio-selecao-font")]
        public string CardapioSelecaoFont { get; set; }
        [JsonPropertyName("--cardapio-selecao-bold")]
        public bool? CardapioSelecaoBold { get; set; }
        [JsonPropertyName("--cardapio-selecao-font-size")]
        public string CardapioSelecaoFontSize { get; set; }

        [JsonPropertyName("--cardapio-produto-font")]
        public string CardapioProdutoFont { get; set; }
        [JsonPropertyName("--cardapio-produto-bold")]
        public bool? CardapioProdutoBold { get; set; }
        [JsonPropertyName("--cardapio-produto-font-size")]
        public string CardapioProdutoFontSize { get; set; }

        [JsonPropertyName("--cardapio-descricao-font")]
        public string CardapioDescricaoFont { get; set; }
        [JsonPropertyName("--cardapio-descricao-bold")]
        public bool? CardapioDescricaoBold { get; set; }
        [JsonPropertyName("--cardapio-descricao-font-size")]
        public string CardapioDescricaoFontSize { get; set; }
              
        /// <summary>
        /// The padrao keys for buttons and titles are separate from the button-extra,
        /// button-cardapio and titulo colour groups and carry only font settings.
        /// </summary>
        [JsonPropertyName("--button-padrao-font")]
        public string ButtonPadraoFont { get; set; }
        [JsonPropertyName("--button-padrao-bold")]
        public bool? ButtonPadraoBold { get; set; }
        [JsonPropertyName("--button-padrao-font-size")]
        public string ButtonPadraoFontSize { get; set; }
            
        [JsonPropertyName("--titulo-padrao-font")]
        public string TituloPadraoFont { get; set; }
        [JsonPropertyName("--titulo-padrao-bold")]
        public bool? TituloPadraoBold { get; set; }
        [JsonPropertyName("--titulo-padrao-font-size")]
        public string TituloPadraoFontSize { get; set; }
        
        /// <summary>
        /// The only standalone size key: a string like the font sizes, with no font or bold key
        /// beside it.
        /// </summary>
        [JsonPropertyName("--menu-icone-size")]
        public string MenuIconeSize { get; set; }
    }
}
