/*
 * Flat form model for one company's storefront settings, posted and redisplayed as a whole. It
 * covers an address block filled from hidden inputs of an included address partial, service hours
 * and minimum order, social handles, Meta Pixel settings, behaviour switches, theme colours and
 * per-element font settings. It also carries a logo URL, the company id and a time-zone list. The
 * Display and StringLength attributes are the only validation rules declared here.
 */
using System.ComponentModel.DataAnnotations;
using ZaldeLia.Entidades.Empresa;

using Microsoft.AspNetCore.Mvc.Rendering;

namespace ZaldeLia.Core.ViewModels;

/// <summary>
/// Every reference-type property is nullable, so a field missing from the post binds as null
/// instead of failing validation, while missing bool and int fields keep their defaults.
/// </summary>
public class InterfaceCustomizacaoViewModel
{
    // Endereço via hidden inputs (do include parcial _CadastroEndereco)
    public string? NomeEmpresa { get; set; }
    /// <summary>
    /// These come from hidden inputs, so they post exactly what the address partial wrote into
    /// them; the model does not cross-check them against each other.
    /// </summary>
    public string? Endereco { get; set; }
    public string? Numero { get; set; }
    public string? Bairro { get; set; }
    public string? Cidade { get; set; }
    public string? Uf { get; set; }
    public string? Cep { get; set; }
    public string? PlaceId { get; set; }
    public string? PlacesSession { get; set; }
    /// <summary>
    /// Nullable decimal, so an address without coordinates binds as null rather than 0.
    /// </summary>
    public decimal? Latitude { get; set; }
    public decimal? Longitude { get; set; }

    public EnderecoInputTipo? InputTipo { get; set; }
    public string? ValidatedKey { get; set; }
    public bool IsVerified { get; set; }
    public string? Slug { get; set; }
    // Main config tab
    public TimeSpan? HoraInicioAtendimento { get; set; }
    /// <summary>
    /// Nothing here checks that the end is after the start, so a range such as 18:00 to 02:00
    /// reaches the controller unchanged.
    /// </summary>
    public TimeSpan? HoraFimAtendimento { get; set; }
    /// <summary>
    /// Null and 0 stay distinct, so the caller can tell an empty field from an explicit zero
    /// minimum.
    /// </summary>
    public decimal? ValorMinimoPedido { get; set; }
    public string? InstagramEmpresa { get; set; }
    public string? WhatsappEmpresa { get; set; }

    /// <summary>
    /// A name longer than 150 characters makes ModelState invalid; the Display name is the label
    /// used in that error message.
    /// </summary>
    [Display(Name = "Nome do Pixel")]
    [StringLength(150)]
    public string? MetaPixelNome { get; set; }

    /// <summary>
    /// Same check, with a 30-character limit.
    /// </summary>
    [Display(Name = "Meta Pixel ID")]
    [StringLength(30)]
    public string? MetaPixelId { get; set; }

    /// <summary>
    /// Non-nullable, so an unchecked box that posts nothing binds as false.
    /// </summary>
    public bool MetaPixelAtivo { get; set; }

    [Display(Name = "Ambiente de produção?")]
    public bool MetaPixelProducao { get; set; }

    /// <summary>
    /// A select built from TimeZones preselects the item whose Value equals this string; null
    /// preselects none.
    /// </summary>
    [Display(Name = "Fuso Horário")]
    public string? TimeZoneId { get; set; }
 
    // Switches de permissões e comportamentos
    public bool PermiteQuantidadePedido { get; set; }
    public bool PermiteImagemProduto { get; set; }
    public bool PermiteImagemCombo { get; set; }

    public bool PermiteFiadoPdv { get; set; }
    public bool PedidoJsonSemContadorQuantidade { get; set; }
    /// <summary>
    /// Pairs with TempoBloqueioPedidoRepetidoMinutos below, whose default of 360 minutes is six
    /// hours and is kept when the form omits that field.
    /// </summary>
    public bool BloqueiaPedidosRepetidos { get; set; }

    /// <summary>Tempo em minutos em que o mesmo hash de pedido fica bloqueado após envio bem-sucedido.</summary>
    public int TempoBloqueioPedidoRepetidoMinutos { get; set; } = 360;
    public bool BloqueiaEnderecosPedido { get; set; }
    public bool DivisaoMedia { get; set; }
    public bool PermiteLoginGoogle { get; set; }

    /// <summary>
    /// Colour properties are free strings with no format rule in this model, so any text posted is
    /// kept as sent.
    /// </summary>
    public string? CorPrimaria { get; set; }
    public string? CorSecundaria { get; set; }

    /// <summary>Marca/padrão branco (botões, títulos, faixas). Só na marca.</summary>
    public string? CorClara { get; set; }
    /// <summary>Cor de fundo do app.</summary>
    public string? CorFundo { get; set; }
    /// <summary>Cor base de textos, títulos e ícones.</summary>
    public string? CorTexto { get; set; }

    public string? CorTextoPrincipal { get; set; }
    public string? BodyFundoCorPrimaria { get; set; }
    public string? ConteudoFundoCorPrincipal { get; set; }
    public string? CorButtonPrimaria { get; set; }
    public string? CorButtonSecundaria { get; set; }
    public string? CorPrimariaTransparent { get; set; }

