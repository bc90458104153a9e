/*
 * Renders a `<delete-button>` element as a plain HTML button. The button carries, in data
 * attributes, the URL of a delete action, an object name, a confirmation text and a refresh mode,
 * and shows a trash icon as its content. Process builds the URL with an IUrlHelper made from the
 * injected factory and the current ViewContext. The button only carries this data and sends no
 * request itself.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Mvc.Routing;
using Microsoft.AspNetCore.Razor.TagHelpers;
using Microsoft.AspNetCore.Routing;

[HtmlTargetElement("delete-button")]
public class DeleteButtonTagHelper : TagHelper
{
    private readonly IUrlHelperFactory _urlHelperFactory;

    public DeleteButtonTagHelper(IUrlHelperFactory urlHelperFactory)
    {
        _urlHelperFactory = urlHelperFactory;
    }

    [HtmlAttributeName("asp-controller")]
    public string Controller { get; set; } = string.Empty;

    [HtmlAttributeName("asp-action")]
    public string Action { get; set; } = string.Empty;

    [HtmlAttributeName("object-name")]
    public string ObjectName { get; set; } = "registro";

    [HtmlAttributeName("asp-route-id")]
    public int? RouteId { get; set; }

    [HtmlAttributeName("asp-route-iditem")]
    public int? RouteIdItem { get; set; }

    [HtmlAttributeName("confirm-text")]
    public string? ConfirmText { get; set; }

    [HtmlAttributeName("button-class")]
    public string ButtonClass { get; set; } = "btn btn-danger";

    [HtmlAttributeName("refresh-mode")]
    public string RefreshMode { get; set; } = "page";

    /// <summary>
    /// Razor fills this with the current view context because of [ViewContext], and
    /// [HtmlAttributeNotBound] keeps markup from setting it; Process needs it to create the URL
    /// helper.
    /// </summary>
    [ViewContext]
    [HtmlAttributeNotBound]
    public ViewContext ViewContext { get; set; } = null!;

    public override void Process(TagHelperContext context, TagHelperOutput output)
    {
        var urlHelper = _urlHelperFactory.GetUrlHelper(ViewContext);

        var routeValues = new RouteValueDictionary();

        // Route values are added only when set, so an omitted asp-route-id leaves id out of the
        // URL; RouteId 5 with no RouteIdItem gives only id=5.
        if (RouteId.HasValue)
            routeValues["id"] = RouteId.Value;

        if (RouteIdItem.HasValue)
            routeValues["idItem"] = RouteIdItem.Value;

        var url = urlHelper.Action(Action, Controller, routeValues);

        output.TagName = "button";
        output.TagMode = TagMode.StartTagAndEndTag;

        // A button's default type is submit, so type=button keeps it from submitting an enclosing
        // form.
        output.Attributes.SetAttribute("type", "button");
        output.Attributes.SetAttribute("class", $"{ButtonClass} js-delete-button");
        output.Attributes.SetAttribute("data-url", url);
        output.Attributes.SetAttribute("data-object-name", ObjectName);

        // A blank or whitespace confirm-text falls back to a sentence built from ObjectName, so
        // "produto" gives "Deseja realmente excluir este produto?".
        var finalConfirmText = !string.IsNullOrWhiteSpace(ConfirmText)
            ? ConfirmText
            : $"Deseja realmente excluir este {ObjectName}?";

        output.Attributes.SetAttribute("data-confirm", finalConfirmText);

        // An explicit empty refresh-mode would otherwise give an empty attribute, so it is reset
        // to the same "page" default the property starts with.
        var finalRefreshMode = string.IsNullOrWhiteSpace(RefreshMode) ? "page" : RefreshMode;
        output.Attributes.SetAttribute("data-refresh", finalRefreshMode);
        output.Attributes.SetAttribute("data-delete-button", "true");

        output.Content.SetHtmlContent("<i class=\"fas fa-trash\"></i>");
    }
}