    /// <summary>
    /// The Extra, Titulo, Subtitulo, Cardapio and Fachada blocks each pair a Principal value with a
    /// Selecionado value for the same fundo, borda or texto slot.
    /// </summary>
    public string? ExtraFundoPrincipal { get; set; }
    public string? ExtraFundoSelecionado { get; set; }
    public string? ExtraBordaPrincipal { get; set; }
    public string? ExtraBordaSelecionado { get; set; }
    public string? ExtraTextoPrincipal { get; set; }
    public string? ExtraTextoSelecionado { get; set; }

    public string? TituloCor { get; set; }
    public string? TituloCorSelecionado { get; set; }
    public string? TituloBorda { get; set; }
    public string? TituloBordaSelecionado { get; set; }

    public string? SubtituloCor { get; set; }
    public string? SubtituloCorSelecionado { get; set; }
    public string? SubtituloBorda { get; set; }
    public string? SubtituloBordaSelecionado { get; set; }

    public string? CardapioFundoPrincipal { get; set; }
    public string? CardapioFundoSelecionado { get; set; }
    public string? CardapioBordaPrincipal { get; set; }
    public string? CardapioBordaSelecionado { get; set; }
    public string? CardapioTextoPrincipal { get; set; }
    public string? CardapioTextoSelecionado { get; set; }

    public string? FachadaFundoPrincipal { get; set; }
    public string? FachadaFundoSelecionado { get; set; }
    public string? FachadaTextoPrincipal { get; set; }
    public string? FachadaTextoSelecionado { get; set; }
    public string? FachadaBordaPrincipal { get; set; }
    public string? FachadaBordaSelecionado { get; set; }

    public string? FachadaAbertoFundoPrincipal { get; set; }
    public string? FachadaAbertoFundoSelecionado { get; set; }
    public string? FachadaAbertoTextoPrincipal { get; set; }
    public string? FachadaAbertoTextoSelecionado { get; set; }
    public string? FachadaAbertoBordaPrincipal { get; set; }
    public string? FachadaAbertoBordaSelecionado { get; set; }

    public string? MenuNomeEmpresaPrincipal { get; set; }
    public string? MenuNomeEmpresaSelecionado { get; set; }
    public string? MenuFundoPrincipal { get; set; }

    /// <summary>Fundo do card horário de atendimento no menu localizacao-tempo.</summary>
    public string? MenuAtendimentoPrincipal { get; set; }
    /// <summary>Textos do card horário de atendimento no menu localizacao-tempo.</summary>
    public string? MenuTextoAtendimentoPrincipal { get; set; }

    public string? MenuEnderecoPrincipal { get; set; }
    public string? MenuDiasAbertosPrincipal { get; set; }
    public string? MenuIconesPrincipal { get; set; }
    public string? MenuAlertaCarrinhoPrincipal { get; set; }
    public string? MenuTextoAlertaCarrinhoPrincipal { get; set; }

    /// <summary>
    /// Each font block is a triple of face, bold flag and size. Bold is bool?, so it stays null
    /// when absent from the post, unlike the bool switches above. Size is a string, so any unit
    /// text is kept.
    /// </summary>
    public string? MenuEnderecoFont { get; set; }
    public bool? MenuEnderecoBold { get; set; }
    public string? MenuEnderecoFontSize { get; set; }

    public string? MenuDiasAbertosFont { get; set; }
    public bool? MenuDiasAbertosBold { get; set; }
    public string? MenuDiasAbertosFontSize { get; set; }

    public string? MenuAtendimentoFont { get; set; }
    public bool? MenuAtendimentoBold { get; set; }
    public string? MenuAtendimentoFontSize { get; set; }

    public string? FachadaAbertoFont { get; set; }
    public bool? FachadaAbertoBold { get; set; }
    public string? FachadaAbertoFontSize { get; set; }

    public string? FachadaFechadoFont { get; set; }
    public bool? FachadaFechadoBold { get; set; }
    public string? FachadaFechadoFontSize { get; set; }

    public string? CardapioBtnFont { get; set; }
    public bool? CardapioBtnBold { get; set; }
    public string? CardapioBtnFontSize { get; set; }

    public string? CardapioGrupoFont { get; set; }
    public bool? CardapioGrupoBold { get; set; }
    public string? CardapioGrupoFontSize { get; set; }

    public string? CardapioTituloFont { get; set; }
    public bool? CardapioTituloBold { get; set; }
    public string? CardapioTituloFontSize { get; set; }

    public string? CardapioSelecaoFont { get; set; }
    public bool? CardapioSelecaoBold { get; set; }
    public string? CardapioSelecaoFontSize { get; set; }

    public string? CardapioProdutoFont { get; set; }
    public bool? CardapioProdutoBold { get; set; }
    public string? CardapioProdutoFontSize { get; set; }

    public string? CardapioDescricaoFont { get; set; }
    public bool? CardapioDescricaoBold { get; set; }
    public string? CardapioDescricaoFontSize { get; set; }

    public string? ButtonPadraoFont { get; set; }
    public bool? ButtonPadraoBold { get; set; }
    public string? ButtonPadraoFontSize { get; set; }

    public string? TituloPadraoFont { get; set; }
    public bool? TituloPadraoBold { get; set; }
    public string? TituloPadraoFontSize { get; set; }

    /// <summary>
    /// A string like the font sizes, so no numeric range is enforced.
    /// </summary>
    public string? MenuIconeSize { get; set; }

    public string? LogoUrl { get; set; }

    // ID da empresa
    public int IdEmpresa { get; set; }

    // Timezones para dropdown (preenchido no controller)
    public List<SelectListItem> TimeZones { get; set; } = new();

}
